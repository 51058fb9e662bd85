/*
 * Builds the resource-node tab. Initialize finds child widgets by name, takes the baron node info
 * from the territory view form, wires the scroll fades and fills static labels from the text
 * manager. InitializeList clones the "Node" prototype once per node. A Control component added to
 * each row fills the seats and reports ownership, and those reports are summed into the owned,
 * harvest and controlled footers before the prototype is destroyed. Update reads the rows
 * InitializeList built and refreshes each row's remaining-time text every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using GAME;

using PROTOCOL;

// 영지 > 노드 정보 > 자원 노드 탭
public class TerritoryBaronNodeDlg_TabResources_UGUI : MonoBehaviour
{
	/// <summary>
	/// Copied from the territory view form in Initialize when that form exists.
	/// </summary>
	private TerritoryViewDlg_UGUI.BaronNodeInfo m_baronNodeInfo = null;

	// --------------------------------------------------------------------

	// 컴포넌트 참조 포인터들
	// ---------------------------------
	private ScrollRect m_scrollView = null;
	private GameObject m_goScrollFadeTop = null;
	private GameObject m_goScrollFadeBottom = null;
	private Text m_txtOwned = null;
	private Text m_txtHarvest = null;
	private Text m_txtClan = null;
	// ---------------------------------

	private GameObject m_infoPrototype = null;

	/// <summary>
	/// Holds one entry per node passed to InitializeList, at the same index; entries for null nodes
	/// keep data null and Update skips them.
	/// </summary>
	private InfoItemComponents[] m_infoItemsArray = null;
	private InfoItemComponents m_currSelectedItem = null;

	/// <summary>
	/// References to one row's widgets, found by child name in the cloned prototype, together with
	/// the node data that row shows.
	/// </summary>
	private class InfoItemComponents
	{
		public WORLDMAP_TERRITORY_RESOURCE_INFO data;

		public GameObject mainObj = null;
		public Button btnGo = null;
		public Text txtName = null;
		public Text txtTime = null;
		public Image imgResource = null;
		public TerritoryBaronNodeDlg_TabResources_Control_UGUI m_control = null;
	};

	// --------------------------------------------------------------------

	// 초기화
	// ---------------------------------
	public void Initialize()
	{
		// Names are matched against every descendant, including inactive ones; if two share a
		// name, the last one found wins.
		Transform[] componentTransforms = gameObject.GetComponentsInChildren<Transform>(true);

		foreach (Transform child in componentTransforms)
		{
			string compName = (child.name);
			switch (compName)
			{
				case "ScrollView":
					m_scrollView = child.GetComponent<ScrollRect>();
					break;
				case "txt_owned":
					m_txtOwned = child.GetComponent<Text>();
					break;
				case "txt_harvest":
					m_txtHarvest = child.GetComponent<Text>();
					break;
				case "txt_clan":
					m_txtClan = child.GetComponent<Text>();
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
				default:
					break;
			}
		}

		TerritoryViewDlg_UGUI territoryDlg = (TerritoryViewDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
		if (territoryDlg != null)
		{
			m_baronNodeInfo = territoryDlg.m_baronNodeInfo;
		}

		// Both fades start hidden. The listener is attached only when the scroll view and both
		// fades were found, since OnListScroll uses all three.
		if (m_scrollView != null && m_goScrollFadeTop != null && m_goScrollFadeBottom != null)
		{
			m_goScrollFadeTop.SetActive(false);
			m_goScrollFadeBottom.SetActive(false);

			m_scrollView.onValueChanged.AddListener(OnListScroll);
		}

		// These labels sit at fixed paths below this object and get interface text by ID from the
		// text manager.
		gameObject.transform.Find("Panel/txt_subheader").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32045");
		gameObject.transform.Find("ScrollView/Footer/lbl_owned").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32042");
		gameObject.transform.Find("ScrollView/Footer/lbl_harvest").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32043");
		gameObject.transform.Find("ScrollView/Footer/lbl_clan").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32044");

		gameObject.transform.Find("ScrollView/Header/txt_name").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32037");
		gameObject.transform.Find("ScrollView/Header/txt_control").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32038");
		gameObject.transform.Find("ScrollView/Header/txt_time").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32039");
	}
	
	// ---------------------------------

	// 업뎃
	// ---------------------------------
	public void Update()
	{
		// Only the time text is refreshed, recomputed from the node data stored when the row was
		// built.
		for (int i = 0; i < m_infoItemsArray.Length; ++i)
		{
			if (m_infoItemsArray[i].data == null)
				continue;

			// 시간 업데이트
			UpdateInfoListItem(m_infoItemsArray[i].data, i);
		}
	}
	// ---------------------------------

	// 유틸
	public string GetResourceImgNameFromId(eRESOURCE_NODE_TYPE id)
	{
		// Maps a node type to a sprite name in the texture sheet; types not listed get an empty
		// name.
		switch (id)
		{
			case eRESOURCE_NODE_TYPE.RBT_WOOD:
				return "Resource Wood";

			case eRESOURCE_NODE_TYPE.RBT_ORE:
				return "Resource Ore";

			case eRESOURCE_NODE_TYPE.RBT_WATER:
				return "Resource Water";

			case eRESOURCE_NODE_TYPE.RBT_OIL:
				return "Resource Oil";

			case eRESOURCE_NODE_TYPE.RBT_DARK:
				return "Resource Dark";

			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Fades change only when the content is taller than the view. Near the top only the top fade
	/// hides, near the bottom only the bottom fade hides, and in between both show. Example: y =
	/// 0.995 hides the top fade and leaves the bottom one as it was.
	/// </summary>
	private void OnListScroll(Vector2 posVec)
	{
		// 포지션 위치, y값 0 ~ 1
		// 1 : 위에서 부터 보여지기 시작함
		// 0 : 아래에서 가장 위까지 보여짐

		// ScrollView rect
		RectTransform scrollRect = m_scrollView.GetComponentInParent<RectTransform>();

		// 여유 공간 허용 (거의 1, 0 값에 이르면)
		float margin = 0.01f;

		if (scrollRect != null && m_scrollView.content != null)
		{
			// ScrollView size < ScrollRect size -> 스크롤 발생
			if (scrollRect.rect.height < m_scrollView.content.rect.height)
			{
				// 위
				if (posVec.y > 1 - margin)
				{
					m_goScrollFadeTop.SetActive(false);
				}

				// 아래
				else if (posVec.y < margin)
				{
					m_goScrollFadeBottom.SetActive(false);
				}

				else
				{
					m_goScrollFadeBottom.SetActive(true);

					m_goScrollFadeTop.SetActive(true);
				}
			}
		}
	}

	// 리스트 초기화
	public void InitializeList(WORLDMAP_TERRITORY_RESOURCE_INFO[] resourceNodesDataArray)
	{
		// The footers sum over all rows. Owned shows the local character's seats against the total
		// seats of non-null nodes, and harvest sums the rates of nodes holding the local
		// character. Clan shows the number of nodes with no empty or enemy seat against the node
		// count. Example: sizes 2 and 3, the local character in one seat of each, rates 100 and
		// 50, and only the first node fully friendly give 2/5, a harvest of 150 and 1/2.
		m_infoItemsArray = new InfoItemComponents[resourceNodesDataArray.Length];

		int iSlotsOwned = 0;
		int iSlotsTotal = 0;
		int iControlled = 0;
		float harvested = 0;

		for (int i = 0; i < resourceNodesDataArray.Length; ++i)
		{
			// These are reset for each node, so a row that reports nothing adds zero.
			int slots_owned = 0;
			int node_harvested = 0;
			bool controlled = false;

			// 노드 아이템 초기화
			InitInfoListItem(resourceNodesDataArray[i], i, ref slots_owned, ref controlled, ref node_harvested);

			iSlotsOwned += slots_owned;
			harvested += node_harvested;

			if (resourceNodesDataArray[i] != null)
				iSlotsTotal += resourceNodesDataArray[i].sSize;

			if (controlled)
				iControlled++;
		}

		// 프로토타입 오브젝트 제거
		DestroyImmediate(m_infoPrototype);

		// 리스트 아이템 정렬
		SetListOrder();

		// 스크롤 페이드
		if (m_goScrollFadeTop != null && m_goScrollFadeBottom != null)
		{
			// 리스트 아이템 수가 2보다 크면 우, 하단 페이드를 활성화해준다.
			if (resourceNodesDataArray.Length > 2)
			{
				m_goScrollFadeBottom.SetActive(true);
				m_goScrollFadeTop.SetActive(false);
			}
			else
			{
				m_goScrollFadeBottom.SetActive(false);
				m_goScrollFadeTop.SetActive(false);
			}
		}

		m_txtOwned.text = iSlotsOwned + "/" + iSlotsTotal;
		m_txtHarvest.text = TextHelper.Display((long)harvested) + "/h";
		m_txtClan.text = iControlled.ToString() + "/" + resourceNodesDataArray.Length;
	}

	// 리스트 아이템 초기화
	private void InitInfoListItem(WORLDMAP_TERRITORY_RESOURCE_INFO nodeData, int index, ref int out_slots_owned, ref bool out_controlled, ref int out_harvested)
	{
		// Init struct
		m_infoItemsArray[index] = new InfoItemComponents();
		// The entry and its data exist even when there is no prototype to clone.
		m_infoItemsArray[index].data = nodeData;

		// 오브젝트가 없으면 중지
		if (m_infoPrototype == null)
			return;

		// 새 리스트 아이템 생성
		GameObject copy = Instantiate(m_infoPrototype);
		// The row name carries its index, e.g. "node_info 3".
		copy.name = "node_info " + index;

		m_infoItemsArray[index].mainObj = copy;

		// 초기화
		if (copy != null)
		{
			GameObject goControl = null;

			// Get items
			Transform[] componentTransforms = copy.GetComponentsInChildren<Transform>(true);
			foreach (Transform child in componentTransforms)
			{
				string compName = (child.name);
				switch (compName)
				{
					case "BTN_Go":
						m_infoItemsArray[index].btnGo = child.GetComponent<Button>();
						break;
					case "txt_name":
						m_infoItemsArray[index].txtName = child.GetComponent<Text>();
						break;
					case "txt_time":
						m_infoItemsArray[index].txtTime = child.GetComponent<Text>();
						break;
					case "img_resource":
						m_infoItemsArray[index].imgResource = child.GetComponent<Image>();
						break;
					case "Control":
						goControl = child.gameObject;
						break;
				}
			}

			// 리스트에 아이템 추가
			copy.transform.SetParent(m_infoPrototype.transform.parent.transform, false);

			TerritoryViewDlg_UGUI dlg = (TerritoryViewDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG);

			// 초기화
			if (nodeData != null)
			{
				if (goControl != null)
				{
					m_infoItemsArray[index].m_control = goControl.AddComponent<TerritoryBaronNodeDlg_TabResources_Control_UGUI>();
					// The Control component is added at runtime on the row's Control child and
					// writes this node's ownership results straight into the caller's ref
					// variables. The profile map comes from the form fetched above.
					m_infoItemsArray[index].m_control.Initialize(nodeData, dlg.m_baronNodeInfo.m_profile_map, ref out_slots_owned, ref out_controlled, ref out_harvested);
				}
				
				if (m_infoItemsArray[index].txtName != null)
				{
					m_infoItemsArray[index].txtName.text = TKString.NEWString(nodeData.szName);
				}

				if (m_infoItemsArray[index].txtTime != null)
				{
					// Integer division by 60 drops the remainder; e.g. a limit of 3600 and 100
					// used give 3500 / 60 = 58, shown as "58m".
					m_infoItemsArray[index].txtTime.text = ((nodeData.nTimeLimit - nodeData.nTimeUsed) / 60) + "m";
				}

				if (m_infoItemsArray[index].imgResource != null)
				{
					m_infoItemsArray[index].imgResource.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(GetResourceImgNameFromId((eRESOURCE_NODE_TYPE)nodeData.nResourceType), SpriteSheetManager.SourceFile.GZ_Texture_2048);
				}

				copy.SetActive(true);
			}
			else
			{
				// A null node gets a hidden row and zero outputs, so it adds nothing to any footer
				// total; InitializeList also leaves it out of the seat total.
				out_slots_owned = 0;
				out_harvested = 0;
				out_controlled = false;
				m_infoItemsArray[index].mainObj.SetActive(false);
			}
		}
	}

	// 리스트 필드 업데이트
	private void UpdateInfoListItem(WORLDMAP_TERRITORY_RESOURCE_INFO nodeData, int index)
	{
		// 남은 시간
		if (m_infoItemsArray[index].txtTime != null)
		{
			// Uses the same formula as when the row was built, so the text stays consistent with
			// the stored data.
			m_infoItemsArray[index].txtTime.text = ((nodeData.nTimeLimit - nodeData.nTimeUsed) / 60) + "m";
		}
	}

	// 리스트 아이템 정렬
	void SetListOrder()
	{

	}
}
