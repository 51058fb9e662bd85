/*
 * Holds the Inspector-assigned widgets for the own-profile dialog. It extends the base profile
 * controls with tab toggles, an experience slider and labels, and profile action buttons. It adds
 * a settings page with audio, battery and Facebook controls, support and legal buttons, and
 * version texts. ProfileYoursDlg_UGUI fills and wires them; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileYoursDlg_Control : ProfileBaseDlg_Control
{
	public Text m_lblTabProfile;
	public Text m_lblTabSettings;
	public Text m_lblTabVip;
	public Text m_lblNextLevel;
	public Text m_txtCurrent;
	public Text m_txtTotal;
	public Slider m_sldExp;
	
	public Toggle m_togProfile;
	public Toggle m_togSetting;
	public Toggle m_togVip;
	
	public Button m_btnStats;
	public Button m_btnHistory;
	public Button m_btnCaptain;
	public Text m_lblCaptain;
	public Button m_btnBattleLogs;
	public Text m_lblBattleLogs;
	public Text m_lblPlayerID;
	
	public Text m_txtSettingsPlayerID;

	public Text m_lblFacebookOn;
	public Text m_lblFacebookOff;
	public Button m_btnFacebookOn;
	public Button m_btnFacebookOff;
	public Toggle m_togMusic;
	public Toggle m_togSFX;
	public Text m_lblBatteryLife;
	public Text m_lblBatteryLifeDesc;
	public Toggle m_togBatteryLife;
	public GameObject m_profileRoot;
	public GameObject m_settingsRoot;
	public Button m_btnKillAccount;
	public Button m_btnCheats;
	public Button m_btnPrivacy;
	public Button m_btnLegal;
	public Button m_btnSupport;
	public Text m_txtVersion;
	public GameObject m_goFooter;
	public Text m_txtVersion2;

	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
