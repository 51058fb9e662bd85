/*
 * Shows the district promotion screen with the new district's name and up to as many rewards as
 * there are reward templates. Callers set the territory with SetNewTerritoryInfo, call AddReward
 * for each reward, then Refresh, which hides unused reward slots. The continue button closes the
 * form and, unless the promotion came during a battle, moves the player's character to the new
 * territory and opens its view.
 */
using UnityEngine;
using UnityEngine.UI;
using StageHelper;

public class TerritoryPromotionDlg_UGUI : Form_UGUI
{
    private TerritoryPromotionDlg_Controls m_controls = null;
    private bool m_bReceivedDuringBattle = false;
    private int m_numRewards = 0;
    /// <summary>
    /// Stays -1 until SetNewTerritoryInfo runs; the continue button writes it to the character's
    /// territory.
    /// </summary>
    private long m_lNewTerritoryID = -1;
	

	public TerritoryPromotionDlg_UGUI()
	{
	}


	public override void InitializeComponent()
	{
        this.ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;

        InstantiatePanel("Mobile/GUI/Main/District_Promotion", FormLayer_UGUI.MAIN2);


        m_controls = this.Panel.GetComponent<TerritoryPromotionDlg_Controls>();
    }

	public override void SetComponent()
	{
        m_controls.m_lblPromotion.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33350");
        m_controls.m_lblReward.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33352");
        m_controls.m_lblRewardDescription.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33353");

        m_controls.m_btnTapToContinue.onClick.AddListener(() => { OnClickTapToContinue(); });
    }

    void OnClickTapToContinue()
    {
        this.Close();

        // During a battle the form only closes; territory, analytics and scene are left unchanged.
        if (m_bReceivedDuringBattle == false)
        {
            NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().m_nTerritoryID = m_lNewTerritoryID;
            NrTSingleton<Analytics>.Instance.SetDistrictID(m_lNewTerritoryID);
            StageHelper.CommonTasks.GoToTerritoryView(m_lNewTerritoryID, false);
        }
    }

    public void SetNewTerritoryInfo(long lNewTerritoryID, string strNewTerritoryName, bool bReceivedDuringBattle)
    {
        m_lNewTerritoryID = lNewTerritoryID;
        m_bReceivedDuringBattle = bReceivedDuringBattle;

        string text = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, 
            NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33351"), 
            "DistrictName", 
            strNewTerritoryName);

        m_controls.m_lblYouMovedTo.text = text;
    }

    /// <summary>
    /// Amounts of zero or less are skipped and use no slot; each positive reward takes the next
    /// template, so rewards must not exceed the template count.
    /// </summary>
    public void AddReward(int itemUnique, int amount)
    {
        if (amount > 0)
        {
            GameObject go = m_controls.m_goItemReceivedTemplates[m_numRewards++];

            go.transform.Find("sprite").GetComponent<Image>().sprite = SpriteSheetCommon.GetSpriteByItemUnique(itemUnique);
            go.transform.Find("sprite").GetComponent<Image>().color = SpriteSheetCommon.GetColorByItemUnique(itemUnique);
            go.transform.Find("text/amount_txt").GetComponent<Text>().text = TextHelper.Display(amount);
        }
    }

    public void Refresh()
    {
        // No rewards hides the whole reward area.
        if (m_numRewards == 0)
        {
            m_controls.m_goRewards.SetActive(false);
            return;
        }

        // With four templates and two rewards, slots 2 and 3 are hidden.
        for (int i = m_numRewards; i < m_controls.m_goItemReceivedTemplates.Length; ++i)
        {
            GameObject go = m_controls.m_goItemReceivedTemplates[i];
            go.SetActive(false);
        }
    }
}
