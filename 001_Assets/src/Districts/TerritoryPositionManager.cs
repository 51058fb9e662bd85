using System.Collections.Generic;
using UnityEngine;

/////////////////////////////////////////////////////////////////////////// class : TerritoryPositionManager
// Where the districts of one level stand on the district search map: columns of up to ROWS districts,
// as fractions of the map's width (x) and height (y).
public class TerritoryPositionManager : NrTSingleton<TerritoryPositionManager>
{
	private const int ROWS = 3;
	private const float COLUMN_WIDTH = 0.125f;
	private const float MARGIN = 0.1f;

	private Dictionary<short, List<Vector2>> m_positionsByLevel;

	private TerritoryPositionManager()
	{
	}

	public void Init()
	{
		m_positionsByLevel = new Dictionary<short, List<Vector2>>();
	}

	public void GeneratePositionsForLevel(short level, int count, ref List<Vector2> positions)
	{
		List<Vector2> levelPositions;
		if (!m_positionsByLevel.TryGetValue(level, out levelPositions))
		{
			levelPositions = new List<Vector2>();
			m_positionsByLevel.Add(level, levelPositions);
		}
		for (int i = levelPositions.Count; i < count; ++i)
		{
			int column = i / ROWS;
			int row = i % ROWS;
			// every other column is shifted by half a row, so the icons do not line up
			float shift = (column % 2 == 0) ? 0f : 0.5f;
			float y = MARGIN + (1f - 2f * MARGIN) * (row + 0.5f + shift) / (ROWS + 0.5f);
			levelPositions.Add(new Vector2(column * COLUMN_WIDTH, y));
		}
		positions.Clear();
		positions.AddRange(levelPositions.GetRange(0, count));
	}
}
