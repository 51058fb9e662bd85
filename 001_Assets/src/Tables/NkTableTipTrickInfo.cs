/// <summary>
/// Loads the TIPS_AND_TRICKS_URL table, passing the reader to the base helper typed to
/// TIP_TRICK_INFO rows.
/// </summary>
public class NkTableTipTrickInfo : NrTableBase
{
    public NkTableTipTrickInfo()
        : base(CDefinePath.TIPS_AND_TRICKS_URL, true)
	{
    }

    public override bool ParseDataFromNDT(TsLibs.TsDataReader dr)
    {
        return ParseDataFromNDT_ForHelper<TIP_TRICK_INFO>(dr);
    }
}
