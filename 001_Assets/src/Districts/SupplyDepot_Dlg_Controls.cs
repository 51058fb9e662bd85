/*
 * Holds the widget references for a supply depot dialog, assigned on the prefab and read by the
 * form that drives the dialog. It has no logic of its own, since Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using GAME;
using UnityForms;
using PublicDelegate;
using static GAME.ITEM;
using PROTOCOL;
using PROTOCOL.GAME;

public class SupplyDepot_Dlg_Controls : MonoBehaviour
{
	public DalvovioButton m_btnClose;

	public Text m_txtHeader;

	public Text m_lblWhatYoureGetting;
	public Text m_lblWhatYoureGettingCategory;
	public Text m_lblDepotRewards;
	public Text m_lblWhatYoureGettingNotOwned;
	public Text m_lblYoureNotReceivingAnything;

	/// <summary>
	/// Harvest icons, labels, rate images and rate texts come in parallel sets named OwnedPlusTurf,
	/// Owned, Turf and AllyPlusTurf; pawn coin rate texts exist only for the first two sets.
	/// </summary>
	public Image m_imgHarvestIconOwnedPlusTurf;
	public Image m_imgHarvestIconOwned;
	public Image m_imgHarvestIconTurf;
	public Image m_imgHarvestIconAllyPlusTurf;
	public Text m_lblHarvestRateOwnedPlusTurf;
	public Text m_lblHarvestRateOwned;
	public Text m_lblHarvestRateTurf;
	public Text m_lblHarvestRateAllyPlusTurf;

	public Image m_imgHarvestRateOwnedPlusTurf;
	public Image m_imgHarvestRateOwned;
	public Image m_imgHarvestRateTurf;
	public Image m_imgHarvestRateAllyPlusTurf;
	public Text m_txtHarvestRateOwnedPlusTurf;
	public Text m_txtHarvestRateOwned;
	public Text m_txtHarvestRateTurf;
	public Text m_txtHarvestRateAllyPlusTurf;
	public Text m_txtPawnCoinRateOwnedPlusTurf;
	public Text m_txtPawnCoinRateOwned;

	public Text m_txtDepotDesc;
	public Text m_txtTimeLeft;
	public Text m_txtAmountLeft;

	public Image m_imgDepotIcon;
	public Image m_imgResourceIcon;
	public Image m_imgSlider;

	public Slider m_sliTimeLeft;

	/// <summary>
	/// Occupant details for the depot, with separate objects for the player-owned, enemy-owned,
	/// ally-owned and empty states.
	/// </summary>
	public GameObject m_goOccupantPlayer;
	public Text m_txtOccupantName;
	public Text m_txtOccupantClanName;
	public Text m_txtOccupantLevel;
	public Text m_txtMercenary;

	public GameObject m_goPlayerOwned;
	public GameObject m_goEnemyOwned;
	public GameObject m_goAllyOwned;
	public GameObject m_goOccupantEmpty;
	public Text m_txtSquadSize;

	/// <summary>
	/// Reward summary, with separate objects for the owned and not-owned cases and for pawn coins.
	/// </summary>
	public Image m_imgWhatYoureGettingHarvestRate;
	public Text m_txtWhatYoureGettingHarvestRate;
	public Text m_txtWhatYoureGettingPawnCoinRate;
	public GameObject m_goWhatYoureGettingPawnCoins;
	public GameObject m_goWhatYoureGettingOwned;
	public GameObject m_goWhatYoureGettingNotOwned;

	/// <summary>
	/// The attack, owned and cooldown objects each group one state of the action area, backed by
	/// texts for attacks remaining, attack reset and cooldown.
	/// </summary>
	public GameObject m_goAttack;
	public GameObject m_goOwned;
	public GameObject m_goCooldown;

	public Text m_txtAttacksRemaining;
	public Text m_txtAttackReset;
	public Text m_txtCooldownRemaining;

	public DalvovioButton m_btnInfo;
	public DalvovioButton m_btnAttack;
	public DalvovioButton m_btnAttackDisabled;
	public DalvovioButton m_btnSquad;
	public DalvovioButton m_btnBoost;
	public DalvovioButton m_btnAbandon;

	public GameObject m_goOptions;
	public GameObject m_goOptionsButtons;

	/// <summary>
	/// Locked view, with header, description, level text and a rewards object.
	/// </summary>
	public GameObject m_goLocked;
	public Text m_txtLockedHeader;
	public Text m_txtLockedDesc;
	public Text m_txtLockedLevel;
	public GameObject m_goLockedRewards;

	private void Start()
	{
		
	}

	private void Update()
	{
		
	}
}
