using System.Collections.Generic;
using System.Threading;

// Lights the buildings of a set of map tiles: every building takes the emitters cached for its tile.
public class LightingJob : ThreadedJob
{
	public TerritoryMap m_map;
	public List<int> m_tileIndex = new List<int>();
	public EventWaitHandle m_waitHandle = new AutoResetEvent(false);

	protected override void ThreadFunction()
	{
		for (int i = 0; i < m_tileIndex.Count; i++)
		{
			List<TerritoryBuildingObject> emitters = m_map.GetEmittersByTile(m_tileIndex[i]);
			foreach (TerritoryBuildingObject building in m_map.GetBuildingsByTile(m_tileIndex[i]))
			{
				building.ApplyLights(emitters);
			}
		}
		m_waitHandle.Set();
	}
}
