/// <summary>
/// Loads the table at RESOURCE_ABUNDANCE_INFO_URL, leaving all parsing to the base helper typed to
/// RESOURCE_ABUNDANCE_INFO rows.
/// </summary>
public class NkTableResourceAbundanceInfo : NrTableBase
{
    public NkTableResourceAbundanceInfo()
        : base(CDefinePath.RESOURCE_ABUNDANCE_INFO_URL, true)
	{
    }

    public override bool ParseDataFromNDT(TsLibs.TsDataReader dr)
    {
        return ParseDataFromNDT_ForHelper<RESOURCE_ABUNDANCE_INFO>(dr);
    }
}
