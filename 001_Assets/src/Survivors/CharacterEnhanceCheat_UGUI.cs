/*
 * Reuses the character cheat panel prefab, relabels its rank field as a count, and lists only
 * character kinds for which person info 1 holds an unlocked soldier. Clicking a character whispers
 * an upgrade chat command with its char kind. The count buttons change shardCount and refresh its
 * display.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterEnhanceCheat_UGUI : Form_UGUI
{
	private GameObject	charObject;

	private Button 		btnClose;

	private Button		btnRankUp;
	private Button		btnRankDown;

	private Text		txtRankLabel;
	private Text		txtRank;

	private int			shardCount;
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Debug/CharacterCheat", FormLayer_UGUI.MAIN);		
	}

	public override void SetComponent()
	{

		Transform[] all_transform = Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform tr in all_transform)
		{			
			switch (tr.name)
			{
			case "btn_close":
				btnClose = tr.GetComponent<Button>();
				break;			
			case "char_btn":
				charObject = tr.gameObject;
				break;
			case "up_btn":
				btnRankUp = tr.GetComponent<Button>();
				break;
			case "down_btn":
				btnRankDown = tr.GetComponent<Button>();
				break;
			case "input_rank":
				txtRank = tr.GetComponent<Text>();
				break;
			case "txt_rank":
				txtRankLabel = tr.GetComponent<Text>();
				break;
			}
		}

		if (btnClose != null)
		{
			btnClose.onClick.AddListener(OnClose);			
		}

		if (btnRankUp != null)
		{
			btnRankUp.onClick.AddListener(OnClickRankUp);
		}

		if (btnRankDown != null)
		{
			btnRankDown.onClick.AddListener(OnClickRankDown);
		}

		// Both texts are used without null checks, so the prefab must contain children named
		// input_rank and txt_rank.
		txtRank.text = shardCount.ToString();
		txtRankLabel.text = "COUNT:";

		// set char button
		NrCharKindInfo[] chars = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfoArray();
		// Must return non-null, since the loop calls into it for every valid kind.
		NrPersonInfoUser characters = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);

		foreach (NrCharKindInfo thechar in chars)
		{
			if (thechar == null || !thechar.IsValid() || thechar.GetCHARKIND_PAIRINGINFO() == null)
			{
				continue;
			}

			// If owned by player
			NkSoldierInfo soldier = characters.GetSoldierInfoFromCharKind(thechar.GetCharKind());
			// Kinds with no soldier, or with a locked one, get no button.
			if ( soldier == null || soldier.IsLocked() == true )
			{
	    		continue;
	    	}

			GameObject obj = GameObject.Instantiate(charObject) as GameObject;
			obj.SetActive(true);
			obj.transform.SetParent(charObject.transform.parent);
			obj.transform.Find("char_name_txt").GetComponent<Text>().text = thechar.GetName();


			// Passes the char kind, not the pairing ID that the rank cheat uses.
			AddListener(obj.GetComponent<Button>(), thechar.GetCharKind());
		}
	}

	private void AddListener(Button b, int charKind)
	{
		b.onClick.AddListener(() => {
			CheatCharacterEnhance(charKind);
		});
	}

	void CheatCharacterEnhance(int charKind)
	{		
		// For char kind 42 this sends "/gupgrade 0 42".
		NrTSingleton<ChatManager>.Instance.SendMessage(CHAT_TYPE.CHAT_TYPE_WHISPER, "/gupgrade 0 " + charKind.ToString());
	}

	void OnClose()
	{
		Close();		
	}

	public void OnClickRankUp()
	{
		++shardCount;

		txtRank.text = shardCount.ToString();
	}

	public void OnClickRankDown()
	{
		// No lower bound here, so the count can go below zero: 0 followed by a down click shows
		// -1.
		--shardCount;

		txtRank.text = shardCount.ToString();
	}
}
