/*
 * Groups the battle HUD's widget references (AP, option buttons, turn banners, selected soldier
 * details, skill and gear templates, wave progress and a camera shake animator) as public fields
 * set in the Unity Inspector. It holds no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class Battle_Control_Dlg_Controls : MonoBehaviour
{
	/// <summary>
	/// Header attributes only group these fields under captions in the Inspector; they have no
	/// effect at runtime.
	/// </summary>
	[Header("AP")]
	public Text m_txtCurrentAP;
	public Slider m_sliderAP;

	[Header("Option Buttons")]
	public Toggle m_tglAutoBattle;
	public Toggle m_tglCamera;
	public DalvovioToggle m_tglSpeedUp;
	public Button m_btMenu;
	public Button m_btFriendHelp;
	public Button m_btEndTurn;
	public Button m_btEndTurnDisabled;

	[Header("Turn")]
	public GameObject m_objYourTurn;
	public Animator m_animYourTurn;
	public GameObject m_objEnemyTurn;
	public Animator m_animEnemyTurn;

	[Header("Soldier Info")]
	public GameObject m_objSoldierLayout;
	public RawImage m_imgSoldierPortrait;
	public Image m_imgSoldierClassIcon;
	public Image m_imgSoldierRPSIcon;
	public Slider m_sliderSoldierHealth;
	public Image m_imgSoldierHealthColor;
	public Slider m_sliderSoldierShield;
	public Text m_txtSoldierName;
	public Text m_txtSoldierLevel;

	[Header("Squad Skill Info")]
	public GameObject m_objSkillLayout;
	public GameObject m_objSkillTemplate;
	public GameObject m_objSkillCooldownTemplate;
	public GameObject m_objSkillNoAPTemplate;

	public GameObject m_objAttackTemplate;
	public GameObject m_objAttackDisarmTemplate;
	public GameObject m_objSilencedTemplate;

	[Header("Gear")]
	public DalvovioButton m_btnGear;
	public Image m_imgGear;
	public GameObject m_objGearContents;
	public GameObject m_objGearTemplate;
	public GameObject m_objGearEmpty;

	[Header("Wave Progress")]
	public GameObject m_objWaveIndicator;
	public Text m_txtWaveLabel;
	public Text m_txtWaveCurrent;
	public Text m_txtWaveTotal;

	[Header("NPC & Env")]
	public Animator m_cameraShake;

	/// <summary>
	/// Start and Update are empty, so this component does no setup or per-frame work itself.
	/// </summary>
	void Start()
	{
	}
	void Update()
	{
	}
}
