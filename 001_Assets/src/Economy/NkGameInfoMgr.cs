// Who is who among the characters of the client: the player's own is character 1 (NkCharManager.SELF).
public static class NkGameInfoMgr
{
	public static class eUSER_TYPE
	{
		public const int PC_MASTER = NkCharManager.SELF;
	}
}
