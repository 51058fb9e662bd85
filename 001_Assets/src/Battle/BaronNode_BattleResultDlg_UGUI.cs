/*
 * Shows the result of a guild boss battle as a dialog. SetComponent binds named child widgets
 * once, and SetBasicData then fills them from a result packet and a contributor array. The same
 * method also builds a damage-ranked list of contributors, which includes the local player.
 * SetComponent must run before SetBasicData, because the victory, defeat and slider fields it sets
 * are used there without null checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityForms;

public class BaronNode_BattleResultDlg_UGUI : Form_UGUI
{
	private class ContribComponents
	{
		public Text txtRank;
		
		public Text txtLevel;
		
		public Text txtName;
		
		public Text txtAttackTime;
		
		public Text txtDamage;
	}
	
	/// <summary>
	/// Sorts by descending damage: with 500 and 300, Compare returns -1, so 500 comes first. Ties
	/// return 0, and List.Sort is not stable, so tied entries keep no fixed order.
	/// </summary>
	private class ContribDamageComparer : IComparer<PROTOCOL.GAME.GS_BATTLE_RESULT_BARON_CONTRIB>
	{
		public int Compare(PROTOCOL.GAME.GS_BATTLE_RESULT_BARON_CONTRIB a, PROTOCOL.GAME.GS_BATTLE_RESULT_BARON_CONTRIB b)
		{
			if (a.nDamage < b.nDamage)
			{
				return 1;
			}
			if (a.nDamage > b.nDamage)
			{
				return -1;
			}
			return 0;
		}
	}
	
	private Button m_btnClose;
	
	private Text m_txtHeader;
	
	private GameObject m_goVictory;
	
	private GameObject m_goDefeat;
	
	private Text m_txtBossHPRemaining;
	
	private Text m_txtDamageAmount;
	
	private Text m_txtAttacksRemaining;
	
	private GameObject m_goUserContrib;
	
	private GameObject m_goPlayerContribTemplate;
	
	private Slider m_sldYourDamage;
	
	private Slider m_sldBossHPPrev;
	
	private Slider m_sldBossHP;
	
	private PROTOCOL.GAME.GS_BATTLE_GUILDBOSS_RESULT_NFY m_resultInfo;
	
	private PROTOCOL.GAME.GS_BATTLE_RESULT_BARON_CONTRIB[] m_contribArray;
	
	public BaronNode_BattleResultDlg_UGUI()
	{
	}
	
	public override void InitializeComponent()
	{
		this.InstantiatePanel("Mobile/DLG_UGUI_NEW/Territory/Baron Results", FormLayer_UGUI.MAIN2);
		this.ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		this.ChangeSceneDestroy = false;
	}
	
	public override void SetComponent()
	{
		// Passing true includes inactive children, so widgets under hidden parents are still
		// found. If two children share a name, the later one in the traversal wins.
		Transform[] componentsInChildren = this.Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			string name = transform.name;
			switch (name)
			{
			case "BTN_Close":
				this.m_btnClose = transform.GetComponent<Button>();
				break;
			case "txt_header":
				this.m_txtHeader = transform.GetComponent<Text>();
				break;
			case "Victory":
				this.m_goVictory = transform.gameObject;
				break;
			case "Defeat":
				this.m_goDefeat = transform.gameObject;
				break;
			case "hp_remaining":
				this.m_txtBossHPRemaining = transform.FindChild("txt").GetComponent<Text>();
				break;
			case "txt_HP":
				this.m_txtDamageAmount = transform.GetComponent<Text>();
				break;
			case "attack_remaining":
				this.m_txtAttacksRemaining = transform.FindChild("txt").GetComponent<Text>();
				break;
			case "You":
				this.m_goUserContrib = transform.gameObject;
				break;
			case "Player":
				this.m_goPlayerContribTemplate = transform.gameObject;
				break;
			case "Infllected_DMG":
				this.m_sldYourDamage = transform.GetComponent<Slider>();
				break;
			case "Remaining_HP":
				this.m_sldBossHP = transform.GetComponent<Slider>();
				break;
			case "Previous_HP":
				this.m_sldBossHPPrev = transform.GetComponent<Slider>();
				break;
			}
		}
		if (this.m_btnClose != null)
		{
			this.m_btnClose.onClick.AddListener(delegate()
			{
				this.OnClickClose();
			});
		}
		// The template row stays hidden, and only its clones made in SetBasicData are shown.
		if (this.m_goPlayerContribTemplate != null)
		{
			this.m_goPlayerContribTemplate.SetActive(false);
		}
	}
	
	public override void OnClose()
	{
		NrTSingleton<NkClientLogic>.Instance.SetClearMiddleStage();
	}
	
	public void SetBasicData(PROTOCOL.GAME.GS_BATTLE_GUILDBOSS_RESULT_NFY info, PROTOCOL.GAME.GS_BATTLE_RESULT_BARON_CONTRIB[] contribInfo)
	{
		this.m_resultInfo = info;
		this.m_contribArray = contribInfo;
		bool isVictory = (int)this.m_resultInfo.i8WinAlly == (int)Battle.BATTLE.MyAlly;
		this.m_goVictory.SetActive(isVictory);
		this.m_goDefeat.SetActive(!isVictory);
		// For example, nCurHP 2500 and nMaxHP 10000 give 25.0. Float division means a zero nMaxHP
		// yields Infinity or NaN instead of throwing.
		float bossHPPercent = (float)info.nCurHP / (float)info.nMaxHP * 100f;
		if (this.m_txtBossHPRemaining != null)
		{
			this.m_txtBossHPRemaining.text = string.Format("{0} ({1}%)", info.nCurHP, bossHPPercent.ToString("F1"));
		}
		float yourDamagePercent = (float)info.nDamage / (float)info.nMaxHP * 100f;
		if (this.m_txtDamageAmount != null)
		{
			this.m_txtDamageAmount.text = string.Format("{0} ({1}%)", info.nDamage, yourDamagePercent.ToString("F1"));
		}
		if (this.m_txtAttacksRemaining != null)
		{
			// For example, nTries 1 displays "2".
			this.m_txtAttacksRemaining.text = (3 - info.nTries).ToString();
		}
		float bossHPValue = (float)info.nCurHP / (float)info.nMaxHP * 100f;
		// The damage slider value stacks on top of the remaining HP, so its visible part above the
		// HP slider is this attempt's damage. For example, 25 + 10 gives 35.
		float yourDamageValue = (float)info.nDamage / (float)info.nMaxHP * 100f + bossHPValue;
		this.m_sldBossHP.value = bossHPValue;
		this.m_sldYourDamage.value = yourDamageValue;
		this.m_sldBossHPPrev.value = 0f;
		List<PROTOCOL.GAME.GS_BATTLE_RESULT_BARON_CONTRIB> contribs = new List<PROTOCOL.GAME.GS_BATTLE_RESULT_BARON_CONTRIB>(this.m_contribArray);
		// This entry stands in for the local player and is marked by nAttackTime -1 so the ranking
		// loop can find it after sorting.
		PROTOCOL.GAME.GS_BATTLE_RESULT_BARON_CONTRIB myContrib = new PROTOCOL.GAME.GS_BATTLE_RESULT_BARON_CONTRIB();
		myContrib.nAttackTime = -1L;
		myContrib.nDamage = info.nDamage;
		contribs.Add(myContrib);
		BaronNode_BattleResultDlg_UGUI.ContribDamageComparer comparer = new BaronNode_BattleResultDlg_UGUI.ContribDamageComparer();
		contribs.Sort(comparer);
		int myRank = 0;
		// For example, others with 800 and 400 damage and a player damage of 600 sort to 800, 600,
		// 400, giving myRank 2. Only the other entries get cloned rows.
		for (int i = 0; i < contribs.Count; i++)
		{
			if (contribs[i].nAttackTime == -1L)
			{
				myRank = i + 1;
			}
			else
			{
				GameObject goContrib = UnityEngine.Object.Instantiate<GameObject>(this.m_goPlayerContribTemplate);
				if (!(goContrib == null))
				{
					goContrib.SetActive(true);
					// Passing false keeps the clone's local layout under the template's parent
					// instead of preserving its world position.
					goContrib.transform.SetParent(this.m_goPlayerContribTemplate.transform.parent, false);
					int level = (int)contribs[i].nLevel;
					int rank = i + 1;
					string name = new string(contribs[i].szName);
					int nDamage = contribs[i].nDamage;
					float damagePercent = (float)contribs[i].nDamage / (float)info.nMaxHP * 100f;
					this.SetContribData(goContrib, level, rank, name, nDamage, damagePercent);
				}
			}
		}
		// The player's row uses the rank found during sorting and the same percent shown in the
		// damage text.
		if (this.m_goUserContrib != null)
		{
			NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			int level = kMyCharInfo.GetLevel();
			int rank = myRank;
			string name = charPersonInfo.GetCharName();
			int nDamage = info.nDamage;
			this.SetContribData(this.m_goUserContrib, level, rank, name, nDamage, yourDamagePercent);
		}
	}
	
	/// <summary>
	/// Looks up the row's labels by child name on every call. A row lacking any of the five labels
	/// throws on the assignments below.
	/// </summary>
	private void SetContribData(GameObject goBase, int level, int rank, string name, int damage, float damagePercent)
	{
		BaronNode_BattleResultDlg_UGUI.ContribComponents contribComponents = new BaronNode_BattleResultDlg_UGUI.ContribComponents();
		Transform[] componentsInChildren = goBase.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			string childName = transform.name;
			switch (childName)
			{
			case "txt_rank":
				contribComponents.txtRank = transform.GetComponent<Text>();
				break;
			case "txt_level":
				contribComponents.txtLevel = transform.GetComponent<Text>();
				break;
			case "txt_player_name":
				contribComponents.txtName = transform.GetComponent<Text>();
				break;
			case "txt_time":
				contribComponents.txtAttackTime = transform.GetComponent<Text>();
				break;
			case "txt_damage":
				contribComponents.txtDamage = transform.GetComponent<Text>();
				break;
			}
		}
		contribComponents.txtRank.text = rank.ToString();
		contribComponents.txtLevel.text = level.ToString();
		contribComponents.txtName.text = name;
		contribComponents.txtAttackTime.text = "JUST NOW";
		// For example, damage 1234 and percent 12.34 show as "1234 (12.3%)".
		contribComponents.txtDamage.text = string.Format("{0} ({1}%)", damage, damagePercent.ToString("F1"));
	}
	
	private void OnClickClose()
	{
		this.Close();
	}
}
