/*
 * Tracks soldiers who can be enhanced, plus a flag saying an enhancement is waiting, and feeds
 * both to the shared soldier dashboard base. Static handlers hooked to soldier events set the
 * flag, force the dashboard to refresh this item, and fire the form-change event. The refresh
 * rebuilds the soldier list through UpdateSoldierList. The flag lives in a static field mirrored
 * to PlayerPrefs, so every instance shares it.
 */
using UnityEngine.Events;

public class DashItemSoldierEnhancementAvailable : DashItemSoldierBase
{
    public DashItemSoldierEnhancementAvailable() { }

    private static readonly string s_hasPendingSoldierEnhancementPrefString = "s_hasPendingSoldierEnhancement";
    /// <summary>
    /// Starts true at every launch, because the value stored in PlayerPrefs is not loaded into it
    /// here, unlike the rank-up item.
    /// </summary>
    private static bool s_hasPendingEnhancement = true;
    /// <summary>
    /// PlayerPrefs.GetInt gives 0 for a missing key, so this reads false until 1 has been stored.
    /// </summary>
    private static bool HasPendingEnhancementFromPref { get { return 1 == UnityEngine.PlayerPrefs.GetInt(s_hasPendingSoldierEnhancementPrefString);} }
    private static bool HasPendingEnhancement
    {
        get { return s_hasPendingEnhancement; }
        // Updates the static field and PlayerPrefs together, storing true as 1 and false as 0.
        set
        {
            s_hasPendingEnhancement = value;
            UnityEngine.PlayerPrefs.SetInt(s_hasPendingSoldierEnhancementPrefString, value ? 1 : 0);
        }
    }

    protected override bool HasPendingMoveUp() { return HasPendingEnhancement; }
    protected override void HasPendingMoveUp(bool hasPendingMoveUp) { HasPendingEnhancement = hasPendingMoveUp; }

    protected override void AddPersistentListeners()
    {
        // Each listener is added to its event only when DashboardSystem accepts the registration
        // for this type, so AddListener depends on that result.
        if (NrTSingleton<DashboardSystem>.Instance.RegisterPersistentListener(typeof(DashItemSoldierEnhancementAvailable), new System.Action<NkSoldierInfo>(OnSoldierEnhancementAvailable)))
        {
            SoldierEvents.s_soldierEnhancementAvailableEvent.AddListener(OnSoldierEnhancementAvailable);
        }

        if (NrTSingleton<DashboardSystem>.Instance.RegisterPersistentListener(typeof(DashItemSoldierEnhancementAvailable), new System.Action<NkSoldierInfo>(OnSoldierEnhanced)))
        {
            SoldierEvents.s_soldierEnhancedEvent.AddListener(OnSoldierEnhanced);
        }

        if (NrTSingleton<DashboardSystem>.Instance.RegisterPersistentListener(typeof(DashItemSoldierEnhancementAvailable), new System.Action(OnPromotionMaterialObtained)))
        {
            SoldierEvents.s_soldierPromotionMaterialObtainedEvent.AddListener(OnPromotionMaterialObtained);
        }

        if (NrTSingleton<DashboardSystem>.Instance.RegisterPersistentListener(typeof(DashItemSoldierEnhancementAvailable), new System.Action(OnSupplyMaterialObtained)))
        {
            SoldierEvents.s_soldierSupplyObtainedEvent.AddListener(OnSupplyMaterialObtained);
        }
    }

    protected override void UpdateSoldierList()
    {
        m_soldierToMoveUp.Clear();
        NrPersonInfoUser user = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
        if (user != null)
        {
            // Both calls append to the same list passed by ref, first the user's soldiers and then
            // the ready soldiers, after the clear above.
            user.GetSoldierList().GetEnhancementSoldiers(ref m_soldierToMoveUp);
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList().GetEnhancementSoldiers(ref m_soldierToMoveUp);
        }
        else
        {
            m_soldierToMoveUp.Clear();
        }
    }

    private static void OnSoldierEnhancementAvailable(NkSoldierInfo soldierInfo)
    {
        HasPendingEnhancement = true;
        NrTSingleton<DashboardSystem>.Instance.ForceUpdateDashboardItem(typeof(DashItemSoldierEnhancementAvailable));
        FormChangeItemFireEvent(typeof(DashItemSoldierEnhancementAvailable));
    }

    /// <summary>
    /// Only refreshes the item, and leaves the pending flag as it is, unlike the availability
    /// event.
    /// </summary>
    private static void OnSoldierEnhanced(NkSoldierInfo soldierInfo)
    {
        NrTSingleton<DashboardSystem>.Instance.ForceUpdateDashboardItem(typeof(DashItemSoldierEnhancementAvailable));
        FormChangeItemFireEvent(typeof(DashItemSoldierEnhancementAvailable));
    }

    private static void OnMaterialObtained()
    {
        DashItemSoldierEnhancementAvailable item = NrTSingleton<DashboardSystem>.Instance.GetItem(typeof(DashItemSoldierEnhancementAvailable)) as DashItemSoldierEnhancementAvailable;
        if (null == item) { return; }

        // Counts the soldiers before and after the forced refresh. For example, 2 before and 3
        // after means the new material made a soldier enhanceable, so the flag is set and the item
        // is refreshed again to show it.
        int referenceCount = item.SoldiersToMoveUp.Count;
        NrTSingleton<DashboardSystem>.Instance.ForceUpdateDashboardItem(typeof(DashItemSoldierEnhancementAvailable));
        if (item.SoldiersToMoveUp.Count > referenceCount)
        {
            HasPendingEnhancement = true;
            NrTSingleton<DashboardSystem>.Instance.ForceUpdateDashboardItem(typeof(DashItemSoldierEnhancementAvailable));
        }
        FormChangeItemFireEvent(typeof(DashItemSoldierEnhancementAvailable));
    }

    private static void OnPromotionMaterialObtained()
    {
        OnMaterialObtained();
    }

    private static void OnSupplyMaterialObtained()
    {
        OnMaterialObtained();
    }
}
