/// <summary>
/// Loads the VAULT_INFO_URL table by passing the reader to the base helper typed to VAULT_INFO.
/// </summary>
public class NkTableVaultInfo : NrTableBase
{
    public NkTableVaultInfo()
        : base(CDefinePath.VAULT_INFO_URL, true)
	{
    }

    public override bool ParseDataFromNDT(TsLibs.TsDataReader dr)
    {
        return ParseDataFromNDT_ForHelper<VAULT_INFO>(dr);
    }
}
