/*
 * Holds the Inspector-assigned references for the survivor intel panel: navigation buttons,
 * profile and skills tabs, texts, images, a touch area, and the stats-grid and skills
 * sub-controls. Start and Update are empty, so the component has no behavior of its own; other
 * code reads these fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntelSurvivorsDlg_Controls : MonoBehaviour {
    public Button m_btnBack;
	public Button m_btnClose;
	public Button m_btnPrev;
	public Button m_btnNext;
	public Toggle m_tglProfile;
	public Toggle m_tglSkills;
	public RectTransform m_rectTouch;
    public Button m_rectTouchBtn;
    public Text m_txtHeader;
    public Text m_lblProfile;
    public Text m_lblSkills;
    public Text m_lblCharacterUnlocksIn;
	
	public GameObject m_goProfile;
	public GameObject m_goSkills;

	public Text m_txtCharacterName;
	public RawImage m_imgCharacterPortrait;
	public Text m_txtRarity;
	public Text m_txtGang;
    public RawImage m_imgGangPatch;
	
	public Text m_txtProfileDateOfBirth;
	public Text m_txtProfileHeight;
	public Text m_txtProfileWeight;
	public Text m_txtProfileBloodType;
	public Text m_txtProfileDescription;
	public IntelDlg_Panel_StatsGrid_Control m_idpProfileStatsGrid;

    public Image m_imgClassIcon;
    public Text m_txtProfileClassRole;

    public Text m_txtShardsOwned;
    public Text m_txtShardsTotal;

	public GameObject m_goCharacterUnlocksIn;

	public IntelDlg_Panel_Skills_Control m_idpSkillsControl;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
