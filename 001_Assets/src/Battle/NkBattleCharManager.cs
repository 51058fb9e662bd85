using System.Collections.Generic;

// Every character of the running battle, by battle unique id (BUID).
public class NkBattleCharManager : NrTSingleton<NkBattleCharManager>
{
	private NkBattleCharManager()
	{
	}
}
