// The battle HUD's side of the battle: a new turn swaps the HUD's turn notice, skills and HP bars.
public partial class Battle
{
	partial void SwapHudTurn(bool playerTurn)
	{
		Battle_Control_Dlg_UGUI hud = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_CONTROL_DLG) as Battle_Control_Dlg_UGUI;
		if (hud != null)
		{
			hud.SwapTurn(playerTurn, 0f);
		}
	}
}
