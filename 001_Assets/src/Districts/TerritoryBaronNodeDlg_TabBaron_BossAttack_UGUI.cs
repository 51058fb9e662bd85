/*
 * Builds and drives the boss-attack tab of a baron node dialog from a server reply and a roster of
 * guild members. Initialize finds the child widgets by name, chooses the enabled or disabled
 * attack button, and fills the boss header and labels. It then calls InitializeList, which clones
 * one row per roster entry and sorts the rows by contribution and damage. Update counts down a
 * one-day window from the reply's timestamp every frame. Refresh destroys the cloned rows and runs
 * Initialize again with new data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TerritoryBaronNodeDlg_TabBaron_BossAttack_UGUI : MonoBehaviour
{
	/// <summary>
	/// Latest reply; Update does nothing until Initialize stores it, and InitInfoListItem reads its
	/// boss ID.
	/// </summary>
	private PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_ATTACK_ACK m_ack;

	/// <summary>
	/// Roster rows; SetListOrder sorts this array in place with the same rule as m_infoItemsArray,
	/// so both line up by index afterwards.
	/// </summary>
	private GAME.BARON_NODE_ROSTER_INFO[] m_roster;

	private Image m_imgFrame;

	private Image m_imgDesign;

	private Text m_txtClanName;

	private Text m_txtBoss;

	private Text m_txtBossNumerator;

	private Text m_txtBossDenominator;

	private RectTransform m_rectBar;

	private Text m_txtTimeLeft;

	private Text m_txtAttacksRemaining;

	private GameObject m_objOnBtn;

	private GameObject m_objOffBtn;

	private ScrollRect m_scrollView;

	/// <summary>
	/// Fade markers at the ends of the list, shown only while more rows lie in that direction.
	/// </summary>
	private GameObject m_goScrollFadeTop;

	private GameObject m_goScrollFadeBottom;

	/// <summary>
	/// Template row from the "Player" child; it is cloned once per roster entry and then hidden.
	/// </summary>
	private GameObject m_infoPrototype;

	/// <summary>
	/// Length of the countdown window in seconds: 24 × 60 × 60 = 86400.
	/// </summary>
	private long m_SecondsInDay = 86400L;

	private TerritoryBaronNodeDlg_TabBaron_BossAttack_UGUI.InfoItemComponents[] m_infoItemsArray;

	public void Initialize(PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_ATTACK_ACK ack, GAME.BARON_NODE_ROSTER_INFO[] roster)
	{
		this.m_ack = ack;
		this.m_roster = roster;
		// Passing true includes inactive children, so hidden widgets such as the disabled button
		// are still found.
		Transform[] componentsInChildren = base.gameObject.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			Transform transform = componentsInChildren[i];
			switch (transform.name)
			{
			case "Content_Panel":
				this.m_scrollView = transform.GetComponent<ScrollRect>();
				break;
			case "Player":
				this.m_infoPrototype = transform.gameObject;
				break;
			case "Scoll_Up":
				this.m_goScrollFadeTop = transform.gameObject;
				break;
			case "Scoll_Down":
				this.m_goScrollFadeBottom = transform.gameObject;
				break;
			case "frame":
				this.m_imgFrame = transform.GetComponent<Image>();
				break;
			case "design":
				this.m_imgDesign = transform.GetComponent<Image>();
				break;
			case "txt_clan":
				this.m_txtClanName = transform.GetComponent<Text>();
				break;
			case "txt_boss":
				this.m_txtBoss = transform.GetComponent<Text>();
				break;
			case "red":
				this.m_rectBar = transform.GetComponent<RectTransform>();
				break;
			case "txt_HP":
				this.m_txtBossNumerator = transform.GetComponent<Text>();
				break;
			case "txt_Total":
				this.m_txtBossDenominator = transform.GetComponent<Text>();
				break;
			case "lbl_footer":
				transform.gameObject.SetActive(false);
				break;
			case "BTN_Attack":
				this.m_objOnBtn = transform.gameObject;
				break;
			case "BTN_Attack_Off":
				this.m_objOffBtn = transform.gameObject;
				break;
			}
		}
		bool canAttack = false;
		int contributedCount = 0;
		// Counts members who have contributed and checks whether the local player is listed and
		// has not yet attacked; only that case enables the attack button.
		for (int j = 0; j < roster.Length; j++)
		{
			if (roster[j].i64PersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID && roster[j].i08Contributed == 0)
			{
				canAttack = true;
			}
			if (roster[j].i08Contributed == 1)
			{
				contributedCount++;
			}
		}
		this.m_objOnBtn.SetActive(canAttack);
		this.m_objOffBtn.SetActive(!canAttack);
		if (canAttack)
		{
			// Clears any earlier handler so that calling Initialize again does not stack click
			// handlers.
			this.m_objOnBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			this.m_objOnBtn.GetComponent<Button>().onClick.AddListener(delegate
			{
				this.AttackBaronNodeIndividual();
			});
		}
		else
		{
			this.m_objOffBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			this.m_objOffBtn.GetComponent<Button>().onClick.AddListener(delegate
			{
				// The captured roster lets the disabled button explain why the player cannot
				// attack.
				this.OnClickAttackOffButton(roster);
			});
		}
		// The scroll handler is hooked up only when the scroll view and both fade markers were
		// found.
		if (this.m_scrollView != null && this.m_goScrollFadeTop != null && this.m_goScrollFadeBottom != null)
		{
			this.m_goScrollFadeTop.SetActive(false);
			this.m_goScrollFadeBottom.SetActive(false);
			this.m_scrollView.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<Vector2>(this.OnListScroll));
		}
		this.m_imgFrame.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite((int)ack.ui8FrameID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
		this.m_imgDesign.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite((int)ack.ui8DecalID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
		this.m_imgDesign.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(ack.ui8DecalColorID);
		this.m_txtClanName.text = new string(ack.szGuildName);
		global::BABEL_GUILDBOSS babelGuildBossinfo = NrTSingleton<BabelTowerManager>.Instance.GetBabelGuildBossinfo((short)ack.i32BossID);
		this.m_txtBoss.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32140").Replace("@bossname@", babelGuildBossinfo.m_strBossName);
		this.m_txtBossNumerator.text = ack.i64BossHP.ToString();
		this.m_txtBossDenominator.text = babelGuildBossinfo.m_nBossMaxHP.ToString();
		Vector3 localScale = this.m_rectBar.localScale;
		// The red bar shrinks in proportion to remaining health; for example, 2500 of 10000 HP
		// gives a scale of 0.25.
		localScale.x = (float)ack.i64BossHP / (float)babelGuildBossinfo.m_nBossMaxHP;
		this.m_rectBar.localScale = localScale;
		this.m_txtAttacksRemaining = base.gameObject.transform.Find("Description/attacks_remaining/txt").GetComponent<Text>();
		this.m_txtTimeLeft = base.gameObject.transform.Find("Description/time_left/txt").GetComponent<Text>();
		// Three attacks per node, minus those already used; for example, 2 contributors leaves 1.
		int attacksRemaining = 3 - contributedCount;
		this.m_txtAttacksRemaining.text = attacksRemaining.ToString();
		base.gameObject.transform.Find("txt_clan_header").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32136");
		base.gameObject.transform.Find("Description/Boss HP/lbl_boss").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32141");
		base.gameObject.transform.Find("Description/attacks_remaining/lbl").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32143");
		base.gameObject.transform.Find("Description/time_left/lbl").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32142");
		base.gameObject.transform.Find("Description/lbl_footer").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32146");
		base.gameObject.transform.Find("Description/lbl_footer").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32146");
		base.gameObject.transform.Find("Description/BTN_Attack/Button/txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32151");
		base.gameObject.transform.Find("Description/BTN_Attack_Off/Button/txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32151");
		base.gameObject.transform.Find("ScrollView/Header/txt_rank").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32137");
		base.gameObject.transform.Find("ScrollView/Header/txt_name").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32138");
		base.gameObject.transform.Find("ScrollView/Header/txt_damage").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32139");
		// Row building needs m_roster and m_ack, which are set at the top of this method.
		this.InitializeList();
	}

	public void Refresh(PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_ATTACK_ACK ack, GAME.BARON_NODE_ROSTER_INFO[] roster)
	{
		// Clones from the last build are destroyed first; otherwise Initialize would add a second
		// set of rows.
		if (this.m_infoItemsArray != null)
		{
			for (int i = 0; i < this.m_infoItemsArray.Length; i++)
			{
				UnityEngine.Object.Destroy(this.m_infoItemsArray[i].mainObj);
			}
		}
		this.Initialize(ack, roster);
	}

	public void Update()
	{
		if (this.m_ack == null)
		{
			return;
		}
		// Current Unix time in whole seconds, in the same units as the reply's timestamp.
		long nowSeconds = Convert.ToInt64(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds);
		long elapsedSeconds = (long)((int)(nowSeconds - this.m_ack.i64Timestamp));
		// For example, a timestamp 1000 seconds old leaves 86400 − 1000 = 85400 seconds.
		long remainingSeconds = this.m_SecondsInDay - elapsedSeconds;
		this.m_txtTimeLeft.text = TextHelper.SecondsToTimeLeft((int)remainingSeconds, false);
	}

	private void OnListScroll(Vector2 posVec)
	{
		// GetComponentInParent checks the scroll view's own object first, so this is normally its
		// own RectTransform, the visible area.
		RectTransform componentInParent = this.m_scrollView.GetComponentInParent<RectTransform>();
		float threshold = 0.01f;
		// Markers change only when the content is taller than the visible area; short lists keep
		// whatever InitializeList set.
		if (componentInParent != null && this.m_scrollView.content != null && componentInParent.rect.height < this.m_scrollView.content.rect.height)
		{
			// Within 0.01 of the top, the top marker hides; within 0.01 of the bottom, the bottom
			// marker hides; anywhere between, both show.
			if (posVec.y > 1f - threshold)
			{
				this.m_goScrollFadeTop.SetActive(false);
			}
			else if (posVec.y < threshold)
			{
				this.m_goScrollFadeBottom.SetActive(false);
			}
			else
			{
				this.m_goScrollFadeBottom.SetActive(true);
				this.m_goScrollFadeTop.SetActive(true);
			}
		}
	}

	public void InitializeList()
	{
		this.m_infoItemsArray = new TerritoryBaronNodeDlg_TabBaron_BossAttack_UGUI.InfoItemComponents[this.m_roster.Length];
		for (int i = 0; i < this.m_roster.Length; i++)
		{
			this.InitInfoListItem(this.m_roster[i], i);
		}
		// The template is hidden only after cloning; each clone activates itself at the end of
		// InitInfoListItem.
		this.m_infoPrototype.SetActive(false);
		if (this.m_goScrollFadeTop != null && this.m_goScrollFadeBottom != null)
		{
			// More than two rows is treated as overflowing the view, so the list starts at the top
			// with only the bottom marker visible.
			if (this.m_roster.Length > 2)
			{
				this.m_goScrollFadeBottom.SetActive(true);
				this.m_goScrollFadeTop.SetActive(false);
			}
			else
			{
				this.m_goScrollFadeBottom.SetActive(false);
				this.m_goScrollFadeTop.SetActive(false);
			}
		}
		this.SetListOrder();
		// This runs after sorting, so the numeric ranks that SetListOrder wrote are replaced by
		// "-" for non-contributors. Index i matches across both arrays because they were sorted by
		// the same rule, and rows that tie under it share the same contributed flag.
		for (int i = 0; i < this.m_roster.Length; i++)
		{
			if (this.m_roster[i].i08Contributed == 0)
			{
				this.m_infoItemsArray[i].txtRank.text = "-";
			}
		}
	}

	private void InitInfoListItem(GAME.BARON_NODE_ROSTER_INFO rosterData, int index)
	{
		this.m_infoItemsArray[index] = new TerritoryBaronNodeDlg_TabBaron_BossAttack_UGUI.InfoItemComponents();
		this.m_infoItemsArray[index].data = rosterData;
		if (this.m_infoPrototype == null)
		{
			return;
		}
		GameObject itemObject = UnityEngine.Object.Instantiate<GameObject>(this.m_infoPrototype);
		itemObject.name = "roster_info " + index.ToString();
		this.m_infoItemsArray[index].mainObj = itemObject;
		if (itemObject == null)
		{
			return;
		}
		GameObject rankFirstObject = null;
		GameObject rankAllObject = null;
		Transform[] componentsInChildren = itemObject.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			Transform transform = componentsInChildren[i];
			string childName = transform.name;
			if (childName != null)
			{
				if (childName == "BTN_Info")
				{
					this.m_infoItemsArray[index].btnGo = transform.GetComponent<Button>();
				}
				else if (childName == "txt_player_name")
				{
					this.m_infoItemsArray[index].txtName = transform.GetComponent<Text>();
				}
				else if (childName == "txt_rank")
				{
					this.m_infoItemsArray[index].txtRank = transform.GetComponent<Text>();
				}
				else if (childName == "txt_percent")
				{
					this.m_infoItemsArray[index].txtDamagePercent = transform.GetComponent<Text>();
				}
				else if (childName == "txt_damage")
				{
					this.m_infoItemsArray[index].txtDamageDealt = transform.GetComponent<Text>();
				}
				else if (childName == "txt_attack")
				{
					this.m_infoItemsArray[index].txtAttack = transform.GetComponent<Text>();
				}
				else if (childName == "Progress")
				{
					this.m_infoItemsArray[index].objBar = transform.gameObject;
				}
				else if (childName == "green")
				{
					this.m_infoItemsArray[index].rectBar = transform.GetComponent<RectTransform>();
				}
				else if (childName == "Rank_1")
				{
					rankFirstObject = transform.gameObject;
				}
				else if (childName == "Rank_all")
				{
					rankAllObject = transform.gameObject;
				}
			}
		}
		// false keeps the template's local layout values, so the clone sits in the same list
		// container as the template.
		itemObject.transform.SetParent(this.m_infoPrototype.transform.parent.transform, false);
		if (this.m_infoItemsArray[index].btnGo != null)
		{
			this.m_infoItemsArray[index].btnGo.onClick.AddListener(delegate
			{
			});
		}
		global::BABEL_GUILDBOSS babelGuildBossinfo = NrTSingleton<BabelTowerManager>.Instance.GetBabelGuildBossinfo((short)this.m_ack.i32BossID);
		// Share of the boss's maximum HP dealt by this member; for example, 1500 of 10000 gives
		// 0.15, shown as "15%", with the green bar scaled to 0.15.
		float damageRatio = (float)rosterData.i64DamageDealt / (float)babelGuildBossinfo.m_nBossMaxHP;
		if (this.m_infoItemsArray[index].txtName != null)
		{
			this.m_infoItemsArray[index].txtName.text = TKString.NEWString(rosterData.szPlayerName);
		}
		if (this.m_infoItemsArray[index].txtDamageDealt != null)
		{
			this.m_infoItemsArray[index].txtDamageDealt.text = rosterData.i64DamageDealt.ToString();
		}
		if (this.m_infoItemsArray[index].txtDamagePercent != null)
		{
			this.m_infoItemsArray[index].txtDamagePercent.text = (damageRatio * 100f).ToString() + "%";
		}
		if (this.m_infoItemsArray[index].rectBar != null)
		{
			Vector3 localScale = this.m_infoItemsArray[index].rectBar.localScale;
			localScale.x = damageRatio;
			this.m_infoItemsArray[index].rectBar.localScale = localScale;
		}
		// Contributors show the damage bar and the Rank_1 marker; others show the attack text and
		// the Rank_all marker.
		if (rosterData.i08Contributed == 1)
		{
			this.m_infoItemsArray[index].objBar.SetActive(true);
			this.m_infoItemsArray[index].txtAttack.gameObject.SetActive(false);
			rankFirstObject.SetActive(true);
			rankAllObject.SetActive(false);
		}
		else
		{
			this.m_infoItemsArray[index].objBar.SetActive(false);
			this.m_infoItemsArray[index].txtAttack.gameObject.SetActive(true);
			rankFirstObject.SetActive(false);
			rankAllObject.SetActive(true);
		}
		this.m_infoItemsArray[index].txtAttack.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32416");
		itemObject.SetActive(true);
	}

	private int CompareDamage(TerritoryBaronNodeDlg_TabBaron_BossAttack_UGUI.InfoItemComponents a, TerritoryBaronNodeDlg_TabBaron_BossAttack_UGUI.InfoItemComponents b)
	{
		return this.CompareRoster(a.data, b.data);
	}

	private int CompareRoster(GAME.BARON_NODE_ROSTER_INFO a, GAME.BARON_NODE_ROSTER_INFO b)
	{
		if (a.i08Contributed != b.i08Contributed)
		{
			return -a.i08Contributed.CompareTo(b.i08Contributed);
		}
		return -a.i64DamageDealt.CompareTo(b.i64DamageDealt);
	}

	private void SetListOrder()
	{
		// Returning early on an empty roster also avoids reading row 0 for the layout group below.
		if (this.m_infoItemsArray.Length == 0)
		{
			return;
		}
		Array.Sort<TerritoryBaronNodeDlg_TabBaron_BossAttack_UGUI.InfoItemComponents>(this.m_infoItemsArray, new Comparison<TerritoryBaronNodeDlg_TabBaron_BossAttack_UGUI.InfoItemComponents>(this.CompareDamage));
		Array.Sort<GAME.BARON_NODE_ROSTER_INFO>(this.m_roster, new Comparison<GAME.BARON_NODE_ROSTER_INFO>(this.CompareRoster));
		for (int i = 0; i < this.m_infoItemsArray.Length; i++)
		{
			// Sibling order sets the on-screen order inside the vertical layout.
			this.m_infoItemsArray[i].mainObj.transform.SetSiblingIndex(i);
			this.m_infoItemsArray[i].txtRank.text = (i + 1).ToString();
		}
		VerticalLayoutGroup layoutGroup = this.m_infoItemsArray[0].mainObj.transform.parent.GetComponent<VerticalLayoutGroup>();
		layoutGroup.CalculateLayoutInputVertical();
	}

	public void AttackBaronNodeIndividual()
	{
	}

	/// <summary>
	/// Shows one notice when the local player is on the roster (and so has already attacked) and
	/// another when they are not on it.
	/// </summary>
	public void OnClickAttackOffButton(GAME.BARON_NODE_ROSTER_INFO[] roster)
	{
		bool isInRoster = false;
		for (int i = 0; i < roster.Length; i++)
		{
			if (roster[i].i64PersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
			{
				isInRoster = true;
				break;
			}
		}
		if (isInRoster)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5056"), SYSTEM_MESSAGE_TYPE.KEY_BUTTON_INFO);
		}
		else
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5057"), SYSTEM_MESSAGE_TYPE.KEY_BUTTON_INFO);
		}
	}

	/// <summary>
	/// One cloned roster row: its source data, its object, and the widgets found inside it.
	/// </summary>
	private class InfoItemComponents
	{
		public GAME.BARON_NODE_ROSTER_INFO data;

		public GameObject mainObj;

		public Button btnGo;

		public Text txtName;

		public Text txtRank;

		public Text txtDamageDealt;

		public Text txtDamagePercent;

		public RectTransform rectBar;

		public GameObject objBar;

		public Text txtAttack;
	}
}
