/// <summary>
/// Use this file as a template for adding new dashboard items. Replace OnTakeToAction and UpdatePriority with your implementation.
/// Do not change the base priority below as this is used to disable the item on game launch.
/// </summary>
public class DashboardItemTemplate : DashboardItem
{
    public DashboardItemTemplate() { }

    protected override void OnStartItem()
    {
        if (BasePriority == 0)
        {
            Disable();
        }
    }

    protected override void OnTakeToAction()
    {
    }

    protected override void UpdatePriority()
    {
    }
}
