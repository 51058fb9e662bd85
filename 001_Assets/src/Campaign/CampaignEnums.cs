// The campaign's state, loot and difficulty values. The screens spell them several ways; one value has one meaning.
namespace GAME
{
	public enum eMISSION_STATE_TYPE
	{
		NONE = 0,

		ESMT_FIRST_GOOD = 1,
		ESMT_SECOND_PERFECT = 2,
		ESMT_FINAL_COMPLETE = 3,

		COMPLETE_STEP1 = 1,
		COMPLETE_STEP2 = 2,
		COMPLETE_STEP3 = 3,

		MIST_1_ONESTAR = 1,
		MIST_1_TWOSTAR = 2,
		MIST_1_THREESTAR = 3,

		MISSION_STAR_1 = 1,
		MISSION_STAR_2 = 2,
		MISSION_STAR_HARD = 3,
	}

	public enum eLootType
	{
		ITEM = 0,
		CHARACTER = 1,
	}
}

namespace PROTOCOL
{
	public class Item
	{
		public enum eLoot_Type
		{
			ITEM = 0,
			PIECE = 1,
		}
	}
}

public enum LOOT_TYPE
{
	ITEM = 0,
	SOLDIER = 1,
}

// i8LootState of a potential spoil.
public enum RECONLOOT_TYPE
{
	RECONLOOT_TYPE_NONE = 0,
	RECONLOOT_TYPE_CLAIM = 1,
	RECONLOOT_TYPE_REFRESH = 2,
}

public enum MissionDifficulty
{
	Normal = 0,
	Hard = 1,
}

public enum SCAVENGE_CATEGORY_TYPE
{
	SCAT_NORMAL = 0,
	SCAT_CHALLENGE = 1,
}

public enum Category_Type
{
	NORMAL = 0,
	HARD = 1,
}

public class CategoryInfo
{
	public enum CategoryDifficulty
	{
		NORMAL = 0,
		HARD = 1,
	}
}

// Animator states of the chapter intro.
public enum eDlgAnimState
{
	chapter_reset,
	chapter_unlock,
}
