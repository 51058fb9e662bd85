// Stand-in for the Unity engine (UnityEngine.Screen, UnityEngine.SystemInfo, UnityEngine.DeviceType): the player's screen and machine.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// The screen is a fixed 1280 by 720 at 160 dpi, whatever the real display is. Unity
		/// reports the actual one.
		/// </summary>
		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}

		public static float dpi
		{
			get { return 160f; }
		}
	}

	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
		Desktop = 3
	}

	public static class SystemInfo
	{
		public static int processorCount
		{
			get { return Environment.ProcessorCount; }
		}

		public static string deviceModel
		{
			get { return "PC"; }
		}

		public static string deviceName
		{
			get { return Environment.MachineName; }
		}

		public static DeviceType deviceType
		{
			get { return DeviceType.Desktop; }
		}

		public static string operatingSystem
		{
			get { return Environment.OSVersion.ToString(); }
		}

		// Stable for this machine and user, as Unity's is for a device.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string seed = Environment.MachineName + "/" + Environment.UserName;
				using (System.Security.Cryptography.SHA1 sha = System.Security.Cryptography.SHA1.Create())
				{
					byte[] hash = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(seed));
					return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
				}
			}
		}
	}
}
