/*
 * Fixed numbers that the client compares against table and server values: item uniques for
 * experience items, promotion items and the soft currency, an id for the player's own character, a
 * user kind, and char detail slot indexes. One char detail slot is reached under more than one
 * name.
 */
using System;

// Item uniques the code names.
public static class ItemKeys
{
	public const int EXP = 9001;
	public const int EXP_S = 9002;
	public const int EXP_M = 9003;
	public const int EXP_L = 9004;
	public const int EXP_X = 9005;

	// 91<tier><class>: class 1 fighter, 2 tank, 3 support, 4 specialist
	public const int Promo_Fighter_Tier_1 = 9111;
	public const int Promo_Fighter_Tier_2 = 9121;
	public const int Promo_Fighter_Tier_3 = 9131;
	public const int Promo_Fighter_Tier_4 = 9141;
	public const int Promo_Fighter_Tier_5 = 9151;
	public const int Promo_Tank_Tier_1 = 9112;
	public const int Promo_Tank_Tier_2 = 9122;
	public const int Promo_Tank_Tier_3 = 9132;
	public const int Promo_Tank_Tier_4 = 9142;
	public const int Promo_Tank_Tier_5 = 9152;
	public const int Promo_Support_Tier_1 = 9113;
	public const int Promo_Support_Tier_2 = 9123;
	public const int Promo_Support_Tier_3 = 9133;
	public const int Promo_Support_Tier_4 = 9143;
	public const int Promo_Support_Tier_5 = 9153;
	public const int Promo_Specialist_Tier_1 = 9114;
	public const int Promo_Specialist_Tier_2 = 9124;
	public const int Promo_Specialist_Tier_3 = 9134;
	public const int Promo_Specialist_Tier_4 = 9144;
	public const int Promo_Specialist_Tier_5 = 9154;
}

// Item uniques of the currencies.
public static class MONEY_BASIC_IDX
{
	public const int ePRIME_MONEY_SOFTCURRENCY = 78007;
}

// Character ids the code asks the NkCharManager for: the player's own (NkCharManager.SELF).
public static class CHAR_INFO_TYPE
{
	public const int BASE = 1;
}

public static class USER_KIND
{
	public const int NEW_USER_KIND = 1;
}

// Slots of the player's char details (NrMyCharInfo.GetCharDetail).
public enum eCHAR_DETAILS
{
	CHAR_DETAIL_9 = 9,
}

public enum eCHAR_DETAIL_INDEX
{
	TERRITORY_LAST_MOVE_DATE = 20,
}

public static class CONST
{
	public static class CHAR_DETAIL
	{
		/// <summary>
		/// This is cast from the enum, so the int constant always follows eCHAR_DETAIL_INDEX.
		/// GAME.CHARACTERDETAIL_INDEX.LAST_DISTRICTMOVE_TIME is a separate literal 20 and does not
		/// follow a change made there.
		/// </summary>
		public const int TERRITORY_LAST_MOVE_DATE = (int)eCHAR_DETAIL_INDEX.TERRITORY_LAST_MOVE_DATE;
	}
}

namespace GAME
{
	public enum CHARACTERDETAIL_INDEX
	{
		LAST_DISTRICTMOVE_TIME = 20,
	}
}
