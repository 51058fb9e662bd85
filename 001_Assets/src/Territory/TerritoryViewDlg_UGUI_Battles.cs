using PROTOCOL.GAME;

// Battles in the district (needs PROTOCOL.NrReceiveGame.BattleStartQueue, PROTOCOL/NrReceiveGame_Core.cs).
public partial class TerritoryViewDlg_UGUI
{
	// a battle against the player's base has started and not ended (GS_WORLDMAP_TERRITORY_BATTLE_START/END_NFY)
	public bool BaseUnderAttack
	{
		// True while any queued battle-start notice names the local player's person ID as the
		// defender.
		get
		{
			long personId = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
			foreach (GS_WORLDMAP_TERRITORY_BATTLE_START_NFY attack in PROTOCOL.NrReceiveGame.BattleStartQueue)
			{
				if (attack.i64DefensePersonID == personId)
				{
					return true;
				}
			}
			return false;
		}
	}
}
