using System;
using System.Globalization;
using System.Text;

// How the screens write numbers, times, ordinals and fighting styles.
public static class TextHelper
{
	private static readonly string[] s_strUnits = { "K", "M", "B", "T" };

	// 12,345; an amount of more than maxDigits digits is cut to 1.2K / 3.4M ...
	public static string Display(long value, int maxDigits = 6)
	{
		long abs = Math.Abs(value);
		// Digits are counted without the minus sign, so -123456 keeps all six.
		if (abs.ToString(CultureInfo.InvariantCulture).Length <= maxDigits)
		{
			return value.ToString("#,##0", CultureInfo.InvariantCulture);
		}

		double scaled = value;
		int unit = -1;
		while (Math.Abs(scaled) >= 1000.0 && unit < s_strUnits.Length - 1)
		{
			scaled /= 1000.0;
			unit++;
		}
		// 1,234,567 becomes 1.234567 and shows "1.2M". Floor cuts downward, so 1,299,999 also
		// shows 1.2M and a negative amount rounds away from zero. Past T the number just grows:
		// 10^16 shows 10000T.
		return (Math.Floor(scaled * 10.0) / 10.0).ToString("0.#", CultureInfo.InvariantCulture) + s_strUnits[unit];
	}

	// one effect of a battle plate as the grid shows it: "+15% Guard", "-20% Burn"
	public static string ParamToString(ABILITY_STAT stat)
	{
		GAME.eBATTLESKILL_DETAIL_CODE code = (GAME.eBATTLESKILL_DETAIL_CODE)stat.m_nParam;
		ABILITY_NOTIF notif = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityNotif(code);
		string name = notif != null ? NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(notif.m_szMenuTextKey) : code.ToString();
		// Zero shows as "+0%", and a negative value brings its own minus. With no notif, the enum
		// name of the code is shown.
		return (stat.m_nValue >= 0 ? "+" : string.Empty) + stat.m_nValue.ToString(CultureInfo.InvariantCulture) + "% " + name;
	}

	public static string GetTextFromRPS(GAME.eCharRPSType rps)
	{
		return NrTSingleton<NrTextMgr>.Instance.GetTextFromRPS(rps);
	}

	// 1st, 2nd, 3rd, 4th ... 11th, 12th, 13th, 21st
	public static string ToOrdinal(int number)
	{
		int lastTwo = Math.Abs(number) % 100;
		int last = Math.Abs(number) % 10;
		string suffix = "th";
		// 11, 12 and 13 take "th" (111th, 212th). A negative number uses its absolute value, so -2
		// gives "-2nd".
		if (lastTwo < 11 || lastTwo > 13)
		{
			if (last == 1)
			{
				suffix = "st";
			}
			else if (last == 2)
			{
				suffix = "nd";
			}
			else if (last == 3)
			{
				suffix = "rd";
			}
		}
		return number.ToString(CultureInfo.InvariantCulture) + suffix;
	}

	// "1d 02h", "3h 05m", "4m 09s"; bSeconds keeps the seconds of a time of an hour or more: "3h 05m 09s"
	public static string SecondsToTimeLeft(int seconds, bool bSeconds = false)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}
		int days = seconds / 86400;
		int hours = (seconds % 86400) / 3600;
		int minutes = (seconds % 3600) / 60;
		int secs = seconds % 60;

		StringBuilder sb = new StringBuilder();
		// Two units at most: 93784 gives "1d 02h", dropping the minutes and seconds.
		if (days > 0)
		{
			sb.AppendFormat("{0}d {1:00}h", days, hours);
		}
		else if (hours > 0)
		{
			sb.AppendFormat("{0}h {1:00}m", hours, minutes);
			if (bSeconds)
			{
				sb.AppendFormat(" {0:00}s", secs);
			}
		}
		else
		{
			sb.AppendFormat("{0}m {1:00}s", minutes, secs);
		}
		return sb.ToString();
	}

	// its callers pass seconds (time limits, end time - now); shown in days/hours or hours/minutes
	public static string SecondsToHoursMinutesLeft(int seconds)
	{
		// Leftover seconds are dropped, so 119 gives "0h 01m". A negative time gives "0h 00m".
		int minutes = Math.Max(0, seconds) / 60;
		int days = minutes / 1440;
		int hours = (minutes % 1440) / 60;
		int mins = minutes % 60;
		if (days > 0)
		{
			return string.Format("{0}d {1:00}h", days, hours);
		}
		return string.Format("{0}h {1:00}m", hours, mins);
	}

	// the largest unit only: "3d", "5h", "12m", "40s"
	public static string SecondsToSingleValueTimeLeft(int seconds)
	{
		// Rounds down: 7199 gives "1h".
		if (seconds >= 86400)
		{
			return (seconds / 86400) + "d";
		}
		if (seconds >= 3600)
		{
			return (seconds / 3600) + "h";
		}
		if (seconds >= 60)
		{
			return (seconds / 60) + "m";
		}
		return Math.Max(seconds, 0) + "s";
	}
}
