using PROTOCOL.SERVICE;

// Global settings of the client build: logging, bundle cache, the service area and the web page of the game.
public class NrGlobalReference
{
	public static string strWebPageDomain = "www.soc-mobile.com";
	public static string MOBILEID = "soc";

	public bool IsEnableLog = false;
	public bool useCache = false;
	public bool safeBundleUnload = false;

	private eSERVICE_AREA m_eServiceArea = eSERVICE_AREA.eSERVICE_AREA_GLOBAL;

	private NrGlobalReference()
	{
	}

	public eSERVICE_AREA GetCurrentServiceArea()
	{
		return m_eServiceArea;
	}
}

// Build flags of the client.
public static class NrGlobal
{
	// a developer's PC build (characters are placed at once instead of walking)
	public static bool IsDev_PC = false;
}
