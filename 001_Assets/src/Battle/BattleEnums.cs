// Battle enums the client code names (several spellings of one side share a value).
public enum eBATTLE_ALLY : sbyte
{
	eBATTLE_ALLY_0 = 0,
	eBATTLE_ALLY_1 = 1,
	ALLY = 0,
	ME = 0,
	ALLIES = 0,
	TEAM_ALLY_1 = 0,
	BATTLE_ALLY_ENEMY = 1,
	ENEMIES = 1,
	TEAM_ALLY_2 = 1,
}

public enum eBATTLE_ROOMTYPE
{
	eBATTLE_ROOMTYPE_PVE = 0,
	eBATTLE_ROOMTYPE_PVP = 1,
	eBATTLE_ROOMTYPE_PVP_FRIEND = 2,
	eBATTLE_ROOMTYPE_BABEL_TOWER = 3,
	eBATTLE_ROOMTYPE_BABEL_RANKING = 4,
}

public enum eBATTLE_ROOM_STATE
{
	Schedule_None = 0,
	Schedule_Turn = 1,
	Schedule_End = 2,
}

public enum eBATTLE_ORDER
{
	eORDER_NONE = 0,
	eORDER_ATTACK = 1,
	eORDER_GEAR = 2,
	eORDER_RETREAT = 3,
	eORDER_SHIFT = 4,
}

public enum eBATTLE_TURN_STATE
{
	eTURN_STATE_WAIT = 0,
	eTURN_STATE_ACT = 1,
}

public enum eEndTurnReason
{
	eEndTurnReason_PLAYER = 0,
	eEndTurnReason_NO_MORE_ACTIONS = 1,
}

public enum CameraShakeType
{
	RegularDamage = 0,
	CriticalDamage = 1,
}

// ABILITY_INFO.m_nSkillType values as the battle HUD reads them
public enum eSkillType
{
	eSkillType_BasicAttack = 0,
	eSkillType_Active1 = 1,
	eSkillType_Active2 = 2,
	eSkillType_BattleStart = 3,
}

// One party's line-up on the grid: the BUIDs standing on it.
public class BATTLE_POS_GRID
{
	public short[] m_veBUID = new short[0];

	private UnityEngine.Vector3 m_vCenter;

	// where the party stands (the centre of its characters)
	public UnityEngine.Vector3 GetCenter()
	{
		return m_vCenter;
	}

	public void SetCenter(UnityEngine.Vector3 center)
	{
		m_vCenter = center;
	}

	// the line-up of another party, from its startIndex-th BUID on
	public void Set(BATTLE_POS_GRID src, int startIndex)
	{
		int count = System.Math.Max(0, src.m_veBUID.Length - startIndex);
		m_veBUID = new short[count];
		System.Array.Copy(src.m_veBUID, startIndex, m_veBUID, 0, count);
		m_vCenter = src.m_vCenter;
	}
}

// GS_INFIBATTLE_MATCH_REQ.i8Mode of a revenge raid
public enum eBATTLE_MODE
{
	BATTLE_MODE_REVENGE = 2,
}

// The places of an infinity-battle record's stats (GS_INFIBATTLE_RETALIATION_INFO_GET_ACK.i64SubDataValue)
public enum eINFI_ARGUMENT_VALUE_TYPE
{
	INFI_ARGUMENT_VALUE_TOTAL_HIT_MELEE = 0,
	INFI_ARGUMENT_VALUE_TOTAL_HIT_SKILL = 1,
	INFI_ARGUMENT_VALUE_TOTAL_DMG_DOT = 2,
	INFI_ARGUMENT_VALUE_TOTAL_DEF = 3,
	INFI_ARGUMENT_VALUE_TOTAL_CONSUME_SKILL_COUNT = 4,
	INFI_ARGUMENT_VALUE_SUM_CHAR_ATTACK_POWER = 5,
	INFI_ARGUMENT_VALUE_SUM_CHAR_DEFENSE_POWER = 6,
	INFI_ARGUMENT_VALUE_SUM_CHAR_SPECIAL_POWER = 7,
	INFI_ARGUMENT_VALUE_SUM_CHAR_LIFE_POWER = 8,
	INFI_ARGUMENT_VALUE_MAX = 9,
}

namespace GAME
{
	// whether a skill effect helps or harms its target
	public enum eBATTLESKILL_POLARITY
	{
		POSITIVE = 0,
		NEGATIVE = 1,
	}
}

// named by "using NSDefine;" in the battle overlays; nothing of it is used
namespace NSDefine
{
}

namespace GAME
{
	// who a battle skill is aimed at (ABILITY_INFO.GetTargetType)
	public enum eBATTLE_BATTLESKILL_TARGETTYPE
	{
		NONE = 0,
		ATTACK = 1,
		RANGE = 2,
		ATTACK_ALL = 3,
		RANGE_ALL = 4,
	}
}

// A server message about the battle handed to the running battle (Battle.InPacket): its packet name and body.
public class PacketClientOrder
{
	public string m_strName;
	public object m_kPacket;

	public PacketClientOrder(string name, object packet)
	{
		m_strName = name;
		m_kPacket = packet;
	}
}
