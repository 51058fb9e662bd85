/*
 * Shows the chapter header above the campaign dialog, with previous/next arrows that step through
 * chapters in a loop. SetUpDialog must be called after SetComponent because it uses the cached
 * controls. It stores the category, chapter and building count, pushes a screen view and shifts
 * the panel left by half the given size. It then fills in the chapter number and name. Each arrow
 * pans the territory view to the neighbouring building and asks the owning CampaignDlg_UGUI to set
 * itself up for that chapter. OnClose pops the screen view that SetUpDialog pushed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChapterSelectDlg_UGUI : Form_UGUI
{
    CampaignChapter_Control m_control;

    DalvovioButton m_btnNextLocked;
    DalvovioButton m_btnNext;
    DalvovioButton m_btnPrev;
    Text m_txtChapterNumber;
    Text m_txtChapterName;
    Text m_txtChapterDescription;
    CampaignDlg_UGUI m_campaignDlg;

    /// <summary>
    /// These stay -1 until SetUpDialog supplies real values.
    /// </summary>
    private int m_nCategoryID = -1;
    private int m_nChapterID = -1;
    private int m_maxCampaignBuildings = -1;

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Main/Campaign_Chapter", FormLayer_UGUI.MAIN);
        m_control = Panel.GetComponent<CampaignChapter_Control>();
    }

    public override void SetComponent()
    {
        m_btnNextLocked = m_control.m_btnNextLocked;
        m_btnNext = m_control.m_btnNext;
        m_btnPrev = m_control.m_btnPrev;
        m_txtChapterNumber = m_control.m_txtChapterNumber;
        m_txtChapterName = m_control.m_txtChapterName;
        m_txtChapterDescription = m_control.m_txtChapterDescription;

        // Everything starts hidden; SetUpDialog turns on only the parts that have data.
        m_btnNextLocked.gameObject.SetActive(false);
        m_btnNext.gameObject.SetActive(false);
        m_btnPrev.gameObject.SetActive(false);
        m_txtChapterNumber.gameObject.SetActive(false);
        m_txtChapterName.gameObject.SetActive(false);
        m_txtChapterDescription.gameObject.SetActive(false);
    }

    public override void OnClose()
    {
        base.OnClose();

        NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_CAMPAIGN_CHAPTER);
    }

    public void SetUpDialog(CampaignDlg_UGUI campaignDialog, int maxCampaignBuildings, int categoryID, int chapterID, Vector3 sizeOfPanel)
    {
        m_maxCampaignBuildings = maxCampaignBuildings;
        m_campaignDlg = campaignDialog;
        m_nCategoryID = categoryID;
        m_nChapterID = chapterID;

        // Must be matched by the pop in OnClose; the label is the chapter index, for example
        // "chapter_2".
        NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_CAMPAIGN_CHAPTER, "chapter_" + chapterID.ToString());

        Vector3 vPos = Panel.transform.localPosition;
        Panel.transform.localPosition = new Vector3(-(sizeOfPanel.x * 0.5f), vPos.y, vPos.z);

        m_btnNextLocked.gameObject.SetActive(false);
        m_btnNext.gameObject.SetActive(true);
        m_btnPrev.gameObject.SetActive(true);
        // Clearing first keeps repeated SetUpDialog calls from stacking handlers, which would
        // otherwise fire several chapter changes per tap.
        m_btnNext.onClick.RemoveAllListeners();
        m_btnNext.onClick.AddListener(GoToNextChapter);
        m_btnPrev.onClick.RemoveAllListeners();
        m_btnPrev.onClick.AddListener(GoToPrevChapter);

        Category pCategory = MissionDataContainer.MissionDataInstance.m_campaign.GetCategoryInfo(m_nCategoryID);
        // A chapter index beyond the category's chapter array hides all the labels instead of
        // indexing out of range.
        if (chapterID < pCategory.m_chapters.Length)
        {
            ChapterRef pChapterRef = pCategory.m_chapters[chapterID];

            // The displayed number is one-based, so chapter index 0 shows as 1.
            m_txtChapterNumber.text = @NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("666") + ' ' + (m_nChapterID + 1).ToString();
            m_txtChapterNumber.gameObject.SetActive(true);

            m_txtChapterName.text = @NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(pChapterRef.m_chapter.m_tkName);
            m_txtChapterName.gameObject.SetActive(true);

            m_txtChapterDescription.gameObject.SetActive(false);
        }
        else
        {
            m_txtChapterNumber.gameObject.SetActive(false);
            m_txtChapterName.gameObject.SetActive(false);
            m_txtChapterDescription.gameObject.SetActive(false);
        }
    }

    void GoToNextChapter()
    {
        int nNextChapter = m_nChapterID + 1;
        // Wraps past the last building: with 5 buildings, chapter 4 goes to 0.
        if (nNextChapter >= m_maxCampaignBuildings)
        {
            nNextChapter = 0;
        }

        TerritoryViewDlg_UGUI pTerritoryViewDlgUgui = (TerritoryViewDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
        // If the territory view form is not loaded, the click does nothing, and neither the camera
        // nor the dialog changes.
        if (pTerritoryViewDlgUgui != null)
        {
            pTerritoryViewDlgUgui.PanToCampaignBuilding(nNextChapter, false);
            m_campaignDlg.SetupDlg(m_nCategoryID, m_maxCampaignBuildings, nNextChapter, -1);
        }
    }

    void GoToPrevChapter()
    {
        int nPrevChapter = m_nChapterID - 1;
        // Wraps below zero: with 5 buildings, chapter 0 goes to 4.
        if (nPrevChapter < 0)
        {
            nPrevChapter = m_maxCampaignBuildings - 1;
        }

        TerritoryViewDlg_UGUI pTerritoryViewDlgUgui = (TerritoryViewDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
        if (pTerritoryViewDlgUgui != null)
        {
            pTerritoryViewDlgUgui.PanToCampaignBuilding(nPrevChapter, false);
            m_campaignDlg.SetupDlg(m_nCategoryID, m_maxCampaignBuildings, nPrevChapter, -1);
        }
    }
}
