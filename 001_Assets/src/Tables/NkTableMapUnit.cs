/// <summary>
/// Loads MAP_UNIT rows from MAP_UNIT_URL; unlike the other tables here, its base constructor
/// receives only the path.
/// </summary>
public class NkTableMapUnit : NrTableBase
{
    public NkTableMapUnit()
        : base(CDefinePath.MAP_UNIT_URL)
    {
    }

    public override bool ParseDataFromNDT(TsLibs.TsDataReader dr)
    {
        return ParseDataFromNDT_ForHelper<MAP_UNIT>(dr);
    }
}
