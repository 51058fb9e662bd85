/*
 * Gathers every category's tips into one list of category and tip pairs, then shows one pair at a
 * time. The prev and next buttons step through the list and wrap at both ends. SetComponent looks
 * up the text and button children by name on the panel that InitializeComponent instantiates.
 * Closing hands control back to the Main HUD.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/////////////////////////////////////////////////////////////////////////// class : TipsTricksDlg_UGUI
// The tips and tricks of the TIPS_AND_TRICKS table, one at a time, with their category (Main HUD: Tips).
public class TipsTricksDlg_UGUI : Form_UGUI
{
    Text m_txtCategory;
    Text m_txtTitle;
    Text m_txtBody;

    /// <summary>
    /// The list is in GetOrderedCategories order, then in each category's own tip order. Keeping
    /// the category lets its name show beside the tip.
    /// </summary>
    List<KeyValuePair<TIP_TRICK_CATEGORY, TIP_TRICK>> m_tips = new List<KeyValuePair<TIP_TRICK_CATEGORY, TIP_TRICK>>();
    int m_curTip = 0;

    public override void InitializeComponent()
    {
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_POPUP;
        InstantiatePanel("Mobile/GUI/Main/Tips_Tricks", FormLayer_UGUI.MAIN2);
    }

    public override void SetComponent()
    {
        m_txtCategory = Panel.transform.Find("txt_category").GetComponent<Text>();
        m_txtTitle = Panel.transform.Find("txt_title").GetComponent<Text>();
        m_txtBody = Panel.transform.Find("txt_body").GetComponent<Text>();
        Panel.transform.Find("btn_prev").GetComponent<Button>().onClick.AddListener(() => ShowTip(m_curTip - 1));
        Panel.transform.Find("btn_next").GetComponent<Button>().onClick.AddListener(() => ShowTip(m_curTip + 1));
        Panel.transform.Find("btn_close").GetComponent<Button>().onClick.AddListener(() => Close());

        foreach (TIP_TRICK_CATEGORY category in NrTSingleton<TipTrickManager>.Instance.GetOrderedCategories())
        {
            foreach (TIP_TRICK tip in category.m_tips)
            {
                m_tips.Add(new KeyValuePair<TIP_TRICK_CATEGORY, TIP_TRICK>(category, tip));
            }
        }
        ShowTip(0);
    }

    public override void OnClose()
    {
        base.OnClose();

        Main_HUD_Dlg_UGUI mainHudDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
        if (mainHudDlg != null)
        {
            mainHudDlg.ReturnFromDlg();
        }
    }

    // the tips go round: after the last comes the first
    void ShowTip(int index)
    {
        // With no tips, all three texts are blanked and m_curTip is left unchanged.
        if (m_tips.Count == 0)
        {
            m_txtCategory.text = m_txtTitle.text = m_txtBody.text = string.Empty;
            return;
        }

        // Wraps any index into range, including negatives. With 5 tips, -1 gives (-1 % 5 + 5) % 5
        // = 4, and 5 gives 0.
        m_curTip = (index % m_tips.Count + m_tips.Count) % m_tips.Count;
        m_txtCategory.text = m_tips[m_curTip].Key.m_nameTxt;
        m_txtTitle.text = m_tips[m_curTip].Value.m_nameTxt;
        m_txtBody.text = m_tips[m_curTip].Value.m_bodyTxt;
    }
}
