namespace UnityForms
{
	// Sizes of a character / item image (ItemTexture_UGUI); the screens name them several ways.
	public enum eCharImageType
	{
		SMALL = 0,
		MIDDLE = 1,
		BIG = 2,
		small = SMALL,
		ICT_SMALL = SMALL,
		SLOT = SMALL,
		SELECT = SMALL,
		FACE = SMALL,
		AGL = SMALL,
		T1 = SMALL,
		H = MIDDLE,
		HALF = MIDDLE,
		PROFILE = MIDDLE,
		PORTRAIT = MIDDLE,
		TYPE_PORTRAITS = MIDDLE,
		CHAR_IMAGE_TYPE_BUSTUP = MIDDLE,
		LARGE = BIG,
		VERY_LARGE = BIG,
		FULL = BIG,
		GREAT = BIG,
	}
}

namespace GAME
{
	// The five supplies of the resource nodes (items 40001-40005, in this order), under each name the screens use.
	public enum eRESOURCE_NODE_TYPE
	{
		AMMO = 0,
		ARMOR = 1,
		MEDS = 2,
		EXPLOSIVES = 3,
		RADS = 4,
		RESOURCE_NODE_MAX = 5,
		RESOURCE_NODE_TYPE_OIL = AMMO,
		RESOURCE_NODE_TYPE_BULLION = ARMOR,
		RESOURCE_NODE_TYPE_PAWNCOIN = MEDS,
		RESOURCE_NODE_TYPE_MUSHROOM = EXPLOSIVES,
		RESOURCE_NODE_TYPE_PAWNCOIN_MERCHANT = RADS,
		RESOURCE_NODE_BULLET = AMMO,
		RESOURCE_NODE_DEFENSE = ARMOR,
		RESOURCE_NODE_REP = MEDS,
		RESOURCE_NODE_EXPLOSIVE = EXPLOSIVES,
		RESOURCE_NODE_RADS = RADS,
		FOOD = AMMO,
		WATER = ARMOR,
		TITANIUM = MEDS,
		MONEY = EXPLOSIVES,
		INFORMATION = RADS,
		RBT_WOOD = AMMO,
		RBT_ORE = ARMOR,
		RBT_WATER = MEDS,
		RBT_OIL = EXPLOSIVES,
		RBT_DARK = RADS,
		RESOURCE_WOOD = AMMO,
		RESOURCE_ORE = ARMOR,
		RESOURCE_WATER = MEDS,
		RESOURCE_OIL = EXPLOSIVES,
		RESOURCE_DARK = RADS,
		eRESOURCE_NODE_URANIUM = AMMO,
		eRESOURCE_NODE_META = ARMOR,
		eRESOURCE_NODE_SYNTONIUM = MEDS,
		eRESOURCE_NODE_AXRAM = EXPLOSIVES,
		eRESOURCE_NODE_SERRACITE = RADS,
		RNT_GOLD = AMMO,
		RNT_GEM = ARMOR,
		RNT_CASH = MEDS,
		RNT_STAMINA = EXPLOSIVES,
		RNT_BATTLECNT = RADS,
		RNT_Max = RESOURCE_NODE_MAX,
	}
}

namespace GAME
{
	// The cells a skill hits on the battle grid (its icon on the screens).
	public enum E_ATTACK_GRID_TYPE
	{
		NONE = 0,
		SINGLE,
		ROW,
		COLUMN,
		CROSS,
		ALL,
		ALL_ENEMY,
	}

	// Whose person info: the player's own is character 1 (NkCharManager.SELF).
	public enum MyOwnerType
	{
		User = NkCharManager.SELF,
	}
}

// Namespaces that SpriteSheetCommon names in a `using` but takes no type from.
namespace NrClient.Schema
{
	internal static class NamespaceHolder
	{
	}
}

namespace UnityNxSignal
{
	internal static class NamespaceHolder
	{
	}
}
