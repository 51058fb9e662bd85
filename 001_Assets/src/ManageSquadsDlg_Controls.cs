/*
 * Holds references to the buttons, labels, toggles, images and grid objects of a squad-management
 * dialog as public fields, which Unity serializes so they can be assigned in the Inspector. The
 * class itself reads and writes none of them.
 */
using UnityEngine;
using P31RestKit;
using UnityEngine.UI;

public class ManageSquadsDlg_Controls : MonoBehaviour
{
	

	public Button m_btnSave;
	public Button m_btnSaveDisabled;
	public Button m_btnDiscard;


	public Text m_lblHeader;	
	public Text m_lblCampaignSquad;
	public Text m_lblRaidAttackSquad;
	public Text m_lblRaidDefenseSquad;
	public Text m_lblSquadName;
	public Text m_lblSelectCharacter;
	public Text m_lblLevel;


	public GameObject m_goGrid;
	/// <summary>
	/// Starts as an array of nine null entries; Unity's serialization replaces it with whatever the
	/// Inspector stores, so its length at runtime can differ from nine.
	/// </summary>
	public GameObject[] m_goGridSquares = new GameObject[9];
	public GameObject m_goGridSquareTemplateEmpty;
	public GameObject m_goGridSquareTemplateOccupied;
	public Button m_btnMirror;
	public Button m_btnMirrorDisabled;
	public Button m_btnAutoSet;

	public Toggle m_tglCampaignSquad;
	public Toggle m_tglRaidAttackSquad;
	public Toggle m_tglRaidDefenseSquad;
	public Text m_txtSquadOVR;
	public Text m_txtSquadRPS;
	public Image m_imgSquadRPS;
	public Text m_txtSquadNumSurvivors;
	public Text m_txtSquadMaxSurvivors;
	public Text m_txtCampaignOVR;
	public Text m_txtAttackOVR;
	public Text m_txtDefenseOVR;
	public Text m_txtCampaignRPS;
	public Image m_imgCampaignRPS;
	public Text m_txtAttackRPS;
	public Image m_imgAttackRPS;
	public Text m_txtDefenseRPS;
	public Image m_imgDefenseRPS;

	public GameObject m_goSurvivorDetails;
	public Image m_imCharacterClass;
	public Text m_txtCharacterName;
	/// <summary>
	/// The five star images are separate fields rather than an array, so any code that sets a rank
	/// must address each one by name.
	/// </summary>
	public Image m_imRankStar1;
	public Image m_imRankStar2;
	public Image m_imRankStar3;
	public Image m_imRankStar4;
	public Image m_imRankStar5;
	public Text m_txtCurrentLevel;
	public Text m_txtSoldierOVR;
	public Text m_txtSoldierRPS;
	public DalvovioButton m_btnOvr;
	public DalvovioButton m_btnRPS;
	public DalvovioButton m_btnSquad;


	public GameObject m_goSquads;
	public GameObject m_goCampaignEdit;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}
