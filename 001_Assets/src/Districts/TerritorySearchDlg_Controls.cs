/*
 * Holds the references of the territory search dialog, which has a home panel for the player's own
 * district, a panel for a selected district, and search and filter options. Public fields on a
 * MonoBehaviour are serialized and assigned in the Unity inspector, so each stays null until the
 * prefab sets it. The class has no logic; a dialog class reads these references to fill in text
 * and values and to attach handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class TerritorySearchDlg_Controls : MonoBehaviour
{
    public Transform	m_xformDistrictLevels;			// transform holding levels (current & list)
    /// <summary>
    /// Row objects for the current district and for the other districts, both inside the levels
    /// transform.
    /// </summary>
    public Transform	m_xformDistrictLevelCurrent;
    public Transform	m_xformDistrictLevelOther;
    /// <summary>
    /// Top-level sections whose active state decides which view of the dialog is shown.
    /// </summary>
    public GameObject	m_goMap;
    public GameObject	m_goHome;
    public GameObject	m_goSearch;
    public GameObject	m_goFilter;
    public GameObject	m_goTerritory;
    /// <summary>
    /// Template object for district entries.
    /// </summary>
    public GameObject	m_goDistrictTemplate;

    /// <summary>
    /// Caption labels of the home panel; the values they describe are in the m_txtHome fields
    /// below.
    /// </summary>
    public Text		m_lblHomeCurrentDistrict;   
    public Text		m_lblHomePopulation;        
    public Text		m_lblHomeBaronOwner;        
    public Text		m_lblHomeClanMembers;       
    public Text		m_lblHomeFriends;           
    public Text		m_lblHomeResourceDistribution;
    public Text		m_lblHomeUnclaimedResourceSections;
    
    public Text		m_lblOptionsSearch;         

    /// <summary>
    /// Captions and button labels of the selected-district panel, matched by the m_txtTerritory
    /// value fields.
    /// </summary>
    public Text		m_lblTerritorySelectedDistrict;
    public Text		m_lblTerritoryPopulation;   
    public Text		m_lblTerritoryBaronOwner;   
    public Text		m_lblTerritoryClanMembers;  
    public Text		m_lblTerritoryFriends;      
    public Text		m_lblTerritoryResourceDistribution;
    public Text		m_lblTerritoryUnclaimedResourceSections;
    public Text		m_lblTerritoryPlayerList;   
    public Text		m_lblTerritoryVisit;        
    public Text		m_lblTerritoryMove;         

    public Text		m_lblSearchDistrictByName;  
    public Text		m_lblSearchFilterDistrictsBy;

    /// <summary>
    /// Captions of the search filter groups, each paired with the toggles further down.
    /// </summary>
    public Text		m_lblSearchPopulation;      
    public Text		m_lblSearchPopulationLow;   
    public Text		m_lblSearchPopulationMed;   
    public Text		m_lblSearchPopulationHigh;  
    public Text		m_lblSearchPopulationMax;

    public Text		m_lblSearchResourcePreference;
    public Text		m_lblSearchPlayers;			
    public Text		m_lblSearchPlayersClan;		
    public Text		m_lblSearchPlayersFriends;

    public Text		m_lblSearchBaronStatus;		
    public Text		m_lblSearchBaronStatusTaken;

    public Text		m_lblFilter;
    
    /// <summary>
    /// Values for the player's own district; the sliders show resource abundance within whatever
    /// range each Slider component sets.
    /// </summary>
    public Text		m_txtHomePlayerName;
    public Text		m_txtHomePlayerLevel;
    public Slider	m_sldHomePlayerExperience;
    public Text		m_txtHomeTerritoryName;
    public Text		m_txtHomeTerritoryLevel;
    public Text		m_txtHomeTerritoryPopulation;
    public Text		m_txtHomeTerritoryBaronNodeOwnerClanName;
    public Text		m_txtHomeTerritoryNumClanMembers;
    public Text		m_txtHomeTerritoryNumFriends;
    public Text		m_txtHomeTerritoryYouMovedHereOn;
    public Slider   m_sldHomeTerritoryResource1Abundance;
    public Slider   m_sldHomeTerritoryResource2Abundance;
    public Slider   m_sldHomeTerritoryResource3Abundance;
    public Slider   m_sldHomeTerritoryResource4Abundance;
    public Slider   m_sldHomeTerritoryResource5Abundance;
    public Text		m_txtHomeTerritoryNumUnclaimedResourceSections;
    /// <summary>
    /// Same values for the district picked from the search results.
    /// </summary>
    public Text		m_txtTerritoryName;
    public Text		m_txtTerritoryLevel;
    public Text		m_txtTerritoryPopulation;
    public Text		m_txtTerritoryBaronNodeOwnerClanName;
    public Text		m_txtTerritoryNumClanMembers;
    public Text		m_txtTerritoryNumFriends;
    public Text		m_txtTerritoryYouLivedHereOn;
    public Slider   m_sldTerritoryResource1Abundance;
    public Slider   m_sldTerritoryResource2Abundance;
    public Slider   m_sldTerritoryResource3Abundance;
    public Slider   m_sldTerritoryResource4Abundance;
    public Slider   m_sldTerritoryResource5Abundance;
    public Text		m_txtTerritoryNumUnclaimedResourceSections;
    public Text		m_txtFilter;

    /// <summary>
    /// Input and buttons that drive the search and actions on the selected district.
    /// </summary>
    public InputField	m_inputTerritoryName;
    public Button	m_btnHome;
    public Toggle	m_tglSearch;
    public Button	m_btnTerritoryPlayerList;
    public Button	m_btnTerritoryVisit;
    public Button	m_btnTerritoryMove;
    /// <summary>
    /// Population filter toggles, one for each population caption above.
    /// </summary>
    public Toggle	m_tglPopulationLow;
    public Toggle	m_tglPopulationMed;
    public Toggle	m_tglPopulationHigh;
    public Toggle	m_tglPopulationMax;

    /// <summary>
    /// Resource, player and baron-status filter toggles.
    /// </summary>
    public Toggle	m_tglResourceGrain;
    public Toggle	m_tglResourceOre;
    public Toggle	m_tglResourceRoots;
    public Toggle	m_tglResourceDarkMatter;
    public Toggle	m_tglPlayersClan;
    public Toggle	m_tglPlayersFriends;
    public Toggle	m_tglBaronStatusTaken;
}
