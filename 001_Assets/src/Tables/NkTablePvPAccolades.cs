/// <summary>
/// Reads the PVP_ACCOLADE_INFO_URL table into PVP_ACCOLADE_INFO rows through the generic base
/// parsing helper.
/// </summary>
public class NkTablePvPAccolades : NrTableBase
{
    public NkTablePvPAccolades()
        : base(CDefinePath.PVP_ACCOLADE_INFO_URL, true)
	{
    }

    public override bool ParseDataFromNDT(TsLibs.TsDataReader dr)
    {
        return ParseDataFromNDT_ForHelper<PVP_ACCOLADE_INFO>(dr);
    }
}
