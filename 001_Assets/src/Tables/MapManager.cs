using System.Collections.Generic;

/////////////////////////////////////////////////////////////////////////// class : NkWorldMapATB
// The world map's tile attributes: one row of the world map's tile table a tile.
public class NkWorldMapATB
{
    List<TsLibs.TsDataReader.Row> m_tiles = new List<TsLibs.TsDataReader.Row>();

    public bool ParseDataFromNDT(TsLibs.TsDataReader dr)
    {
        m_tiles.Clear();
        foreach (TsLibs.TsDataReader.Row row in dr)
        {
            m_tiles.Add(row);
        }
        return true;
    }
}

/////////////////////////////////////////////////////////////////////////// class : MapManager
public class MapManager
{
    NkWorldMapATB m_worldMapATB = new NkWorldMapATB();

    private MapManager()
    {
    }

    public NkWorldMapATB GetWorldMapATB()
    {
        return m_worldMapATB;
    }
}
