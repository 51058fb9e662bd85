/*
 * Shows a horizontally scrolling map of districts that is filled page by page from server data,
 * and lets the player filter, select, visit and move between districts. Each frame, Update clamps
 * scrolling to the loaded range, runs any eased auto scroll, refreshes the filter text and level
 * bar, deselects districts that slide under the info panels, recycles two background tiles, and
 * requests a neighbouring page when the view nears an edge. Page data flows through AddTerritory,
 * then GenerateTerritoryPositions, then Refresh, and each step consumes the collections the
 * previous one fills. Selection, filtering and auto scroll share m_loadedDistricts and the map's
 * local position, where a view at map x corresponds to localPosition.x = -x.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityForms;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;

/// <summary>
/// Overrides the Form_UGUI hooks. InitializeComponent loads the panel and fetches m_controls, which
/// SetComponent then wires, so SetComponent depends on InitializeComponent having run first.
/// </summary>
public class TerritorySearchDlg_UGUI : Form_UGUI
{
	// 0 - 39: low, 40 - 79: med, 80 - 119: high, 120: max
	private const int LOW_POPULATION = 0;
	/// <summary>
	/// Refresh tests these bands from the top down, and FilterByPopulation tests them as half-open
	/// ranges. For example, 39 is low, 40 and 79 are med, and 80 is high.
	/// </summary>
	private const int MED_POPULATION = 40;
	private const int HIGH_POPULATION = 80;
	/// <summary>
	/// Also used as the capacity shown as "n/120" and as the limit OnClickTerritoryMove checks. At
	/// 120 or more a district counts as full.
	/// </summary>
	private const int MAX_POPULATION = 120;
	/// <summary>
	/// Duration in seconds of the eased scroll that UpdateAutoScroll runs.
	/// </summary>
	private const float AUTO_SCROLL_SECS = 0.75f;
	/// <summary>
	/// Number of territories requested per page. A page that lays out fewer than this marks the end
	/// of data in its direction in GenerateTerritoryPositions.
	/// </summary>
	private const int PAGE_SIZE = 30;

	private TerritorySearchDlg_Controls m_controls;

	/// <summary>
	/// Together with m_maxPosX, bounds the laid-out range in map x, and UpdateScrolling keeps the
	/// view inside it. Each earlier page that arrives moves it left by that page's width.
	/// </summary>
	private float m_minPosX = 0f; // based upon top left corner of map image
	/// <summary>
	/// Each later page grows it by that page's width. The new districts are shifted by the old
	/// value first, so they start where the previous range ended.
	/// </summary>
	private float m_maxPosX = 0f; // based upon top left corner of map image
	/// <summary>
	/// Set to 1024 in SetComponent. It scales the normalized x of generated positions, the gap
	/// between levels and the spacing between pages.
	/// </summary>
	private float m_originalMapWidth; // width of the map image in the game
	/// <summary>
	/// Width of one background tile, read from TileA. UpdateBackgroundTiles converts positions to
	/// tile indices with it.
	/// </summary>
	private float m_tileWidth;
	/// <summary>
	/// Starting x of TileB and TileC, kept so Reset can put the two moving tiles back.
	/// </summary>
	private float m_originalPosXTileB;
	private float m_originalPosXTileC;
	private GameObject m_goTileA;
	private GameObject m_goTileB;
	private GameObject m_goTileC;
	private GameObject m_goTileD;
	private GameObject m_goNextTile;
	/// <summary>
	/// Stays false until the first page is laid out. UpdateTerritoryLoading requests nothing before
	/// then, and GenerateTerritoryPositions uses it to re-centre the page cursors on whichever page
	/// arrives first.
	/// </summary>
	private bool m_bHasLoadedFirstPage = false;
	/// <summary>
	/// Page cursors: the next page number to request on the left and on the right. They start at 0
	/// and 1.
	/// </summary>
	private int m_prevPageNumber = 0;
	private int m_nextPageNumber = 1;
	/// <summary>
	/// End bounds, set when a page comes back with fewer than PAGE_SIZE territories. The int
	/// sentinels mean no end has been found yet in that direction.
	/// </summary>
	private int m_lowestPageNumber = int.MinValue;
	private int m_highestPageNumber = int.MaxValue;
	/// <summary>
	/// While true, UpdateAutoScroll owns the map position and the ScrollRect is disabled.
	/// UpdateAutoDeselection also does nothing, so a district being scrolled to is not dropped
	/// mid-flight.
	/// </summary>
	private bool m_bIsAutoScrollOn = false;
	private Vector3 m_autoScrollStartPos = Vector3.zero;
	private Vector3 m_autoScrollEndPos = Vector3.zero;
	private float m_autoScrollStartTime = 0f;
	/// <summary>
	/// Match count reported through SetFilterResults and substituted into the filter label.
	/// </summary>
	private int m_numFilteredDistricts = 0;
	/// <summary>
	/// Compared with the lowest visible level to decide whether the two level-bar parts swap roles
	/// when a level boundary enters or leaves the view.
	/// </summary>
	private int m_currentLevel = 0; // used to determine which level name to show while scrolling
	/// <summary>
	/// Bitmask from GenerateFilterSettings that was last sent. A filter request goes out only when
	/// the mask changes. Because it starts at 0, which is the mask with no toggle on, an unfiltered
	/// start sends nothing.
	/// </summary>
	private short m_lastFilterSettings = 0;
	/// <summary>
	/// District whose toggle is currently on, or null when none is selected.
	/// </summary>
	private TerritoryInfo m_selectedDistrict = null;

	/// <summary>
	/// Districts that have been positioned but have no GameObject yet. GenerateTerritoryPositions
	/// fills it and Refresh drains it.
	/// </summary>
	private List<TerritoryInfo> m_districtsToLoad = new List<TerritoryInfo>();
	/// <summary>
	/// Districts with live GameObjects. Every filter, selection and level-bar pass walks this list.
	/// </summary>
	private List<TerritoryInfo> m_loadedDistricts = new List<TerritoryInfo>();
	/// <summary>
	/// Page numbers requested but not yet laid out, so a page in flight is not requested again on
	/// later frames.
	/// </summary>
	private List<int> m_loadingPages = new List<int>();
	/// <summary>
	/// Laid-out pages keyed by page number. They supply the anchor territory IDs for neighbour
	/// requests and block duplicate requests.
	/// </summary>
	private Dictionary<int, TerritoryPage> m_loadedPages = new Dictionary<int, TerritoryPage>();
	/// <summary>
	/// Staging area for the incoming page. AddTerritory files each territory by page and by average
	/// level, GenerateTerritoryPositions reads the by-level map, and then both are cleared.
	/// </summary>
	private Dictionary<int, List<WORLDMAP_TERRITORY_EXTENDED_INFO>> m_newTerritoriesByPage = new Dictionary<int, List<WORLDMAP_TERRITORY_EXTENDED_INFO>>();
	private Dictionary<short, List<WORLDMAP_TERRITORY_EXTENDED_INFO>> m_newTerritoriesByLevel = new Dictionary<short, List<WORLDMAP_TERRITORY_EXTENDED_INFO>>();
	
	/// <summary>
	/// Layout record for one loaded page: its x extent in map space, its territory ID range and its
	/// number.
	/// </summary>
	private class TerritoryPage
	{
		public float minX;
		public float maxX;
		/// <summary>
		/// These hold the minimum and maximum IDs seen on the page, not the first and last in
		/// arrival order.
		/// </summary>
		public long firstTerritoryID;
		public long lastTerritoryID;
		public int pageNumber;
	}

	/// <summary>
	/// One district on the map: its map-space centre, its instantiated object (null until Refresh
	/// runs) and the server data it came from.
	/// </summary>
	private class TerritoryInfo
	{
		public float x;
		public float y;
		public GameObject gameObject;
		public WORLDMAP_TERRITORY_EXTENDED_INFO details;
	}
	
	public TerritorySearchDlg_UGUI()
	{
	}
	
	//===========================================================================
	// Callbacks
	//===========================================================================
	
	public override void	InitializeComponent()
	{
		ShowSceneType	= FormsManager.FORM_TYPE_MAIN;

		InstantiatePanel( "Mobile/GUI/Main/HUD_District", FormLayer_UGUI.MAIN);
		
		m_controls = Panel.GetComponent< TerritorySearchDlg_Controls >();
	}
	
	/// <summary>
	/// Wires every control once. All eleven filter toggles route to OnChangeSearchFilter and ignore
	/// the new value, because the filters read each toggle's isOn themselves.
	/// </summary>
	public override void	SetComponent()
	{
		m_controls.m_btnHome.onClick.AddListener( OnClickHome );
		m_controls.m_tglSearch.onValueChanged.AddListener( OnToggleSearch );
		m_controls.m_tglPopulationLow.onValueChanged.AddListener( delegate(bool isOn) { OnChangeSearchFilter(); } );
		m_controls.m_tglPopulationMed.onValueChanged.AddListener( delegate(bool isOn) { OnChangeSearchFilter(); } );
		m_controls.m_tglPopulationHigh.onValueChanged.AddListener( delegate(bool isOn) { OnChangeSearchFilter(); } );
		m_controls.m_tglPopulationMax.onValueChanged.AddListener( delegate(bool isOn) { OnChangeSearchFilter(); } );
		m_controls.m_tglResourceGrain.onValueChanged.AddListener( delegate(bool isOn) { OnChangeSearchFilter(); } );
		m_controls.m_tglResourceOre.onValueChanged.AddListener( delegate(bool isOn) { OnChangeSearchFilter(); } );
		m_controls.m_tglResourceRoots.onValueChanged.AddListener( delegate(bool isOn) { OnChangeSearchFilter(); } );
		m_controls.m_tglResourceDarkMatter.onValueChanged.AddListener( delegate(bool isOn) { OnChangeSearchFilter(); } );
		m_controls.m_tglPlayersClan.onValueChanged.AddListener( delegate(bool isOn) { OnChangeSearchFilter(); } );
		m_controls.m_tglPlayersFriends.onValueChanged.AddListener( delegate(bool isOn) { OnChangeSearchFilter(); } );
		m_controls.m_tglBaronStatusTaken.onValueChanged.AddListener( delegate(bool isOn) { OnChangeSearchFilter(); } );

		// text
		m_controls.m_lblHomeCurrentDistrict.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32600");
		// Static captions are looked up by interface text key. Several keys are shared between the
		// home panel, the selected-territory panel and the search panel.
		m_controls.m_lblHomePopulation.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32601");
		m_controls.m_lblHomeBaronOwner.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32602");
		m_controls.m_lblHomeClanMembers.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32603");
		m_controls.m_lblHomeFriends.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32604");
		m_controls.m_lblHomeResourceDistribution.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32605");
		m_controls.m_lblHomeUnclaimedResourceSections.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32606");
		m_controls.m_lblOptionsSearch.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32607");
		m_controls.m_lblTerritorySelectedDistrict.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32608");
		m_controls.m_lblTerritoryPopulation.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32601");
		m_controls.m_lblTerritoryBaronOwner.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32602");
		m_controls.m_lblTerritoryClanMembers.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32603");
		m_controls.m_lblTerritoryFriends.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32604");
		m_controls.m_lblTerritoryResourceDistribution.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32605");
		m_controls.m_lblTerritoryUnclaimedResourceSections.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32606");
		m_controls.m_lblTerritoryPlayerList.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32609");
		m_controls.m_lblTerritoryVisit.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32610");
		m_controls.m_lblTerritoryMove.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32611");
		m_controls.m_lblSearchDistrictByName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32612");
		m_controls.m_lblSearchFilterDistrictsBy.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32613");
		m_controls.m_lblSearchPopulationLow.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32614");
		m_controls.m_lblSearchPopulationMed.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32615");
		m_controls.m_lblSearchPopulationHigh.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32616");
		m_controls.m_lblSearchPopulationMax.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32617");
		m_controls.m_lblSearchPopulation.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32601");
		m_controls.m_lblSearchResourcePreference.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32618");
		m_controls.m_lblSearchPlayers.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32619");
		m_controls.m_lblSearchPlayersClan.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32620");
		m_controls.m_lblSearchPlayersFriends.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32621");
		m_controls.m_lblSearchBaronStatus.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32622");

		// onEndEdit is replaced by an event holding only the search handler, so a search request
		// is sent whenever editing of the name field ends.
		InputField.SubmitEvent onSubmit = new InputField.SubmitEvent();
		onSubmit.AddListener( OnSubmitTerritorySearch );
		m_controls.m_inputTerritoryName.onEndEdit = onSubmit;

		// create districts
		m_controls.m_goDistrictTemplate.SetActive(false);
		
		// make background tiles
		Rect mapRect = m_controls.m_goMap.GetComponent<RectTransform>().rect;
		// Positions from TerritoryPositionManager are normalized, and this fixed width turns them
		// into map x. The same 1024 is the look-ahead distance in UpdateTerritoryLoading.
		m_originalMapWidth = 1024;
		// The map must contain children named TileA to TileD. Only TileB and TileC are moved
		// later, by UpdateBackgroundTiles and Reset.
		m_goTileA = m_controls.m_goMap.transform.FindChild("TileA").gameObject;
		m_goTileB = m_controls.m_goMap.transform.FindChild("TileB").gameObject;
		m_goTileC = m_controls.m_goMap.transform.FindChild("TileC").gameObject;
		m_goTileD = m_controls.m_goMap.transform.FindChild("TileD").gameObject;
		m_tileWidth = m_goTileA.GetComponent<RectTransform>().rect.width;
		m_originalPosXTileB = m_goTileB.transform.localPosition.x;
		m_originalPosXTileC = m_goTileC.transform.localPosition.x;

		// The position manager is initialized here, before any page can be laid out, because
		// GenerateTerritoryPositions asks it for positions.
		NrTSingleton<TerritoryPositionManager>.Instance.Init();
	}
	
	/// <summary>
	/// Order matters. The view is clamped before auto scroll writes its position, and the level
	/// bar, deselection, tiles and page loading all read the map position after both have run this
	/// frame.
	/// </summary>
	public override void	Update()
	{
		UpdateScrolling();
		UpdateAutoScroll();
		UpdateFilterText();
		UpdateLevelGuidelines();
		UpdateAutoDeselection();
		UpdateBackgroundTiles();
		UpdateTerritoryLoading();
	}

	/// <summary>
	/// Keeps the view, -localPosition.x, within m_minPosX to m_maxPosX. On overshoot the ScrollRect
	/// is stopped and disabled to kill its inertia, and it is re-enabled only on a frame with no
	/// touch and no held left mouse button.
	/// </summary>
	private void UpdateScrolling()
	{
		ScrollRect scrollRect = m_controls.m_goMap.GetComponentInParent<ScrollRect>();
		if( Input.touchCount == 0 && !Input.GetMouseButton(0) )
		{
			scrollRect.enabled = true;
		}

		// keep the map within the loaded range
		Vector3 mapPos = m_controls.m_goMap.transform.localPosition;
		// Example: with m_minPosX = -2000 and the map at x = 2100, the view is -2100, which is
		// below -2000, so the map snaps back to x = 2000.
		if( -mapPos.x < m_minPosX )
		{
			scrollRect.StopMovement();
			scrollRect.enabled = false;
			m_controls.m_goMap.transform.localPosition = new Vector3( -m_minPosX, mapPos.y, mapPos.z );
		}
		if( -mapPos.x > m_maxPosX )
		{
			scrollRect.StopMovement();
			scrollRect.enabled = false;
			scrollRect.velocity = new Vector2( 0f, 0f );
			m_controls.m_goMap.transform.localPosition = new Vector3( -m_maxPosX, mapPos.y, mapPos.z );
		}
	}

	/// <summary>
	/// Eases the map from m_autoScrollStartPos to m_autoScrollEndPos over AUTO_SCROLL_SECS. Once
	/// time is up it snaps exactly onto the end, gives control back to the ScrollRect and clears
	/// the flag.
	/// </summary>
	private void UpdateAutoScroll()
	{
		if( !m_bIsAutoScrollOn )
		{
			return;
		}

		float elapsed = Time.time - m_autoScrollStartTime;
		if( elapsed <= AUTO_SCROLL_SECS )
		{
			float t = elapsed / AUTO_SCROLL_SECS;
			// The polynomial 6t^5 - 15t^4 + 10t^3 starts and ends with zero slope. At t = 0.5 it
			// gives 0.5, and at t = 0.25 it gives about 0.104, so the motion starts slowly.
			t = t*t*t*(t*(6f*t - 15f) + 10f); // smoother step
			m_controls.m_goMap.transform.localPosition = Vector3.Lerp( m_autoScrollStartPos, m_autoScrollEndPos, t );
		}
		else
		{
			// The last frame writes the exact end position, so the map never stops short of its
			// target.
			m_controls.m_goMap.GetComponentInParent<ScrollRect>().enabled = true;
			m_controls.m_goMap.transform.localPosition = m_autoScrollEndPos;
			m_bIsAutoScrollOn = false;
		}
	}

	/// <summary>
	/// Rebuilds, every frame, the comma-joined names of all active filter toggles and the
	/// match-count label. With no toggle on, the whole filter strip is hidden.
	/// </summary>
	private void UpdateFilterText()
	{
		List<string> filterNames = new List<string>();
		if( m_controls.m_tglPopulationLow.isOn )		filterNames.Add( NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32614") );
		if( m_controls.m_tglPopulationMed.isOn )		filterNames.Add( NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32615") );
		if( m_controls.m_tglPopulationHigh.isOn )		filterNames.Add( NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32616") );
		if( m_controls.m_tglPopulationMax.isOn )		filterNames.Add( NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32617") );
		if( m_controls.m_tglResourceOre.isOn )			filterNames.Add( NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32626") );
		if( m_controls.m_tglResourceGrain.isOn )		filterNames.Add( NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32625") );
		if( m_controls.m_tglResourceRoots.isOn )		filterNames.Add( NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32627") );
		if( m_controls.m_tglResourceDarkMatter.isOn )	filterNames.Add( NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32628") );
		if( m_controls.m_tglPlayersClan.isOn )			filterNames.Add( NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32629") );
		if( m_controls.m_tglPlayersFriends.isOn )		filterNames.Add( NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32630") );
		if( m_controls.m_tglBaronStatusTaken.isOn )		filterNames.Add( NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32631") );

		if( filterNames.Count > 0 )
		{
			m_controls.m_txtFilter.text = string.Join( ", ", filterNames.ToArray() );
			m_controls.m_goFilter.SetActive( true );

			string filterLabel = string.Empty;
			string numFiltered = TextHelper.Display( m_numFilteredDistricts );
			// ReplaceParam receives the caption text followed by the parameter name "Number" and
			// its value, and writes the result into filterLabel.
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref filterLabel, new object[] { NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32623"), "Number", numFiltered } );
			m_controls.m_lblFilter.text = filterLabel;
		}
		else
		{
			m_controls.m_goFilter.SetActive( false );
		}
	}

	/// <summary>
	/// Swaps which transform plays the current part and which plays the other part, and also swaps
	/// their sibling indices. Their order in the hierarchy follows the new roles, while the two
	/// fields keep pointing at the right objects.
	/// </summary>
	private void SwapDistrictLevelGuidelines()
	{
		Transform previousOther = m_controls.m_xformDistrictLevelOther;
		m_controls.m_xformDistrictLevelOther = m_controls.m_xformDistrictLevelCurrent;
		m_controls.m_xformDistrictLevelCurrent = previousOther;

		int otherIndex = m_controls.m_xformDistrictLevelOther.GetSiblingIndex();
		int currentIndex = m_controls.m_xformDistrictLevelCurrent.GetSiblingIndex();
		m_controls.m_xformDistrictLevelOther.SetSiblingIndex( currentIndex );
		m_controls.m_xformDistrictLevelCurrent.SetSiblingIndex( otherIndex );
	}

	/// <summary>
	/// Drives the two-part level bar under the map. Districts overlapping a window the bar's width,
	/// centred on the view, are sorted by level and then by x. A single level fills the current
	/// part. Two levels split the bar at the right edge of the last district of the lower level.
	/// </summary>
	private void UpdateLevelGuidelines()
	{
		RectTransform levelsRect = (RectTransform)m_controls.m_xformDistrictLevels;
		float levelsWidth = levelsRect.rect.width;
		// The view centre in map x is the negated map offset, the same convention the auto-scroll
		// targets use.
		float viewCenterX = -m_controls.m_goMap.transform.localPosition.x;

		// collect districts inside the visible level bar
		List<TerritoryInfo> visibleDistricts = new List<TerritoryInfo>();
		for( int i = 0; i < m_loadedDistricts.Count; ++i )
		{
			TerritoryInfo info = m_loadedDistricts[i];
			float halfWidth = ((RectTransform)info.gameObject.transform).rect.width*0.5f;
			// A district counts as visible when any part of its width overlaps the window, not
			// just its centre.
			if( info.x + halfWidth >= viewCenterX - levelsWidth*0.5f && info.x - halfWidth <= viewCenterX + levelsWidth*0.5f )
			{
				visibleDistricts.Add( info );
			}
		}
		// After sorting, index 0 holds the lowest level, and the first index with a different
		// level marks the boundary.
		visibleDistricts.Sort( SortTerritoryByLevelAndPosX );

		// With no district in the window, neither branch runs and the bar keeps its last text and
		// widths.
		if( visibleDistricts.Count == 1 )
		{
			// When only one district is visible and the split part is showing, the roles are
			// swapped before hiding. The part that was "other" then becomes current and stays on
			// screen.
			if( m_controls.m_xformDistrictLevelOther.gameObject.activeSelf )
			{
				SwapDistrictLevelGuidelines();
				m_controls.m_xformDistrictLevelOther.gameObject.SetActive( false );
			}
			m_controls.m_xformDistrictLevelCurrent.FindChild("txt").GetComponent<Text>().text = "Level " + visibleDistricts[0].details.nAverageLevel.ToString();
		}
		else if( visibleDistricts.Count > 1 )
		{
			bool bHasLevelSplit = false;
			short firstLevel = visibleDistricts[0].details.nAverageLevel;
			for( int i = 0; i < visibleDistricts.Count; ++i )
			{
				TerritoryInfo info = visibleDistricts[i];
				if( info.details.nAverageLevel == firstLevel )
				{
					continue;
				}

				bHasLevelSplit = true;
				// When a split first appears and m_currentLevel is above firstLevel, the lower
				// level must take the current part, so both parts are shown and swapped. Otherwise
				// the current part keeps its role and the other part is simply shown.
				if( !m_controls.m_xformDistrictLevelOther.gameObject.activeSelf )
				{
					if( m_currentLevel > firstLevel )
					{
						m_currentLevel = firstLevel;
						m_controls.m_xformDistrictLevelOther.gameObject.SetActive( true );
						m_controls.m_xformDistrictLevelCurrent.gameObject.SetActive( true );
						SwapDistrictLevelGuidelines();
					}
					else
					{
						m_controls.m_xformDistrictLevelOther.gameObject.SetActive( true );
					}
				}

				// split the bar at the right edge of the last district of the first level
				TerritoryInfo lastOfFirstLevel = visibleDistricts[i - 1];
				// Example: bar width 400 and view centre 1000 give a window of 800 to 1200. The
				// last lower-level district is at x 900 and 60 wide, so splitX = 930 - 800 = 130
				// and the ratio is 0.325. The current part is 130 wide and the other part 270.
				float splitX = lastOfFirstLevel.x + ((RectTransform)lastOfFirstLevel.gameObject.transform).rect.width*0.5f - (viewCenterX - levelsWidth*0.5f);
				float splitRatio = splitX / levelsWidth;
				m_controls.m_xformDistrictLevelOther.GetComponent<LayoutElement>().preferredWidth = (1f - splitRatio)*levelsWidth;
				m_controls.m_xformDistrictLevelCurrent.GetComponent<LayoutElement>().preferredWidth = splitRatio*levelsWidth;
				m_controls.m_xformDistrictLevelOther.FindChild("txt").GetComponent<Text>().text = "Level " + info.details.nAverageLevel.ToString();
				m_controls.m_xformDistrictLevelCurrent.FindChild("txt").GetComponent<Text>().text = "Level " + lastOfFirstLevel.details.nAverageLevel.ToString();
				// Only the first boundary in sort order sets the split. Further levels inside the
				// window do not add more parts.
				break;
			}

			// All visible districts share one level, so the other part is hidden. If the level
			// rose above m_currentLevel, the roles swap first so the part left on screen carries
			// the new level.
			if( !bHasLevelSplit )
			{
				if( m_controls.m_xformDistrictLevelOther.gameObject.activeSelf )
				{
					if( m_currentLevel < firstLevel )
					{
						m_currentLevel = firstLevel;
						SwapDistrictLevelGuidelines();
					}
					m_controls.m_xformDistrictLevelOther.gameObject.SetActive( false );
				}
				m_controls.m_xformDistrictLevelCurrent.FindChild("txt").GetComponent<Text>().text = "Level " + visibleDistricts[0].details.nAverageLevel.ToString();
			}
		}
	}

	/// <summary>
	/// Turns off the selected district's toggle once its right edge passes left of the home panel's
	/// right edge, or its left edge passes a point one territory-panel width left of that panel's
	/// position. Nothing happens during auto scroll or when nothing is selected.
	/// </summary>
	private void UpdateAutoDeselection()
	{
		if( m_selectedDistrict == null || m_bIsAutoScrollOn )
		{
			return;
		}

		RectTransform districtRect = m_selectedDistrict.gameObject.transform as RectTransform;
		float districtHalfWidth = districtRect.rect.width*0.5f;
		RectTransform homeRect = m_controls.m_goHome.transform as RectTransform;
		float homeHalfWidth = homeRect.rect.width*0.5f;
		RectTransform territoryRect = m_controls.m_goTerritory.transform as RectTransform;

		// deselect once the district is hidden behind the info panels
		if( districtRect.position.x + districtHalfWidth < homeRect.position.x + homeHalfWidth || districtRect.position.x - districtHalfWidth > territoryRect.position.x - territoryRect.rect.width )
		{
			// Setting isOn raises onValueChanged, so OnToggleDistrict runs and hides the panels if
			// no district remains selected.
			m_selectedDistrict.gameObject.GetComponent< Toggle >().isOn = false;
		}
	}

	/// <summary>
	/// Leapfrogs TileB and TileC so that the pair follows the view. tileIndex is the tile boundary
	/// nearest the view. When the view is right of it, the left tile jumps onto that index and the
	/// right tile follows it; the mirror case moves the right tile and puts the left tile behind
	/// it.
	/// </summary>
	private void UpdateBackgroundTiles()
	{
		RectTransform mapTransform = m_controls.m_goMap.GetComponent<RectTransform>();
		float scrollX = -mapTransform.localPosition.x;
		// Example: tile width 1024 and view 1600 give (1600 + 512) / 1024 = 2.06, so the index is
		// 2 and the centre is 2048. The view is left of the centre, so the right tile moves to
		// 2048 and the left tile to 1024.
		int tileIndex = Mathf.FloorToInt( (scrollX + m_tileWidth*0.5f) / m_tileWidth );
		float tileCenterX = tileIndex * m_tileWidth;

		GameObject leftmostTile = GetLeftmostTile();
		GameObject rightmostTile = GetRightmostTile();
		// The tiles' own indices use the same rounding, so a tile already on the target index is
		// not moved again while the view stays near the same boundary.
		int leftmostTileIndex = Mathf.FloorToInt( (leftmostTile.transform.localPosition.x + m_tileWidth*0.5f) / m_tileWidth );
		int rightmostTileIndex = Mathf.FloorToInt( (rightmostTile.transform.localPosition.x + m_tileWidth*0.5f) / m_tileWidth );

		if( scrollX > tileCenterX && leftmostTileIndex != tileIndex )
		{
			leftmostTile.transform.localPosition = new Vector3( tileIndex*m_tileWidth, leftmostTile.transform.localPosition.y, leftmostTile.transform.localPosition.z );
			rightmostTile.transform.localPosition = new Vector3( leftmostTile.transform.localPosition.x + m_tileWidth, rightmostTile.transform.localPosition.y, rightmostTile.transform.localPosition.z );
		}
		else if( scrollX < tileCenterX && rightmostTileIndex != tileIndex )
		{
			rightmostTile.transform.localPosition = new Vector3( tileIndex*m_tileWidth, rightmostTile.transform.localPosition.y, rightmostTile.transform.localPosition.z );
			leftmostTile.transform.localPosition = new Vector3( rightmostTile.transform.localPosition.x - m_tileWidth, leftmostTile.transform.localPosition.y, leftmostTile.transform.localPosition.z );
		}
	}

	/// <summary>
	/// Requests at most one page per side per frame. A side qualifies when the view is within 1024
	/// units of that loaded edge, the page is neither loaded nor in flight, and the end bound for
	/// that side has not been reached. The page is added to m_loadingPages before sending, so later
	/// frames skip it.
	/// </summary>
	private void UpdateTerritoryLoading()
	{
		if( !m_bHasLoadedFirstPage )
		{
			return;
		}

		Vector3 mapPos = m_controls.m_goMap.transform.localPosition;
		Rect mapRect = m_controls.m_goMap.GetComponent<RectTransform>().rect;

		// request the previous page when nearing the left edge
		if( -mapPos.x - 1024f < m_minPosX && !IsPageLoaded(m_prevPageNumber) && !IsPageLoading(m_prevPageNumber) && m_prevPageNumber > m_lowestPageNumber )
		{
			m_loadingPages.Add( m_prevPageNumber );

			// The earlier page is anchored by the lowest ID of the page right after it, or by 0 if
			// that page is not loaded. This path sends i8NextRequest 0 and the next-page path
			// sends 1.
			long firstTerritoryID = 0;
			TerritoryPage followingPage = GetTerritoryPage( m_prevPageNumber + 1 );
			if( followingPage != null )
			{
				firstTerritoryID = followingPage.firstTerritoryID;
			}

			GS_WORLDMAP_TERRITORY_PAGE_REQ req = new GS_WORLDMAP_TERRITORY_PAGE_REQ();
			req.i32Page = m_prevPageNumber;
			req.i32PageSize = PAGE_SIZE;
			req.i64FirstTerritoryID = firstTerritoryID;
			req.i8NextRequest = 0;
			SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.eGAME_PACKET_ID.S2C_WORLDMAP_TERRITORY_PAGE_REQ, req );
		}

		// request the next page when nearing the right edge
		if( -mapPos.x + 1024f > m_maxPosX && !IsPageLoaded(m_nextPageNumber) && !IsPageLoading(m_nextPageNumber) && m_nextPageNumber < m_highestPageNumber )
		{
			m_loadingPages.Add( m_nextPageNumber );

			// Mirrors the left side: the next page is anchored by the highest ID of the page
			// before it, or by 0 if that page is not loaded.
			long lastTerritoryID = 0;
			TerritoryPage precedingPage = GetTerritoryPage( m_nextPageNumber - 1 );
			if( precedingPage != null )
			{
				lastTerritoryID = precedingPage.lastTerritoryID;
			}

			GS_WORLDMAP_TERRITORY_PAGE_REQ req = new GS_WORLDMAP_TERRITORY_PAGE_REQ();
			req.i32Page = m_nextPageNumber;
			req.i32PageSize = PAGE_SIZE;
			req.i64LastTerritoryID = lastTerritoryID;
			req.i8NextRequest = 1;
			SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.eGAME_PACKET_ID.S2C_WORLDMAP_TERRITORY_PAGE_REQ, req );
		}
	}

	/// <summary>
	/// Stages one received territory under its page and under its average level. Nothing is drawn
	/// until GenerateTerritoryPositions and Refresh run. A territory added twice is staged and
	/// later laid out twice.
	/// </summary>
	public void AddTerritory( int pageNumber, WORLDMAP_TERRITORY_EXTENDED_INFO territoryInfo )
	{
		if( !m_newTerritoriesByPage.ContainsKey(pageNumber) )
		{
			m_newTerritoriesByPage.Add( pageNumber, new List<WORLDMAP_TERRITORY_EXTENDED_INFO>() );
		}
		m_newTerritoriesByPage[pageNumber].Add( territoryInfo );

		if( !m_newTerritoriesByLevel.ContainsKey(territoryInfo.nAverageLevel) )
		{
			m_newTerritoriesByLevel.Add( territoryInfo.nAverageLevel, new List<WORLDMAP_TERRITORY_EXTENDED_INFO>() );
		}
		m_newTerritoriesByLevel[territoryInfo.nAverageLevel].Add( territoryInfo );
	}

	/// <summary>
	/// Lays out everything staged by AddTerritory as one page. Each level gets positions from
	/// TerritoryPositionManager, levels are placed one after another with a gap, and the page's x
	/// extent and ID range are recorded. The batch is then shifted to the left or right end of the
	/// loaded range according to its page number, the cursors and end bounds are updated, and
	/// staging is cleared. pageNumber only labels the batch; the territories come from
	/// m_newTerritoriesByLevel whatever their page.
	/// </summary>
	public void GenerateTerritoryPositions( int pageNumber )
	{
		int territoryCount = 0;
		short lowestLevel = short.MaxValue;
		float minX = float.MaxValue;
		float maxX = float.MinValue;

		float splitOffset = 0;
		long minTerritoryID = long.MaxValue;
		long maxTerritoryID = long.MinValue;
		
		// Levels are taken in the dictionary's enumeration order, with no sorting here, and that
		// order decides which level sits furthest left on the page.
		foreach( var kvp in m_newTerritoriesByLevel )
		{
			short level = kvp.Key;
			if( level < lowestLevel )
			{
				lowestLevel = level;
			}
			List<WORLDMAP_TERRITORY_EXTENDED_INFO> territoriesOfLevel = kvp.Value;
			List<Vector2> positionsForLevel = new List<Vector2>();
			// The manager fills positionsForLevel, and the loop below pairs position i with
			// territory i. It therefore needs no more positions than there are territories of that
			// level.
			NrTSingleton<TerritoryPositionManager>.Instance.GeneratePositionsForLevel( level, territoriesOfLevel.Count, ref positionsForLevel );

			// convert positions, using original map width, since all calculations were based on the static map image size
			Rect mapRect = m_controls.m_goMap.GetComponent<RectTransform>().rect;
			for( int i = 0; i < positionsForLevel.Count; ++i )
			{
				territoryCount++;

				Vector2 position = positionsForLevel[i];
				// x is the normalized position times 1024 plus the running level offset. y maps
				// 0..1 onto the map height centred on zero; for example, with height 600, y 0.25
				// becomes 0.25 * 600 - 300 = -150.
				float xPos = splitOffset + position.x * m_originalMapWidth;
				float yPos = position.y*mapRect.height - mapRect.height*0.5f; // map image height should be the same as in-game height

				TerritoryInfo info = new TerritoryInfo();
				info.x = xPos;
				info.y = yPos;				
				info.details = territoriesOfLevel[i];
				m_districtsToLoad.Add(info);

				if( xPos < minX )
				{
					minX = xPos;
				}
				if( xPos > maxX )
				{
					maxX = xPos;
				}
				if( info.details.nTerritoryID < minTerritoryID )
				{
					minTerritoryID = info.details.nTerritoryID;
				}
				if( info.details.nTerritoryID > maxTerritoryID )
				{
					maxTerritoryID = info.details.nTerritoryID;
				}
			}
			// The next level starts one eighth of the map width past the rightmost district placed
			// so far, which is 128 units beyond maxX for width 1024.
			splitOffset = maxX + (1/8.0f)*m_originalMapWidth;
		}

		// An empty page gets a zero-width extent pinned to the edge it was requested from.
		// Otherwise min and max would stay at their float sentinels and the range arithmetic below
		// would blow up.
		if( territoryCount == 0 )
		{
			// hackish, maintain current level name if nothing was drawn
			if( pageNumber <= m_prevPageNumber )
			{
				minX = m_minPosX;
				maxX = m_minPosX;
			}
			else if( pageNumber >= m_nextPageNumber )
			{
				minX = m_maxPosX;
				maxX = m_maxPosX;
			}
		}

		TerritoryPage page = new TerritoryPage();
		page.minX = minX;
		page.maxX = maxX;
		page.firstTerritoryID = minTerritoryID;
		page.lastTerritoryID = maxTerritoryID;
		page.pageNumber = pageNumber;
		// Dictionary.Add throws if the page number is already present, so the same page cannot be
		// laid out twice without a Reset in between.
		m_loadedPages.Add( pageNumber, page );
		m_loadingPages.Remove( pageNumber );

		// Pages are separated by a tenth of the map width. For example, districts spanning 0 to
		// 900 give a page width of 900 + 102.4 = 1002.4.
		float pageSpacing = 0.1f * m_originalMapWidth;
		float pageWidth = (maxX - minX) + pageSpacing;
		
		// A page at or before the left cursor goes on the left. Because the cursors start at 0 and
		// 1, a first page numbered 1 falls into the right-hand branch and starts at x 0.
		if( pageNumber <= m_prevPageNumber )
		{
			m_prevPageNumber = pageNumber - 1;

			if( territoryCount < PAGE_SIZE ) // pageCountConvert -> check the 30 in GS_WorldMap.cs
			{
				m_lowestPageNumber = pageNumber;
			}

			// move map and other data over, the fresh page will occupy the space before the first page
			for( int i = 0; i < m_districtsToLoad.Count; ++i )
			{
				TerritoryInfo info = m_districtsToLoad[i];
				// Example: with m_minPosX = 0 and page width 1002.4, a district at local x 100
				// moves to -902.4, and the range now begins at -1002.4.
				info.x += m_minPosX - pageWidth;
			}
			m_minPosX -= pageWidth;
		}
		
		if( pageNumber >= m_nextPageNumber )
		{
			m_nextPageNumber = pageNumber + 1;

			for( int i = 0; i < m_districtsToLoad.Count; ++i )
			{
				TerritoryInfo info = m_districtsToLoad[i];
				// Later pages start at the current right end, and then the end advances by the
				// page width.
				info.x += m_maxPosX;
			}
			m_maxPosX += pageWidth;

			// A short page marks the rightmost end, and the fog is placed just past the new right
			// edge.
			if( territoryCount < PAGE_SIZE ) // pageCountConvert -> check the 30 in GS_WorldMap.cs
			{
				m_highestPageNumber = pageNumber;
				ShowFogOfWar();
			}
		}

		// Runs only for the first page. The level tracker starts at the page's lowest level, and
		// both cursors are re-centred on this page, overriding the branch updates above.
		if( !m_bHasLoadedFirstPage )
		{
			m_currentLevel = lowestLevel;
			m_bHasLoadedFirstPage = true;
			m_prevPageNumber = pageNumber - 1;
			m_nextPageNumber = pageNumber + 1;
		}

		// Both staging maps are emptied, so the next page is staged from nothing.
		m_newTerritoriesByPage.Clear();
		m_newTerritoriesByLevel.Clear();
	}

	private bool IsPageLoaded( int pageNumber )
	{
		return m_loadedPages.ContainsKey(pageNumber);
	}

	private bool IsPageLoading( int pageNumber )
	{
		return m_loadingPages.Contains(pageNumber);
	}

	/// <summary>
	/// Returns null for a page that is not loaded, which the request code turns into an anchor ID
	/// of 0.
	/// </summary>
	private TerritoryPage GetTerritoryPage( int pageNumber )
	{
		if( m_loadedPages.ContainsKey(pageNumber) )
		{
			return m_loadedPages[pageNumber];
		}
		return null;
	}
	
	/// <summary>
	/// Instantiates a district object for every entry in m_districtsToLoad and fills in its name,
	/// population badge, resource bar, home marker and owner clan. It then hooks the toggle and
	/// moves the entry to m_loadedDistricts. Afterwards filters are reapplied to all districts, and
	/// a positive cameraCenterTerritoryID makes the map jump to that district and select it.
	/// </summary>
	public void Refresh(long cameraCenterTerritoryID)
	{
		for(int i = 0; i < m_districtsToLoad.Count; ++i)
		{
			TerritoryInfo terrInfo = m_districtsToLoad[i];
			
			float xPos = terrInfo.x;
			float yPos = terrInfo.y;

			// Clones the hidden template and parents the clone beside it, so the template itself
			// stays inactive and reusable.
			GameObject	newDistrict = (GameObject) Object.Instantiate(m_controls.m_goDistrictTemplate);
			
			newDistrict.transform.FindChild("content/district_txt").GetComponent<Text>().text = new string(terrInfo.details.szName);
			
			newDistrict.transform.SetParent(m_controls.m_goDistrictTemplate.transform.parent);
			newDistrict.transform.localPosition = new Vector3(xPos, yPos, 0f);
			newDistrict.SetActive(true);

			newDistrict.transform.FindChild("content/img_population_low").gameObject.SetActive(false);
			newDistrict.transform.FindChild("content/img_population_med").gameObject.SetActive(false);
			newDistrict.transform.FindChild("content/img_population_high").gameObject.SetActive(false);
			newDistrict.transform.FindChild("content/img_population_max").gameObject.SetActive(false);
			// Badges are chosen from the top: 120 or more shows max, 80 to 119 high, 40 to 79 med
			// and 0 to 39 low. A negative population shows no badge.
			if( terrInfo.details.nPopulation >= MAX_POPULATION )
			{
				newDistrict.transform.FindChild("content/img_population_max").gameObject.SetActive(true);
			}
			else if( terrInfo.details.nPopulation >= HIGH_POPULATION )
			{
				newDistrict.transform.FindChild("content/img_population_high").gameObject.SetActive(true);
			}
			else if( terrInfo.details.nPopulation >= MED_POPULATION )
			{
				newDistrict.transform.FindChild("content/img_population_med").gameObject.SetActive(true);
			}
			else if( terrInfo.details.nPopulation >= LOW_POPULATION )
			{
				newDistrict.transform.FindChild("content/img_population_low").gameObject.SetActive(true);
			}			
			
			// The resource profile is picked by the territory ID's remainder modulo 5; for
			// example, ID 12 uses entry 2.
			long planetID = terrInfo.details.nTerritoryID % 5;
			RESOURCE_ABUNDANCE_INFO resourceInfo = NrTSingleton<NrBaseTableManager>.Instance.GetResourceAbundanceInfo(planetID);

			float resource1Percentage = resourceInfo.ComputeResource1Percentage();
			float resource2Percentage = resourceInfo.ComputeResource2Percentage();
			float resource3Percentage = resourceInfo.ComputeResource3Percentage();
			float resource4Percentage = resourceInfo.ComputeResource4Percentage();
			float resource5Percentage = resourceInfo.ComputeResource5Percentage();
			// Each bar segment gets its share of the total. For example, percentages 40, 30, 20,
			// 10 and 0 on a 200-wide bar give widths 80, 60, 40, 20 and 0.
			float total = resource1Percentage + resource2Percentage + resource3Percentage + resource4Percentage + resource5Percentage;

			RectTransform normalResource = newDistrict.transform.FindChild("content/resource/ammo").transform as RectTransform;
			RectTransform badResource = newDistrict.transform.FindChild("content/resource/armor").transform as RectTransform;
			RectTransform badResource2 = newDistrict.transform.FindChild("content/resource/meds").transform as RectTransform;
			RectTransform badResource3 = newDistrict.transform.FindChild("content/resource/tnt").transform as RectTransform;
			RectTransform badResource4 = newDistrict.transform.FindChild("content/resource/rads").transform as RectTransform;
			float resourceBarWidth = (normalResource.parent as RectTransform).rect.width;

			normalResource.sizeDelta = new Vector2(resource1Percentage/total*resourceBarWidth, normalResource.sizeDelta.y);
			badResource.sizeDelta = new Vector2(resource2Percentage/total*resourceBarWidth, badResource.sizeDelta.y);
			badResource2.sizeDelta = new Vector2(resource3Percentage/total*resourceBarWidth, badResource2.sizeDelta.y);
			badResource3.sizeDelta = new Vector2(resource4Percentage/total*resourceBarWidth, badResource3.sizeDelta.y);
			badResource4.sizeDelta = new Vector2(resource5Percentage/total*resourceBarWidth, badResource4.sizeDelta.y);

			// Segments are chained left to right, each starting where the previous one ends,
			// beginning from the first segment's own position.
			badResource.localPosition = new Vector3(normalResource.localPosition.x + resource1Percentage/total*resourceBarWidth, badResource.localPosition.y, badResource.localPosition.z);
			badResource2.localPosition = new Vector3(badResource.localPosition.x + resource2Percentage/total*resourceBarWidth, badResource2.localPosition.y, badResource2.localPosition.z);
			badResource3.localPosition = new Vector3(badResource2.localPosition.x + resource3Percentage/total*resourceBarWidth, badResource3.localPosition.y, badResource3.localPosition.z);
			badResource4.localPosition = new Vector3(badResource3.localPosition.x + resource4Percentage/total*resourceBarWidth, badResource4.localPosition.y, badResource4.localPosition.z);

			if( terrInfo.details.nTerritoryID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryID )
			{
				newDistrict.transform.FindChild("content/home").gameObject.SetActive(true);
			}
			
			if( terrInfo.details.nBaronNodeState == (byte)GAME.BaronNodeDefine.eBARON_NODE_STATE.OWN )
			{
				newDistrict.transform.FindChild("content/clan/clan_txt").gameObject.SetActive(true);
				newDistrict.transform.FindChild("content/clan/clan_txt").GetComponent< Text >().text = new string( terrInfo.details.szBaronNodeOwnerClanName );
			}
			else
			{
				newDistrict.transform.FindChild("content/clan/clan_txt").gameObject.SetActive(false);
			}

			Toggle toggle = newDistrict.GetComponent< Toggle >();
			// terrInfo is declared inside the loop, so each closure captures its own district and
			// each toggle reports the right one.
			toggle.onValueChanged.AddListener( delegate(bool isOn) { OnToggleDistrict(terrInfo, isOn); } );
			
			// gameObject is assigned only now. From this point the entry is in m_loadedDistricts
			// and every filter and selection pass can see it.
			terrInfo.gameObject = newDistrict;
			m_loadedDistricts.Add(terrInfo);
		}

		m_districtsToLoad.Clear();

		// Reapplying filters hides new districts that fail the current toggles. It may also start
		// an auto scroll or send a filter request.
		OnChangeSearchFilter();
		if( cameraCenterTerritoryID > 0 )
		{
			for(int i = 0; i < m_loadedDistricts.Count; ++i)
			{
				TerritoryInfo terrInfo = m_loadedDistricts[i];
				if( terrInfo.details.nTerritoryID == cameraCenterTerritoryID )
				{
					// The map jumps instantly here. Turning the toggle on then runs
					// OnToggleDistrict, which also starts an eased scroll to the same x; if the
					// toggle was already on, no event fires.
					m_controls.m_goMap.transform.localPosition = new Vector3( -terrInfo.x, m_controls.m_goMap.transform.localPosition.y, m_controls.m_goMap.transform.localPosition.z );
					Toggle toggle = terrInfo.gameObject.GetComponent< Toggle >();
					if( !toggle.isOn )
					{
						toggle.isOn = true;
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Stores the server's match count for the filter label. When the server reports no joinable
	/// territory, a system message is queued.
	/// </summary>
	public void SetFilterResults( int filterMatchCount, bool bFoundJoinableTerritories )
	{
		m_numFilteredDistricts = filterMatchCount;
		if( !bFoundJoinableTerritories )
		{
			Main_UI_SystemMessage_UGUI.ADDMessage( NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5500"), SYSTEM_MESSAGE_TYPE.ETC );
		}
	}

	//===========================================================================
	// Private functions
	//===========================================================================

	private GameObject GetLeftmostTile()
	{
		// Only TileB and TileC take part. They are compared by world x, and TileB is returned on a
		// tie.
		GameObject leftmostTile = m_goTileB;
		if( m_goTileC.transform.position.x < m_goTileB.transform.position.x )
		{
			leftmostTile = m_goTileC;
		}
		return leftmostTile;
	}

	private GameObject GetRightmostTile()
	{
		// Same comparison as GetLeftmostTile, reversed; TileB wins a tie.
		GameObject rightmostTile = m_goTileB;
		if( m_goTileC.transform.position.x > m_goTileB.transform.position.x )
		{
			rightmostTile = m_goTileC;
		}
		return rightmostTile;
	}

	//===========================================================================
	// Button Events
	//===========================================================================

	private void OnClickHome()
	{
		// If the open territory view already shows the player's own territory, the dialog closes;
		// otherwise the game navigates there. With no territory view open the ID stays 0, so it
		// navigates unless the player's own territory ID is also 0.
		long currentTerritoryID = 0;
		TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if( territoryViewDlg != null )
		{
			currentTerritoryID = territoryViewDlg.GetTerritoryID();
		}

		if( currentTerritoryID == NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().m_nTerritoryID )
		{
			Close();
		}
		else
		{
			StageHelper.CommonTasks.GoToOwnTerritoryView();
		}
	}

	/// <summary>
	/// Selecting a district closes search, shows both info panels, turns off every other district
	/// toggle and fills the home and selected panels. It also rebinds the three action buttons to
	/// this district and starts an eased scroll to it. Both on and off paths end by clearing the
	/// selection and hiding the panels if no district toggle is left on.
	/// </summary>
	private void OnToggleDistrict( TerritoryInfo terrInfo, bool isOn )
	{
		if( isOn )
		{
			m_selectedDistrict = terrInfo;
			m_controls.m_tglSearch.isOn = false;
			m_controls.m_goTerritory.SetActive( true );
			m_controls.m_goHome.SetActive( true );

			// unselect others
			for( int i = 0; i < m_loadedDistricts.Count; ++i )
			{
				TerritoryInfo info = m_loadedDistricts[i];
				if( terrInfo.details.nTerritoryID != info.details.nTerritoryID )
				{
					// Turning another toggle off re-enters this method with isOn false. Those
					// calls only run the trailing check, which finds this district on and leaves
					// the panels open.
					info.gameObject.GetComponent< Toggle >().isOn = false;
				}
			}

			// populate with user info
			NrPersonInfoUser userInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(SelectCharacterMgr.CHAR_INFO.MY_CHAR);
			
			if( m_controls.m_txtHomePlayerName != null )
			{
				m_controls.m_txtHomePlayerName.text = userInfo.GetCharName();
			}
			
			NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			if( m_controls.m_txtHomePlayerLevel != null )
			{
				m_controls.m_txtHomePlayerLevel.text = charInfo.PlayerLevel.ToString();
			}
			
			long playerXP = charInfo.PlayerXP;
			long currentLevelXP = NrTSingleton<NkLevelManager>.Instance.GetExpSoldier("PLAYER", charInfo.PlayerLevel);
			long playerNextXP = NrTSingleton<NkLevelManager>.Instance.GetNextExpSoldier("PLAYER", charInfo.PlayerLevel);
			if( m_controls.m_sldHomePlayerExperience != null )
			{
				m_controls.m_sldHomePlayerExperience.maxValue = 1f;
				// The bar shows progress within the current level: (xp - level start) / (next -
				// level start), with the divisor kept at least 1. For example, start 1000, next
				// 1500 and xp 1200 give 200 / 500 = 0.4.
				if( playerNextXP <= 0 ) playerNextXP = 1;
				m_controls.m_sldHomePlayerExperience.value = (float)(playerXP - currentLevelXP)/Mathf.Max(1f, (float)(playerNextXP - currentLevelXP));
			}

			// update home territory filters
			WORLDMAP_TERRITORY_EXTENDED_INFO homeTerritoryInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryExtInfo;
			m_controls.m_txtHomeTerritoryName.text = new string(homeTerritoryInfo.szName);
			m_controls.m_txtHomeTerritoryLevel.text = string.Format("{0} {1}", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99011"), homeTerritoryInfo.nAverageLevel);
			// Population is shown against the fixed cap, for example "85/120".
			m_controls.m_txtHomeTerritoryPopulation.text = string.Format("{0}/{1}", homeTerritoryInfo.nPopulation, MAX_POPULATION);

			m_controls.m_txtHomeTerritoryNumClanMembers.text = TextHelper.Display( homeTerritoryInfo.nClanMemberCount );
			m_controls.m_txtHomeTerritoryNumFriends.text = TextHelper.Display( homeTerritoryInfo.nFriendCount );
			m_controls.m_txtHomeTerritoryYouMovedHereOn.text = string.Empty;

			// An owned node shows the owner caption and clan name. Any other state switches to the
			// status caption and a status word from GetBaronNodeStatusString.
			if( homeTerritoryInfo.nBaronNodeState == (byte)GAME.BaronNodeDefine.eBARON_NODE_STATE.OWN )
			{
				m_controls.m_lblHomeBaronOwner.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32602");
				m_controls.m_txtHomeTerritoryBaronNodeOwnerClanName.text = new string( homeTerritoryInfo.szBaronNodeOwnerClanName );
			}
			else
			{
				m_controls.m_lblHomeBaronOwner.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32622");
				m_controls.m_txtHomeTerritoryBaronNodeOwnerClanName.text = GetBaronNodeStatusString(homeTerritoryInfo.nBaronNodeState);
			}
			long planetID = homeTerritoryInfo.nTerritoryID % 5;
			RESOURCE_ABUNDANCE_INFO resourceInfo = NrTSingleton<NrBaseTableManager>.Instance.GetResourceAbundanceInfo(planetID);
			m_controls.m_txtHomeTerritoryNumUnclaimedResourceSections.text = TextHelper.Display( 0 );

			// update selected territory filters
			m_controls.m_txtTerritoryName.text = new string(terrInfo.details.szName);
			m_controls.m_txtTerritoryLevel.text = string.Format("{0} {1}", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99011"), terrInfo.details.nAverageLevel);
			m_controls.m_txtTerritoryPopulation.text = string.Format("{0}/{1}", terrInfo.details.nPopulation, MAX_POPULATION);
			
			m_controls.m_txtTerritoryNumClanMembers.text = TextHelper.Display( terrInfo.details.nClanMemberCount );
			m_controls.m_txtTerritoryNumFriends.text = TextHelper.Display( terrInfo.details.nFriendCount );
			m_controls.m_txtTerritoryYouLivedHereOn.text = string.Empty;

			if( terrInfo.details.nBaronNodeState == (byte)GAME.BaronNodeDefine.eBARON_NODE_STATE.OWN )
			{
				m_controls.m_lblTerritoryBaronOwner.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32602");
				m_controls.m_txtTerritoryBaronNodeOwnerClanName.text = new string( terrInfo.details.szBaronNodeOwnerClanName );
			}
			else
			{
				m_controls.m_lblTerritoryBaronOwner.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32622");
				m_controls.m_txtTerritoryBaronNodeOwnerClanName.text = GetBaronNodeStatusString(terrInfo.details.nBaronNodeState);
			}
			planetID = terrInfo.details.nTerritoryID % 5;
			resourceInfo = NrTSingleton<NrBaseTableManager>.Instance.GetResourceAbundanceInfo(planetID);
			// normalizedValue places each value between the slider's min and max, and values
			// outside 0 to 1 are clamped to the ends.
			m_controls.m_sldTerritoryResource1Abundance.normalizedValue = resourceInfo.ComputeResource1Percentage();
			m_controls.m_sldTerritoryResource2Abundance.normalizedValue = resourceInfo.ComputeResource2Percentage();
			m_controls.m_sldTerritoryResource3Abundance.normalizedValue = resourceInfo.ComputeResource3Percentage();
			m_controls.m_sldTerritoryResource4Abundance.normalizedValue = resourceInfo.ComputeResource4Percentage();
			m_controls.m_sldTerritoryResource5Abundance.normalizedValue = resourceInfo.ComputeResource5Percentage();
			m_controls.m_txtTerritoryNumUnclaimedResourceSections.text = TextHelper.Display( 0 );

			// update buttons
			m_controls.m_btnTerritoryPlayerList.onClick.RemoveAllListeners();
			m_controls.m_btnTerritoryPlayerList.onClick.AddListener( () =>
            {
				GS_WORLDMAP_TERRITORY_PLAYER_LIST_REQ req = new GS_WORLDMAP_TERRITORY_PLAYER_LIST_REQ();
				req.nTerritoryID = terrInfo.details.nTerritoryID;
				SendPacket.GetInstance().SendObject( (ushort)PROTOCOL.GAME.ID.eGAME_PACKET_ID.S2C_WORLDMAP_TERRITORY_PLAYER_LIST_REQ, req );
				// The player-list request is sent first, and then the list form is loaded hidden
				// and told which territory it belongs to.
				TerritoryPlayerListDlg_UGUI playerListDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TERRITORY_PLAYER_LIST_DLG) as TerritoryPlayerListDlg_UGUI;
				if( playerListDlg != null )
				{
					playerListDlg.Hide();
					playerListDlg.SetTerritoryID( terrInfo.details.nTerritoryID );
				}
			});

			m_controls.m_btnTerritoryVisit.onClick.RemoveAllListeners();
			m_controls.m_btnTerritoryVisit.onClick.AddListener( () =>
            {
				OnClickTerritoryVisit( terrInfo.details.nTerritoryID );
			});

			m_controls.m_btnTerritoryMove.onClick.RemoveAllListeners();
			m_controls.m_btnTerritoryMove.onClick.AddListener( () =>
			{
				OnClickTerritoryMove( terrInfo.details.nTerritoryID, terrInfo.details.nPopulation );
			});

			// scroll map to show territory
			m_autoScrollStartPos = m_controls.m_goMap.transform.localPosition;
			m_autoScrollEndPos = new Vector3( -terrInfo.x, m_controls.m_goMap.transform.localPosition.y, m_controls.m_goMap.transform.localPosition.z );
			m_controls.m_goMap.GetComponentInParent<ScrollRect>().enabled = false;
			m_autoScrollStartTime = Time.time;
			m_bIsAutoScrollOn = true;
		}
		
		// update territory filters
		bool bNoToggleIsOn = true;
		for( int i = 0; i < m_loadedDistricts.Count; ++i )
		{
			TerritoryInfo info = m_loadedDistricts[i];
			if( info.gameObject.GetComponent< Toggle >().isOn )
			{
				bNoToggleIsOn = false;
				break;
			}
		}
		if( bNoToggleIsOn )
		{
			m_selectedDistrict = null;
			m_controls.m_goTerritory.SetActive( false );
			m_controls.m_goHome.SetActive( false );
		}
	}

	/// <summary>
	/// A free move is allowed once more than 86400 seconds (24 hours) have passed since the stored
	/// last move time. Exactly 86400 is not enough, and a stored time later than now counts as zero
	/// elapsed.
	/// </summary>
	private bool CanDoFreeMove()
	{
		NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		long territoryLastMoveTime = charInfo.GetCharDetail( (eCHAR_DETAIL_INDEX)(CONST.CHAR_DETAIL.TERRITORY_LAST_MOVE_DATE) );
		long currentTime = PublicMethod.GetCurTime();

		long timeSpanSeconds = 0;
		if( currentTime > territoryLastMoveTime )
		{
			timeSpanSeconds = (currentTime - territoryLastMoveTime);
		}

		if( timeSpanSeconds > (60 * 60 * 24) )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Visiting any territory other than the player's own passes true as the premium-skips flag.
	/// </summary>
	public void OnClickTerritoryVisit( long territoryID )
	{
		bool bPremiumSkips = territoryID != NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().m_nTerritoryID;
		StageHelper.CommonTasks.GoToTerritoryView( territoryID, bPremiumSkips );
	}

	/// <summary>
	/// Does nothing when the target is at or above MAX_POPULATION. With space and a free move
	/// available, a move with purchase type 0 is sent at once. Otherwise a confirmation dialog is
	/// shown, and the type 1 move is sent only when the player confirms.
	/// </summary>
	public void OnClickTerritoryMove( long territoryID, int territoryPopulation )
	{
		bool bTerritoryHasSpace = territoryPopulation < MAX_POPULATION;
		int unixTimestamp = (int)(System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0))).TotalSeconds;
		bool bCanDoFreeMove = CanDoFreeMove();
		if(bTerritoryHasSpace){
			if( bCanDoFreeMove )
			{
				GS_WORLDMAP_TERRITORY_MOVE_REQ kPacket = new GS_WORLDMAP_TERRITORY_MOVE_REQ();
				kPacket.nNewTerritoryID = territoryID;
				kPacket.nPurchaseType = 0; // normal move
				SendPacket.GetInstance().SendObject((ushort)PROTOCOL.GAME.ID.eGAME_PACKET_ID.S2C_WORLDMAP_TERRITORY_MOVE_REQ, kPacket);
            }
            else
            {
               	GenericConfirmDlg_UGUI confirmDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.GENERIC_CONFIRM_DLG) as GenericConfirmDlg_UGUI;
				confirmDlg.SetTitleText( "Purchase Additional Move" );
				confirmDlg.SetBodyText( "Spend 100 food to purchase an additional move?" );
				confirmDlg.SetOnConfirm(
					() => {
						GS_WORLDMAP_TERRITORY_MOVE_REQ kPacket = new GS_WORLDMAP_TERRITORY_MOVE_REQ();
						kPacket.nNewTerritoryID = territoryID;
						kPacket.nPurchaseType = 1; // premium flat fee, not free
						SendPacket.GetInstance().SendObject((ushort)PROTOCOL.GAME.ID.eGAME_PACKET_ID.S2C_WORLDMAP_TERRITORY_MOVE_REQ, kPacket);
					});
           	}
		}
	}
	
	/// <summary>
	/// If the territory is already loaded, scrolls to it, selects it and closes the search-result
	/// list. Otherwise it clears the whole map and asks for page 1 anchored on the target ID, so
	/// the map is rebuilt around it.
	/// </summary>
	public void GoToTerritory( long territoryID )
	{
		TerritoryInfo targetTerritory = null;
		for( int i = 0; i < m_loadedDistricts.Count; ++i )
		{
			TerritoryInfo terrInfo = m_loadedDistricts[i];
			if( territoryID == terrInfo.details.nTerritoryID )
			{
				targetTerritory = terrInfo;
				break;
			}
		}

		if( targetTerritory != null )
		{
			m_autoScrollStartPos = m_controls.m_goMap.transform.localPosition;
			m_autoScrollEndPos = new Vector3( -targetTerritory.x, m_controls.m_goMap.transform.localPosition.y, m_controls.m_goMap.transform.localPosition.z );
			m_controls.m_goMap.GetComponentInParent<ScrollRect>().enabled = false;
			m_autoScrollStartTime = Time.time;
			m_bIsAutoScrollOn = true;

			Toggle toggle = targetTerritory.gameObject.GetComponent< Toggle >();
			if( !toggle.isOn )
			{
				toggle.isOn = true;
			}
			
			TerritoryListDlg_UGUI listDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_LIST_DLG) as TerritoryListDlg_UGUI;
			if( listDlg != null )
			{
				listDlg.Close();
			}
		}
		else
		{
			// completely restart the map, this happens if search results are farther away than a page max edge
			// meaning those pages would never get loaded as we scroll
			Reset();
			
			// After Reset the cursors are 0 and 1, so when this page 1 is laid out it takes the
			// right-hand branch of GenerateTerritoryPositions and starts at x 0.
			GS_WORLDMAP_TERRITORY_PAGE_REQ req = new GS_WORLDMAP_TERRITORY_PAGE_REQ();
			req.i32Page = 1;
			req.i32PageSize = PAGE_SIZE; // pageCountConvert -> check the 30 number in GS_WorldMap.cs
			req.i64FirstTerritoryID = territoryID; // send explicit target territory ID
			req.i8NextRequest = 2; // indicates search jump, this person's territory needs to be on the first page
			SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.eGAME_PACKET_ID.S2C_WORLDMAP_TERRITORY_PAGE_REQ, req );
		}
	}
	
	/// <summary>
	/// Returns the map to its unloaded state. It destroys every district object, clears all lists
	/// and page records, restores cursors, bounds and auto-scroll state, and puts TileB and TileC
	/// back. The map's own position and m_lastFilterSettings keep their values.
	/// </summary>
	private void Reset()
	{
		m_minPosX = 0f; // based upon top left corner of map image
		m_maxPosX = 0f; // based upon top left corner of map image
		m_bHasLoadedFirstPage = false;
		m_prevPageNumber = 0;
		m_nextPageNumber = 1;
		m_lowestPageNumber = int.MinValue;
		m_highestPageNumber = int.MaxValue;

		for( int i = 0; i < m_loadedDistricts.Count; ++i )
		{
			TerritoryInfo info = m_loadedDistricts[i];
			Object.Destroy(info.gameObject);
		}
		m_districtsToLoad.Clear();
		m_loadedDistricts.Clear();
		m_loadingPages.Clear();
		m_loadedPages.Clear();
		m_newTerritoriesByPage.Clear();
		m_newTerritoriesByLevel.Clear();
		
		m_bIsAutoScrollOn = false;
		m_autoScrollStartPos = Vector3.zero;
		m_autoScrollEndPos = Vector3.zero;
		m_autoScrollStartTime = 0f;
		m_currentLevel = 0;
		m_selectedDistrict = null;

		m_goTileB.transform.localPosition = new Vector3(m_originalPosXTileB, m_goTileB.transform.localPosition.y, m_goTileB.transform.localPosition.z);
		m_goTileC.transform.localPosition = new Vector3(m_originalPosXTileC, m_goTileC.transform.localPosition.y, m_goTileC.transform.localPosition.z);
	}
	
	/// <summary>
	/// Shows or hides the search panel. Opening it turns off every district toggle, and through
	/// OnToggleDistrict the last one to go off clears the selection and hides the info panels.
	/// </summary>
	private void OnToggleSearch( bool isOn )
	{
		m_controls.m_goSearch.SetActive( isOn );
		
		if( isOn )
		{
			// unselect districts
			for( int i = 0; i < m_loadedDistricts.Count; ++i )
			{
				TerritoryInfo info = m_loadedDistricts[i];
				info.gameObject.GetComponent< Toggle >().isOn = false;
			}
		}
	}

	/// <summary>
	/// Lowercases the search text, copies it into the packet's string field and sends it. The
	/// result-list form is then loaded hidden.
	/// </summary>
	private void OnSubmitTerritorySearch( string searchString )
	{
		GS_WORLDMAP_TERRITORY_SEARCH_REQ req = new GS_WORLDMAP_TERRITORY_SEARCH_REQ();
		TKString.StringChar( searchString.ToLower(), ref req.szSearchStr );

		SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.eGAME_PACKET_ID.S2C_WORLDMAP_TERRITORY_SEARCH_REQ, req );

		TerritoryListDlg_UGUI listDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TERRITORY_LIST_DLG) as TerritoryListDlg_UGUI;
		if( listDlg != null )
		{
			listDlg.Hide();
		}
	}

	/// <summary>
	/// Makes every loaded district visible, then lets each filter hide non-matches, so filter
	/// groups combine as AND. If exactly one district stays visible, the map eases to it. The
	/// toggle bitmask is sent to the server only when it differs from the last one sent.
	/// </summary>
	private void OnChangeSearchFilter()
	{
		for( int i = 0; i < m_loadedDistricts.Count; ++i )
		{
			TerritoryInfo terrInfo = m_loadedDistricts[i];
			terrInfo.gameObject.SetActive( true );
		}

		// Filters only ever hide districts, so their order does not change which districts remain.
		FilterByPopulation();
		FilterByResourcePreference();
		FilterByPlayers();
		FilterByBaronStatus();
		
		List<TerritoryInfo> visibleDistricts = new List<TerritoryInfo>();
		for( int i = 0; i < m_loadedDistricts.Count; ++i )
		{
			TerritoryInfo terrInfo = m_loadedDistricts[i];
			if( terrInfo.gameObject.activeSelf )
			{
				visibleDistricts.Add( terrInfo );
			}
		}

		// move posx of 1 visible district back to where it was originally
		if( visibleDistricts.Count == 1 )
		{
			m_autoScrollStartPos = m_controls.m_goMap.transform.localPosition;
			m_autoScrollEndPos = new Vector3( -visibleDistricts[0].x, m_controls.m_goMap.transform.localPosition.y, m_controls.m_goMap.transform.localPosition.z );
			m_controls.m_goMap.GetComponentInParent<ScrollRect>().enabled = false;
			m_autoScrollStartTime = Time.time;
			m_bIsAutoScrollOn = true;
		}

		// send packet
		short filterSettings = GenerateFilterSettings();
		if( filterSettings != m_lastFilterSettings )
		{
			m_lastFilterSettings = filterSettings;
			GS_WORLDMAP_TERRITORY_FILTER_REQ req = new GS_WORLDMAP_TERRITORY_FILTER_REQ();
			req.i16FilterSettings = filterSettings;
			SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.eGAME_PACKET_ID.S2C_WORLDMAP_TERRITORY_FILTER_REQ, req );
		}
	}
	
	/// <summary>
	/// Population toggles combine as OR: a district stays when its band is among those turned on,
	/// and all-on or all-off both mean no filtering. Each branch hides exactly the bands whose
	/// toggles are off. For example, with only med and max on, populations 0 to 39 and 80 to 119
	/// are hidden.
	/// </summary>
	private void FilterByPopulation()
	{
		for( int i = 0; i < m_loadedDistricts.Count; ++i )
		{
			TerritoryInfo terrInfo = m_loadedDistricts[i];

			// Toggle states are the same for every district, so the same branch is taken on every
			// pass of the loop.
			if( m_controls.m_tglPopulationLow.isOn && m_controls.m_tglPopulationMed.isOn && m_controls.m_tglPopulationHigh.isOn && m_controls.m_tglPopulationMax.isOn )
			{
				continue;
			}
			else if( !m_controls.m_tglPopulationLow.isOn && !m_controls.m_tglPopulationMed.isOn && !m_controls.m_tglPopulationHigh.isOn && !m_controls.m_tglPopulationMax.isOn )
			{
				continue;
			}
			else if( m_controls.m_tglPopulationLow.isOn && m_controls.m_tglPopulationMed.isOn && m_controls.m_tglPopulationHigh.isOn )
			{
				if( terrInfo.details.nPopulation >= MAX_POPULATION )
				{
					terrInfo.gameObject.SetActive(false);
				}
			}
			else if( m_controls.m_tglPopulationLow.isOn && m_controls.m_tglPopulationHigh.isOn && m_controls.m_tglPopulationMax.isOn )
			{
				if( terrInfo.details.nPopulation >= MED_POPULATION && terrInfo.details.nPopulation < HIGH_POPULATION )
				{
					terrInfo.gameObject.SetActive(false);
				}
			}
			else if( m_controls.m_tglPopulationLow.isOn && m_controls.m_tglPopulationMed.isOn && m_controls.m_tglPopulationMax.isOn )
			{
				if( terrInfo.details.nPopulation >= HIGH_POPULATION && terrInfo.details.nPopulation < MAX_POPULATION )
				{
					terrInfo.gameObject.SetActive(false);
				}
			}
			else if( m_controls.m_tglPopulationMed.isOn && m_controls.m_tglPopulationHigh.isOn && m_controls.m_tglPopulationMax.isOn )
			{
				if( terrInfo.details.nPopulation < MED_POPULATION )
				{
					terrInfo.gameObject.SetActive(false);
				}
			}
			else if( m_controls.m_tglPopulationHigh.isOn && m_controls.m_tglPopulationMax.isOn )
			{
				if( terrInfo.details.nPopulation < HIGH_POPULATION )
				{
					terrInfo.gameObject.SetActive(false);
				}
			}
			else if( m_controls.m_tglPopulationMed.isOn && m_controls.m_tglPopulationMax.isOn )
			{
				if( terrInfo.details.nPopulation < MED_POPULATION || (terrInfo.details.nPopulation >= HIGH_POPULATION && terrInfo.details.nPopulation < MAX_POPULATION ) )
				{
					terrInfo.gameObject.SetActive(false);
				}
			}
			else if( m_controls.m_tglPopulationMed.isOn && m_controls.m_tglPopulationHigh.isOn )
			{
				if( terrInfo.details.nPopulation >= MAX_POPULATION || terrInfo.details.nPopulation < MED_POPULATION )
				{
					terrInfo.gameObject.SetActive(false);
				}
			}
			else if( m_controls.m_tglPopulationLow.isOn && m_controls.m_tglPopulationMax.isOn )
			{
				if( terrInfo.details.nPopulation >= MED_POPULATION && terrInfo.details.nPopulation < MAX_POPULATION )
				{
					terrInfo.gameObject.SetActive(false);
				}
			}
			else if( m_controls.m_tglPopulationLow.isOn && m_controls.m_tglPopulationHigh.isOn )
			{
				if( terrInfo.details.nPopulation >= MAX_POPULATION || (terrInfo.details.nPopulation >= MED_POPULATION && terrInfo.details.nPopulation < HIGH_POPULATION) )
				{
					terrInfo.gameObject.SetActive(false);
				}
			}
			else if( m_controls.m_tglPopulationLow.isOn && m_controls.m_tglPopulationMed.isOn )
			{
				if( terrInfo.details.nPopulation >= HIGH_POPULATION )
				{
					terrInfo.gameObject.SetActive(false);
				}
			}
			else if( m_controls.m_tglPopulationMax.isOn )
			{
				if( terrInfo.details.nPopulation < MAX_POPULATION )
				{
					terrInfo.gameObject.SetActive(false);
				}
			}
			else if( m_controls.m_tglPopulationHigh.isOn )
			{
				if( terrInfo.details.nPopulation >= MAX_POPULATION || terrInfo.details.nPopulation < HIGH_POPULATION )
				{
					terrInfo.gameObject.SetActive(false);
				}
			}
			else if( m_controls.m_tglPopulationMed.isOn )
			{
				if( terrInfo.details.nPopulation >= HIGH_POPULATION || terrInfo.details.nPopulation < MED_POPULATION )
				{
					terrInfo.gameObject.SetActive(false);
				}
			}
			else if( m_controls.m_tglPopulationLow.isOn )
			{
				if( terrInfo.details.nPopulation >= MED_POPULATION )
				{
					terrInfo.gameObject.SetActive(false);
				}
			}			
		}
	}
	
	/// <summary>
	/// Each resource toggle that is on adds a requirement: a district stays only if its profile,
	/// picked by ID modulo 5, appears in every selected resource's filter. The ore toggle maps to
	/// resource 2, grain to 3, roots to 4 and dark matter to 5.
	/// </summary>
	private void FilterByResourcePreference()
	{
		for( int i = 0; i < m_loadedDistricts.Count; ++i )
		{
			TerritoryInfo terrInfo = m_loadedDistricts[i];
			long planetID = terrInfo.details.nTerritoryID % 5;
			
			RESOURCE_ABUNDANCE_INFO resourceInfo = NrTSingleton<NrBaseTableManager>.Instance.GetResourceAbundanceInfo(planetID);
			if( m_controls.m_tglResourceOre.isOn && !resourceInfo.DoesAppearInResource2Filter() )
			{
				terrInfo.gameObject.SetActive(false);
			}
			if( m_controls.m_tglResourceGrain.isOn && !resourceInfo.DoesAppearInResource3Filter() )
			{
				terrInfo.gameObject.SetActive(false);
			}
			if( m_controls.m_tglResourceRoots.isOn && !resourceInfo.DoesAppearInResource4Filter() )
			{
				terrInfo.gameObject.SetActive(false);
			}
			if( m_controls.m_tglResourceDarkMatter.isOn && !resourceInfo.DoesAppearInResource5Filter() )
			{
				terrInfo.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// The clan and friends toggles each require at least one such member in the district. With
	/// both on, a district needs both.
	/// </summary>
	private void FilterByPlayers()
	{
		for( int i = 0; i < m_loadedDistricts.Count; ++i )
		{
			TerritoryInfo terrInfo = m_loadedDistricts[i];
			
			if( m_controls.m_tglPlayersClan.isOn && terrInfo.details.nClanMemberCount == 0 )
			{
				terrInfo.gameObject.SetActive(false);
			}
			if( m_controls.m_tglPlayersFriends.isOn && terrInfo.details.nFriendCount == 0 )
			{
				terrInfo.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// With the taken toggle on, only districts whose baron node state is OWN remain visible.
	/// </summary>
	private void FilterByBaronStatus()
	{
		for( int i = 0; i < m_loadedDistricts.Count; ++i )
		{
			TerritoryInfo terrInfo = m_loadedDistricts[i];
			
			if( m_controls.m_tglBaronStatusTaken.isOn && terrInfo.details.nBaronNodeState != (byte)GAME.BaronNodeDefine.eBARON_NODE_STATE.OWN )
			{
				terrInfo.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Packs the eleven toggles into bits 0 to 10 in a fixed order: population low, med, high and
	/// max, then ore, grain, roots and dark matter, then clan, friends and baron taken. For
	/// example, med and friends on gives 2 + 512 = 514. The highest possible value, 2047, fits in a
	/// short.
	/// </summary>
	private short GenerateFilterSettings()
	{
		int populationLow	 = m_controls.m_tglPopulationLow.isOn ? 1 : 0;
		int populationMed	 = m_controls.m_tglPopulationMed.isOn ? 1 : 0;
		int populationHigh	 = m_controls.m_tglPopulationHigh.isOn ? 1 : 0;
		int populationMax	 = m_controls.m_tglPopulationMax.isOn ? 1 : 0;
		int resourceOre		 = m_controls.m_tglResourceOre.isOn ? 1 : 0;
		int resourceGrain	 = m_controls.m_tglResourceGrain.isOn ? 1 : 0;
		int resourceRoot	 = m_controls.m_tglResourceRoots.isOn ? 1 : 0;
		int resourceDarkMatter	 = m_controls.m_tglResourceDarkMatter.isOn ? 1 : 0;
		int playersClan		 = m_controls.m_tglPlayersClan.isOn ? 1 : 0;
		int playersFriends	 = m_controls.m_tglPlayersFriends.isOn ? 1 : 0;
		int baronStatus		 = m_controls.m_tglBaronStatusTaken.isOn ? 1 : 0;

		short bitmask = 0;
		bitmask |= (short)(populationLow	<< 0);
		bitmask |= (short)(populationMed	<< 1);
		bitmask |= (short)(populationHigh	<< 2);
		bitmask |= (short)(populationMax	<< 3);
		bitmask |= (short)(resourceOre		<< 4);
		bitmask |= (short)(resourceGrain	<< 5);
		bitmask |= (short)(resourceRoot	    << 6);
		bitmask |= (short)(resourceDarkMatter<< 7);
		bitmask |= (short)(playersClan		<< 8);
		bitmask |= (short)(playersFriends	<< 9);
		bitmask |= (short)(baronStatus		<< 10);
		return bitmask;
	}

	/// <summary>
	/// Orders by average level ascending, then by x ascending within a level. UpdateLevelGuidelines
	/// relies on this to find the first level boundary.
	/// </summary>
	private int SortTerritoryByLevelAndPosX( TerritoryInfo a, TerritoryInfo b )
	{
		if( a.details.nAverageLevel == b.details.nAverageLevel )
		{
			return SortTerritoryByPosX(a, b);
		}
		else if( a.details.nAverageLevel > b.details.nAverageLevel )
		{
			return 1;
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// Plain ascending comparison of map x; equal x returns 0.
	/// </summary>
	private int SortTerritoryByPosX( TerritoryInfo a, TerritoryInfo b )
	{
		if( a.x == b.x )
		{
			return 0;
		}
		else if( a.x > b.x )
		{
			return 1;
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// Maps a baron node state byte to its interface caption. Any value outside the four handled
	/// states yields an empty string.
	/// </summary>
	private string GetBaronNodeStatusString( byte status )
	{
		switch( (GAME.BaronNodeDefine.eBARON_NODE_STATE)status )
		{
			case GAME.BaronNodeDefine.eBARON_NODE_STATE.NONE:
				return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32656");
			case GAME.BaronNodeDefine.eBARON_NODE_STATE.RESPAWN:
				return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32657");
			case GAME.BaronNodeDefine.eBARON_NODE_STATE.WARNING:
				return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32658");
			case GAME.BaronNodeDefine.eBARON_NODE_STATE.OWN:
				return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32659");
		}
		return string.Empty;
	}

	/// <summary>
	/// Moves the map's Fog_of_war child so it sits half its width past m_maxPosX, then shows it.
	/// For example, a right end of 5000 and a fog width of 800 put its centre at x 5400.
	/// </summary>
	private void ShowFogOfWar()
	{
		Transform fogTransform = m_controls.m_goMap.transform.FindChild("Fog_of_war");
		Rect fogRect = ((RectTransform)fogTransform).rect;
		fogTransform.localPosition = new Vector3( m_maxPosX + fogRect.width*0.5f, fogTransform.localPosition.y, fogTransform.localPosition.z );
		fogTransform.gameObject.SetActive(true);
	}
}
