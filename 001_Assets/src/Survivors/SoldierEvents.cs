/*
 * Each event is a static field, so it lasts for the whole run and keeps a listener until that
 * listener is removed. Six events pass the soldier concerned; the last two pass nothing.
 */
using UnityEngine.Events;

// Soldier progress events: the packet handlers invoke them, the screens and the dashboard listen.
public static class SoldierEvents
{
	public class SoldierEvent : UnityEvent<NkSoldierInfo>
	{
	}

	public static SoldierEvent s_soldierEligibleRankUpEvent = new SoldierEvent();
	public static SoldierEvent s_soldierEnhancedEvent = new SoldierEvent();
	public static SoldierEvent s_soldierEnhancementAvailableEvent = new SoldierEvent();
	public static SoldierEvent s_soldierRankedUpEvent = new SoldierEvent();
	public static SoldierEvent s_soldierShardObtainedEvent = new SoldierEvent();
	public static SoldierEvent s_soldierUnlockedEvent = new SoldierEvent();
	/// <summary>
	/// These two carry no soldier, since the item obtained belongs to no single soldier.
	/// </summary>
	public static UnityEvent s_soldierPromotionMaterialObtainedEvent = new UnityEvent();
	public static UnityEvent s_soldierSupplyObtainedEvent = new UnityEvent();
}
