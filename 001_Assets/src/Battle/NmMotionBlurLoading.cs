// The move into a battle once the server opened it (GS_BATTLE_OPEN_ACK): the battle starts empty and is filled by
// the server's GS_BATTLE_SOLDIER_LIST_NFY / GS_BATTLE_CHAR_POS_NFY that follow; the battle HUD opens over it.
public static class NmMotionBlurLoading
{
	public static void GoToNormalBattle()
	{
		Battle.Create(Battle.IsPVP ? eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_PVP : eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_PVE);
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_CONTROL_DLG);
		// a PvP battle shows the accolades the server gives (GS_INFIBATTLE_ACCOLADE_NFY) as toasts
		if (Battle.IsPVP)
		{
			NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PVP_ACCOLADE_NOTIF);
		}
	}
}
