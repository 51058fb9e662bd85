// The currencies the HUD's currency bar shows, by item unique.
public class CurrencyHUD_UGUI
{
	/// <summary>
	/// The hard, soft and pawn-coin values equal ItemMallItemManager's HC_UNIQUE, SC_UNIQUE and
	/// PAWNCOIN_UNIQUE and PRODUCT_TYPE's values, so a change to one must be made in all of them.
	/// </summary>
	public const int ITEM_UNIQUE_HARD_CURRENCY = 70000;
	public const int ITEM_UNIQUE_PAWN_COINS = 70001;
	public const int ITEM_UNIQUE_SOFT_CURRENCY = 78007;
	public const int ITEM_UNIQUE_RESOURCE1 = 40001;
	public const int ITEM_UNIQUE_RESOURCE2 = 40002;
	public const int ITEM_UNIQUE_RESOURCE3 = 40003;
	public const int ITEM_UNIQUE_RESOURCE4 = 40004;
	public const int ITEM_UNIQUE_PVE_ENERGY = 1337973;
	public const int ITEM_UNIQUE_PVP_ENERGY = 1337979;
	public const int ITEM_UNIQUE_BATTLE_POINT = 3141592;
	public const int ITEM_UNIQUE_BATTLE_TICKETS = 8675309;
}
