/*
 * Holds references for a character-management panel, assigned in the Unity inspector: header,
 * close button, hard and soft currency displays, touch region, list templates, star colours,
 * character summary texts, patch states, four tab toggles with their panel controls, and an
 * enhance notification object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityForms;

public class ManageCharactersDlg_Controls : MonoBehaviour
{
	#region Inspector
	public UnityEngine.UI.Text m_txtHeader;
	public UnityEngine.UI.Button m_btnClose;

	public UnityEngine.UI.Button m_btnHardCurrency;
	public UnityEngine.UI.Text m_txtHardCurrency;

	public UnityEngine.UI.Button m_btnSoftCurrency;
	public UnityEngine.UI.Text m_txtSoftCurrency;
	public UnityEngine.UI.Slider m_sldSoftCurrency;

	public GameObject m_objTouchRegion;
	public RectTransform m_rectTouch;
	public UnityEngine.UI.Button m_rectTouchBtn;

	public GameObject m_goCharacterScrollView;
	public GameObject m_goCharacterTemplate;

	public GameObject m_goShardTemplate;
	public GameObject m_goReadyTemplate;

	/// <summary>
	/// Star colours come from the inspector rather than from code.
	/// </summary>
	public Color m_clrSoldierStarOff;
	public Color m_clrShardStarOn;
	public Color m_clrShardStarOff;

	public Text m_txtCharacterName;
	public Text m_txtCharacterClass;

	public Image m_imgCharacterClassImage;
	public Text m_txtCharacterOVR;
	public Image m_imgCharacterRPS;

	public Button m_btnShards;

	public Text m_txtRankLabel;
	public Text m_txtLevelTotal;
	public Text m_txtLevelCurrent;

	public GameObject m_objPatchParent;
	public GameObject m_objPatchLocked;
	public GameObject m_objPatchEmpty;
	public GameObject m_objPatchAllocated;

	/// <summary>
	/// Each toggle matches the panel control of the same name below: profile, serum, skills and
	/// enhance.
	/// </summary>
	public Toggle m_tglProfile;
	public Toggle m_tglSerum;
	public Toggle m_tglSkills;
	public Toggle m_tglEnhance;

	public MSDlg_Panel_Profile_Control m_msdProfile;
	public MSDlg_Panel_Serum_Control m_msdSerum;
	public MSDlg_Panel_Skills_Control m_msdSkills;
	public MSDlg_Panel_Enhance_Control m_msdEnhance;

	public GameObject m_enhanceButtonNotifObj;
	#endregion

	#region Event Handler
	void Start()
	{
	}
	void Update()
	{
	}
	#endregion
}
