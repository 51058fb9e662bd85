namespace GAME
{
	// The portrait size of a character image, as the intel skill panel names it.
	public enum CHAR_IMAGE_TYPE
	{
		LARGE_MENU = 3,
	}
}

// The kinds of person info NkCharManager keeps; USER is the player's own.
public enum PersonInfoType
{
	USER = NkCharManager.SELF,
}
