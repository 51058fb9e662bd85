/*
 * Builds a dialog listing the territory resource nodes the current character occupies, with each
 * node's remaining time, harvest rate and resource icon, plus a baron-node panel showing hourly
 * rates. SetComponent finds child widgets by name and wires the close, scroll and resource-toggle
 * listeners, and it must run before InitializeList, which uses the fields it fills. InitializeList
 * caches player profiles from the acknowledgement and clones the "Node" prototype once per
 * resource entry through InitInfoListItem. It then hides rows the character does not occupy and
 * destroys the prototype. The resource toggles later refilter the same rows through
 * OnResourceButton. Each row's Go button asks for confirmation and then hands its position index
 * to the territory view through PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;


public class Base_BuildingResourceReportDlg_UGUI : Form_UGUI {
	//    Panel nodes
	private Button m_btnClose;
	private Button m_btnBlackFade;
	private ScrollRect m_scrollView;
	private GameObject m_goScrollFadeTop;
	private GameObject m_goScrollFadeBottom;
	private Text m_txtNodeCurr;
	private Text m_txtNodeTotal;

	//	Info List
	private GameObject m_infoPrototype; //	gameobject to hold one entry of the info list, to be instantiated for each node
	/// <summary>
	/// One slot per entry of the resource list given to InitializeList, in the same order;
	/// OnResourceButton walks it to show or hide rows.
	/// </summary>
	private InfoItemComponents[] m_infoItemsArray;
	private InfoItemComponents m_currSelectedItem;

	// Baron Nodes panel
	private GameObject m_goBaronNodeResources;
	private Text m_txtBaronNodeGrain;
	private Text m_txtBaronNodeOre;
	private Text m_txtBaronNodeRoots;
	private Text m_txtBaronNodeDarkMatter;
	private Text m_lblBaronNodeBonus;
	private Text m_lblBaronNodeBonusActive;

	/// <summary>
	/// Position index of the row whose Go button was last clicked; it stays -1 until a click, and
	/// GotoNode saves whatever value it holds.
	/// </summary>
	private int m_nodeIndex = -1;

	/// <summary>
	/// Row controls receive this map so they can show names, levels and guild emblems from the
	/// territory player info; it lives as long as the dialog.
	/// </summary>
	private Dictionary<long, GS_CHAR_PROFILE_ACK> m_profile_map = new Dictionary<long, GS_CHAR_PROFILE_ACK>();
	/// <summary>
	/// Key i is added to the filter in OnResourceButton when toggle i is on, and rows are kept by
	/// comparing their nResourceType with those keys.
	/// </summary>
	private Dictionary<long, GameObject> m_resource_buttons = new Dictionary<long, GameObject>();

	#region UNITY 

	//////////////////////////////////////////////////////////////////////////
	//	Class definitions

	//	To group the individual components of a node info item together
	private class InfoItemComponents {
		/// <summary>
		/// Kept for every slot, even when no row object is created, so the occupancy and
		/// resource-type checks can read it.
		/// </summary>
		public WORLDMAP_TERRITORY_RESOURCE_INFO data;

		public GameObject mainObj;
		public Button btnGo;
		public Text		txtName;
		public Text		txtTime;
		public Text		txtRate;
		public Image	imgResource;
		/// <summary>
		/// Added to the row's "Control" child at runtime; its Initialize computes the slot, control
		/// and harvest values passed back by reference.
		/// </summary>
		public TerritoryBaronNodeDlg_TabResources_Control_UGUI m_control;
	}

	#endregion

	#region VIRTUAL 

	/// <summary>
	/// Loads the dialog prefab onto the main form layer; SetComponent then searches the
	/// instantiated Panel.
	/// </summary>
	public override void InitializeComponent()	{
		InstantiatePanel("Mobile/DLG_UGUI_NEW/Territory/Resource Report", FormLayer_UGUI.MAIN);
	}
	
	#region CALLBACKS 

	//////////////////////////////////////////////////////////////////////////
	//	Callbacks

	public override void SetComponent() {
		// Passing true includes inactive children, so the "Node" prototype is found even though
		// rows are switched on only after cloning.
		Transform[] childTransforms = Panel.GetComponentsInChildren<Transform>(true);

		foreach (Transform child in childTransforms) {
			switch (child.name) {
			case "BTN_Close": 				
				m_btnClose = child.GetComponent<Button>();				
				break;
			case "Black":						
				m_btnBlackFade = child.GetComponent<Button>();			
				break;
			case "ScrollView":				
				m_scrollView = child.GetComponent<ScrollRect>();		
				break;
			case "txt_nodes":				
				m_txtNodeCurr = child.GetComponent<Text>();				
				break;
			case "txt_nodes_total":			
				m_txtNodeTotal = child.GetComponent<Text>();			
				break;
			case "Scroll_Up":				
				m_goScrollFadeTop = child.gameObject;					
				break;
			case "Scroll_Down":				
				m_goScrollFadeBottom = child.gameObject;				
				break;
			case "Node":					
				m_infoPrototype = child.gameObject;						
				break; 
			// Needs all five named children under "Resources"; FindChild gives null for a missing
			// one, and .gameObject then throws.
			case "Resources":
				m_resource_buttons[0] = child.FindChild("Wood").gameObject;
				m_resource_buttons[1] = child.FindChild("Ore").gameObject;
				m_resource_buttons[2] = child.FindChild("Water").gameObject;
				m_resource_buttons[3] = child.FindChild("Oil").gameObject;
				m_resource_buttons[4] = child.FindChild("DarkMatter").gameObject;

				break;
			case "BaronNode":
				m_goBaronNodeResources = child.FindChild("BaronNodeResources").gameObject;
				// Paths are relative to the BaronNode child, so each text sits under
				// BaronNodeResources/<resource>/txt_amount.
				m_txtBaronNodeGrain = child.FindChild("BaronNodeResources/Water/txt_amount").GetComponent<Text>();
				m_txtBaronNodeOre = child.FindChild("BaronNodeResources/Ore/txt_amount").GetComponent<Text>();
				m_txtBaronNodeRoots = child.FindChild("BaronNodeResources/Oil/txt_amount").GetComponent<Text>();
				m_txtBaronNodeDarkMatter = child.FindChild("BaronNodeResources/DarkMatter/txt_amount").GetComponent<Text>();
				m_lblBaronNodeBonus = child.FindChild("lbl_baron_bonus").GetComponent<Text>();
				m_lblBaronNodeBonusActive = child.FindChild("lbl_baron_bonus_active").GetComponent<Text>();
				break;
			}
		}

		// Both fades start hidden; InitializeList sets their first state and OnListScroll updates
		// them as the list moves.
		if (m_scrollView != null && m_goScrollFadeTop != null && m_goScrollFadeBottom != null) {
			m_goScrollFadeTop.SetActive(false);
			m_goScrollFadeBottom.SetActive(false);

			m_scrollView.onValueChanged.AddListener(OnListScroll);
		}

		if (m_btnClose != null)
			m_btnClose.onClick.AddListener(Close);

		if (m_btnBlackFade != null)
			m_btnBlackFade.onClick.AddListener(Close);

		// The indexer throws KeyNotFoundException unless the "Resources" case has filled keys 0 to
		// 4 above.
		m_resource_buttons[0].GetComponent<Toggle>().onValueChanged.AddListener(OnResourceButton);
		m_resource_buttons[1].GetComponent<Toggle>().onValueChanged.AddListener(OnResourceButton);
		m_resource_buttons[2].GetComponent<Toggle>().onValueChanged.AddListener(OnResourceButton);
		m_resource_buttons[3].GetComponent<Toggle>().onValueChanged.AddListener(OnResourceButton);
		m_resource_buttons[4].GetComponent<Toggle>().onValueChanged.AddListener(OnResourceButton);

		// The fixed labels are looked up by interface text ID and reached by full paths under
		// Panel, so a renamed node makes Find return null and the call fail.
		Panel.transform.Find("Content/txt_header").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32053");
		Panel.transform.Find("Content/Header/txt_owned").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32056");
		Panel.transform.Find("Content/Header/lbl_nodes").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32055");
		Panel.transform.Find("Content/Header/lbl_resource").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32054");
		Panel.transform.Find("Content/BaronNode/txt_baron_bonus").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32062");
		Panel.transform.Find("Content/ScrollView/Header/txt_name").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32057");
		Panel.transform.Find("Content/ScrollView/Header/txt_control").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32058");
		Panel.transform.Find("Content/ScrollView/Header/txt_time").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32059");
		Panel.transform.Find("Content/ScrollView/Header/txt_rate").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32060");
		Panel.transform.Find("Content/ScrollView/Header/txt_last").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32061");
		Panel.transform.Find("Content/txt_no_nodes").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32073");
	}

	#endregion

	#endregion


	//  Set up the list with static territory data
	public void InitializeList(GS_WORLDMAP_TERRITORY_INFO_ACK _ACK, List<WORLDMAP_TERRITORY_PLAYER_INFO> _liPlayerInfo, List<WORLDMAP_TERRITORY_RESOURCE_INFO> _liResourceInfo) {
		// Copied to an array so the loop below can index nodes and m_infoItemsArray in step.
		WORLDMAP_TERRITORY_RESOURCE_INFO[] nodesDataArray = _liResourceInfo.ToArray();

		// A flag of 1 shows the resource panel and the active-bonus label; any other value shows
		// only the plain bonus label.
		bool bOwnsTerritory = (_ACK.i8DoesOwnBaronNode == 1);
		m_goBaronNodeResources.SetActive(bOwnsTerritory);
		m_lblBaronNodeBonusActive.gameObject.SetActive(bOwnsTerritory);
		m_lblBaronNodeBonusActive.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32308");

		m_lblBaronNodeBonus.gameObject.SetActive(!bOwnsTerritory);
		m_lblBaronNodeBonus.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32063");

		// Each rate is formatted through TextHelper.Display with an "/hr" suffix.
		m_txtBaronNodeGrain.text = string.Format("{0} /hr", TextHelper.Display(_ACK.i32BaronNodeHarvestRateGrain));
		m_txtBaronNodeOre.text = string.Format("{0} /hr", TextHelper.Display(_ACK.i32BaronNodeHarvestRateOre));
		m_txtBaronNodeRoots.text = string.Format("{0} /hr", TextHelper.Display(_ACK.i32BaronNodeHarvestRateRoots));
		m_txtBaronNodeDarkMatter.text = string.Format("{0} /hr", TextHelper.Display(_ACK.i32BaronNodeHarvestRateDarkMatter));

		// Only the first entry for a person ID is stored; later duplicates, and IDs cached by an
		// earlier call, are left as they are.
		foreach (WORLDMAP_TERRITORY_PLAYER_INFO info in _liPlayerInfo) {
			if (!m_profile_map.ContainsKey(info.nPersonID)) {
				GS_CHAR_PROFILE_ACK profile = new GS_CHAR_PROFILE_ACK();
				profile.i16CharLevel = info.nLevel;
				profile.i16ClanRank = info.nGuildRank;
				profile.szCharName = info.szName;
				profile.szClanName = info.szGuildName;
				profile.ui8GuildBackgroundID = info.nGuildBackgroundID;
				profile.ui8GuildBackgroundPrimaryColorID = info.nGuildBackgroundPrimaryColorID;
				profile.ui8GuildBackgroundSecondaryColorID = info.nGuildBackgroundSecondaryColorID;
				profile.ui8GuildDecalColorID = info.nGuildDecalColorID;
				profile.ui8GuildDecalID = info.nGuildDecalID;
				profile.ui8GuildFrameColorID = info.nGuildFrameColorID;
				profile.ui8GuildFrameID = info.nGuildFrameID;
				m_profile_map[info.nPersonID] = profile;
			}
		}

		//	Instantiate Info boxes
		m_infoItemsArray = new InfoItemComponents[nodesDataArray.Length];
		// Totals filled through InitInfoListItem's ref arguments, one node at a time.
		int totalSlotsOwned = 0;
		int totalSlotsPossible = 0;
		int numControlled = 0;
		float totalAmountPerSec = 0;
		int nodesWithOccupier = 0;
		for (int i = 0; i < nodesDataArray.Length; i++) {
			int out_slots_owned = 0;
			bool out_control = false;
			int out_harvested = 0;
			// The out values stay 0 or false when a row has no "Control" child or the prototype is
			// missing.
			InitInfoListItem(nodesDataArray[i], i, ref out_slots_owned, ref out_control, ref out_harvested);
			totalSlotsOwned += out_slots_owned;
			totalSlotsPossible += nodesDataArray[i].sSize;
			if (out_control) {
				numControlled++;
			}

			// A row stays visible only if the current character's person ID equals lPerson1ID,
			// lPerson2ID or lPerson3ID. For example, a node held by other players with the
			// character in none of the three slots is hidden and not counted.
			if ((nodesDataArray[i].lPerson1ID != NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID) && (nodesDataArray[i].lPerson2ID != NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID) && (nodesDataArray[i].lPerson3ID != NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)) {
				m_infoItemsArray[i].mainObj.SetActive(false);
			} else {
				nodesWithOccupier++;
			}
		}

		//	Destroy our prototype
		UnityEngine.Object.DestroyImmediate(m_infoPrototype);

		//	Organize the list
		SetListOrder();

		//	Scroll stuff
		if (m_goScrollFadeTop != null && m_goScrollFadeBottom != null) {
			//	Set initial fades
			if (nodesWithOccupier > 3) {
				// With four or more visible rows the bottom fade appears as a hint that more rows
				// lie below; the top fade stays hidden at the start.
				m_goScrollFadeBottom.SetActive(true);
				m_goScrollFadeTop.SetActive(false);
			} else {
				m_goScrollFadeBottom.SetActive(false);
				m_goScrollFadeTop.SetActive(false);
			}
		}

		// Both counters start at the number of visible rows; OnResourceButton later updates only
		// the current one.
		m_txtNodeCurr.text = nodesWithOccupier.ToString();
		m_txtNodeTotal.text = nodesWithOccupier.ToString();

		// The "no nodes" message appears only when no row is visible.
		Panel.transform.Find("Content/txt_no_nodes").gameObject.SetActive((nodesWithOccupier == 0));
	}

	/// <summary>
	/// The obj argument is not used; the saved index lets the territory view pick the chosen node
	/// under the key "resource_node_goto_node".
	/// </summary>
	private void GotoNode(object obj) {
		PlayerPrefs.SetInt("resource_node_goto_node", m_nodeIndex);
		StageHelper.CommonTasks.GoToTerritoryView(NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().m_nTerritoryID, false);
	}

	//////////////////////////////////////////////////////////////////////////
	//	Global image data mapping

	public string GetResourceImgNameFromId(eRESOURCE_NODE_TYPE id) {
		// Maps a resource type to a sprite name; any other type gives an empty name, which is
		// passed to GetSprite as it is.
		switch (id) {
		case eRESOURCE_NODE_TYPE.RESOURCE_WOOD: return "Resource Wood";
		case eRESOURCE_NODE_TYPE.RESOURCE_ORE: return "Resource Ore";
		case eRESOURCE_NODE_TYPE.RESOURCE_WATER: return "Resource Water";
		case eRESOURCE_NODE_TYPE.RESOURCE_OIL: return "Resource Oil";
		case eRESOURCE_NODE_TYPE.RESOURCE_DARK: return "Resource Dark";
		default: return string.Empty;
		}
	}

	// Initialize components for a territoy node data container, instantiating a new prototype object in the list
	private void InitInfoListItem(WORLDMAP_TERRITORY_RESOURCE_INFO nodeData, int index, ref int out_slots_owned, ref bool out_controlled, ref int out_harvested) {
		//	Store the data pointer
		m_infoItemsArray[index] = new InfoItemComponents();
		// Stored before the prototype check so every slot has data even when the method returns
		// early.
		m_infoItemsArray[index].data = nodeData;

		// Without a prototype the slot keeps a null mainObj and no UI is set up.
		if (m_infoPrototype == null)
			return;

		//	Create GameObject for this instance
		GameObject infoItemMainObj = GameObject.Instantiate(m_infoPrototype);
		// The suffix is the list index, not the node's position index.
		infoItemMainObj.name = "node_info " + index;
		m_infoItemsArray[index].mainObj = infoItemMainObj;
		if (infoItemMainObj == null) { return; }

		GameObject tmpControlObj = null;
		// Get child components
		Transform[] childTransforms = infoItemMainObj.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in childTransforms) {
			switch (child.name) {
			case "BTN_Go":						m_infoItemsArray[index].btnGo = child.GetComponent<Button>();			break;
			case "txt_name":					m_infoItemsArray[index].txtName = child.GetComponent<Text>();			break;
			case "txt_time":					m_infoItemsArray[index].txtTime = child.GetComponent<Text>();			break;
			case "txt_rate":					m_infoItemsArray[index].txtRate = child.GetComponent<Text>();			break;
			case "img_resource":				m_infoItemsArray[index].imgResource = child.GetComponent<Image>();		break;
			// Only the control box is kept as a GameObject, because it gets a component added
			// below instead of a plain lookup.
			case "Control":			tmpControlObj = child.gameObject;	break;
			}
		}

		//Initialize the control box - will show the players and resource counts
		if (tmpControlObj != null) {
			m_infoItemsArray[index].m_control = tmpControlObj.AddComponent<TerritoryBaronNodeDlg_TabResources_Control_UGUI>();
			m_infoItemsArray[index].m_control.Initialize(nodeData, m_profile_map, ref out_slots_owned, ref out_controlled, ref out_harvested);
		}

		//  Set values
		if (m_infoItemsArray[index].txtName != null) {
			m_infoItemsArray[index].txtName.text = TKString.NEWString(nodeData.szName);
		}

		if (m_infoItemsArray[index].txtTime != null) {
			// Remaining time divided by 60 with integer division, so it truncates. For example,
			// limit 3600 and used 1000 give 2600 / 60 = 43, shown as "43m".
			int nMinutes = (nodeData.nTimeLimit - nodeData.nTimeUsed)/60;
			m_infoItemsArray[index].txtTime.text = nMinutes.ToString() + "m";
		}

		if (m_infoItemsArray[index].txtRate != null) {
			m_infoItemsArray[index].txtRate.text = TextHelper.Display(nodeData.nHarvestRate) + "/hr";
		}

		if (m_infoItemsArray[index].imgResource != null) {
			m_infoItemsArray[index].imgResource.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(GetResourceImgNameFromId((eRESOURCE_NODE_TYPE)nodeData.nResourceType), SpriteSheetManager.SourceFile.GZ_Texture_2048);
		}

		//	Click functionality
		if (m_infoItemsArray[index].btnGo != null) {
			// The lambda captures this call's index parameter, so each button refers to its own
			// row.
			m_infoItemsArray[index].btnGo.onClick.AddListener(
				() => {
				// Saves the node's position index, not its list index, then opens an OK/Cancel box
				// whose yes callback is GotoNode.
				m_nodeIndex = m_infoItemsArray[index].data.nPositionIndex;
				MsgBoxDlg_UGUI msgBox = (MsgBoxDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG);
				msgBox.SetMsg(new YesDelegate(GotoNode), null, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32065"), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32064"), eMsgType.MB_OK_CANCEL);
			});
		}

		//	Place in the list
		infoItemMainObj.transform.SetParent(m_infoPrototype.transform.parent.transform, false);

		//	Turn it on
		infoItemMainObj.SetActive(true);
	}

	/// <summary>
	/// posVec.y is the vertical normalized position: 1 at the top, 0 at the bottom.
	/// </summary>
	private void OnListScroll(Vector2 posVec) {
		// GetComponentInParent checks the object itself first, so this is the scroll view's own
		// rect, used as the viewport size.
		RectTransform contentRect = m_scrollView.GetComponentInParent<RectTransform>();
		float threshold = 0.01f; //	decimal correction threshold, as posVec.x/posVec.y wil never actually be 0 or 1

		if (contentRect != null && m_scrollView.content != null) {
			//	Only show the indicator if the content height is smaller than its containers'
			if (contentRect.rect.height < m_scrollView.content.rect.height) {
				//	Moved to the top of the list
				if (posVec.y > 1 - threshold) {
					// At the top only the top fade is hidden; the bottom fade keeps its last
					// state. With the 0.01 threshold, y = 0.995 already counts as the top.
					m_goScrollFadeTop.SetActive(false);
				}
				//	Moved to the bottom of the list
				else if (posVec.y < threshold) {
					// Likewise, at the bottom only the bottom fade is hidden, for example when y =
					// 0.004.
					m_goScrollFadeBottom.SetActive(false);
				}
				//	In between, show both 
				else {
					m_goScrollFadeBottom.SetActive(true);
					m_goScrollFadeTop.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Called once after the rows are built; with an empty body the rows keep their creation order.
	/// </summary>
	private void SetListOrder()	{
	}

	/// <summary>
	/// The toggle value is ignored; all five toggles are read again on every change.
	/// </summary>
	private void OnResourceButton(bool value) {
		List<long> list = new List<long>();
		if (m_resource_buttons[0].GetComponent<Toggle>().isOn)
			list.Add(0);
		if (m_resource_buttons[1].GetComponent<Toggle>().isOn)
			list.Add(1);
		if (m_resource_buttons[2].GetComponent<Toggle>().isOn)
			list.Add(2);
		if (m_resource_buttons[3].GetComponent<Toggle>().isOn)
			list.Add(3);
		if (m_resource_buttons[4].GetComponent<Toggle>().isOn)
			list.Add(4);

		int count = 0;
		for (int i = 0; i < m_infoItemsArray.Length; i++) {
			// && binds tighter than ||, so a row is hidden when the character occupies none of its
			// three slots or its resource type is not selected. For example, an occupied node of
			// type 2 is hidden while toggle 2 is off.
			if ((m_infoItemsArray[i].data.lPerson1ID != NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID) && (m_infoItemsArray[i].data.lPerson2ID != NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID) && (m_infoItemsArray[i].data.lPerson3ID != NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID) || (list.Contains(m_infoItemsArray[i].data.nResourceType) == false)) {
				m_infoItemsArray[i].mainObj.SetActive(false);
			} else {
				m_infoItemsArray[i].mainObj.SetActive(true);
				count++;
			}
		}

		// Only the visible count changes; the total keeps the figure from InitializeList.
		m_txtNodeCurr.text = count.ToString();
	}
}
