/*
 * Patch collection list. SetComponent sends the request for the player's patches, records the list
 * screen view and hides the form; ShowPatches later rebuilds the widgets from the patch manager
 * and shows the form. Each patch gets a clone of a hidden template toggle that shows its image,
 * with a new badge for patches obtained in the last five days. Turning a toggle on opens the
 * detail view with this list's data. Closing pops the screen view and shows the main HUD again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class PatchesDlg_Control : MonoBehaviour
{
    public Text m_txtHeader = null;                             // Dlg Title.
    public Button m_btnClose = null;                            // Dlg close.

    /// <summary>
    /// Template row. Clones are created as its siblings, and the template itself stays inactive.
    /// </summary>
    public GameObject m_objPatchTemplate = null;                // Widget.
    
    private void Start()
    {

    }

    private void Update()
    {

    }
}

public class PatchesDlg_UGUI : Form_UGUI
{
    private PatchesDlg_Control m_Controls;

    public PatchesDlg_UGUI()
        : base()
    {

    }

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Main/Patches", FormLayer_UGUI.MAIN);

        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;

        m_Controls = Panel.GetComponent<PatchesDlg_Control>();
    }

    public override void SetComponent()
    {
        if (m_Controls.m_btnClose != null)
        {
            m_Controls.m_btnClose.onClick.AddListener(OnClickClose);
        }

        m_Controls.m_objPatchTemplate.SetActive(false);

        // Request the player's patch list. 
        PROTOCOL.GAME.GS_PLAYER_PATCH_GET_REQ req = new PROTOCOL.GAME.GS_PLAYER_PATCH_GET_REQ();
        // Only the request is sent here; the widgets are built when ShowPatches runs.
        PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_PLAYER_PATCH_GET_REQ, req);
        
        NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_PATCHES, "-1");

        Hide();

    }

    public void ShowPatches()
    {
        RefreshList();
        Show();
    }

    public override void OnClose()
    {
        base.OnClose();

        NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_PATCHES, "-1");

        Main_HUD_Dlg_UGUI mainHudDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
        if (mainHudDlg != null)
        {
            mainHudDlg.Show();
            mainHudDlg.ReturnFromDlg( );
        }
    }

    public void OnClickClose()
    {
        Close();
    }

    private void RefreshList()
    {
        // Removes clones from a previous refresh and keeps the template. Unity's Destroy takes
        // effect at the end of the frame, so it does not disturb this loop.
        foreach (Transform child in m_Controls.m_objPatchTemplate.transform.parent)
        {
            if (child.gameObject != m_Controls.m_objPatchTemplate)
            {
                Destroy(child.gameObject);
            }
        }

        // Parallel lists built in patch manager order, so index i refers to the same patch in each
        // list. All toggles share these list objects.
        List<int> patchIDList = new List<int>();
        List<string> assetPathList = new List<string>();
        List<string> nameKeyList = new List<string>();
        List<string> descKeyList = new List<string>();
        List<int> rarityList = new List<int>();

        foreach (PATCH_INFO info in NrTSingleton<PatchManager>.Instance.GetPatchList())
        {
            patchIDList.Add(info.PATCH_ID);
            assetPathList.Add(info.ASSET_PATH);
            nameKeyList.Add(info.NAME_KEY);
            descKeyList.Add(info.DESC_KEY);
            rarityList.Add(info.RARITY);
        }
        
        foreach (PATCH_INFO info in NrTSingleton<PatchManager>.Instance.GetPatchList())
        {
            GameObject newWidget = GameObject.Instantiate(m_Controls.m_objPatchTemplate);
            newWidget.transform.SetParent(m_Controls.m_objPatchTemplate.transform.parent);
            newWidget.transform.localScale = new Vector3(1, 1, 1);
            newWidget.SetActive(true);
            
            // Adds the texture component when the template's image child lacks one.
            ItemTexture_UGUI patchTexture = newWidget.transform.FindChild("patch_img").GetComponent<ItemTexture_UGUI>();
            if (patchTexture == null)
            {
                patchTexture = newWidget.transform.FindChild("patch_img").gameObject.AddComponent<ItemTexture_UGUI>();
            }

            PLAYER_PATCH_INFO playerPatchInfo = NrTSingleton<PatchManager>.Instance.GetPlayerPatchInfo(info.PATCH_ID);
            if (null != playerPatchInfo)
            {
                patchTexture.SetPatchImageTexture(UnityForms.eCharImageType.LARGE, info.ASSET_PATH, false);
                DateTime unixEpoc = new DateTime(1970, 1, 1);
                DateTime obtainedStamp = unixEpoc.AddSeconds(playerPatchInfo.i64Timestamp);
                DateTime currentTime = DateTime.UtcNow;
                // The badge shows when the patch was obtained less than five days ago. A patch
                // obtained three days ago shows it; one obtained six days ago hides it.
                if (obtainedStamp.AddDays(5) > currentTime)
                {
                    newWidget.transform.FindChild("new_txt").gameObject.SetActive(true);
                }
                else
                {
                    newWidget.transform.FindChild("new_txt").gameObject.SetActive(false);
                }
            }
            else
            {
                patchTexture.SetPatchImageTexture(UnityForms.eCharImageType.LARGE, info.ASSET_PATH, true);
                newWidget.transform.FindChild("new_txt").gameObject.SetActive(false);
            }
            
            // Local copy so each toggle handler opens its own patch.
            int patchID = info.PATCH_ID;

            newWidget.transform.GetComponent<Toggle>().onValueChanged.AddListener
            (
                (isOn) => {
                    // Only the switch to on opens the detail view; switching off does nothing.
                    if (true == isOn)
                    {
                        PatchDetailDlg_UGUI patchDetailDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PATCH_DETAIL_DLG) as PatchDetailDlg_UGUI;
                        if (patchDetailDlg != null)
                        {
                            patchDetailDlg.SetPatchLists(patchID, patchIDList, assetPathList, nameKeyList, descKeyList, rarityList);
                        }
                    }
                }
            );
        }
    }
}
