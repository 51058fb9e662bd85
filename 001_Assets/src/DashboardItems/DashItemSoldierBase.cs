/*
 * Shows, hides or disables a dashboard item from a subclass-built list of soldiers to move up and
 * a subclass-kept pending flag. Starting registers the subclass listeners and a hook on the
 * character management form, which taking action also opens. Opening that form clears the pending
 * flag and recomputes state. Stopping removes only the form hook.
 */
using System.Collections.Generic;

public abstract class DashItemSoldierBase : DashboardItem
{
    protected List<NkSoldierInfo> m_soldierToMoveUp = new List<NkSoldierInfo>();
    public List<NkSoldierInfo> SoldiersToMoveUp { get { return m_soldierToMoveUp; } }

    protected DashItemSoldierBase() {}

    protected override void OnStartItem()
    {
        AddPersistentListeners();

        NrTSingleton<FormsManager_UGUI>.Instance.AddFormLoadedEventListener(G_ID_UGUI.MANAGE_CHARACTERS_DLG, OnSoldierViewOpened);
    }

    protected override void OnStopItem()
    {
        NrTSingleton<FormsManager_UGUI>.Instance.RemoveFormLoadedEventListener(G_ID_UGUI.MANAGE_CHARACTERS_DLG, OnSoldierViewOpened);
    }

    protected override void OnTakeToAction()
    {
        NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG);
    }

    protected override void UpdatePriority()
    {
        UpdateSoldierList();

        // An empty list forces the pending flag off, so the item ends up disabled rather than
        // shown.
        if (m_soldierToMoveUp.Count == 0)
        {
            HasPendingMoveUp(false);
        }

        if (HasPendingMoveUp())
        {
            Enable();
            SetVisible(true);
        }
        else if (m_soldierToMoveUp.Count == 0)
        {
            Disable();
        }
        else
        {
            Enable();
            SetVisible(false);
        }
    }

    private void OnSoldierViewOpened()
    {
        HasPendingMoveUp(false);
        UpdatePriority();
    }

    protected abstract bool HasPendingMoveUp();
    protected abstract void HasPendingMoveUp(bool hasPendingMoveUp);
    protected abstract void AddPersistentListeners();
    protected abstract void UpdateSoldierList();
}
