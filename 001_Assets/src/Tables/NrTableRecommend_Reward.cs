/// <summary>
/// Loads the table at RECOMMEND_REWARD_TABLE_PATH, passing the reader to the base helper typed to
/// RECOMMEND_REWARD rows.
/// </summary>
public class NrTableRecommend_Reward: NrTableBase
{
    public NrTableRecommend_Reward()
        : base(CDefinePath.RECOMMEND_REWARD_TABLE_PATH, true)
    {
    }
    public override bool ParseDataFromNDT(TsLibs.TsDataReader dr)
    {
        return ParseDataFromNDT_ForHelper<RECOMMEND_REWARD>(dr);
    }
}
