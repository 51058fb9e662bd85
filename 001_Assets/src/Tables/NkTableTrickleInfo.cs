/// <summary>
/// Loads the TRICKLE_INFO_URL table, passing the reader to the base helper typed to TRICKLE_INFO
/// rows.
/// </summary>
public class NkTableTrickleInfo : NrTableBase
{
    public NkTableTrickleInfo()
        : base(CDefinePath.TRICKLE_INFO_URL, true)
    {
    }

    public override bool ParseDataFromNDT(TsLibs.TsDataReader dr)
    {
        return ParseDataFromNDT_ForHelper<TRICKLE_INFO>(dr);
    }
}
