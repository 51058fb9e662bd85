namespace GAME
{
	// The kind of a message-of-the-day page (MOTD_DATA.i8Type).
	public enum eMOTD_TYPE
	{
		CrossPromo = 0,
		Sale,
		Maintenance,
		Auction,
		NewSurv,
		SurvSpotlight,
		Leaderboard,
	}
}
