// Small records of the survivor screens.

// Where TooltipManager puts a tooltip relative to the object it explains.
public enum eTOOLTIP_OFFSET
{
	eTOOLTIP_OFFSET_UP,
	eTOOLTIP_OFFSET_DOWN,
	eTOOLTIP_OFFSET_LEFT,
	eTOOLTIP_OFFSET_RIGHT,
}

// The char kind ATB bits the survivor screens test (NrCharKindInfo.IsATB).
public enum ActionToBit : long
{
	DEFENSIVESTRUCTURETYPE = 1L << 59,
}

// The leader's gear slots (NkSoldierInfo.GetEquipItem), the equip slots the battle HUD reads (3..5).
public enum SOLDIER_EQUIP_TYPE
{
	E_TYPE_HEAD = (int)GAME.eEQUIP_ITEM.eEQUIP_ITEM_3,
	E_TYPE_LEFT = (int)GAME.eEQUIP_ITEM.eEQUIP_ITEM_4,
	E_TYPE_RIGHT = (int)GAME.eEQUIP_ITEM.eEQUIP_ITEM_5,
}

// One queued "shards obtained" popup (CharacterShardNotificationManager).
public struct CharacterShardInfo
{
	public int m_characterId;
	public int m_prevShardCount;
	public int m_newShardCount;
	public int m_shardCount;
}

// A candidate of the squad auto formation with its score per class.
public class SurvivorScoreInfo
{
	public long solID;
	public int charKind;
	public string classCode;
	public bool bIsDonated;
	public int relevantStatValue;
	public int fighterScore;
	public int tankScore;
	public int supportScore;
	public int specialistScore;
	public float overallScore;
}

// A survivor placed by the auto formation.
public class SurvivorPlacementInfo
{
	public long solID;
	public int charKind;
	public int startPos;
	public int gridPos;
	public bool bIsDonated;
}

namespace GAME
{
	// SOLDIER_INFO.SolPosType: 1 in the campaign squad, 2 waiting; 8 on a quest, 9 at a resource node.
	public enum eSOL_POSTYPE
	{
		BATTLE = 1,
		READY = 2,
	}

	public enum eSOLDIER_POSTYPE
	{
		SOLDIER_POSTYPE_SQUAD = eSOL_POSTYPE.BATTLE,
	}

	// what holds a soldier (SolPosType): nothing (a waiting soldier), a quest, a resource node
	public enum eSolType
	{
		NONE = eSOL_POSTYPE.READY,
		QUEST_OCCUPY = 8,
		RESOURCE_OCCUPY = 9,
	}
}
