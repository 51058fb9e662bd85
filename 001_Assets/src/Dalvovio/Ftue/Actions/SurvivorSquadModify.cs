/*
 * Base for PlayMaker actions that work on the manage squads form. On entry it gets or loads that
 * form, selects the squad named by squadToAutoSet and toggles it on, then runs the subclass's
 * DoAction. After that it closes and hides the form and hides the main HUD before finishing, so
 * subclasses only implement DoAction.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using GAME;

namespace Dalvovio.Ftue.Actions
{
	public abstract class SurvivorSquadModify : HutongGames.PlayMaker.FsmStateAction
	{
		/// <summary>
		/// The squad selected before DoAction runs. Only the three types handled in OnEnter pass
		/// ErrorCheck.
		/// </summary>
		public eSQUAD_TYPE squadToAutoSet = eSQUAD_TYPE.PVE_NORMAL;
		
		public override void Reset ()
		{
			base.Reset();
		}
		
		public override void OnEnter ()
		{
			base.OnEnter ();
			
			ManageSquadsDlg_UGUI manageSquads = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_SQUADS_DLG) as ManageSquadsDlg_UGUI;
			if(manageSquads == null)
			{
				// A form that had to be loaded is set up before use, while an already open form is
				// used as it is.
				manageSquads = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MANAGE_SQUADS_DLG) as ManageSquadsDlg_UGUI;
				manageSquads.ManageSquadsSetup(false, false, true);
			}
			
			if(manageSquads != null)
			{
				// Each supported type selects its own squad, turns its toggle on and turns the
				// other two off, so DoAction sees that one squad active.
				switch(this.squadToAutoSet)
				{
				case GAME.eSQUAD_TYPE.PVE_NORMAL:
					manageSquads.SelectCampaignSquad();
					manageSquads.OnToggleCampaignSquad(true);
					manageSquads.OnToggleRaidAttackSquad(false);
					manageSquads.OnToggleRaidDefenseSquad(false);
					break;
				case GAME.eSQUAD_TYPE.RAID_ATTACK:
					manageSquads.SelectRaidAttackSquad();
					manageSquads.OnToggleCampaignSquad(false);
					manageSquads.OnToggleRaidAttackSquad(true);
					manageSquads.OnToggleRaidDefenseSquad(false);
					break;
				case GAME.eSQUAD_TYPE.RAID_DEFENSE:
					manageSquads.SelectRaidDefenseSquad();
					manageSquads.OnToggleCampaignSquad(false);
					manageSquads.OnToggleRaidAttackSquad(false);
					manageSquads.OnToggleRaidDefenseSquad(true);
					break;
				// Any other type runs DoAction on the form as it stands and closes it without
				// Hide. It then returns before the main HUD is hidden.
				default:
					this.DoAction (manageSquads);
					manageSquads.CloseGUI ();
					Finish ();
					return;
				}
				// DoAction must come before CloseGUI and Hide, since it reads the form's current
				// squad contents.
				this.DoAction (manageSquads);
				manageSquads.CloseGUI();
				manageSquads.Hide();
				
			}
			
			// The main HUD is hidden even when no manage squads form could be obtained.
			Main_HUD_Dlg_UGUI mainHud = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
			if(mainHud != null)
			{
				mainHud.Hide();
			}
			
			this.Finish();
		}
		
		public override string ErrorCheck ()
		{
			if(this.squadToAutoSet != GAME.eSQUAD_TYPE.PVE_NORMAL &&
			   this.squadToAutoSet != GAME.eSQUAD_TYPE.RAID_ATTACK &&
			   this.squadToAutoSet != GAME.eSQUAD_TYPE.RAID_DEFENSE)
			{
				return "Squad to set can only be campaign, attack raid, or defense raid";
			}
			
			return string.Empty;
		}
		
		public abstract void DoAction(ManageSquadsDlg_UGUI manageSquads);
	}
}
