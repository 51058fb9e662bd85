/// <summary>
/// Loads the PRICING_TABLES_URL table, passing the reader to the base helper to read
/// PRICING_TABLE_INFO rows.
/// </summary>
public class NkTablePricingTableInfo : NrTableBase
{
    public NkTablePricingTableInfo()
        : base(CDefinePath.PRICING_TABLES_URL, true)
	{
    }

    public override bool ParseDataFromNDT(TsLibs.TsDataReader dr)
    {
        return ParseDataFromNDT_ForHelper<PRICING_TABLE_INFO>(dr);
    }
}
