/// <summary>
/// Loads the table at RESOURCE_NODE_RATE_INFO_URL, handing the reader to the shared base helper
/// typed to RESOURCE_NODE_RATE_INFO rows.
/// </summary>
public class NkTableResourceNodeRateInfo : NrTableBase
{
    public NkTableResourceNodeRateInfo()
        : base(CDefinePath.RESOURCE_NODE_RATE_INFO_URL, true)
	{
    }

    public override bool ParseDataFromNDT(TsLibs.TsDataReader dr)
    {
        return ParseDataFromNDT_ForHelper<RESOURCE_NODE_RATE_INFO>(dr);
    }
}
