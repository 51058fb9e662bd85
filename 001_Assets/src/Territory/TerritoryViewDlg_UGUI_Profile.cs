// The profile of a player whose base the map panned to (BattleLogDlg_UGUI: pan, then the profile).
public partial class TerritoryViewDlg_UGUI
{
	// after a pan to a player's base: that player's profile
	public void ActivatePlayerProfile(long personId)
	{
		m_panStoppedEvent.RemoveAllListeners();
		if (personId == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
		{
			NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PROFILE_YOURS_DLG);
			return;
		}
		ProfileEnemyDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
		if (null != dlg)
		{
			dlg.Setup(personId, ProfileEnemyDlg_UGUI.PlayerDlgEntryPoint.TERRITORY, m_influenceSelect);
		}
	}
}
