/*
 * Shared colours of the UGUI screens as static fields; components run from 0 to 1, and the
 * three-value Color constructor leaves alpha at 1.
 */
using UnityEngine;

namespace GAME
{
	// Colours of the UGUI screens: resources, classes, currencies, progress, and the 11 clan emblem colours.
	public static class CommonDefine
	{
		/// <summary>
		/// Resource and currency colours.
		/// </summary>
		public static readonly Color GUI_COLOR_AMMO = new Color(0.93f, 0.75f, 0.20f);
		public static readonly Color GUI_COLOR_ARMOR = new Color(0.45f, 0.65f, 0.85f);
		public static readonly Color GUI_COLOR_MEDS = new Color(0.85f, 0.25f, 0.25f);
		public static readonly Color GUI_COLOR_EXPLOSIVES = new Color(0.95f, 0.50f, 0.10f);
		public static readonly Color GUI_COLOR_RADS = new Color(0.45f, 0.85f, 0.20f);
		public static readonly Color GUI_COLOR_SOFT_CURRENCY = new Color(0.95f, 0.85f, 0.35f);
		public static readonly Color GUI_COLOR_HARD_CURRENCY = new Color(0.35f, 0.85f, 0.95f);

		/// <summary>
		/// Colours of the four character classes.
		/// </summary>
		public static readonly Color GUI_COLOR_FIGHTER = new Color(0.85f, 0.20f, 0.15f);
		public static readonly Color GUI_COLOR_TANK = new Color(0.20f, 0.45f, 0.85f);
		public static readonly Color GUI_COLOR_SUPPORT = new Color(0.25f, 0.75f, 0.30f);
		public static readonly Color GUI_COLOR_SPECIALIST = new Color(0.75f, 0.40f, 0.85f);

		public static readonly Color GUI_COLOR_LIGHT_GREY = new Color(0.75f, 0.75f, 0.75f);
		public static readonly Color GUI_COLOR_ORANGE = new Color(1.00f, 0.55f, 0.00f);
		public static readonly Color GUI_COLOR_LOCKED = new Color(0.35f, 0.35f, 0.35f);
		public static readonly Color GUI_COLOR_RANK_STAR_GRAY = new Color(0.40f, 0.40f, 0.40f);
		public static readonly Color GUI_COLOR_RED_PROGRESS = new Color(0.80f, 0.10f, 0.10f);
		public static readonly Color UGUI_COLOR_GREEN = new Color(0.20f, 0.80f, 0.20f);
		public static readonly Color UGUI_COLOR_RED = new Color(0.90f, 0.15f, 0.15f);

		/// <summary>
		/// The same 11 colours, in the same order, as NewGuildManager's emblem palette, grey first.
		/// </summary>
		public static readonly Color[] GUI_COLOR_CLAN_BACKGROUND =
		{
			new Color(0.55f, 0.55f, 0.55f),
			new Color(0.80f, 0.12f, 0.12f),
			new Color(0.93f, 0.45f, 0.10f),
			new Color(0.95f, 0.80f, 0.15f),
			new Color(0.35f, 0.70f, 0.20f),
			new Color(0.10f, 0.55f, 0.45f),
			new Color(0.15f, 0.45f, 0.85f),
			new Color(0.40f, 0.25f, 0.75f),
			new Color(0.85f, 0.35f, 0.65f),
			new Color(0.95f, 0.95f, 0.95f),
			new Color(0.10f, 0.10f, 0.10f),
		};

		/// <summary>
		/// The same colours reordered, with white and black first and grey last, so one index picks
		/// different colours in the two arrays: index 0 is white here and grey in the background
		/// array.
		/// </summary>
		public static readonly Color[] GUI_COLOR_CLAN_SIGIL =
		{
			new Color(0.95f, 0.95f, 0.95f),
			new Color(0.10f, 0.10f, 0.10f),
			new Color(0.80f, 0.12f, 0.12f),
			new Color(0.93f, 0.45f, 0.10f),
			new Color(0.95f, 0.80f, 0.15f),
			new Color(0.35f, 0.70f, 0.20f),
			new Color(0.10f, 0.55f, 0.45f),
			new Color(0.15f, 0.45f, 0.85f),
			new Color(0.40f, 0.25f, 0.75f),
			new Color(0.85f, 0.35f, 0.65f),
			new Color(0.55f, 0.55f, 0.55f),
		};
	}
}
