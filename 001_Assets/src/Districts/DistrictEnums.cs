// The kind of fight a GS_INFIBATTLE_MATCH_REQ asks for (i8Mode; 0-5 are sent as numbers by the other screens).
public enum eINFIBATTLE_MODE
{
	en_MODE_BARONNODE_PVP = 6,
}

namespace GAME
{
	// Whose node a squad last attacked (COOLDOWN_INFO.m_nType): the cooldown hours differ.
	public enum eATTACK_COOLDOWN
	{
		ATTACK_HOME = 0,
		ATTACK_ENEMY = 1,
	}
}
