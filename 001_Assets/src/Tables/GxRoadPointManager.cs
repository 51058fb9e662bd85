using System.Collections.Generic;
using TsLibs;
using UnityEngine;

// The road points of the map (the ROAD_POINT table, NkTableRoadPoint): each point's position by its id.
public class GxRoadPointManager : NrTSingleton<GxRoadPointManager>
{
	private Dictionary<int, Vector3> m_kPoints = new Dictionary<int, Vector3>();

	private GxRoadPointManager()
	{
	}

	public bool ParseDataFromNDT(TsDataReader dr)
	{
		m_kPoints.Clear();
		foreach (TsDataReader.Row row in dr)
		{
			m_kPoints[row.getInt("ID")] = new Vector3(row.getFloat("POS_X"), row.getFloat("POS_Y"), row.getFloat("POS_Z"));
		}
		return m_kPoints.Count > 0;
	}
}
