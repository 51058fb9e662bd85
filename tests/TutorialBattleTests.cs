using System;
using Dalvovio.Ftue.Actions;
using GameMessage;
using HutongGames.PlayMaker;
using Player;
using PROTOCOL;
using PROTOCOL.GAME;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The tutorial's battle steps: a PlayMaker state that waits for a side to be hit moves on when the battle's
	// GS_BF_ORDER_ACK (the server's result of an attack or a skill) hits that side; one that waits for the wave wipe
	// moves on when the HUD's wave banner ends.
	[Collection("Engine")]
	public class TutorialBattleTests : IDisposable
	{
		/// <summary>
		/// Each test starts from the start scene with no forms left and a fresh frame loop, then
		/// gets the form factory and the tables before any character is made.
		/// </summary>
		public TutorialBattleTests()
		{
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();

			// the player's own character and leader, whose gear the battle HUD shows
			NkCharManager chars = NrTSingleton<NkCharManager>.Instance;
			chars.Init(false);
			GS_LOAD_CHAR_NFY load = new GS_LOAD_CHAR_NFY();
			load.PersonID = 77;
			chars.SetMyChar(load);
			GAME.NEW_MAKECHAR_INFO make = new GAME.NEW_MAKECHAR_INFO();
			make.PersonID = 77;
			make.CharUnique = 5;
			chars.SetChar(make, false, false);
			GAME.SOLDIER_INFO leader = new GAME.SOLDIER_INFO();
			leader.SolID = 1001;
			leader.CharKind = 1;
			leader.Level = 1;
			chars.GetCharPersonInfo(1).SetSoldierInfo(0, leader);
		}

		public void Dispose()
		{
			// The battle and its characters are cleared so the next test in the "Engine"
			// collection starts without this one's battle.
			Battle.BATTLE = null;
			NrTSingleton<NkBattleCharManager>.Instance.DeleteAll();
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			PlayerLoop.Reset();
		}

		/// <summary>
		/// A side's character at full HP (100 of 100); the SolID is 1000 plus the BUID, so BUID 11
		/// gets 1011.
		/// </summary>
		static GS_BATTLE_CHAR_POS_NFY Pos(short buid, eBATTLE_ALLY ally, byte grid, int soldierIndex)
		{
			GS_BATTLE_CHAR_POS_NFY nfy = new GS_BATTLE_CHAR_POS_NFY();
			nfy.i16BUID = buid;
			nfy.i8Ally = (sbyte)ally;
			nfy.i8GridPos = grid;
			nfy.i32SoldierIndex = soldierIndex;
			nfy.i64SolID = 1000 + buid;
			nfy.i32HP = 100;
			nfy.i32MaxHP = 100;
			return nfy;
		}

		/// <summary>
		/// The target is left at 90 HP, so a hit on a full character shows as a drop from 100 to
		/// 90. Skill 601 is the one in the soldiers' first skill slot.
		/// </summary>
		static GS_BF_ORDER_ACK Hit(short from, short target)
		{
			GS_BF_ORDER_ACK ack = new GS_BF_ORDER_ACK();
			ack.i16FromBUID = from;
			ack.i16TargetBUID = target;
			ack.i32SkillUnique = 601;
			ack.i32TargetHP = 90;
			return ack;
		}

		[Fact]
		public void WaitBattleAttack_MovesOnWhenASkillHitsTheSideItWaitsFor()
		{
			Battle.IsPVP = false;
			NmMotionBlurLoading.GoToNormalBattle();
			BATTLE_SOLDIER_INFO soldier = new BATTLE_SOLDIER_INFO();
			soldier.CharKind = 1;
			soldier.Level = 5;
			soldier.HP = 100;
			soldier.BattleSkillData[0].BattleSkillUnique = 601;
			soldier.BattleSkillData[0].BattleSkillLevel = 1;
			// One soldier entry for each own-side character, matching soldier indexes 0 and 1; the
			// enemy at BUID 11 uses -1.
			Battle.BATTLE.GS_BATTLE_SOLDIER_LIST_NFY(new BATTLE_SOLDIER_INFO[] { soldier, soldier });
			Battle.BATTLE.GS_BATTLE_CHAR_POS_NFY(Pos(1, eBATTLE_ALLY.eBATTLE_ALLY_0, 4, 0));
			Battle.BATTLE.GS_BATTLE_CHAR_POS_NFY(Pos(2, eBATTLE_ALLY.eBATTLE_ALLY_0, 7, 1));
			Battle.BATTLE.GS_BATTLE_CHAR_POS_NFY(Pos(11, eBATTLE_ALLY.eBATTLE_ALLY_1, 1, -1));

			Fsm fsm = new Fsm();
			fsm.AddState("Wait", new WaitBattleAttack
			{
				onEvent = FsmEvent.GetFsmEvent("Enemy Hit"),
				allyGettingHit = eBATTLE_ALLY.eBATTLE_ALLY_1,
				toListenTo = WaitBattleAttack.TO_LISTEN.SKILL,
			}).AddTransition("Enemy Hit", "Done");
			fsm.AddState("Done");
			fsm.Start();

			// a hit on the player's own side is not the one the step waits for
			Battle.BATTLE.GS_BF_ORDER_ACK(Hit(2, 1));
			Assert.Equal("Wait", fsm.ActiveStateName);

			// skill 601 is an active skill: the skill order reaches the step
			Battle.BATTLE.GS_BF_ORDER_ACK(Hit(1, 11));
			Assert.Equal("Done", fsm.ActiveStateName);
			// The order also sets the target's HP: BUID 11 goes from 100 to 90.
			Assert.Equal(90, NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(11).GetHP());
		}

		// a step that waits for the wave to be wiped moves on when the HUD's wave banner ("Wave N") has played out
		[Fact]
		public void WaitBattleWaveWiped_MovesOnWhenTheWaveBannerEnds()
		{
			Battle.IsPVP = false;
			NmMotionBlurLoading.GoToNormalBattle();
			// RunFrame now drives the forms' Update, which plays the wave banner.
			PlayerLoop.AddFrameHook(NrTSingleton<FormsManager_UGUI>.Instance.Update);
			Fsm fsm = new Fsm();
			fsm.AddState("Wait", new WaitBattleWaveWiped { onBattleWaveWiped = FsmEvent.GetFsmEvent("Wiped") }).AddTransition("Wiped", "Done");
			fsm.AddState("Done");
			fsm.Start();
			// A frame before the wipe shows that the step doesn't move on by itself.
			PlayerLoop.RunFrame(0.1f);
			Assert.Equal("Wait", fsm.ActiveStateName);

			(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_CONTROL_DLG) as Battle_Control_Dlg_UGUI).BeginWipe();
			GameObject banner = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_WAVE_DLG).Panel;
			Assert.Equal("Wave 2", banner.transform.Find("wave_txt").GetComponent<UnityEngine.UI.Text>().text);
			// One frame of 0.1 s plays the banner out and hides it.
			PlayerLoop.RunFrame(0.1f);
			Assert.False(banner.activeSelf);
			Assert.Equal("Done", fsm.ActiveStateName);
		}
	}
}
