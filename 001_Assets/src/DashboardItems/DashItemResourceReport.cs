/*
 * Drives a dashboard item that turns on when a warehouse supply report node becomes ready to
 * claim. OnStartItem subscribes to the server's supply report reply and to the warehouse
 * report-opened event, then sends a request. OnResourceReportInfo compares each reply with the
 * tracked node index and state, kept in statics and persisted in PlayerPrefs, sets the shared
 * s_canEnable flag, and forces a dashboard update. UpdatePriority turns that flag into Enable or
 * Disable and requests again while disabled. Opening the warehouse report clears the flag.
 */
using UnityEngine.Assertions;

public class DashItemResourceReport : DashboardItem
{
    public DashItemResourceReport() {}

    private static readonly string s_lastResourceReportIndexPrefString = "s_lastResourceReportIndexPrefString";
    private static int s_lastResourceReportIndex = -1;
    /// <summary>
    /// PlayerPrefs.GetInt returns 0 when the key was never saved, so node index 0 is tracked by
    /// default.
    /// </summary>
    private static int LastResourceReportIndexFromPref { get { return UnityEngine.PlayerPrefs.GetInt(s_lastResourceReportIndexPrefString); } }
    private static int LastResourceReportIndex
    {
        get
        {
            // -1 marks "not loaded yet"; a stored -1 is read from PlayerPrefs again on every get.
            if (s_lastResourceReportIndex == -1)
            {
                s_lastResourceReportIndex = LastResourceReportIndexFromPref;
            }
            return s_lastResourceReportIndex;
        }
        set
        {
            s_lastResourceReportIndex = value;
            // Writes through to PlayerPrefs so the tracked node survives restarts.
            UnityEngine.PlayerPrefs.SetInt(s_lastResourceReportIndexPrefString, value);
        }
    }

    private static readonly string s_lastResourceReportStatePrefString = "s_lastResourceReportStatePrefString";
    private static int s_lastResourceReportState = -1;
    private static int LastResourceReportStateFromPref { get { return UnityEngine.PlayerPrefs.GetInt(s_lastResourceReportStatePrefString); } }
    private static int LastResourceReportState
    {
        get
        {
            if (s_lastResourceReportState == -1)
            {
                s_lastResourceReportState = LastResourceReportStateFromPref;
            }
            return s_lastResourceReportState;
        }
        set
        {
            s_lastResourceReportState = value;
            UnityEngine.PlayerPrefs.SetInt(s_lastResourceReportStatePrefString, value);
        }
    }

    /// <summary>
    /// Static, so it is shared by every instance and set by the reply handler before UpdatePriority
    /// reads it.
    /// </summary>
    private static bool s_canEnable = false;

    protected override void OnTakeToAction()
    {
        WarehouseDlg_UGUI warehouseDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.WAREHOUSE_DLG) as WarehouseDlg_UGUI;
        // Only when the dialog is not already open is it loaded and switched to the supply report
        // tab; an open dialog is left as is.
        if (warehouseDlg == null)
        {
            warehouseDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.WAREHOUSE_DLG) as WarehouseDlg_UGUI;
            warehouseDlg.SetSupplyReportTab();
        }
    }

    protected override void OnStartItem()
    {
        // The ack listener is added only when RegisterPersistentListener returns true, and
        // OnStopItem does not remove it.
        if (NrTSingleton<DashboardSystem>.Instance.RegisterPersistentListener(typeof(DashItemResourceReport), new System.Action<GAME.SUPPLY_REPORT_RESOURCE_INFO[]>(OnResourceReportInfo)))
        {
            PROTOCOL.NrReceiveGame.s_warehouseSupplyReportAckEvent.AddListener(OnResourceReportInfo);
        }

        WarehouseDlg_UGUI.s_warehouseSupplyReportOpenedEvent.AddListener(OnOpenWarehouseResourceReport);
        RequestResourceReport();
    }

    protected override void OnStopItem()
    {
        WarehouseDlg_UGUI.s_warehouseSupplyReportOpenedEvent.RemoveListener(OnOpenWarehouseResourceReport);
    }

    protected override void UpdatePriority()
    {
        if (s_canEnable)
        {
            Enable();
        }
        else
        {
            Disable();
            
            // While disabled, each priority update sends another request, unless the warehouse
            // dialog is open.
            RequestResourceReport();
        }
    }

    private void OnOpenWarehouseResourceReport()
    {
        s_canEnable = false;
    }

    private void RequestResourceReport()
    {
        WarehouseDlg_UGUI warehouseDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.WAREHOUSE_DLG) as WarehouseDlg_UGUI;
        if (warehouseDlg == null)
        {
            PROTOCOL.GAME.GS_WAREHOUSE_SUPPLY_REPORT_REQ req = new PROTOCOL.GAME.GS_WAREHOUSE_SUPPLY_REPORT_REQ();
            req.bShouldDeleteLostOrDepleted = false;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_WAREHOUSE_SUPPLY_REPORT_REQ, req);
        }
    }

    private void OnResourceReportInfo(GAME.SUPPLY_REPORT_RESOURCE_INFO[] resourceReportInfo)
    {
        foreach (GAME.SUPPLY_REPORT_RESOURCE_INFO report in resourceReportInfo)
        {
            // Either blink state counts as ready to claim.
            bool readyToClaim = (report.ui8NodeState == (byte)eSupply_Report_Stat.SUPPLY_STAT_BLINK || (byte)eSupply_Report_Stat.SUPPLY_STAT_BLINK_SELECT == report.ui8NodeState);
            if (report.i32PositionIndex == LastResourceReportIndex) // If this is the node we're keeping an eye on...
            {

                // Example: tracked node 3 stored as BLINK; a reply with node 3 BLINK changes
                // nothing, while node 3 BLINK_SELECT stores the new state and enables.
                if (readyToClaim && LastResourceReportState != report.ui8NodeState) // ...and the new state is blinking...
                {
                    LastResourceReportState = report.ui8NodeState;

                    s_canEnable = true;

                    NrTSingleton<DashboardSystem>.Instance.ForceUpdateDashboardItem(typeof(DashItemResourceReport));
                    // Stops at the first node that enables the item.
                    break;
                }
                else if (!readyToClaim)
                {
                    // No break here, so a later ready node with a different index can still enable
                    // the item.
                    s_canEnable = false;
                    NrTSingleton<DashboardSystem>.Instance.ForceUpdateDashboardItem(typeof(DashItemResourceReport));
                }
            }
            else if (readyToClaim && report.i32PositionIndex != LastResourceReportIndex) // If this is a different node
            {
                // Tracking moves to the new ready node, replacing the remembered index and state.
                LastResourceReportIndex = report.i32PositionIndex;
                LastResourceReportState = report.ui8NodeState;

                s_canEnable = true;

                NrTSingleton<DashboardSystem>.Instance.ForceUpdateDashboardItem(typeof(DashItemResourceReport));
                break;
            }
        }
    }
}
