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

// How a district move is paid (GS_WORLDMAP_TERRITORY_MOVE_REQ.nPurchaseType): the free move restarts its cooldown.
public enum eDISTRICT_CHANGE_PURCHASE_TYPE
{
	UPDATE_LAST_FREEMOVE_TIME = 0,
}
