using UnityEngine;

// The mobile sign-in of the client: the auth key kept on the device (PlayerPrefs) after a login.
public class NrMobileAuthSystem
{
	private static NrMobileAuthSystem s_kInstance = null;

	private AuthInfo m_kAuth = new AuthInfo();

	public static NrMobileAuthSystem Instance
	{
		get
		{
			if (s_kInstance == null)
			{
				s_kInstance = new NrMobileAuthSystem();
			}
			return s_kInstance;
		}
	}

	public AuthInfo Auth
	{
		get { return m_kAuth; }
	}

	public class AuthInfo
	{
		// logging out: the next start signs in anew
		public void DeleteAuthInfo()
		{
			PlayerPrefs.DeleteKey(NrPrefsKey.PLAYER_PREFS_MOBILEAUTHKEY);
			PlayerPrefs.DeleteKey(NrPrefsKey.LAST_AUTH_PLATFORM);
			PlayerPrefs.Save();
		}
	}
}
