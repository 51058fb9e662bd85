/// <summary>
/// Shows a dashboard entry while a quest is waiting to be rewarded and, when tapped, pans the
/// territory view to that quest. UpdatePriority gets the quest from the quest manager and caches
/// its marker object from the territory dialog. Once the marker is cached, later updates keep the
/// entry enabled without asking the manager again.
/// </summary>
public class DashItemSideQuestDone : DashboardItem
{
    private QuestSystem.Quest m_quest;
    private UnityEngine.GameObject m_questObject;

    public DashItemSideQuestDone()
    {

    }

    protected override void OnTakeToAction()
    {
        TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
        // Does nothing when the territory dialog is not open or UpdatePriority has not picked a
        // quest yet.
        if (territoryViewDlg != null && m_quest != null)
        {
            territoryViewDlg.PanToQuest(m_quest.m_questDefinition.m_id);
        }
    }

    protected override void UpdatePriority()
    {
        // Unity's overloaded null check treats a destroyed marker as null, so a destroyed marker
        // makes the next update fetch the quest again.
        if (null != m_questObject)
        {
            Enable();
        }
        else
        {
            // get latest rewarding quest (if we don't already have one)
            m_quest = NrTSingleton<QuestSystem.QuestSystemManager>.Instance.GetRewardingQuest();
            if (m_quest == null)
            {
                Disable();
            }
            else
            {
                Enable();

                TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
                if (territoryViewDlg != null)
                {
                    // Stays null if the dialog is closed, so the next update asks the quest
                    // manager again.
                    m_questObject = territoryViewDlg.GetQuestInfoObjectById(m_quest.m_questDefinition.m_id);
                }
            }
        }
    }
}
