/*
 * Shows a debug panel with one button per valid character kind that has pairing info, plus up and
 * down buttons that step a rank between 1 and 5. Clicking a character whispers a chat command
 * built from its pairing ID and the current rank. SetComponent finds the named child controls,
 * wires them, reads the starting rank from the rank text and clones the char_btn template once per
 * character.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterCheat_UGUI : Form_UGUI
{
	private GameObject	charObject;

	private Button 		btnClose;

	private Button		btnRankUp;
	private Button		btnRankDown;

	private Text		txtRank;

	/// <summary>
	/// Read from the rank text at setup; the up and down buttons keep it in 1..5, but the parsed
	/// starting value is taken as is.
	/// </summary>
	private int			currRank;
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

		if (txtRank != null)
		{
			// Convert.ToInt32 throws a FormatException if the text is not an integer.
			currRank = System.Convert.ToInt32(txtRank.text);
		}

		// set char button
		NrCharKindInfo[] chars = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfoArray();
		foreach (NrCharKindInfo thechar in chars)
		{
			if (thechar == null || !thechar.IsValid() || thechar.GetCHARKIND_PAIRINGINFO() == null)
			{
				continue;
			}

			// Needs a child named char_btn; each clone joins the template's parent so the same
			// layout arranges it.
			GameObject obj = GameObject.Instantiate(charObject) as GameObject;
			obj.SetActive(true);
			obj.transform.SetParent(charObject.transform.parent);
			obj.transform.Find("char_name_txt").GetComponent<Text>().text = thechar.GetName();

			AddListener(obj.GetComponent<Button>(), thechar.GetCHARKIND_PAIRINGINFO().PAIRING_ID);
		}
	}

	private void AddListener(Button b, int pairingID)
	{
		b.onClick.AddListener(() => {
			CheatCharacter(pairingID);
		});
	}

	void CheatCharacter(int pairingID)
	{		
		// The rank is read at click time, so pairing ID 12 at rank 3 sends "/ga 0 12 3".
		NrTSingleton<ChatManager>.Instance.SendMessage(CHAT_TYPE.CHAT_TYPE_WHISPER, "/ga 0 " + pairingID + " " + currRank);
	}

	void OnClose()
	{
		Close();		
	}

	public void OnClickRankUp()
	{
		++currRank;
		if (currRank > 5)
		{
			currRank = 5;
		}

		txtRank.text = currRank.ToString();
	}

	public void OnClickRankDown()
	{
		--currRank;
		if (currRank < 1)
		{
			currRank = 1;
		}

		txtRank.text = currRank.ToString();
	}
}
