/*
 * Shows a queue of accolade notifications one at a time through a panel animation. EnqueueAccolade
 * adds IDs, and Update takes the next ID only after the current clip has finished, fills in the
 * name and icon from the accolade table, and restarts the clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityForms;
using UnityEngine.UI;

public class PVP_AccoladeNotif_UGUI : Form_UGUI {
  
  Animator m_animNotif;
  
  Image m_imgAccoladeIcon;
  Text m_txtAccoladeName;
  Text m_lblAccoladeEarned;

	Queue<int>	m_accoladeQueue;
  SpriteManager m_spriteManager = new SpriteManager();

  public override void InitializeComponent()
  {
    InstantiatePanel("Mobile/DLG_UGUI_NEW/Battle/Accolade Notification", FormLayer_UGUI.MAIN);
		ShowSceneType = FormsManager.FORM_TYPE_POPUP;
    AlwaysUpdate = true;

		m_accoladeQueue = new Queue<int>();
    m_spriteManager.LoadSprites();
  }

  public override void SetComponent()
  {
    Transform[] resultTransforms = Panel.GetComponentsInChildren<Transform>(true);
    foreach (Transform trans in resultTransforms)
    {
      switch (trans.name)
      {
        case "icon_accolade":
          m_imgAccoladeIcon = trans.GetComponent<Image>();
          break;

        case "txt_accolade":
          m_txtAccoladeName = trans.GetComponent<Text>();
          break;

        case "lbl_accolade":
          m_lblAccoladeEarned = trans.GetComponent<Text>();
          break;
      }
    }

	  m_lblAccoladeEarned.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99400");

    m_animNotif = Panel.GetComponent<Animator>();
    m_animNotif.enabled = true;
    m_animNotif.gameObject.SetActive(true);
    // Starting the clip at normalized time 1.0 puts it at its end, so the first queued accolade
    // can show on the next update instead of waiting for a full play.
    m_animNotif.Play("Accolade Notifcation", 0, 1.0f);
  }

  public override void Update()
  {
    base.Update();

    int accoladeID;

    // A normalizedTime above 1.0 means the clip has played through, and the queue is dequeued only
    // after that check passes, so IDs wait in order. An ID with no table entry is dropped.
    if(m_animNotif.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f
       && !m_animNotif.IsInTransition(0)
       && DequeueAccolade(out accoladeID))
    {
      PVP_ACCOLADE_INFO Accoladeinfo = NrTSingleton<NrBaseTableManager>.Instance.GetAccoladeInfo(accoladeID);
      if (Accoladeinfo != null)
      {
        string sAccoladeCode = Accoladeinfo.GetTitleCode();
        m_txtAccoladeName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromPVPAccolades(sAccoladeCode);
        m_imgAccoladeIcon.sprite = m_spriteManager.GetPvPAccoladeSprite(accoladeID);
        // Turning the object off and on before Play restarts the animator for the new accolade.
        m_animNotif.gameObject.SetActive(false);
        m_animNotif.gameObject.SetActive(true);
        m_animNotif.Play("Accolade Notifcation");
      }
    }
  }
  
  public void EnqueueAccolade(int accoladeID)
  {
    m_accoladeQueue.Enqueue(accoladeID);
  }
  
  bool DequeueAccolade(out int accoladeID)
  {
		if(m_accoladeQueue.Count >= 1)
    {
      accoladeID = m_accoladeQueue.Dequeue();
      return true;
    }
    // An empty queue gives -1 and false, so Update leaves the panel as it is.
    accoladeID = -1;
    return false;
  }
}
