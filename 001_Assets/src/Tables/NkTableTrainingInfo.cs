/// <summary>
/// Loads the TRAINING_INFO_URL table, passing the reader to the base helper typed to TRAINING_INFO
/// rows.
/// </summary>
public class NkTableTrainingInfo : NrTableBase
{
    public NkTableTrainingInfo()
        : base(CDefinePath.TRAINING_INFO_URL, true)
    {
    }

    public override bool ParseDataFromNDT(TsLibs.TsDataReader dr)
    {
        return ParseDataFromNDT_ForHelper<TRAINING_INFO>(dr);
    }
}
