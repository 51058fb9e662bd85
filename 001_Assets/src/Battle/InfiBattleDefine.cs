// Infinity-battle (PvP raid) result codes: the match start result and how a raid was won or lost
// (victory/defeat types are the numbers of waves the defender survived).
public static class InfiBattleDefine
{
	public enum eINFIBATTLE_STARTRESULT
	{
		SUCCESS = 0,
		OPPONENT_NOT_FOUND = 1,
		OPPONENT_UNAVAILABLE = 2,
		ALREADY_PLAYING = 3,
		ALLY_LOCKED = 4,
		TAG_CONFLICT = 5,
		DEMO_CONFLICT = 6,
		TIMEOUT = 7,
		SERVER_ERROR = 8,
	}

	public enum eINFIBATTLE_VICTORY_TYPE
	{
		INFIBATTLE_VICTORY_TYPE_SURVIVOR_DEATH = 0,
		INFIBATTLE_VICTORY_TYPE_DEFENDER_WAVE_1 = 1,
		INFIBATTLE_VICTORY_TYPE_DEFENDER_WAVE_2 = 2,
	}

	public enum eINFIBATTLE_DEFEAT_TYPE
	{
		INFIBATTLE_DEFEAT_TYPE_SURVIVOR_DEATH = 0,
		INFIBATTLE_DEFEAT_TYPE_WAVE_3 = 3,
		INFIBATTLE_DEFEAT_TYPE_WAVE_4 = 4,
	}
}
