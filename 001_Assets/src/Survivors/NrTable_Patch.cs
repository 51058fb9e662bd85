/// <summary>
/// Loads the table at s_strPatch_URL, parsing its records through the generic base helper as
/// PATCH_INFO.
/// </summary>
public class NrTable_Patch  : NrTableBase
{
    public NrTable_Patch()
        : base( CDefinePath.s_strPatch_URL, true)
    {
    }
    public override bool ParseDataFromNDT( TsLibs.TsDataReader dr )
    {
        return base.ParseDataFromNDT_ForHelper<PATCH_INFO>( dr );
    }
}
