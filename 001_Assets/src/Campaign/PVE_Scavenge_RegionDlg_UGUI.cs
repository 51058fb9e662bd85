/*
 * Drives the scavenge region map from the server's mission states. OnMissionInfoList counts, for
 * each category, how many missions exist, how many have a state above 0, how many have a state
 * above 1, and a score. It then sets each city button's lock, infected marker, trail highlight and
 * grade. Afterward it reopens the district dialog of the last viewed category and hides the
 * loading image. The infected markers are keyed by category ID from 1 to 5.
 */
using UnityForms;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class PVE_Scavenge_RegionDlg_UGUI : Form_UGUI
{
  private List<bool> m_bDistrictAvailable = new List<bool>();
  /// <summary>
  /// Every state received by OnMissionInfoList is appended here, and GetMissionsForCity filters it
  /// by category for the district dialog.
  /// </summary>
  private List<GAME.SCAVENGE_MISSION_INFO> m_MissionInfoList = new List<GAME.SCAVENGE_MISSION_INFO>();

  private Dictionary<int, Button> m_mapCityButtons = new Dictionary<int, Button>();
  private Dictionary<int, Button> m_mapCityButtonsLocked = new Dictionary<int, Button>();
  private Dictionary<int, GameObject> m_mapCitytInfectGob = new Dictionary<int, GameObject>();
  /// <summary>
  /// Highlight i joins category i+1 to category i+2, so the trail leading into category n is at
  /// index n-2.
  /// </summary>
  private List<Image> m_listTrailHighlights = new List<Image>();

  private SpriteManager m_spriteManager = new SpriteManager();

  public override void InitializeComponent()
  {
    ShowSceneType = FormsManager.FORM_TYPE_MAIN;
    InstantiatePanel("Mobile/DLG_UGUI/PvE/PvE Regions", FormLayer_UGUI.BACKGROUND);
  }

  public override void SetComponent()
  {
    Transform[] resultTransforms = Panel.GetComponentsInChildren<Transform>(true);
    foreach (Transform trans in resultTransforms)
    {
      switch (trans.name)
      {
        case "SL_infected":
          m_mapCitytInfectGob[1] = trans.gameObject;
          break;

        case "US_infected":
          m_mapCitytInfectGob[2] = trans.gameObject;
          break;

        case "TR_infected":
          m_mapCitytInfectGob[3] = trans.gameObject;
          break;

        case "WT_infected":
          m_mapCitytInfectGob[4] = trans.gameObject;
          break;

        case "NW_infected":
          m_mapCitytInfectGob[5] = trans.gameObject;
          break;
      }
    }

    // Found by path rather than by the name switch above, so all four paths must exist under the
    // panel.
    m_listTrailHighlights.Add(Panel.transform.Find("Trials/1-2/highlight").GetComponent<Image>());
    m_listTrailHighlights.Add(Panel.transform.Find("Trials/2-3/highlight").GetComponent<Image>());
    m_listTrailHighlights.Add(Panel.transform.Find("Trials/3-4/highlight").GetComponent<Image>());
    m_listTrailHighlights.Add(Panel.transform.Find("Trials/4-5/highlight").GetComponent<Image>());

    m_spriteManager.LoadSprites();
  }

  public override void Update()
  {
  }

  public void OnMissionInfoList(List<GAME.SCAVENGE_MISSION_INFO> _missionInfoList)
  {
    // Per-category counts keyed by category ID. A category enters the state-based counts only once
    // one of its missions has a state above 0.
    List<int> locationLocked = new List<int>();
    Dictionary<int, int> locationInfectedCount = new Dictionary<int, int>();

    Dictionary<int, int> missionCompletedCount = new Dictionary<int, int>();
    Dictionary<int, int> missionScore = new Dictionary<int, int>();
    Dictionary<int, int> missionTotal = new Dictionary<int, int>();
    int totalCount = 0;

    foreach (GAME.SCAVENGE_MISSION_INFO missionInfo in _missionInfoList)
    {
      m_MissionInfoList.Add(missionInfo);
      if (!missionTotal.ContainsKey(missionInfo.i32CategoryID))
      {
        missionTotal.Add(missionInfo.i32CategoryID, 0);
      }

      missionTotal[missionInfo.i32CategoryID]++;
      if (missionInfo.i32State > 0)
      {
        if ( ! locationInfectedCount.ContainsKey(missionInfo.i32CategoryID) )
        {
          locationInfectedCount.Add(missionInfo.i32CategoryID, 0);
        }

        locationInfectedCount[missionInfo.i32CategoryID]++;

        if (missionInfo.i32State > 1)
        {
          if (!missionCompletedCount.ContainsKey(missionInfo.i32CategoryID))
          {
            missionCompletedCount.Add(missionInfo.i32CategoryID, 0);
          }

          missionCompletedCount[missionInfo.i32CategoryID]++;
        }

        if (!missionScore.ContainsKey(missionInfo.i32CategoryID))
        {
          missionScore.Add(missionInfo.i32CategoryID, 0);
        }

        // Each state adds (state - 2) * 10, floored at 0: states 1 and 2 add 0, state 3 adds 10,
        // and state 5 adds 30.
        missionScore[missionInfo.i32CategoryID] += System.Math.Max((missionInfo.i32State - 2) * 10, 0);
      }
    }

    foreach(KeyValuePair<int, Button> mapElement in m_mapCityButtons)
    {
      Image infectImage = mapElement.Value.transform.Find("infected").GetComponent<Image>();

      int location = mapElement.Key;
      int previousLocation = mapElement.Key - 1;

      if (locationInfectedCount.ContainsKey(location))
      {
        // The infected marker stays on until every mission of the city has a state above 0.
        m_mapCitytInfectGob[location].SetActive(!(locationInfectedCount[location] == missionTotal[location]));
      }

      // Cities after the first unlock only when every mission of the previous category has a state
      // above 0.
      if (mapElement.Key > 1)
      {
        mapElement.Value.interactable = false;
        if (locationInfectedCount.ContainsKey(previousLocation))
        {
          mapElement.Value.interactable = locationInfectedCount[previousLocation] == missionTotal[previousLocation];
        }
        m_listTrailHighlights[previousLocation - 1].enabled = m_mapCitytInfectGob[location].activeSelf && mapElement.Value.interactable;
      }

      if (missionCompletedCount.ContainsKey(location) && missionCompletedCount[location] == missionTotal[location])
      {
        int score = 0;
        if (missionScore.ContainsKey(mapElement.Key))
        {
          // The score is averaged over the missions with a state above 0, using integer division.
          // States 5, 5, 4 and 3 give 90 / 4 = 22, which falls to Grade_C.
          score = missionScore[mapElement.Key] / locationInfectedCount[mapElement.Key];
        }

        infectImage.enabled = false;

        GameObject gradeObj = mapElement.Value.transform.Find("Grade").gameObject;
        gradeObj.SetActive(true);
        Image gradeImage = gradeObj.GetComponent<Image>();

        if (score >= 35)
        {
          gradeImage.sprite = m_spriteManager.GetSprite("Grade_A");
        }
        else if (score >= 25)
        {
          gradeImage.sprite = m_spriteManager.GetSprite("Grade_B");
        }
        else
        {
          gradeImage.sprite = m_spriteManager.GetSprite("Grade_C");
        }
      }

      m_mapCityButtonsLocked[mapElement.Key].gameObject.SetActive(!mapElement.Value.interactable);
      // These lines overwrite the marker and trail set earlier: both show only while the city is
      // interactable and not yet graded.
      m_mapCitytInfectGob[location].SetActive(infectImage.enabled && mapElement.Value.interactable);

      if (previousLocation > 0)
      {
        m_listTrailHighlights[previousLocation - 1].enabled = infectImage.enabled && mapElement.Value.interactable;
      }
    }

    // GetInt returns 0 when nothing is saved, and 0 opens no district.
    int savedCategory = PlayerPrefs.GetInt("pve_scavenge_last_viewed_category");

    if (savedCategory > 0)
    {
      OpenDistrictDlg(savedCategory);
    }

    NrLoadPageScreen.ShowHideLoadingImg(false, NrLoadPageScreen.eLoadingTextType.MISC, string.Empty);
  }

  void OpenDistrictDlg(int nCategoryID)
  {
    // Saving the category makes the next OnMissionInfoList call reopen this district.
    PlayerPrefs.SetInt("pve_scavenge_last_viewed_category", nCategoryID);
    PVE_Scavenge_DistrictDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PVE_SCAVENGE_DISTRICT_DLG) as PVE_Scavenge_DistrictDlg_UGUI;
    dlg.SetCity(nCategoryID, GetMissionsForCity(nCategoryID));
  }

  private List<GAME.SCAVENGE_MISSION_INFO> GetMissionsForCity(int _nCategoryID)
  {
    List<GAME.SCAVENGE_MISSION_INFO> cityMissionList = m_MissionInfoList.FindAll(currInfo => currInfo.i32CategoryID == _nCategoryID );

    return cityMissionList;
  }

}
