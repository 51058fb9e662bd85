/*
 * Patch detail view that pages through a list of patches. The patch list form hands over five
 * parallel lists (ID, asset path, name key, description key, rarity) plus the chosen ID.
 * SetPatchLists finds that ID's index, and SetData fills in the name, description, rarity colour
 * and label, the patch image and, for obtained patches, the obtained date, then shows the form.
 * Prev and Next wrap around the lists. Each patch shown through SetPatchLists, Prev or Next pushes
 * a screen view to StateTracker, and closing pops one with the current patch ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class PatchDetailDlg_Control : MonoBehaviour
{
    public Text m_txtHeader = null;                             // Dlg Title.
    public Button m_btnClose = null;                            // Dlg close.

    public Button m_btnBack = null;
    public GameObject m_objPatchComponent = null;
    public Image m_imgRarity = null;
    public Text m_txtRarity = null;

    /// <summary>
    /// Rarity colours applied to the rarity image; each stays white unless set on the prefab.
    /// </summary>
    public Color m_clrCommon = Color.white;
    public Color m_clrUncommon = Color.white;
    public Color m_clrRare = Color.white;
    public Color m_clrEpic = Color.white;

    public Button m_btnSetProfile = null;
    public Button m_btnPrev = null;
    public Button m_btnNext = null;

    public Text m_txtName = null;
    public Text m_txtObtained = null;
    public Text m_txtDescription = null;
    
    private void Start()
    {

    }

    private void Update()
    {

    }
}

public class PatchDetailDlg_UGUI : Form_UGUI
{
    private PatchDetailDlg_Control m_Controls;

    /// <summary>
    /// Index into the parallel lists; all five lists must share the same order and length for one
    /// index to address one patch.
    /// </summary>
    private int m_patchInfoIndex = -1;
    private List<int> m_patchIDList = new List<int>();
    private List<string> m_assetPathList = new List<string>();
    private List<string> m_nameKeyList = new List<string>();
    private List<string> m_descKeyList = new List<string>();
    private List<int> m_rarityList = new List<int>();
    private int m_currentPatchID = -1;

    /// <summary>
    /// Values match the rarity numbers in the lists: 1 Common, 2 Uncommon, 3 Rare, 4 Epic.
    /// </summary>
    private enum eRARITY_TYPE
    {
        eRARITY_TYPE_COMMON = 1,
        eRARITY_TYPE_UNCOMMON,
        eRARITY_TYPE_RARE,
        eRARITY_TYPE_EPIC,

        eSORT_TYPE_MAX,
    }

    public PatchDetailDlg_UGUI()
        : base()
    {

    }

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Main/Patch_detail", FormLayer_UGUI.MAIN);

        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;

        m_Controls = Panel.GetComponent<PatchDetailDlg_Control>();
    }

    public override void SetComponent()
    {
        if (m_Controls.m_btnClose != null)
        {
            m_Controls.m_btnClose.onClick.AddListener(OnBtnCloseAll);
        }

        m_Controls.m_btnBack.onClick.AddListener(OnClickClose);
        m_Controls.m_btnPrev.onClick.AddListener(OnBtnPrev);
        m_Controls.m_btnNext.onClick.AddListener(OnBtnNext);

        // Starts hidden; SetData shows the form once a patch is filled in.
        Hide();
    }
    
    public override void OnClose()
    {
        base.OnClose();

        NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_PATCHES, m_currentPatchID.ToString());
    }

    public void OnClickClose()
    {
        Close();
    }

    public void SetPatchLists(int patchID, List<int> patchIdList, List<string> assetPathList, List<string> nameKeyList, List<string> descKeyList, List<int> rarityList)
    {
        // The lists are stored by reference, not copied, so they are the same objects built by the
        // patch list form.
        m_patchIDList = patchIdList;
        m_assetPathList = assetPathList;
        m_nameKeyList = nameKeyList;
        m_descKeyList = descKeyList;
        m_rarityList = rarityList;

        m_patchInfoIndex = 0;
        // Linear search for the requested ID. For example, ID 42 in the list [7, 42, 9] leaves the
        // index at 1.
        while (m_patchInfoIndex < m_patchIDList.Count)
        {
            if (m_patchIDList[m_patchInfoIndex] == patchID)
                break;
            
            m_patchInfoIndex++;
        }
        
        SetData(m_patchInfoIndex);

        NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_PATCHES, m_currentPatchID.ToString());
    }

    public void SetData(int patchInfoIndex)
    {
        m_patchInfoIndex = patchInfoIndex;

        // Every lookup uses the same index, which relies on the lists being aligned.
        int patchID = m_patchIDList[m_patchInfoIndex];
        m_currentPatchID = patchID;
        string assetPath = m_assetPathList[m_patchInfoIndex];
        string nameKey = m_nameKeyList[m_patchInfoIndex];
        string descKey = m_descKeyList[m_patchInfoIndex];
        int rarity = m_rarityList[m_patchInfoIndex];

        m_Controls.m_txtName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(nameKey);
        m_Controls.m_txtDescription.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(descKey);

        eRARITY_TYPE rarityType = (eRARITY_TYPE)rarity;
        // A rarity outside 1 to 4 matches no case and leaves the colour and label from the
        // previously shown patch.
        switch(rarityType)
        {
            case eRARITY_TYPE.eRARITY_TYPE_COMMON:
                m_Controls.m_imgRarity.color = m_Controls.m_clrCommon;
                m_Controls.m_txtRarity.text = "Common";     
                break;
            case eRARITY_TYPE.eRARITY_TYPE_UNCOMMON:
                m_Controls.m_imgRarity.color = m_Controls.m_clrUncommon;
                m_Controls.m_txtRarity.text = "Uncommon";   
                break;
            case eRARITY_TYPE.eRARITY_TYPE_RARE:
                m_Controls.m_imgRarity.color = m_Controls.m_clrRare;
                m_Controls.m_txtRarity.text = "Rare";       
                break;
            case eRARITY_TYPE.eRARITY_TYPE_EPIC:
                m_Controls.m_imgRarity.color = m_Controls.m_clrEpic;
                m_Controls.m_txtRarity.text = "Epic";       
                break;
        }

        ItemTexture_UGUI patchTexture = m_Controls.m_objPatchComponent.GetComponent<ItemTexture_UGUI>();
        if(patchTexture == null)
        {
            patchTexture = m_Controls.m_objPatchComponent.AddComponent<ItemTexture_UGUI>();
        }

        // A patch counts as obtained when the manager returns player info for its ID. The image
        // call differs only in its last flag.
        PLAYER_PATCH_INFO playerPatchInfo = NrTSingleton<PatchManager>.Instance.GetPlayerPatchInfo(patchID);
        bool isObtained = null != playerPatchInfo;

        if(isObtained)
        {
            patchTexture.SetPatchImageTexture(UnityForms.eCharImageType.LARGE, assetPath, false);
            m_Controls.m_txtObtained.gameObject.SetActive(true);
            // The timestamp is seconds since the Unix epoch. For example, 86400 gives January 2,
            // 1970, which is shown as 1/2/1970 after the obtained label.
            DateTime unixEpoc = new DateTime(1970, 1, 1);
            DateTime obtainedStamp = unixEpoc.AddSeconds(playerPatchInfo.i64Timestamp);
            m_Controls.m_txtObtained.gameObject.SetActive(true);
            m_Controls.m_txtObtained.text = string.Format("{0} {1}/{2}/{3}", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203074"), obtainedStamp.Month.ToString(), obtainedStamp.Day.ToString(), obtainedStamp.Year.ToString());
        }
        else
        {
            patchTexture.SetPatchImageTexture(UnityForms.eCharImageType.LARGE, assetPath, true);
            m_Controls.m_txtObtained.gameObject.SetActive(false);
        }

        m_Controls.m_btnSetProfile.gameObject.SetActive(false);

        Show();
    }

    void OnBtnPrev()
    {
        // Wraps at the start: with 4 patches, index 0 goes to 3.
        m_patchInfoIndex = (m_patchInfoIndex <= 0) ? m_patchIDList.Count - 1 : m_patchInfoIndex - 1;

        SetData(m_patchInfoIndex);
        NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_PATCHES, m_currentPatchID.ToString());
    }

    void OnBtnNext()
    {
        // Wraps at the end: with 4 patches, index 3 goes to 0.
        m_patchInfoIndex = (m_patchInfoIndex >= m_patchIDList.Count - 1) ? 0 : m_patchInfoIndex + 1;

        SetData(m_patchInfoIndex);
        NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_PATCHES, m_currentPatchID.ToString());
    }
        
    void OnBtnCloseAll()
    {
        // Closes this view first, then the patch list form if it is loaded.
        OnClickClose();

        PatchesDlg_UGUI patchesDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PATCH_DLG) as PatchesDlg_UGUI;
        if(patchesDlg != null)
        {
            patchesDlg.OnClickClose();
        }
    }
}
