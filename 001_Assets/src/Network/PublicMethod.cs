using System;
using UnityEngine;

namespace PROTOCOL
{
	// Time helpers of the protocol: server times are seconds since 1970-01-01 09:00 (the server's clock, KST).
	public static class PublicMethod
	{
		// soldier position types (the SolPosType of SOLDIER_INFO) the screens name
		public enum ePositionKind
		{
			CAMPAIGN = 8,
			RESOURCE = 9
		}

		// server time given at login (GS_LOAD_CHAR_NFY) and Time.realtimeSinceStartup when it came
		public static long SERVERTIME;

		public static float CLIENTTIME;

		private static readonly DateTime s_kEpoch = new DateTime(1970, 1, 1, 9, 0, 0);

		public static long GetCurTime()
		{
			return SERVERTIME + (long)(Time.realtimeSinceStartup - CLIENTTIME);
		}

		public static long GetEpochTime()
		{
			return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}

		public static DateTime GetDueDate(long i64Time)
		{
			return s_kEpoch.AddSeconds(i64Time);
		}

		// seconds from now until the server time
		public static long GetDiffSecond(long i64Time)
		{
			return i64Time - GetCurTime();
		}

		public static long GetDayFromSec(long i64Sec)
		{
			return i64Sec / 86400L;
		}

		public static long GetHourFromSec(long i64Sec)
		{
			return i64Sec % 86400L / 3600L;
		}

		public static long GetMinuteFromSec(long i64Sec)
		{
			return i64Sec % 3600L / 60L;
		}

		// "h:mm:ss"
		public static string ConvertTime(long i64Sec)
		{
			return string.Format("{0}:{1:00}:{2:00}", i64Sec / 3600L, i64Sec % 3600L / 60L, i64Sec % 60L);
		}

		// the character id of the player's own character (NkCharManager.SELF)
		public static int GetCurrentUserSelectIndex()
		{
			return 1;
		}
	}
}
