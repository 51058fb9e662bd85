// Stand-in for the asset patcher (NPatch.Launcher): no patch server here; the patch level the device has is kept
// in PlayerPrefs and the newest level is what the patch list said (the local level until set).
using UnityEngine;

namespace NPatch
{
	public class Launcher
	{
		private const string PATCH_LEVEL_KEY = "NPatch.LocalPatchLevel";

		private static Launcher s_instance;

		private int m_patchLevelMax = -1;

		public static Launcher Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new Launcher();
				}
				return s_instance;
			}
		}

		public int LocalPatchLevel
		{
			get { return PlayerPrefs.GetInt(PATCH_LEVEL_KEY, 0); }
		}

		public int PatchLevelMax
		{
			get { return m_patchLevelMax < 0 ? LocalPatchLevel : m_patchLevelMax; }
			set { m_patchLevelMax = value; }
		}

		public void SavePatchLevel(int level)
		{
			PlayerPrefs.SetInt(PATCH_LEVEL_KEY, level);
			PlayerPrefs.Save();
		}
	}
}
