/*
 * Enables a dashboard entry that opens the warehouse dialog when three checks pass: the player
 * meets the level set by a common constant, the cooldown allows collecting, and the resources
 * waiting reach totalToShow.
 */
using GAME;

public class DashItemWarehouseClaims : DashboardItem
{
    public long totalToShow;

    public DashItemWarehouseClaims() {}

    protected override void OnTakeToAction()
    {
        NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.WAREHOUSE_DLG);
    }

    protected override void UpdatePriority()
    {
        NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        int minDonationLevel = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.eCOMMON_CONSTANT_WAREHOUSE_RESOURCE_REPORT_DONATION_SHOW_LEVEL);
        if (charInfo.GetLevel() < minDonationLevel || !WarehouseHelper.CanCollectAfterCooldown())
        {
            Disable();
        }
        else
        {
            long totalToCollect = WarehouseHelper.CalculateTotalResourcesToCollect();
            // For example, with totalToShow at 500, 480 waiting keeps the entry disabled and 500
            // enables it.
            if (totalToCollect >= totalToShow)
            {
                Enable();
            }

            else
            {
                Disable();
            }
        }
    }
}
