namespace GAME
{
	public static class BaronNodeDefine
	{
		// The baron node's state (the territory info's nBaronNodeState), under each name the screens use.
		public enum eBARON_NODE_STATE
		{
			BARON_NODE_INVALID = -1,
			NONE = 0,
			RESPAWN = 1,
			WARNING = 2,
			OWN = 3,
			CLAN_ATTACK = 4,

			INACTIVE = NONE,
			ACTIVATED = RESPAWN,
			READY = WARNING,
			ATTACK = OWN,

			BOSS_IDLE = RESPAWN,
			BOSS_ATTACK = WARNING,
			CLAN_IDLE = OWN,
		}
	}
}
