/*
 * A dashboard entry that always stays disabled and whose action does nothing.
 */
using UnityEngine;
using PROTOCOL;


public class DashItemNodeAttacked : DashboardItem
{

	protected override void OnTakeToAction()
	{
	}

	protected override void UpdatePriority()
	{
		Disable();
	}
}
