/// <summary>
/// Parses map tile data only when the world-map flag set in the constructor is true, forwarding the
/// reader to the world-map ATB object from the MapManager singleton; the result is false when the
/// flag is off or that object is null.
/// </summary>
public class NkTableMapTileInfo : NrTableBase
{
    bool bWorldMap = false;
    public NkTableMapTileInfo(string strFileName, bool worldmap)
                    : base(strFileName, true)
    {
        bWorldMap = worldmap;
    }

    public override bool ParseDataFromNDT(TsLibs.TsDataReader dr)
    {
        if (bWorldMap == true)
        {
            NkWorldMapATB wdmapTile = NrTSingleton<MapManager>.Instance.GetWorldMapATB();
            if (wdmapTile != null)
                return wdmapTile.ParseDataFromNDT(dr);
        }
        return false;
    }
}
