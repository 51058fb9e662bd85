/// <summary>
/// Loads the table at SUPPORTER_REWARD_TABLE_PATH, passing the reader to the base helper typed to
/// SUPPORTER_REWARD rows.
/// </summary>
public class NrTableSupporter_Reward : NrTableBase
{
    public NrTableSupporter_Reward()
        : base(CDefinePath.SUPPORTER_REWARD_TABLE_PATH, true)
    {
    }
    public override bool ParseDataFromNDT(TsLibs.TsDataReader dr)
    {
        return ParseDataFromNDT_ForHelper<SUPPORTER_REWARD>(dr);
    }
}
