// The person-info slots of NkCharManager as the profile screens name them (USER is the player's own, NkCharManager.SELF).
public static class CharType
{
	public const int USER = NkCharManager.SELF;
}
