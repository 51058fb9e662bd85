/*
 * A main-layer form creates a new clan or edits the current one from a single panel. SetMode
 * stores the mode and cost, strips the mode-specific listeners and then runs the setup for that
 * mode. That setup fills labels, loads the starting sigil and colours, and re-adds the handlers.
 * The sigil and colour handlers keep the chosen icon and colour IDs in three byte fields.
 * OnCreateClan or OnSaveChanges later copies those fields into request packets. Refresh replays
 * the last SetMode call so the panel can be rebuilt with the same mode and cost.
 */
using UnityEngine;
using UnityEngine.UI;
using GAME;
using GameMessage;
using PROTOCOL;
using UnityForms;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

public class ClanInputFieldDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// MODE_MAX doubles as the "no mode yet" value and as the upper bound that SetMode uses to
	/// reject bad modes.
	/// </summary>
	public enum CLAN_INPUT_FIELD_DLG_MODE
	{
		CREATE_CLAN = 0,
		EDIT_CLAN = 1,
		CLAN_SEARCH = 2,
		MODE_MAX,
	}

	/// <summary>
	/// This is fetched in InitializeComponent, so every other method assumes the panel prefab
	/// carries ClanInputFieldDlg_Controls.
	/// </summary>
	private ClanInputFieldDlg_Controls m_control = null;
	/// <summary>
	/// The sigil number is 1 to 10 and goes into the sprite name and the packets' decal ID. The
	/// colour fields are indices 0 to 10 into the colour tables and toggle arrays.
	/// </summary>
	private byte m_clanIcon;
	private byte m_clanBackgroundColor;
	private byte m_clanSigilColor;

	protected int m_cost;
	protected CLAN_INPUT_FIELD_DLG_MODE m_eMode = CLAN_INPUT_FIELD_DLG_MODE.MODE_MAX;

	public ClanInputFieldDlg_UGUI()
	{
	}

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Clans/Clan_Create", FormLayer_UGUI.MAIN);
		ShowSceneType = FormsManager.FORM_TYPE_MAIN;

		m_control = Panel.GetComponent<ClanInputFieldDlg_Controls>();
	}

	public override void SetComponent()
	{
		// The close listener is added once here and is never removed by ClearModeListeners, so it
		// survives every SetMode call.
		if (m_control.m_btnClose != null)
			m_control.m_btnClose.onClick.AddListener(() => Close());

		// The form starts hidden; SetMode calls Show once the fields are filled.
		Hide();
	}

	public void Refresh()
	{
		SetMode(m_eMode, m_cost);
	}

	/// <summary>
	/// Without this step, each SetMode or Refresh would stack another copy of every handler. One
	/// tap would then, for example, move the sigil twice or send two create requests.
	/// </summary>
	private void ClearModeListeners()
	{
		m_control.m_btnHardCurrency.onClick.RemoveAllListeners();
		m_control.m_btnSigilLeft.onClick.RemoveAllListeners();
		m_control.m_btnSigilRight.onClick.RemoveAllListeners();
		m_control.m_btnCreate.onClick.RemoveAllListeners();
		m_control.m_btnConfirmOK.onClick.RemoveAllListeners();
		m_control.m_btnConfirmCancel.onClick.RemoveAllListeners();
		for (int i = 0; i < 11; ++i)
		{
			m_control.m_togBackgroundColor[i].onValueChanged.RemoveAllListeners();
			m_control.m_togSigilColor[i].onValueChanged.RemoveAllListeners();
		}
	}

	public void SetMode(CLAN_INPUT_FIELD_DLG_MODE eMode, long cost)
	{
		// An out-of-range mode keeps the previous m_eMode. If no valid mode was ever set, m_eMode
		// stays MODE_MAX, no case matches, and the form is still shown.
		if (eMode >= CLAN_INPUT_FIELD_DLG_MODE.CREATE_CLAN &&
			eMode < CLAN_INPUT_FIELD_DLG_MODE.MODE_MAX)
			m_eMode = eMode;

		// The cost is stored as an int so that Refresh can pass it back in.
		m_cost = (int)cost;

		ClearModeListeners();

		// CLAN_SEARCH only reaches Show, with the listeners already cleared.
		switch (m_eMode)
		{
			case CLAN_INPUT_FIELD_DLG_MODE.CREATE_CLAN:
				{
					SetupClanCreate((int)cost);
				}
				break;

			case CLAN_INPUT_FIELD_DLG_MODE.EDIT_CLAN:
				{
					SetupClanEdit();
				}
				break;

			case CLAN_INPUT_FIELD_DLG_MODE.CLAN_SEARCH:
				{
				}
				break;
		}

		Show();
	}

	private void SetupClanCreate(int cost)
	{
		m_control.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19911");

		// The count of item 70000 fills the hard-currency label. The same item ID is checked
		// against the create cost in OnCreateClan.
		int hardCurrency = NkUserInventory.GetInstance().Get_First_ItemCnt(70000);
		m_control.m_txtHardCurrency.text = TextHelper.Display(hardCurrency);
		m_control.m_btnHardCurrency.onClick.AddListener(OnClickHardCurrency);

		m_control.m_txtClanNameLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19901");
		m_control.m_txtClanNameDefault.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19903");
		m_control.m_txtClanNameCharacterLimit.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19902");

		m_control.m_txtClanDescLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19898");
		m_control.m_txtClanDescDefault.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19899");
		m_control.m_txtClanDescCharacterLimit.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19900");

		m_control.m_txtSymbolLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19895");
		m_control.m_txtChooseSigilColor.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19896");
		m_control.m_txtChooseBackgroundColor.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19897");

		m_control.m_txtCreateLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19894");

		// Creation always starts from sigil 1 with colour index 0 for both the sigil and the
		// background.
		m_clanIcon = 1;
		string sigilName = string.Format("SoC_clanicon_{0}", m_clanIcon.ToString());
		m_control.m_imgSigil.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(sigilName, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
		m_control.m_btnSigilLeft.onClick.AddListener(() => OnSwitchSigil(false));
		m_control.m_btnSigilRight.onClick.AddListener(() => OnSwitchSigil(true));

		m_clanSigilColor = 0;
		m_control.m_imgSigil.color = GAME.CommonDefine.GUI_COLOR_CLAN_SIGIL[m_clanSigilColor];

		m_clanBackgroundColor = 0;
		m_control.m_imgBackground.color = GAME.CommonDefine.GUI_COLOR_CLAN_BACKGROUND[m_clanSigilColor];
		// The copy into index is needed because a lambda captures the loop variable itself.
		// Without the copy, every toggle would report 11 once the loop ends.
		for (int i = 0; i < 11; ++i)
		{
			int index = i;
			m_control.m_togBackgroundColor[i].onValueChanged.AddListener((bool isOn) => OnBackgroundColorChanged(isOn, index));
			m_control.m_togSigilColor[i].onValueChanged.AddListener( (bool isOn) => OnSigilColorChanged(isOn, index));
		}

		// The listeners are already attached, so switching these toggles on runs the colour
		// handlers for index 0. A toggle that is already on raises no event.
		m_control.m_togSigilColor[0].isOn = true;
		m_control.m_togBackgroundColor[0].isOn = true;

		m_control.m_btnCreate.onClick.AddListener(() => OnCreateClan());

		m_control.m_txtCreateButton.text = TextHelper.Display(cost);
	}

	private void SetupClanEdit()
	{
		m_control.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("340");

		int hardCurrency = NkUserInventory.GetInstance().Get_First_ItemCnt(70000);
		m_control.m_txtHardCurrency.text = TextHelper.Display(hardCurrency);
		m_control.m_btnHardCurrency.onClick.AddListener(OnClickHardCurrency);

		m_control.m_txtClanNameLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19901");
		m_control.m_txtClanNameDefault.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19903");
		m_control.m_txtClanNameCharacterLimit.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19902");

		m_control.m_txtClanDescLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19898");
		m_control.m_txtClanDescDefault.text = NrTSingleton<NewGuildManager>.Instance.GetGuildMessage();
		m_control.m_txtClanDescValue.text = NrTSingleton<NewGuildManager>.Instance.GetGuildMessage();
		m_control.m_txtClanDescCharacterLimit.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19900");

		m_control.m_txtSymbolLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19895");
		m_control.m_txtChooseSigilColor.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19896");
		m_control.m_txtChooseBackgroundColor.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19897");

		m_control.m_txtCreateLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19894");

		// Edit mode starts from the guild's current flag. Its decal and colour IDs must be within
		// the ranges above, or the sprite name and the array indexing fail.
		m_clanIcon = NrTSingleton<NewGuildManager>.Instance.GetGuildFlag().GetDecal();
		string sigilName = string.Format("SoC_clanicon_{0}", m_clanIcon.ToString());
		m_control.m_imgSigil.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(sigilName, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
		m_control.m_btnSigilLeft.onClick.AddListener(() => OnSwitchSigil(false));
		m_control.m_btnSigilRight.onClick.AddListener(() => OnSwitchSigil(true));

		m_clanSigilColor = NrTSingleton<NewGuildManager>.Instance.GetGuildFlag().GetDecalColor();
		m_control.m_imgSigil.color = GAME.CommonDefine.GUI_COLOR_CLAN_SIGIL[m_clanSigilColor];

		m_clanBackgroundColor = NrTSingleton<NewGuildManager>.Instance.GetGuildFlag().GetBackgroundPrimaryColor();
		m_control.m_imgBackground.color = GAME.CommonDefine.GUI_COLOR_CLAN_BACKGROUND[m_clanBackgroundColor];
		for (int i = 0; i < 11; ++i)
		{
			int index = i;
			m_control.m_togBackgroundColor[i].onValueChanged.AddListener((bool isOn) => OnBackgroundColorChanged(isOn, index));
			m_control.m_togSigilColor[i].onValueChanged.AddListener((bool isOn) => OnSigilColorChanged(isOn, index));
		}

		// Turning on the saved colours' toggles shows them selected and, through the handlers,
		// rewrites the same colour fields.
		m_control.m_togSigilColor[m_clanSigilColor].isOn = true;
		m_control.m_togBackgroundColor[m_clanBackgroundColor].isOn = true;

		// Name entry is locked and the create button is swapped for OK/Cancel. OK saves the
		// changes, and Cancel closes without sending anything.
		m_control.m_objNameLocked.SetActive(true);
		m_control.m_btnCreate.gameObject.SetActive(false);

		m_control.m_objConfirmButtons.SetActive(true);
		m_control.m_btnConfirmOK.onClick.AddListener(() => OnSaveChanges());
		m_control.m_btnConfirmCancel.onClick.AddListener(() => Close());
	}

	private void OnClickHardCurrency()
	{
		Shop_LowCurrency_UGUI ui = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
		// The mini-shop is given the item ID, the player's count of it and the clan creation cost.
		ui.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_HC, 70000, NkUserInventory.GetInstance().Get_First_ItemCnt(70000), NrTSingleton<NewGuildManager>.Instance.GetCreateMoney());
	}

	private void OnSwitchSigil(bool forward)
	{
		if (forward)
		{
			// The sigil wraps within 1 to 10. Going forward from 10 gives 11, which resets to 1.
			// Going back from 1 gives 0, which resets to 10.
			m_clanIcon += 1;
			if (m_clanIcon > 10)
				m_clanIcon = 1;
		}
		else
		{
			m_clanIcon -= 1;
			if (m_clanIcon < 1)
				m_clanIcon = 10;
		}

		string sigilName = string.Format("SoC_clanicon_{0}", m_clanIcon.ToString());
		m_control.m_imgSigil.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(sigilName, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
	}

	/// <summary>
	/// Only the toggle that turns on updates the state. The off event that a deselected toggle may
	/// send is ignored.
	/// </summary>
	private void OnBackgroundColorChanged(bool isOn, int index)
	{
		if (isOn)
		{
			m_clanBackgroundColor = (byte)index;
			m_control.m_imgBackground.color = CommonDefine.GUI_COLOR_CLAN_BACKGROUND[index];
		}
	}

	private void OnSigilColorChanged(bool isOn, int index)
	{
		if (isOn)
		{
			m_clanSigilColor = (byte)index;
			m_control.m_imgSigil.color = CommonDefine.GUI_COLOR_CLAN_SIGIL[index];
		}
	}

	/// <summary>
	/// The checks run in order, and the first failure posts its notify text and returns before
	/// anything is sent. The name must be 1 to 14 characters and free of filtered characters. The
	/// description must be 1 to 140 characters. For example, a 15-character name stops at the
	/// second check even if the description is empty.
	/// </summary>
	public void OnCreateClan()
	{
		string strClanName = m_control.m_txtClanNameValue.text;
		string strClanDesc = m_control.m_txtClanDescValue.text;

		if (strClanName.Length == 0)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("264"), SYSTEM_MESSAGE_TYPE.INFORMATION_MSG + 1);
			return;
		}

		if ( strClanName.Length > 14 )
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("262"), SYSTEM_MESSAGE_TYPE.INFORMATION_MSG + 1);
			return;
		}

		if( NrTSingleton<NewGuildManager>.Instance.IsFilterSpecialCharacters(strClanName) )
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("79"), SYSTEM_MESSAGE_TYPE.INFORMATION_MSG + 1);
			return;
		}

		if( strClanDesc.Length == 0 )
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("746"), SYSTEM_MESSAGE_TYPE.INFORMATION_MSG + 1);
			return;
		}

		if ( strClanDesc.Length > 140 )
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("745"), SYSTEM_MESSAGE_TYPE.INFORMATION_MSG + 1);
			return;
		}

		// If the player holds less of item 70000 than the creation cost, the shop opens instead of
		// a request being sent.
		if (NrTSingleton<NewGuildManager>.Instance.GetCreateMoney() > NkUserInventory.GetInstance().Get_First_ItemCnt(70000))
		{
			Shop_LowCurrency_UGUI ui = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
			ui.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_HC, 70000, NkUserInventory.GetInstance().Get_First_ItemCnt(70000), NrTSingleton<NewGuildManager>.Instance.GetCreateMoney());
			return;
		}
		
		// The level requirement is inserted into the notify text through its "count" parameter.
		if(NrTSingleton<NewGuildManager>.Instance.GetLevelForCreate() > NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel() )
		{
			string strMsg = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref strMsg, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("88"),
				"count", NrTSingleton<NewGuildManager>.Instance.GetLevelForCreate() );
			Main_UI_SystemMessage_UGUI.ADDMessage( strMsg, SYSTEM_MESSAGE_TYPE.INFORMATION_MSG + 1 );
			return;
		}

		// The purchase is recorded with the current item count and the cost before the create
		// packet is sent.
		NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_CLAN_CREATE, NkUserInventory.GetInstance().Get_First_ItemCnt(70000), NrTSingleton<NewGuildManager>.Instance.GetCreateMoney(), 70000, strClanName, false, false, false);

		GS_NEWGUILD_CREATE_REQ newGuild = new GS_NEWGUILD_CREATE_REQ();
		TKString.StringChar(strClanName, ref newGuild.strGuildName);

		string filteredText = strClanDesc;
		// The handler returns the string "true" when word replacement is on. Only the description
		// is filtered; the name is sent as typed.
		if ("true" == MsgHandler.HandleReturn<string>("ReservedWordManagerIsUse"))
		{
			filteredText = MsgHandler.HandleReturn<string>("ReservedWordManagerReplaceWord", strClanDesc);
		}
		TKString.StringChar(filteredText, ref newGuild.strGuildMessage);

		// The colour and sigil IDs are the ones the toggles and arrow buttons last chose.
		newGuild.ui8BackgroundColorID = m_clanBackgroundColor;

		newGuild.ui8DecalID = m_clanIcon;

		newGuild.ui8DecalColorID = m_clanSigilColor;

		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.PKID_GS_NEWGUILD_CREATE_REQ, newGuild);
	}

	/// <summary>
	/// Up to two independent requests may go out, and the dialog closes either way.
	/// </summary>
	public void OnSaveChanges()
	{
		string strClanDesc = m_control.m_txtClanDescValue.text;

		// A description over 140 characters aborts before anything is sent, so the dialog stays
		// open.
		if (strClanDesc.Length > 140)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("745"), SYSTEM_MESSAGE_TYPE.INFORMATION_MSG + 1);
			return;
		}

		// An empty or unchanged description sends no update. For example, editing only the sigil
		// colour sends just the emblem packet below.
		if (strClanDesc.Length > 0 && strClanDesc != NrTSingleton<NewGuildManager>.Instance.GetGuildMessage())
		{
			GS_NEWGUILD_UPDATE_REQ kPacket = new GS_NEWGUILD_UPDATE_REQ();

			string filteredText = strClanDesc;
			if ("true" == MsgHandler.HandleReturn<string>("ReservedWordManagerIsUse"))
			{
				filteredText = MsgHandler.HandleReturn<string>("ReservedWordManagerReplaceWord", filteredText);
			}
			TKString.StringChar(filteredText, ref kPacket.strGuildMessage);

			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.PKID_GS_NEWGUILD_UPDATE_REQ, kPacket );
		}

		NewGuildEmblemFlag kCurEmblem   = NrTSingleton<NewGuildManager>.Instance.GetGuildFlag();
		byte ui8CurDecal                = kCurEmblem.GetDecal();
		byte ui8CurDecalColor           = kCurEmblem.GetDecalColor();
		byte ui8CurBackgroundColor      = kCurEmblem.GetBackgroundPrimaryColor();

		// The emblem request is sent only when at least one of the three IDs differs from the
		// guild's current flag.
		if ( m_clanIcon != ui8CurDecal || m_clanSigilColor != ui8CurDecalColor || m_clanBackgroundColor != ui8CurBackgroundColor )
		{
			GS_NEWGUILD_EMBLEM_SET_REQ kPacket = new GS_NEWGUILD_EMBLEM_SET_REQ();
			kPacket.i64GuildID                  = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
			kPacket.ui8DecalID                  = m_clanIcon;
			kPacket.ui8DecalColorID             = m_clanSigilColor;
			kPacket.ui8BackgroundPrimaryColorID = m_clanBackgroundColor;

			SendPacket.GetInstance().SendObject( eGAME_PACKET_ID.PKID_GS_NEWGUILD_EMBLEM_SET_REQ, kPacket );
		}

		Close();
	}

}
