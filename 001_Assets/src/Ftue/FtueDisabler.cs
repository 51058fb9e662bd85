// The player pref that keeps the tutorial switched off on this device (1 = off); clearing the account clears it.
public static class FtueDisabler
{
	public const string s_playerPrefFtueDisableTag = "FtueDisabled";
}
