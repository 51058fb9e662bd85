/*
 * Tracks soldiers who can rank up, plus a pending flag kept in PlayerPrefs, for the shared soldier
 * dashboard base. Event handlers registered through DashboardSystem refresh this item and fire the
 * form-change event. Only the eligible-rank-up event also raises the flag.
 */
using UnityEngine.Events;

public class DashItemSoldierRankUpAvailable : DashItemSoldierBase
{
    public DashItemSoldierRankUpAvailable() { }

    private static readonly string s_hasPendingSoldierRankUpPrefString = "s_hasPendingSoldierRankUp";
    /// <summary>
    /// Loaded from PlayerPrefs during type initialization. This relies on the key field above being
    /// initialized first, which holds only while that field is declared earlier in the class.
    /// </summary>
    private static bool s_hasPendingRankUp = HasPendingRankUpFromPref;
    private static bool HasPendingRankUpFromPref { get { return 1 == UnityEngine.PlayerPrefs.GetInt(s_hasPendingSoldierRankUpPrefString); } }
    private static bool HasPendingRankUp
    {
        get{ return s_hasPendingRankUp; }
        set
        {
            s_hasPendingRankUp = value;
            // Kept in step with the static field so the flag survives a restart.
            UnityEngine.PlayerPrefs.SetInt(s_hasPendingSoldierRankUpPrefString, value ? 1 : 0);
        }
    }

    protected override bool HasPendingMoveUp() { return HasPendingRankUp; }
    protected override void HasPendingMoveUp(bool hasPendingMoveUp) { HasPendingRankUp = hasPendingMoveUp; }

    protected override void AddPersistentListeners()
    {
        // AddListener runs only when DashboardSystem accepts the registration for this type and
        // handler.
        if (NrTSingleton<DashboardSystem>.Instance.RegisterPersistentListener(typeof(DashItemSoldierRankUpAvailable), new System.Action<NkSoldierInfo>(OnSoldierLevelUp)))
        {
            SoldierEvents.s_soldierEligibleRankUpEvent.AddListener(OnSoldierLevelUp);
        }

        if (NrTSingleton<DashboardSystem>.Instance.RegisterPersistentListener(typeof(DashItemSoldierRankUpAvailable), new System.Action<NkSoldierInfo>(OnSoldierRankedUp)))
        {
            SoldierEvents.s_soldierRankedUpEvent.AddListener(OnSoldierRankedUp);
        }

        if (NrTSingleton<DashboardSystem>.Instance.RegisterPersistentListener(typeof(DashItemSoldierRankUpAvailable), new System.Action<NkSoldierInfo>(OnSoldierUnlocked)))
        {
            SoldierEvents.s_soldierUnlockedEvent.AddListener(OnSoldierUnlocked);
        }
    }

    protected override void UpdateSoldierList()
    {
        m_soldierToMoveUp.Clear();
        NrPersonInfoUser user = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
        if (user != null)
        {
            // Rank-up candidates from the user's soldiers and from the ready soldiers are appended
            // to one list, which the clear above empties first.
            user.GetSoldierList().GetRankUpSoldiers(ref m_soldierToMoveUp);
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList().GetRankUpSoldiers(ref m_soldierToMoveUp);
        }
        else
        {
            m_soldierToMoveUp.Clear();
        }
    }

    private static void OnSoldierLevelUp(NkSoldierInfo soldierInfo)
    {
        HasPendingRankUp = true;
        NrTSingleton<DashboardSystem>.Instance.ForceUpdateDashboardItem(typeof(DashItemSoldierRankUpAvailable));
        FormChangeItemFireEvent(typeof(DashItemSoldierRankUpAvailable));
    }

    /// <summary>
    /// Ranking up or unlocking a soldier only refreshes the list, and the pending flag stays as it
    /// was.
    /// </summary>
    private static void OnSoldierRankedUp(NkSoldierInfo soldierInfo)
    {
        NrTSingleton<DashboardSystem>.Instance.ForceUpdateDashboardItem(typeof(DashItemSoldierRankUpAvailable));
        FormChangeItemFireEvent(typeof(DashItemSoldierRankUpAvailable));
    }

    private static void OnSoldierUnlocked(NkSoldierInfo soldierInfo)
    {
        NrTSingleton<DashboardSystem>.Instance.ForceUpdateDashboardItem(typeof(DashItemSoldierRankUpAvailable));
        FormChangeItemFireEvent(typeof(DashItemSoldierRankUpAvailable));
    }
}
