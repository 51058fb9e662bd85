/*
 * Shows one of five PvE districts and tallies its scavenge missions by chapter. SetCity stores the
 * category ID and mission list, hides all five district roots and activates the one matching the
 * ID. It then calls SetComponent itself, which binds the stage toggles, infection objects and
 * trial highlights under that root. SetComponent also counts missions, ranked missions and points
 * per chapter ID, and reopens the mission dialog for a remembered mission. Because SetComponent
 * returns at once while no district root is chosen, SetCity has to run before any binding happens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PVE_Scavenge_DistrictDlg_UGUI : Form_UGUI
{
    private SpriteManager m_spriteManager = new SpriteManager();
    /// <summary>
    /// Root object of the district chosen by SetCity; while it is null, SetComponent does nothing.
    /// </summary>
    private GameObject m_dlgBase = null;
    private int m_nCurrentCategoryID = 0;
    private List<GAME.SCAVENGE_MISSION_INFO> m_MissionInfoList = new List<GAME.SCAVENGE_MISSION_INFO>();
    /// <summary>
    /// Indexes 0 to 4 stand for stages 1 to 5; the three arrays are filled by SetComponent from
    /// fixed child paths under the district root.
    /// </summary>
    private Toggle[] m_districtToggles = new Toggle[5];
    private GameObject[] m_districtInfectGob = new GameObject[5];
    private Toggle[] m_dsitrictLockedToggles = new Toggle[5];
    /// <summary>
    /// Keyed by chapter ID: total missions here, missions with state above 1 and points in the next
    /// two maps.
    /// </summary>
    private Dictionary<int, int> m_mapDistrictMissionCounts = new Dictionary<int, int>();
    private Dictionary<int, int> m_mapDistrictPointCounts = new Dictionary<int, int>();
    private Dictionary<int, int> m_mapDistrictMissionRankCounts = new Dictionary<int, int>();
    private List<Image> m_listTrailHighlights = new List<Image>();

    public PVE_Scavenge_DistrictDlg_UGUI()
    {
    }

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/DLG_UGUI/PvE/PvE Districts", FormLayer_UGUI.BACKGROUND);
    }

    public override void SetComponent()
    {
        // Nothing can be bound until SetCity has picked a district root.
        if (m_dlgBase == null)
            return;

        m_spriteManager.LoadSprites();

        // The true argument includes inactive children, so hidden infection objects are still
        // found; a later object with the same name overwrites an earlier match.
        Transform[] objList = m_dlgBase.GetComponentsInChildren<Transform>(true);

        foreach (var obj in objList)
        {
            switch (obj.name)
            {
                case "infection_stage1":
                    m_districtInfectGob[0] = obj.gameObject;
                    break;
                case "infection_stage2":
                    m_districtInfectGob[1] = obj.gameObject;
                    break;
                case "infection_stage3":
                    m_districtInfectGob[2] = obj.gameObject;
                    break;
                case "infection_stage4":
                    m_districtInfectGob[3] = obj.gameObject;
                    break;
                case "infection_stage5":
                    m_districtInfectGob[4] = obj.gameObject;
                    break;
            }
        }

        // The district prefab must contain Stage_1 to Stage_5, and each of them needs Active and
        // Locked children with a Toggle.
        m_districtToggles[0] = m_dlgBase.transform.Find("Stage_1/Active").GetComponent<Toggle>();
        m_districtToggles[1] = m_dlgBase.transform.Find("Stage_2/Active").GetComponent<Toggle>();
        m_districtToggles[2] = m_dlgBase.transform.Find("Stage_3/Active").GetComponent<Toggle>();
        m_districtToggles[3] = m_dlgBase.transform.Find("Stage_4/Active").GetComponent<Toggle>();
        m_districtToggles[4] = m_dlgBase.transform.Find("Stage_5/Active").GetComponent<Toggle>();

        m_dsitrictLockedToggles[0] = m_dlgBase.transform.Find("Stage_1/Locked").GetComponent<Toggle>();
        m_dsitrictLockedToggles[1] = m_dlgBase.transform.Find("Stage_2/Locked").GetComponent<Toggle>();
        m_dsitrictLockedToggles[2] = m_dlgBase.transform.Find("Stage_3/Locked").GetComponent<Toggle>();
        m_dsitrictLockedToggles[3] = m_dlgBase.transform.Find("Stage_4/Locked").GetComponent<Toggle>();
        m_dsitrictLockedToggles[4] = m_dlgBase.transform.Find("Stage_5/Locked").GetComponent<Toggle>();

        // The four trial highlight images are appended in order 1 to 4.
        m_listTrailHighlights.Add(m_dlgBase.transform.Find("Trials/1/highlight").GetComponent<Image>());
        m_listTrailHighlights.Add(m_dlgBase.transform.Find("Trials/2/highlight").GetComponent<Image>());
        m_listTrailHighlights.Add(m_dlgBase.transform.Find("Trials/3/highlight").GetComponent<Image>());
        m_listTrailHighlights.Add(m_dlgBase.transform.Find("Trials/4/highlight").GetComponent<Image>());

        //count missions
        foreach (GAME.SCAVENGE_MISSION_INFO item in m_MissionInfoList)
        {
            // Each mission adds one to its chapter's total; the key is created at zero the first
            // time its chapter appears.
            if (!m_mapDistrictMissionCounts.ContainsKey(item.i32ChapterID))
                m_mapDistrictMissionCounts.Add(item.i32ChapterID, 0);

            m_mapDistrictMissionCounts[item.i32ChapterID] = m_mapDistrictMissionCounts[item.i32ChapterID] + 1;

            // Only missions whose state is above 1 count toward the ranked tally.
            if (item.i32State > 1)
            {
                if (!m_mapDistrictMissionRankCounts.ContainsKey(item.i32ChapterID))
                    m_mapDistrictMissionRankCounts.Add(item.i32ChapterID, 0);

                m_mapDistrictMissionRankCounts[item.i32ChapterID] = m_mapDistrictMissionRankCounts[item.i32ChapterID] + 1;
            }
            
            if (!m_mapDistrictPointCounts.ContainsKey(item.i32ChapterID))
                m_mapDistrictPointCounts.Add(item.i32ChapterID, 0);

            // Points are ten per state step above 2, floored at zero: state 2 or lower gives 0,
            // state 3 gives 10 and state 5 gives 30.
            m_mapDistrictPointCounts[item.i32ChapterID] = m_mapDistrictPointCounts[item.i32ChapterID] + Math.Max((item.i32State - 2) * 10, 0);
        }

        // GetInt returns 0 when the key is absent, and the stored value is the mission index plus
        // one, so 0 means there is nothing to reopen; a stored 3 reopens index 2.
        int nLastViewedMissionID = PlayerPrefs.GetInt("PVE_Scavenge_DistrictDlg_UGUI_last_viewed_mission");
        if (nLastViewedMissionID > 0)
        {
            // Opens the mission dialog with the same category ID and the same mission list.
            PVE_Scavenge_MissionDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PVE_SCAVENGE_MISSION_DLG) as PVE_Scavenge_MissionDlg_UGUI;
            dlg.SetScavengeInfo(m_nCurrentCategoryID, (nLastViewedMissionID - 1), m_MissionInfoList);
        }
    }

    public override void Update()
    {

    }

    public void SetCity(int _nCategoryID, List<GAME.SCAVENGE_MISSION_INFO> _missionList)
    {
        m_nCurrentCategoryID = _nCategoryID;
        // The list reference is stored, not copied.
        m_MissionInfoList = _missionList;

        // All five district roots are hidden first so that only the selected one shows.
        Panel.transform.Find("Southlands").gameObject.SetActive(false);
        Panel.transform.Find("Urban Spawl").gameObject.SetActive(false);
        Panel.transform.Find("New Texas Republic").gameObject.SetActive(false);
        Panel.transform.Find("Western Territories").gameObject.SetActive(false);
        Panel.transform.Find("Northern Wastelands").gameObject.SetActive(false);

        // Category IDs 1 to 5 map to the five roots; any other value leaves m_dlgBase as it was.
        switch (_nCategoryID)
        {
            case 1:
                m_dlgBase = Panel.transform.Find("Southlands").gameObject;
                break;
            case 2:
                m_dlgBase = Panel.transform.Find("Urban Spawl").gameObject;
                break;
            case 3:
                m_dlgBase = Panel.transform.Find("New Texas Republic").gameObject;
                break;
            case 4:
                m_dlgBase = Panel.transform.Find("Western Territories").gameObject;
                break;
            case 5:
                m_dlgBase = Panel.transform.Find("Northern Wastelands").gameObject;
                break;
        }

        m_dlgBase.SetActive(true);

        // Binds the now-active district and runs the mission tallies.
        SetComponent();
    }
}
