using System.Collections.Generic;

// The battle grid: 9 cells per side (3 lines of 3), each holding at most one character.
public class NmBattleGridManager
{
	public const int GRID_COUNT = 9;

	public enum eGRID_LINE_TYPE
	{
		FRONT = 0,
		MIDDLE = 1,
		BACK = 2,
	}

	private NmBattleGrid[][] m_kGrids = new NmBattleGrid[2][];

	public NmBattleGridManager()
	{
		for (int side = 0; side < 2; side++)
		{
			m_kGrids[side] = new NmBattleGrid[GRID_COUNT];
			for (int i = 0; i < GRID_COUNT; i++)
			{
				m_kGrids[side][i] = new NmBattleGrid((eBATTLE_ALLY)side, i);
			}
		}
	}

	public NmBattleGrid GetGrid(eBATTLE_ALLY ally, int index)
	{
		return m_kGrids[(int)ally][index];
	}

	public void SetChar(NkBattleChar battleChar, int index)
	{
		RemoveChar(battleChar);
		m_kGrids[(int)battleChar.Ally][index].BattleChar = battleChar;
		battleChar.GridIndex = index;
		battleChar.SetStartPosIndex(index);
	}

	// a party takes the cells of a line of its side, its i-th BUID on the line's i-th cell
	public void Insert(eBATTLE_ALLY ally, int line, BATTLE_POS_GRID posGrid)
	{
		for (int i = 0; i < posGrid.m_veBUID.Length && i < 3; i++)
		{
			NkBattleChar battleChar = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(posGrid.m_veBUID[i]);
			int index = line * 3 + i;
			if (battleChar != null && battleChar.Ally == ally && index >= 0 && index < GRID_COUNT)
			{
				SetChar(battleChar, index);
			}
		}
	}

	public void RemoveChar(NkBattleChar battleChar)
	{
		if (battleChar.GridIndex >= 0 && m_kGrids[(int)battleChar.Ally][battleChar.GridIndex].BattleChar == battleChar)
		{
			m_kGrids[(int)battleChar.Ally][battleChar.GridIndex].BattleChar = null;
		}
	}

	// the cells of a side holding a character
	public List<NmBattleGrid> GetBattleGridList(eBATTLE_ALLY ally)
	{
		List<NmBattleGrid> list = new List<NmBattleGrid>();
		foreach (NmBattleGrid grid in m_kGrids[(int)ally])
		{
			if (grid.BattleChar != null)
			{
				list.Add(grid);
			}
		}
		return list;
	}

	// the cells of one line of a side (cell index / 3 is the line)
	public List<NmBattleGrid> GetBattleGridList(eBATTLE_ALLY ally, eGRID_LINE_TYPE line)
	{
		List<NmBattleGrid> list = new List<NmBattleGrid>();
		foreach (NmBattleGrid grid in m_kGrids[(int)ally])
		{
			if (grid.Index / 3 == (int)line)
			{
				list.Add(grid);
			}
		}
		return list;
	}

	// the other characters a skill aimed at a cell also hits, by the skill's grid type:
	// 1 the target's line, 2 the target's column, 3 the whole side, otherwise none
	public List<NkBattleChar> GetSkillTargets(eBATTLE_ALLY ally, int startPosIndex, int gridIndex, int skillUnique)
	{
		List<NkBattleChar> targets = new List<NkBattleChar>();
		ABILITY_INFO info = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(skillUnique);
		int gridType = info == null ? 0 : info.GetGridType();
		foreach (NmBattleGrid grid in GetBattleGridList(ally))
		{
			if (grid.Index == gridIndex)
			{
				continue;
			}
			if ((gridType == 1 && grid.Index / 3 == gridIndex / 3) || (gridType == 2 && grid.Index % 3 == gridIndex % 3) || gridType == 3)
			{
				targets.Add(grid.BattleChar);
			}
		}
		return targets;
	}

	// no cell is highlighted (auto battle)
	public void SetAllOffMode()
	{
		foreach (NmBattleGrid[] side in m_kGrids)
		{
			foreach (NmBattleGrid grid in side)
			{
				grid.Selected = false;
			}
		}
	}

	// the cell of the character whose turn it is lights up
	public void ShowSelectGrid(bool show)
	{
		SetAllOffMode();
		NkBattleChar selected = Battle.BATTLE.GetCurrentSelectChar();
		if (show && selected != null && selected.GridIndex >= 0)
		{
			GetGrid(selected.Ally, selected.GridIndex).Selected = true;
		}
	}

	public bool CharExists(eBATTLE_ALLY ally, string name)
	{
		foreach (NmBattleGrid grid in GetBattleGridList(ally))
		{
			if (grid.BattleChar.GetSoldierInfo().GetName() == name)
			{
				return true;
			}
		}
		return false;
	}
}

// One cell of the battle grid.
public class NmBattleGrid
{
	// the battle grid cell of each squad position (SquadManager.SQUAD_GRID_POS), per side: the server places the
	// squads by their position, so a position is its cell
	public static readonly int[,] squadGridPosToBattleGridIndex =
	{
		{ 0, 1, 2, 3, 4, 5, 6, 7, 8 },
		{ 0, 1, 2, 3, 4, 5, 6, 7, 8 },
	};

	public NkBattleChar BattleChar;
	public bool Selected;

	private eBATTLE_ALLY m_eAlly;
	private int m_nIndex;

	public NmBattleGrid(eBATTLE_ALLY ally, int index)
	{
		m_eAlly = ally;
		m_nIndex = index;
	}

	public eBATTLE_ALLY Ally
	{
		get
		{
			return m_eAlly;
		}
	}

	public int Index
	{
		get
		{
			return m_nIndex;
		}
	}

	public int INDEX
	{
		get
		{
			return m_nIndex;
		}
	}

	// the character on the cell has a positive / negative buff
	public bool POSITIVE
	{
		get
		{
			return BattleChar != null && BattleChar.HasBuff(GAME.eBATTLESKILL_POLARITY.POSITIVE);
		}
	}

	public bool NEGATIVE
	{
		get
		{
			return BattleChar != null && BattleChar.HasBuff(GAME.eBATTLESKILL_POLARITY.NEGATIVE);
		}
	}
}
