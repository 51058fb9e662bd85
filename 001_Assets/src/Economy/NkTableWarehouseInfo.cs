/// <summary>
/// Reads the WAREHOUSE_INFO_URL table, with rows parsed through the base helper as
/// WAREHOUSE_LEVEL_INFO rather than a WAREHOUSE_INFO type.
/// </summary>
public class NkTableWarehouseInfo : NrTableBase
{
    public NkTableWarehouseInfo()
        : base(CDefinePath.WAREHOUSE_INFO_URL, true)
	{
    }

    public override bool ParseDataFromNDT(TsLibs.TsDataReader dr)
    {
        return ParseDataFromNDT_ForHelper<WAREHOUSE_LEVEL_INFO>(dr);
    }
}
