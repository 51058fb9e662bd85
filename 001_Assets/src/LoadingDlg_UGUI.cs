/*
 * Drives a loading screen made of a percent label, a slider and a hint text. After the panel is
 * created, SetComponent walks its whole hierarchy, inactive children included, and caches those
 * three widgets by object name. SetShowHide fills in the hint before it shows the panel.
 * ResetProgress must run before SetProgressValue so that the limit is 1 and progress starts at 0.
 * From then on, progress only moves forward and appears both as a whole percent and as the
 * slider's value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingDlg_UGUI : Form_UGUI {
	GameObject					m_objBackground; // 배경이미지
	
	GameObject					m_objLoading;    // 로딩관련UI루트
	GameObject					m_objSpinner;    // Spinner
	GameObject					m_objSkill;      // Skill
	GameObject					m_objDesc;       // Desc

  GameObject          m_gobScavengeRoot;
  GameObject          m_goHordeRoot;

  Text							m_txtActivePercent;

	RawImage					m_imgPortrait;
	Text							m_txtName;
	Text							m_txtDesc;
	Text							m_txtSkillName;
	Text							m_txtSkillDesc;
  Image             m_imgClass;
  Image             m_imgSkill;

	float							m_fRotateVal = 5.0f;

	float							m_fProgressValue;
	float							m_fProgressMax = 100.0f;

  Text              m_background_txtPercent;
  Text              m_survivor_txtPercent;

  RawImage          m_scavenge_imgMission;
  Text              m_scavenge_txtMission;
  Text              m_scavenge_txtStage;
  Text              m_scavenge_txtMissionName;
  Text              m_scavenge_txtRegion;
  Text              m_scavenge_txtTime;
  Text              m_scavenge_txtPercent;
  Image[]           m_scavenge_imgMap = new Image[5];

  Text              m_horde_txtName;
  Text              m_horde_txtDetails;
  Text              m_horde_txtPercent;


  #region UGUI
  Text m_hint_txt;
  // Loading bar stuff
  Slider m_sliderPercent;
  Text m_txtPercent;
  #endregion UGUI


  #region UNUSED
  void SetLabel(GameObject goLabelParent, string str) {
  }

  void SetSurvivorDesc() {
  }

  void SetSkillDesc() {
  }

  public void SetSurvivorLoadingScreen() {
  }

  public void EnableHordeMode() {
  }

  public void DisableHordeMode() {
  }

  void DisableAllModes() {
  }

  #endregion UNUSED
  
	//----------------------------------------------------------------------------------------------------
  List<CHARKIND_INFO>	m_survivorList = new List<CHARKIND_INFO>();


  //----------------------------------------------------------------------------------------------------
  public override void InitializeComponent()
  {
    InstantiatePanel("Mobile/GUI/Loading", FormLayer_UGUI.LOADING);
  }

  //----------------------------------------------------------------------------------------------------
  public override void SetComponent()
  {
    // Cache the entire hierarchy. Including inactive children, this will include the whole panel.
    Transform[] transfChildren = Panel.GetComponentsInChildren<Transform>(true);

    foreach(Transform transfChild in transfChildren) {
      // Matching is by exact GameObject name. If several children share a name, the last one
      // visited wins. A name that is not found leaves its field null, and later calls through that
      // field throw.
      switch(transfChild.name) {
        // Loading status and bar
        case "loading_txt":
          m_txtPercent = transfChild.GetComponent<Text>();
          break;
        case "Slider":
          m_sliderPercent = transfChild.GetComponent<Slider>();
          break;
        case "hint_txt":
          m_hint_txt = transfChild.GetComponent<Text>();
          break;
      }
    }
  }

  //----------------------------------------------------------------------------------------------------
  public override void  Update() {
    
  }

  /// <summary>
  /// When showing, the hint text is set before activation so the panel never appears with a stale
  /// hint. Hiding leaves the text as it was.
  /// </summary>
  public void SetShowHide(bool bShow, string loadingText) {
    if (bShow) {
      SetLoadingScreenText(loadingText);
      Panel.SetActive(bShow);
    } else {
      Panel.SetActive(bShow);
		}
  }

  //----------------------------------------------------------------------------------------------------
  public void ResetProgress(float fMax) {
		InitProgress(fMax);
	}

	//----------------------------------------------------------------------------------------------------
	void InitProgress(float fMax) {
		m_fProgressMax = 1f; // ugui loading doesn't use this value. Loading progress bar is 0 - 1f using percents (%)
		m_fProgressValue = 0f;
    // The slider's maxValue matches the progress limit, so a value of 1 fills the bar. The fMax
    // argument has no effect here.
    m_sliderPercent.maxValue = 1f;
  }
  
	//----------------------------------------------------------------------------------------------------
	public void SetProgressValue(float fValue) {
		// Progress never goes backward: after 0.7, a call with 0.6 is dropped and the display
		// stays at 70%. Before ResetProgress runs, the clamp limit is still 100 rather than 1.
		if(fValue < m_fProgressValue) return;
		if(fValue > m_fProgressMax) fValue = m_fProgressMax;
		
		m_fProgressValue = fValue;

    // The fraction becomes a whole percent by truncation: 0.456 becomes 45.6, which is cut to 45%,
    // and 1 gives 100%.
    string fValueString = ((int)(m_fProgressValue * 100)).ToString() + "%";
    
    m_txtPercent.text = fValueString;
    m_sliderPercent.value = m_fProgressValue;
	}

  //----------------------------------------------------------------------------------------------------
  public void AddSurvivorInfo(CHARKIND_INFO kCharKindInfo) {
    return;
  }
  
  //----------------------------------------------------------------------------------------------------
  public void SetLoadingScreenText(string loadingText) {
    // Relies on hint_txt having been found in SetComponent.
    m_hint_txt.text = loadingText;
  }
}
