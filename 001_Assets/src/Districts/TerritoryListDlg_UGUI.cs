/*
 * Lists territories and offers scout, move and info actions for the one the player selects.
 * Callers fill the list with ClearTerritories and AddTerritory, then call Refresh, which clones
 * the hidden row template for each stored entry, fills it and wires its Toggle. m_liTerritories
 * holds the data and m_territoryGameObjects holds the rows built from it. Refresh adds rows
 * without removing old ones, so ClearTerritories must run before a rebuild. Selecting a row turns
 * the other toggles off, moves the shared options panel right after that row, and rebinds its
 * buttons to actions on the TerritorySearchDlg_UGUI form.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityForms;
using GAME;
using UnityEngine.UI;

/// <summary>
/// Inspector-assigned references on the list panel; the m_lbl fields are column headers that
/// SetComponent fills.
/// </summary>
public class TerritoryListDlg_Controls : MonoBehaviour
{
	public Text			m_lblLevel;
	public Text			m_lblName;
	public Text			m_lblPopulation;
	public Text			m_lblResourceRatio;
	public Text			m_lblBaronNodeState;

	public Text			m_txtHeader;
	public Button		m_btnClose;
	/// <summary>
	/// Row prototype. SetComponent deactivates it, so clones start inactive until Refresh activates
	/// them.
	/// </summary>
	public GameObject	m_goTerritoryTemplate;
	/// <summary>
	/// A single options panel shared by all rows and moved next to whichever row is selected.
	/// </summary>
	public GameObject	m_goOptions;
};

public class TerritoryListDlg_UGUI : Form_UGUI
{
	TerritoryListDlg_Controls m_controls;

	/// <summary>
	/// Entries added by AddTerritory and read by Refresh; only ClearTerritories empties this list.
	/// </summary>
	List<WORLDMAP_TERRITORY_INFO> m_liTerritories = new List<WORLDMAP_TERRITORY_INFO>();
	/// <summary>
	/// Every clone made by Refresh, tracked so ClearTerritories can destroy them and the toggle
	/// handlers can scan all rows.
	/// </summary>
	List<GameObject> m_territoryGameObjects = new List<GameObject>();

	#region Form

	// Constructor
	public TerritoryListDlg_UGUI ()
	{
	}

	public override void InitializeComponent ()
	{
		// Controller 부착 // InstantiatePanel 의 Resource Path 는 PLATFORM 에 따라 변경 됨.
		InstantiatePanel ("Mobile/GUI/Social/District_List", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_POPUP;
		m_controls = Panel.GetComponent<TerritoryListDlg_Controls>();
	}

	public override void SetComponent()
	{
		m_controls.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32650");
		m_controls.m_lblLevel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32651");
		m_controls.m_lblName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32652");
		m_controls.m_lblPopulation.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32653");
		m_controls.m_lblResourceRatio.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32654");
		m_controls.m_lblBaronNodeState.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32655");
		m_controls.m_btnClose.onClick.AddListener (Close);
		m_controls.m_goTerritoryTemplate.SetActive (false);
		// Hidden until a row is selected.
		m_controls.m_goOptions.SetActive (false);
	}

	#endregion

	#region Interface

	/// <summary>
	/// Clears the territories.
	/// </summary>
	public void ClearTerritories()
	{
		m_liTerritories.Clear ();
		// The null check skips rows already destroyed elsewhere, since Unity's equality operator
		// reports destroyed objects as null.
		for (int i = 0; i < m_territoryGameObjects.Count; ++i) {
			if (m_territoryGameObjects[i] != null) {
				Object.Destroy (m_territoryGameObjects[i]);
			}
		}
		m_territoryGameObjects.Clear ();
	}

	/// <summary>
	/// Adds the territory.
	/// </summary>
	/// <param name="_info">Info.</param>
	public void AddTerritory(WORLDMAP_TERRITORY_INFO _info)
	{
		m_liTerritories.Add (_info);
	}

	/// <summary>
	/// Refresh page with stored data.
	/// </summary>
	public void Refresh()
	{
		// Display empty label if no territories found.
		if (m_liTerritories.Count == 0) {
			// The empty label is found by path under the panel and is only turned on here.
			GameObject goEmptyLabel = Panel.transform.FindChild ("ScrollView/empty_lbl").gameObject;
			goEmptyLabel.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32660");
			goEmptyLabel.SetActive (true);
		}

		for (int i = 0; i < m_liTerritories.Count; ++i) {
			WORLDMAP_TERRITORY_INFO currTerrInfo = m_liTerritories [i];

			// Copy from template
			GameObject goTerritory = null;
			// The clone is tracked before the parent check, so even a clone that is never
			// configured is destroyed by ClearTerritories.
			goTerritory = (GameObject)Object.Instantiate (m_controls.m_goTerritoryTemplate);
			m_territoryGameObjects.Add (goTerritory);
			if (m_controls.m_goTerritoryTemplate.transform.parent != null) {
				goTerritory.transform.SetParent (m_controls.m_goTerritoryTemplate.transform.parent);
				// SetParent keeps the world transform by default, which can change the local
				// scale, so the scale is reset to 1.
				goTerritory.transform.localScale = new Vector3 (1f, 1f, 1f);
				goTerritory.SetActive (true);

				goTerritory.transform.FindChild ("content/lvl_txt").GetComponent<Text> ().text = TextHelper.Display (currTerrInfo.nAverageLevel);
				goTerritory.transform.FindChild ("content/name/name_txt").GetComponent<Text> ().text = new string (currTerrInfo.szName);
				goTerritory.transform.FindChild ("content/pop_txt").GetComponent<Text> ().text = TextHelper.Display (currTerrInfo.nPopulation);

				// A state other than these four leaves the template's text in baron_txt.
				switch ((BaronNodeDefine.eBARON_NODE_STATE)currTerrInfo.nBaronNodeState) {
				case BaronNodeDefine.eBARON_NODE_STATE.INACTIVE:
					goTerritory.transform.FindChild ("content/baron_txt").GetComponent<Text> ().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface ("32656");
					break;
				case BaronNodeDefine.eBARON_NODE_STATE.ACTIVATED:
					goTerritory.transform.FindChild ("content/baron_txt").GetComponent<Text> ().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface ("32657");
					break;
				case BaronNodeDefine.eBARON_NODE_STATE.READY:
					goTerritory.transform.FindChild ("content/baron_txt").GetComponent<Text> ().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface ("32658");
					break;
				case BaronNodeDefine.eBARON_NODE_STATE.ATTACK:
					goTerritory.transform.FindChild ("content/baron_txt").GetComponent<Text> ().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface ("32659");
					break;
				}

				// The territory ID modulo 5 selects the abundance table entry, so ID 12 uses entry
				// 2. The five sliders take that entry's five percentages as normalized values.
				long tID = currTerrInfo.nTerritoryID % 5;
				RESOURCE_ABUNDANCE_INFO resourceAbundance = NrTSingleton<NrBaseTableManager>.Instance.GetResourceAbundanceInfo (tID);
				goTerritory.transform.FindChild ("content/ratio/resource/ammo").GetComponent<Slider> ().normalizedValue = resourceAbundance.ComputeResource1Percentage ();
				goTerritory.transform.FindChild ("content/ratio/resource/armor").GetComponent<Slider> ().normalizedValue = resourceAbundance.ComputeResource2Percentage ();
				goTerritory.transform.FindChild ("content/ratio/resource/meds").GetComponent<Slider> ().normalizedValue = resourceAbundance.ComputeResource3Percentage ();
				goTerritory.transform.FindChild ("content/ratio/resource/tnt").GetComponent<Slider> ().normalizedValue = resourceAbundance.ComputeResource4Percentage ();
				goTerritory.transform.FindChild ("content/ratio/resource/rads").GetComponent<Slider> ().normalizedValue = resourceAbundance.ComputeResource5Percentage ();

				// currTerrInfo and goTerritory are declared inside the loop, so each closure binds
				// to its own row.
				goTerritory.GetComponent<Toggle> ().onValueChanged.AddListener (
					(isOn) => {
						if (isOn) {
							SelectTerritory(currTerrInfo, goTerritory);
						}
						// Runs on every change, including the false events raised when
						// SelectTerritory turns other toggles off. The options panel hides only
						// when no row is on.
						bool allDeselect = true;
						for (int j = 0; j < m_territoryGameObjects.Count; ++j) {
							GameObject goTerr = m_territoryGameObjects[j];
							if (goTerr.GetComponent<Toggle>().isOn == true) {
								allDeselect = false;
								break;
							}
						}
						if (allDeselect) {
							m_controls.m_goOptions.SetActive(false);
						}
					});
			}
		}

		Show ();
	}

	private void SelectTerritory(WORLDMAP_TERRITORY_INFO terrInfo, GameObject goTerritory)
	{
		// Setting isOn raises onValueChanged on those rows. This row is already on, so their
		// handlers keep the options panel visible.
		for (int i = 0; i < m_territoryGameObjects.Count; ++i) {
			GameObject goTerr = m_territoryGameObjects[i];
			if (goTerr != goTerritory) {
				goTerr.GetComponent<Toggle>().isOn = false;
			}
		}

		m_controls.m_goOptions.SetActive (true);
		// Places the panel directly after the selected row. With the options at 3 and the row at
		// 5, index 5 is used and the row shifts to 4 when the panel moves out. With the row at 2
		// and the options at 6, index 3 is used.
		if (goTerritory.transform.GetSiblingIndex() >= m_controls.m_goOptions.transform.GetSiblingIndex()) {
			m_controls.m_goOptions.transform.SetSiblingIndex (goTerritory.transform.GetSiblingIndex ());
		} else {
			m_controls.m_goOptions.transform.SetSiblingIndex (goTerritory.transform.GetSiblingIndex () + 1);
		}

		// Old listeners are removed first, so each button acts only on the latest selection.
		m_controls.m_goOptions.transform.FindChild ("buttons/btn_scout").GetComponent<Button> ().onClick.RemoveAllListeners ();
		m_controls.m_goOptions.transform.FindChild ("buttons/btn_move").GetComponent<Button> ().onClick.RemoveAllListeners ();
		m_controls.m_goOptions.transform.FindChild ("buttons/btn_info").GetComponent<Button> ().onClick.RemoveAllListeners ();

		m_controls.m_goOptions.transform.FindChild ("buttons/btn_scout").GetComponent<Button> ().onClick.AddListener (
			() => {
				// Each action forwards the captured territory to the search form and does nothing
				// if that form isn't loaded.
				TerritorySearchDlg_UGUI territorySearchDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_SEARCH_DLG) as TerritorySearchDlg_UGUI;
				if (territorySearchDlg != null) {
					territorySearchDlg.OnClickTerritoryVisit(terrInfo.nTerritoryID);
				}
			});

		m_controls.m_goOptions.transform.FindChild ("buttons/btn_move").GetComponent<Button> ().onClick.AddListener (
			() => {
				TerritorySearchDlg_UGUI territorySearchDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_SEARCH_DLG) as TerritorySearchDlg_UGUI;
				if (territorySearchDlg != null) {
					territorySearchDlg.OnClickTerritoryMove(terrInfo.nTerritoryID, terrInfo.nPopulation);
				}
			});

		m_controls.m_goOptions.transform.FindChild ("buttons/btn_info").GetComponent<Button> ().onClick.AddListener (
			() => {
				TerritorySearchDlg_UGUI territorySearchDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_SEARCH_DLG) as TerritorySearchDlg_UGUI;
				if (territorySearchDlg != null) {
					territorySearchDlg.GoToTerritory(terrInfo.nTerritoryID);
				}
			});
	}

	#endregion
}
