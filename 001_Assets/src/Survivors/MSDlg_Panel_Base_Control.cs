/*
 * Common base for the soldier dialog panels. It holds the soldier being shown, wires the close
 * button to Hide, and fills the shared title block. Subclasses call Setup to store the soldier.
 * Hide deactivates the panel and then reports to the owner through m_hideCallback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GAME;
using UnityForms;

public class MSDlg_Panel_Base_Control : MonoBehaviour {
  public delegate void PanelCleanupFuncType(MSDlg_Panel_Base_Control that);

  /// <summary>
  /// Receives the panel itself, so one callback can serve several panels.
  /// </summary>
  public PanelCleanupFuncType m_hideCallback;

  /// <summary>
  /// Assigned in Setup. Subclasses read it when building their own content.
  /// </summary>
  protected NkSoldierInfo m_nkSolInfo;

  public Button            m_btnClose;
  public Text              m_txtTitle;
  public Text              m_txtTitleSoldierName;
  public Image             m_imgTitleDiv;
  public GameObject        m_goTitlePortrait;
  
  //---------------------------------------------------
  public virtual void Start() {
    m_btnClose.onClick.AddListener(OnBtnClose);
  }

  //---------------------------------------------------
  public virtual void Update() {

  }

  //---------------------------------------------------
  public virtual void Show() {
    gameObject.SetActive(true);
  }

  //---------------------------------------------------
  public virtual void Hide() {
    gameObject.SetActive(false);

    if(m_hideCallback != null) {
      // Runs after SetActive(false), so the callback already sees the panel as inactive.
      m_hideCallback(this);
    }
  }

  //---------------------------------------------------
  public virtual void OnBtnClose() {
    Hide();
  }

  //---------------------------------------------------
  public virtual void Refresh(NkSoldierInfo solInfo) {
    Setup(solInfo);
  }

  //---------------------------------------------------
  public virtual void Setup(NkSoldierInfo solInfo) {
    m_nkSolInfo = solInfo;

    string txtId = string.Empty;
    // The check is an exact runtime-type comparison, not "is", so a subclass of these four gets
    // none of their ids. Any other panel type, such as the ability panel, keeps the empty id.
    if(this.GetType() == typeof(MSDlg_Panel_Profile_Control)) {
      txtId = "32823";
    }
    else if(this.GetType() == typeof(MSDlg_Panel_Skills_Control)) {
      txtId = "32870";
    }
    else if(this.GetType() == typeof(MSDlg_Panel_Serum_Control)) {
      txtId = "32851";
    }
    else if(this.GetType() == typeof(MSDlg_Panel_Enhance_Control)) {
      txtId = "32905";
    }

    string titleText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(txtId);
    // Appends a colon, so a title text "Skills" is shown as "Skills:".
    m_txtTitle.text = string.Format("{0}:", titleText);

    // The soldier-name label is optional and is null-checked here. The other title fields are used
    // without a check.
    if(m_txtTitleSoldierName != null) {
      m_txtTitleSoldierName.text = solInfo.GetName().ToUpper();
    }

    string classCode = solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
    m_imgTitleDiv.color = SpriteSheetCommon.GetClassColor(classCode);

    // ItemTexture_UGUI is added the first time and then reused on later Setup calls.
    ItemTexture_UGUI itemTexture = m_goTitlePortrait.GetComponent<ItemTexture_UGUI>();
    if(itemTexture == null) {
      itemTexture = m_goTitlePortrait.AddComponent<ItemTexture_UGUI>();
    }
    itemTexture.SetSolImageTexture(eCharImageType.SLOT, solInfo.GetCharKind(), (int)solInfo.GetRank());
  }
}
