/*
 * Shows the squad stationed at one resource node position and lets the player give that position
 * up. InitializeComponent loads the panel and fetches its controls, SetComponent sets fixed texts
 * and click handlers, and SetInfo stores the territory and node position and fills the stats and
 * the 3x3 grid from the player's ready soldiers. Abandon opens an OK/Cancel box, and its
 * confirmation flags the resource node popup, sends the abandon request with the stored IDs and
 * closes this dialog. If SetInfo has not run, that request carries -1 for both IDs.
 */
using UnityEngine;
using UnityForms;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;
using PROTOCOL;

public class SupplyDepotAbandonDlg_UGUI : Form_UGUI
{
    // references
    private SupplyDepotAbandonDlg_Controls m_controls;
    /// <summary>
    /// Maps a soldier's battle position (0-8) to a grid square index, so battle rows become grid
    /// columns: position 0 goes to square 2, position 3 to square 1 and position 6 to square 0.
    /// </summary>
    private static int[] battlePosToGridIndex = new int[]
    {
        2, 5, 8,
        1, 4, 7,
        0, 3, 6
    };

    // data
    private long m_territoryID = -1;
    /// <summary>
    /// Together with m_territoryID this stays -1 until SetInfo replaces it; both are sent as-is in
    /// the abandon request.
    /// </summary>
    private int m_nodePosIndex = -1;

	public SupplyDepotAbandonDlg_UGUI()
	{
	}
	
	public override void InitializeComponent()
	{
        base.ShowSceneType = FormsManager.FORM_TYPE_MAIN;
        base.InstantiatePanel("Mobile/GUI/Main/Squad_View", FormLayer_UGUI.MAIN);

        m_controls = base.Panel.GetComponent<SupplyDepotAbandonDlg_Controls>();
	}
	
	public override void SetComponent()
	{
        m_controls.m_btnClose.onClick.AddListener(OnClickClose);

        m_controls.m_lblHeader.text         = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("600183");
        // The button label sits on a child named "btn_txt"; the same text id is reused as the
        // confirmation box title.
        m_controls.m_btnAbandon.transform.Find("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33209");

        m_controls.m_btnClose.onClick.AddListener(OnClickClose);

        m_controls.m_btnAbandon.onClick.AddListener(OnClickAbandon);
	}
	
	public void SetInfo( int territoryID, int nodePosIndex,
                         int nodeSlots, int squadOVR, int squadSize, int squadRPS )
	{
        this.m_territoryID = territoryID;
        this.m_nodePosIndex = nodePosIndex;

        // display squad info
        m_controls.m_txtOVR.text        = TextHelper.Display(squadOVR);
        m_controls.m_txtRPS.text        = TextHelper.GetTextFromRPS((GAME.eCharRPSType)squadRPS);
        m_controls.m_txtSquadSize.text  = TextHelper.Display(squadSize);
        // The slot count gets a leading slash, so 6 slots display as "/6".
        m_controls.m_txtSquadSlots.text = string.Format("/{0}", nodeSlots.ToString());

        // add squad members to the square grid
        if (nodePosIndex >= 0)
        {
            // A negative node position skips this block, so no grid square is touched.
            NkReadySolList readySoldList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
            
            foreach (NkSoldierInfo nSoldier in readySoldList.GetList().Values)
            {
                // Only soldiers assigned to this node position are placed in the grid.
                if (nSoldier.GetResourceNodePosIndex() == nodePosIndex)
                {
                    short nBattlePos = nSoldier.GetBattlePos();
                    // Positions outside 0-8 are skipped so the table lookup below cannot go out of
                    // bounds.
                    if (nBattlePos < 0 || nBattlePos > 8) continue;

                    int gridIndex = battlePosToGridIndex[nBattlePos];
                    var gridSquare = m_controls.m_goGridSquares[gridIndex];

                    var xformEmpty = gridSquare.transform.FindChild("empty");
                    var xformSoldier = gridSquare.transform.FindChild("soldier");

                    // update soldier image
                    xformEmpty.gameObject.SetActive (true);
                    // The empty placeholder stays visible until the delegate passed to
                    // SetSolImageTexture swaps it for the soldier view.
                    xformSoldier.gameObject.SetActive (false);
                    
                    ItemTexture_UGUI imgProfile = gridSquare.transform.FindChild("soldier/profile").GetComponent<ItemTexture_UGUI>();
                    // The profile object gets an ItemTexture_UGUI added when it has none, so the
                    // portrait call below always has a target.
                    if (imgProfile == null)
                    {
                        imgProfile = gridSquare.transform.FindChild("soldier/profile").gameObject.AddComponent<ItemTexture_UGUI>();
                    }
                    
                    imgProfile.SetSolImageTexture(eCharImageType.PORTRAIT, nSoldier.GetCharKind(), nSoldier.GetRank(), false, delegate() {
                        xformEmpty.gameObject.SetActive (false);
                        xformSoldier.gameObject.SetActive (true);
                    });

                    // update class icon
                    string szClsCode = nSoldier.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
                    // Every child under the profile object is hidden, leaving only the portrait
                    // itself.
                    foreach (Transform child in gridSquare.transform.FindChild("soldier/profile"))
                    {
                        child.gameObject.SetActive(false);
                    }

                    gridSquare.transform.FindChild("soldier/img_class").GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite (szClsCode);
                }
            }
        }
	}
	
	public override void OnClose()
	{
        base.OnClose();
	}
	
	void OnClickClose()
	{
        Close();
	}

    private void OnClickAbandon()
    {
        // Only the Yes handler is given, so Cancel just dismisses the box without sending
        // anything.
        MsgBoxDlg_UGUI messageBox = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
        messageBox.SetMsg(new YesDelegate(OnConfirmAbandon), null,
            NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33209"),
            NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("600184"),
            eMsgType.MB_OK_CANCEL);
    }

    private void OnConfirmAbandon(object obj)
    {
        // The resource node popup is flagged only if it is currently loaded.
        var form = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.POPUP_RESOURCE_NODE_DLG) as PopupResourceNodeDlg_UGUI;
        if (form != null)
        {
            form.WaitingOnAbandon = true;
        }

        // send abandon request to server
        var packet = new PROTOCOL.GAME.GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ();
        packet.lTerritoryID = m_territoryID;
        packet.nPositionID = m_nodePosIndex;
        // The node index is always sent as 0; the position comes from m_nodePosIndex.
        packet.sNodeIndex = 0;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ, packet);

        // The dialog closes right after sending, without waiting for the server's reply.
        Close();
    }
}
