// The kinds of a reward row of a battle (GS_BATTLE_REWARD_ITEM.i16Type, LOOT_REWARD_INFO.i8LootType).
public class WsUserItemInfo
{
	public enum EWsUserItemType
	{
		ITEM = 0,
		CHARACTERSHARD = 1,
		CHARACTERSHARD_PATCH = 2,
	}
}

// The same reward kinds as the result screen reads them from GS_BATTLE_REWARD_ITEM.i16Type; gear is an item of its own.
public class NRDataContainer
{
	public class ItemInfo
	{
		public static class eITEM_TYPE
		{
			public const short GM_TYPE = (short)WsUserItemInfo.EWsUserItemType.ITEM;
			public const short CHAR_SHARD = (short)WsUserItemInfo.EWsUserItemType.CHARACTERSHARD;
			public const short GEAR_PATCH = (short)WsUserItemInfo.EWsUserItemType.CHARACTERSHARD_PATCH;
			public const short GEAR_TYPE = 3;
		}
	}
}

// The character-shard fields of a simulated battle's spoil card: NONE shows no shard, LEVEL_UP_PLACEHOLDER makes the
// card pause for the level-up screen.
public class PlayerSimInfo
{
	public enum SimItemType
	{
		LEVEL_UP_PLACEHOLDER = -2,
		NONE = -1,
	}
}

// The state of a potential spoil (LOOT_REWARD_INFO.i8LootState): the same values as RECONLOOT_TYPE.
public enum eClaimAvailableFlag
{
	NOT_AVAILABLE = RECONLOOT_TYPE.RECONLOOT_TYPE_NONE,
	AVAILABLE_FOR_CLAIM = RECONLOOT_TYPE.RECONLOOT_TYPE_CLAIM,
	AVAILABLE_FOR_REFRESH = RECONLOOT_TYPE.RECONLOOT_TYPE_REFRESH,
}

// The character kinds a shard can be of; None when a shard names no kind.
public class CharKindInfo
{
	public enum CharKind
	{
		None = 0,
	}
}
