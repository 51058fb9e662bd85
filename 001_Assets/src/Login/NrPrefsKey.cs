/////////////////////////////////////////////////////////////////////////// class : NrPrefsKey
// The PlayerPrefs keys of the game.
public static class NrPrefsKey
{
    /// <summary>
    /// Each value is the key string under which PlayerPrefs stores the data, so changing a value
    /// means data already saved under the old string is no longer read.
    /// </summary>
    public const string PLAYER_PREFS_MOBILEAUTHKEY = "MOBILEAUTHKEY";
    public const string LAST_AUTH_PLATFORM = "LAST_AUTH_PLATFORM";
    /// <summary>
    /// NrMainSystem.SetLatestPersonID writes this key and calls PlayerPrefs.Save right after.
    /// </summary>
    public const string LATEST_PERSONID = "LATEST_PERSONID";
    public const string LATEST_SOLID = "LATEST_SOLID";
    public const string PLAYER_LEVEL = "PLAYER_LEVEL";
    public const string PLAYER_PLAYLOCKDEVICEID_SEND = "PLAYER_PLAYLOCKDEVICEID_SEND";
    public const string SHOP_PRODUCT_ID = "SHOP_PRODUCT_ID";
    public const string SHOP_RECEIPT = "SHOP_RECEIPT";
}
