/*
 * Drives the player's own profile dialog, with profile and settings pages switched by tab toggles.
 * SetComponent localizes labels, wires the listeners and then calls Setup. Setup fills level,
 * experience and player ID, requests the profile from the server, and loads the audio, battery and
 * Facebook state. Server replies are handled by OnProfileAck and OnCaptainSet, and
 * FacebookConnected switches the Facebook controls to the connected state. The screen view pushed
 * in SetComponent is popped in OnClose, which also shows the main HUD again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ResData;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

public class ProfileYoursDlg_UGUI : Form_UGUI
{
	private ProfileYoursDlg_Control	m_control;
	/// <summary>
	/// Stays -1 until Setup reads the person ID.
	/// </summary>
	private long					m_playerID = -1;
	
	public ProfileYoursDlg_UGUI()
	{
	}
	
	#region PROPERTIES

	public long	PlayerID
	{
		get { return m_playerID; }
	}
	#endregion


	public override void	InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Social/Your_Profile", FormLayer_UGUI.MAIN);
		m_control = Panel.GetComponent<ProfileYoursDlg_Control>();
	}

	public override void	SetComponent()
	{
		// m_btnClose, m_txtHeader, m_txtCode, m_txtLevel and m_portSoldier come from the base
		// control class, not ProfileYoursDlg_Control.
		m_control.m_btnClose.onClick.AddListener(Close);
		m_control.SetComponentCommon();
		m_control.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196053");
		m_control.m_lblTabProfile.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196054");
		m_control.m_lblTabSettings.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196055");
		m_control.m_lblTabVip.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196056");
		m_control.m_lblNextLevel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196057");
		m_control.m_lblBattleLogs.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196064");
		m_control.m_lblCaptain.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196065");
		m_control.m_lblFacebookOn.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203097");
		m_control.m_lblFacebookOff.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203098");
		m_control.m_lblBatteryLife.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203088");
		m_control.m_lblBatteryLifeDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203095");
		string textVersionFormat = string.Empty;
		// Fills the Version parameter of a localized template with the application version.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref textVersionFormat, new object[] { NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203096"), "Version", Application.version });
		m_control.m_txtVersion.text = textVersionFormat;
		m_control.m_txtVersion2.text = string.Format("State of Chaos\nClient Ver. {0}", Application.version);

		m_control.m_btnCaptain.onClick.AddListener(OnBtnCaptain);
		m_control.m_btnBattleLogs.onClick.AddListener(OnBtnBattleLogs);
		m_control.m_btnHistory.onClick.AddListener(OnBtnHistory);
		
		m_control.m_togProfile.onValueChanged.AddListener(OnTogProfile);
		m_control.m_togSetting.onValueChanged.AddListener(OnTogSettings);
		m_control.m_togVip.onValueChanged.AddListener(OnTogVip);

		m_control.m_togMusic.onValueChanged.AddListener(OnToggleMusicPlaying);
		m_control.m_togSFX.onValueChanged.AddListener(OnToggleSFXPlaying);
		m_control.m_togBatteryLife.onValueChanged.AddListener(OnToggleBattery);

		m_control.m_btnPrivacy.onClick.AddListener(OnClickPrivacy);
		m_control.m_btnLegal.onClick.AddListener(OnClickLegal);
		m_control.m_btnSupport.gameObject.SetActive(true);
		m_control.m_btnSupport.onClick.AddListener(OnClickSupport);
		
		m_control.m_btnFacebookOn.onClick.AddListener(OnClickFacebookOn);
		m_control.m_btnFacebookOff.onClick.AddListener(OnClickFacebookOff);

		m_control.m_goFooter.SetActive(true);
		m_control.m_btnKillAccount.gameObject.SetActive(false);		//button currently disabled
		m_control.m_btnCheats.gameObject.SetActive(false);			//button currently disabled

		// Setup runs after the listeners are added, and assigning Toggle.isOn there fires
		// onValueChanged when the value changes. So the music, SFX and battery handlers can run
		// once with the loaded state.
		Setup();
		NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_YOUR_PROFILE);
	}

	public override void OnClose()
	{
		base.OnClose();
		// Pops the screen view pushed at the end of SetComponent.
		NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_YOUR_PROFILE);
		Main_HUD_Dlg_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		// The HUD is re-shown only if that form exists as a Main_HUD_Dlg_UGUI.
		if (form != null)
		{
			form.Show();
			form.ReturnFromDlg();
		}
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	public void Setup()
	{
		UpdatePlayerLevelAndExp();
		UpdateSoldierInfo();
		
		//Player ID
		m_playerID = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1).GetPersonID();
		GS_CHAR_PROFILE_REQ request = new GS_CHAR_PROFILE_REQ();
		request.i64PersonID = m_playerID;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GH_CHAR_PROFILE_REQ, request);
		
		m_control.m_txtCode.text = m_playerID.ToString();
		m_control.m_txtSettingsPlayerID.text = m_playerID.ToString();

		//settings
		m_control.m_togMusic.isOn = !TsAudio.IsMusicEnabled();
		m_control.m_togSFX.isOn = !TsAudio.IsSFXEnabled();
		// The presence of the FacebookID key alone decides which Facebook label and button pair is
		// visible.
		if (!PlayerPrefs.HasKey("FacebookID"))
		{
			m_control.m_lblFacebookOn.gameObject.SetActive(true);
			m_control.m_lblFacebookOff.gameObject.SetActive(false);
			m_control.m_btnFacebookOn.gameObject.SetActive(true);
			m_control.m_btnFacebookOff.gameObject.SetActive(false);
		}
		else
		{
			m_control.m_lblFacebookOn.gameObject.SetActive(false);
			m_control.m_lblFacebookOff.gameObject.SetActive(true);
			m_control.m_btnFacebookOn.gameObject.SetActive(false);
			m_control.m_btnFacebookOff.gameObject.SetActive(true);
		}
		// SavePower holds 1 for on and 0 otherwise, and reads as 0 when unset; OnToggleBattery
		// writes it.
		m_control.m_togBatteryLife.isOn = (1 == PlayerPrefs.GetInt("SavePower", 0));
	}

	public void	OnProfileAck(GS_CHAR_PROFILE_ACK ack)
	{
		// Level and exp are refreshed after SetupCommon fills the common fields from the reply.
		m_control.SetupCommon(ack);
		UpdatePlayerLevelAndExp();
	}

	// PROTOCOL.GAME.GS_CHARACTER_CAPTAIN_SET_ACK
	public void OnCaptainSet(GS_CHARACTER_CAPTAIN_SET_ACK ack)
	{
		// A non-zero result is only logged.
		if (ack.i32Result != 0)
		{
			Debug.LogError("Something went wrong when setting the captain.");
		}
	}

	private void UpdatePlayerLevelAndExp()
	{
		NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		if (m_control.m_txtLevel != null)
		{
			m_control.m_txtLevel.text = charInfo.PlayerLevel.ToString();
		}

		long currPlayerExp = charInfo.PlayerXP;
		long nextLevelDelta = NrTSingleton<NkLevelManager>.Instance.GetNextDeltaExpSoldier("PLAYER", charInfo.PlayerLevel);
		// Subtracts the level's GetExpSoldier value from total XP; for example, XP 1500 against
		// 1000 gives 500.
		long expRemainingToNextLevel = currPlayerExp - NrTSingleton<NkLevelManager>.Instance.GetExpSoldier("PLAYER", charInfo.PlayerLevel);

		if (m_control.m_sldExp != null)
		{
			m_control.m_sldExp.maxValue = 1; 

			// Clamping a non-positive delta to 1 avoids division by zero; with 500 progress and a
			// delta of 2000, the slider reads 0.25.
			if (nextLevelDelta <= 0)
				nextLevelDelta = 1;
            m_control.m_sldExp.value = (1f * expRemainingToNextLevel / nextLevelDelta);
		}
		m_control.m_txtCurrent.text = expRemainingToNextLevel.ToString();

		// Above level 50, the total text shows the progress value itself without a slash; at 50 or
		// below, it shows "/" and the next delta, such as /2000.
		if (charInfo.PlayerLevel > 50)
		{
			m_control.m_txtTotal.text = expRemainingToNextLevel.ToString();
		}
		else
		{
			m_control.m_txtTotal.text = "/" + NrTSingleton<NkLevelManager>.Instance.GetNextDeltaExpSoldier("PLAYER", charInfo.PlayerLevel).ToString();
		}
	}
	
	private void UpdateSoldierInfo()
	{
		NrPersonInfoUser myPerson = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		//warriors
		NrSoldierList soldierList = myPerson.GetSoldierList();
		
		int warriorCount = 0;
		// Counts soldier list entries that are present and valid.
		foreach (NkSoldierInfo info in soldierList.m_kSolInfo)
		{
			if (info == null || !info.IsValid())
				continue;
			
			++warriorCount;
		}
		//powerups
		NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
		
		foreach (NkSoldierInfo info in readySolList.GetList().Values)
		{
			NrCharKindInfo charKindInfo = info.GetCharKindInfo();
            // Ready soldiers count only when their kind info exists and lacks that attribute flag.
            if (charKindInfo != null && !charKindInfo.IsATB(576460752303423488L))
			{
				++warriorCount;
			}
			
		}
	}
	
	//==============================================================================================
	//	TABS
	//==============================================================================================
	void	OnTogProfile(bool value)
	{
		// The value is ignored, so the page switch also runs when the toggle is turned off.
		ShowProfile();
	}

	void	OnTogSettings(bool value)
	{
		ShowSettings();
	}

	void	OnTogVip(bool value)
	{
		ShowVIP();
	}
	
	void OnBtnCaptain()
	{
		// The result is null after the cast unless the form is a CaptainSelectorDlg_UGUI; mode and
		// callbacks are set before SetData.
		CaptainSelectorDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CAPTAIN_SELECTOR_DLG) as CaptainSelectorDlg_UGUI;
		if (dlg != null)
		{
			dlg.SetMode(CaptainSelectorDlg_UGUI.eCAPTAIN_SELECTOR_MODE.CAPTAIN_SET);
			dlg.SetCallbacks(OnCaptainSelected, null);
			dlg.SetData();
		}
	}

	void OnCaptainSelected(NkSoldierInfo selectedCharacter)
	{
		// A null selection changes nothing and sends nothing.
		if (selectedCharacter == null)
			return;
		
		// The portrait updates before the server answers the captain request.
		m_control.m_portSoldier.Setup(selectedCharacter);
		
		GS_CHARACTER_CAPTAIN_SET_REQ request;
		request = new GS_CHARACTER_CAPTAIN_SET_REQ();
		request.i64SoldierID = selectedCharacter.GetSolID();
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GSC_CHARACTER_CAPTAIN_SET_REQ, request);
	}

	void OnBtnBattleLogs() 
	{
		var request = new GS_BATTLE_LOGS_REQ();
		// Uses m_kMyCharInfo.m_PersonID rather than the m_playerID cached by Setup.
		request.i64PlayerID = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_BATTLE_LOGS_REQ, request);
	}
	void OnBtnStats()
	{
	}
	void OnBtnHistory()
	{
	}

	private void ShowProfile()
	{
		m_control.m_profileRoot.SetActive(true);
		m_control.m_settingsRoot.SetActive(false);
	}

	private void ShowSettings()
	{
		m_control.m_profileRoot.SetActive(false);
		m_control.m_settingsRoot.SetActive(true);
	}

	private void ShowVIP()
	{
		// The VIP tab hides both pages and shows nothing of its own here.
		m_control.m_profileRoot.SetActive(false);
		m_control.m_settingsRoot.SetActive(false);
	}
	
	private void OnToggleMusicPlaying(bool value)
	{
		TsAudio.SetMusicEnabled(!value);
	}
	
	private void OnToggleSFXPlaying(bool value)
	{
		TsAudio.SetSFXEnabled(!value);
	}
	
	private void OnToggleBattery(bool value)
	{
		// Stores 1 or 0 under SavePower, saves the prefs to disk, then applies the frame-rate
		// setting.
		int mode = value ? 1 : 0;
		PlayerPrefs.SetInt("SavePower", mode);
		PlayerPrefs.Save();
		NmMainFrameWork.ApplySmartFPS();
	}

	//This method is currently unreachable
	private void OnKillAccount()
	{	
		PlayerPrefs.SetInt(FtueDisabler.s_playerPrefFtueDisableTag, 0);	//clear ftue on kill account.

		GS_DELETE_ACCOUNT_REQ request = new GS_DELETE_ACCOUNT_REQ();
		//send packet to server
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GSC_DELETE_ACCOUNT_REQ, request);
		// Reveals the profile_erased child right after sending, without waiting for a reply.
		m_control.transform.FindChild("profile_erased").gameObject.SetActive(true);
	}
	
	private void OnClickCheats()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CHEAT_SELECTOR_DLG);
	}

	private void OnClickPrivacy()
	{
		Application.OpenURL("https://publisher.example/mobile-privacy-policy.html");
	}

	private void OnClickLegal()
	{
		Application.OpenURL("https://publisher.example/mobile-terms-and-conditions.html");
	}

	private void OnClickSupport()
	{
		// Support opens only on Android and iOS; other platforms get a system message instead.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
			string userIdFormatted = TextHelper.Display(charInfo.m_PersonID);
			// The formatted person ID is set as the user identifier before the FAQs open with
			// metadata attached.
			Helpshift.HelpshiftSdk.getInstance().setUserIdentifier(userIdFormatted);
			
			Dictionary<string, object> customMetadata = GenerateMetadataForSupport();
			Helpshift.HelpshiftSdk.getInstance().showFAQsWithMeta(customMetadata);
		}
		else
		{
			Main_UI_SystemMessage_UGUI.ADDMessage("Support is only available on iOS & Android.", SYSTEM_MESSAGE_TYPE.GOODS_MESSAGE);
		}
	}
	
	private void OnClickFacebookOn()
	{
		NmFacebookManager.instance.Login();
	}
	
	private void OnClickFacebookOff()
	{
		NmFacebookManager.instance.Logout();
		// Deleting FacebookID makes the next Setup show the disconnected controls as well.
		PlayerPrefs.DeleteKey("FacebookID");
		
		//update UI
		m_control.m_lblFacebookOn.gameObject.SetActive(true);
		m_control.m_lblFacebookOff.gameObject.SetActive(false);
		m_control.m_btnFacebookOn.gameObject.SetActive(true);
		m_control.m_btnFacebookOff.gameObject.SetActive(false);
	}
	
	public void FacebookConnected()
	{
		//update UI
		m_control.m_lblFacebookOn.gameObject.SetActive(false);
		m_control.m_lblFacebookOff.gameObject.SetActive(true);
		m_control.m_btnFacebookOn.gameObject.SetActive(false);
		m_control.m_btnFacebookOff.gameObject.SetActive(true);
	}
	
	private Dictionary<string, object> GenerateMetadataForSupport()
	{
		Dictionary<string, object> metadata = new Dictionary<string, object>();
		
		//Account ID
		NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
		metadata.Add("User ID", charInfo.m_PersonID);
		
		//Account Name
		NrPersonInfoUser currPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		metadata.Add("User Name", currPersonInfo.GetCharName());

		//Purchase Stats
		int currPremiumItem = NkUserInventory.GetInstance().Get_First_ItemCnt(70000);
		metadata.Add("Premium Currency Amount", currPremiumItem);

		//Guild ID
		long playerGuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		// Guild ID and name are both added only for a positive ID, so any other value omits both
		// keys. Dictionary.Add would throw on a repeated key, and each key here is distinct.
		if (playerGuildID > 0)
		{
			metadata.Add("Alliance ID", playerGuildID);
		}

		//Guild Name
		if (playerGuildID > 0)
		{
			string playerGuildName = NrTSingleton<NewGuildManager>.Instance.GetGuildName();
			metadata.Add("Alliance Name", playerGuildName);
		}
	
		return metadata;
	}
}
