/*
 * Starts a battle for missionName, either directly or through the battle loadout form. The loadout
 * form is handed SendRequest as a callback.
 */
using UnityEngine;
using PROTOCOL.GAME;
using GAME;

namespace Dalvovio.Ftue.Actions
{
	[HutongGames.PlayMaker.ActionCategory("Dalvovio Functions")]
	[HutongGames.PlayMaker.Tooltip("Attempts to start a battle.")]
	public class StartBattle : HutongGames.PlayMaker.FsmStateAction
	{
		public bool openLoadout = false;
		public string missionName = string.Empty;

		public StartBattle ()
		{
		}

		public override void OnEnter ()
		{
			base.OnEnter ();

			// With openLoadout set, the request is not sent here. If the loadout form fails to
			// load, nothing is sent at all.
			if (this.openLoadout == true)
			{
				BattleLoadoutDlg_UGUI battleLoadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm (G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
				if(battleLoadoutDlg != null)
				{
					// SendRequest is passed as a delegate rather than called. Whether and when it
					// runs is up to the loadout form, while Finish runs right away.
					battleLoadoutDlg.SetUpCampaignBattle (0, this.SendRequest, 0, 0, 0);
				}
			}
			else
			{
				this.SendRequest ();
			}

			this.Finish ();
		}

		public override string ErrorCheck ()
		{
			// ErrorCheck only tests for an empty name.
			if (this.missionName.Length == 0) 
			{
				return "Need to enter a mission name!";
			}
			return string.Empty;
		}

		void SendRequest()
		{
			// A fresh SquadManager is initialised so that it can compute the overall rating and
			// the squad map of the normal PvE squad pushed with the battle request.
			SquadManager squadManager = new SquadManager();
			squadManager.Init();
			NrTSingleton<StateTracker>.Instance.PushBattleRequest(eBattleType.eBattleType_FTUE, eSQUAD_TYPE.PVE_NORMAL, squadManager.CalcSquadOVR(eSQUAD_TYPE.PVE_NORMAL), 0, squadManager.GetSquadMap(eSQUAD_TYPE.PVE_NORMAL), missionName, 0L, 0, 0);
			GS_BATTLE_SCAVENGE_SPECIFIC_OPEN_REQ battleOpen = new GS_BATTLE_SCAVENGE_SPECIFIC_OPEN_REQ();
			// The name is copied into a char buffer of at most 69 characters plus a terminating
			// '\0'. For example, a 5-letter name gives a 6-element array, and a 100-letter name is
			// cut to its first 69 characters.
			int size = Mathf.Min(missionName.Length, 69);
			battleOpen.szMissionName = new char[size+1];
			this.missionName.CopyTo(0, battleOpen.szMissionName, 0, size);
			battleOpen.szMissionName[size] = '\0';
						
			Battle.IsCampaign = true;
			PROTOCOL.SendPacket.GetInstance().SendObject(ID.eGAME_PACKET_ID.GS_BATTLE_SCAVENGE_SPECIFIC_OPEN_REQ, battleOpen);
		}
	}
}
