// Stand-in for the Facebook sign-in service (NmFacebookManager): no Facebook here, so the player is never signed in.
public class NmFacebookManager
{
	public static readonly NmFacebookManager instance = new NmFacebookManager();

	public bool FacebookActive;

	public void init()
	{
	}

	// the sign-in page cannot open: the player stays signed out
	public void Login()
	{
	}

	public void Logout()
	{
	}
}
