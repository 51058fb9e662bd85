/*
 * Gathers, in public fields that Unity serializes, the buttons, toggle, labels, images, energy
 * displays and containers of a battle loadout screen, so a prefab can wire them once and any code
 * holding this component can reach each control without searching the hierarchy by name. Nothing
 * in this class assigns a field, so each reference is exactly what the inspector set, or null.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Used to display control references on the editor
/// </summary>
public class BattleLoadoutDlg_Controls : MonoBehaviour {

	public Button m_btnBack;

	public Button m_btnAutoSet;

	public Button m_btnAttack;

	public Button m_btnAttackDisabled;

	public Toggle m_tgStrat;

	public DalvovioButton m_btnSoldierOVR;

	public DalvovioButton m_btnSquad;

	public DalvovioButton m_btnSoldierRPS;

	public UnityEngine.UI.Text m_lblPrepareForBattle;

	public UnityEngine.UI.Text m_txtRPS;

	public UnityEngine.UI.Text m_txtOVR;

	public UnityEngine.UI.Text m_txtNumSurvivors;

	public UnityEngine.UI.Text m_txtMaxSurvivors;

	public GameObject m_goGrid;

	public UnityEngine.UI.Text m_lblEquippedGear;

	public GameObject m_goEquippedGear;

	public UnityEngine.UI.Text m_lblEnergyCost;

	public UnityEngine.UI.Text m_txtEnergyCost;

	public UnityEngine.UI.Image m_imgEnergyIcon;

	/// <summary>
	/// Grid cells in inspector order; the array's length is whatever was assigned, so any index
	/// into it is bounded by that setup and not by code here.
	/// </summary>
	public GameObject[] m_goGridSquares;

	public UnityEngine.UI.Text m_txtEnemyOVR;

	public UnityEngine.UI.Text m_txtEnemyRPS;

	public UnityEngine.UI.Image m_imgEnemyRPS;

	public UnityEngine.UI.Text m_txtEnemyNumSurvivors;

	/// <summary>
	/// Separate template objects for equipped, empty and locked gear; nothing in this class
	/// instantiates or toggles them.
	/// </summary>
	public GameObject m_goGearTemplateEquipped;

	public GameObject m_goGearTemplateEmpty;

	public GameObject m_goGearTemplateLocked;

	public UnityEngine.UI.Text m_lblRaidCoins;

	public UnityEngine.UI.Text m_txtRaidCoins;

	public UnityEngine.UI.Text m_txtStealSoftCurrency;

	public UnityEngine.UI.Text m_txtStealResource1;

	public UnityEngine.UI.Text m_txtStealResource2;

	public UnityEngine.UI.Text m_txtStealResource3;

	public UnityEngine.UI.Text m_txtStealResource4;

	public UnityEngine.UI.Text m_txtStealResource5;

	public UnityEngine.UI.Text m_txtWin;

	public UnityEngine.UI.Text m_txtLose;

	public UnityEngine.UI.Text m_lblResourceNodeWarning;

	public GameObject m_goDepotAttacks;

	public UnityEngine.UI.Text m_txtDepotAttacks;

	public GameObject m_goSoldier;

	public UnityEngine.UI.Text m_txtSoldierFooter;

	/// <summary>
	/// One energy display per mode, PvE and PvP, each paired with a matching image field below.
	/// </summary>
	public EnergyDlg_ControlData m_pveEnergy;

	public EnergyDlg_ControlData m_pvpEnergy;

	public UnityEngine.UI.Image m_imgPveEnergy;

	public UnityEngine.UI.Image m_imgPvpEnergy;

	public GameObject m_goFooterGear;

	public GameObject m_goFooterRaid;

	public GameObject m_goFooterResourceNode;

	public GameObject m_goFooterFriendlyBattle;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
