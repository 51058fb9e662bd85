/// <summary>
/// Loads road point data from a path the caller supplies, returning whatever the GxRoadPointManager
/// singleton's parser reports for the reader.
/// </summary>
public class NkTableRoadPoint : NrTableBase
{
    public NkTableRoadPoint(string strURL)
        : base(strURL, true)
    {
    }

    public override bool ParseDataFromNDT(TsLibs.TsDataReader dr)
    {
        return NrTSingleton<GxRoadPointManager>.Instance.ParseDataFromNDT(dr);
    }
}
