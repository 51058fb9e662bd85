using System.Collections.Generic;

// The battle grid: 9 cells per side, each holding at most one character.
public class NmBattleGridManager
{
	public enum eGRID_LINE_TYPE
	{
		FRONT = 0,
		MIDDLE = 1,
		BACK = 2,
	}
}

public class NmBattleGrid
{
}
