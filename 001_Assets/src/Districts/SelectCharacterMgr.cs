/////////////////////////////////////////////////////////////////////////// class : SelectCharacterMgr
// The person-info slots of NkCharManager as the character screens name them.
public static class SelectCharacterMgr
{
	public static class CHAR_INFO
	{
		public const int MY_CHAR = NkCharManager.SELF;
	}
}
