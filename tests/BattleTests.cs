using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using GameMessage;
using Player;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using ServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// The client-side battle through its real classes: the battle is fed the packets the server sends (the methods the
	// GS_BATTLE_* / GS_BF_* handlers call), and its requests reach the in-process server stand-in decoded.
	[Collection("Engine")]
	public class BattleTests : IDisposable
	{
		readonly GameServerStandIn m_server;

		public BattleTests()
		{
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			PlayerLoop.AddFrameHook(NrTSingleton<FormsManager_UGUI>.Instance.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
			LogIn();
			m_server = new GameServerStandIn(string.Empty, null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
		}

		public void Dispose()
		{
			Battle.BATTLE = null;
			Battle.IsPVP = false;
			Battle.IsCampaign = false;
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList().Clear();
			NrTSingleton<NkBattleCharManager>.Instance.DeleteAll();
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			NkUserInventory.GetInstance().Clear();
			PlayerLoop.Reset();
			BaseNet_Game.GetInstance().Quit();
			m_server.Stop();
		}

		T Request<T>() where T : class
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (true)
			{
				T packet = m_server.GetRequests().Select(r => r.Packet as T).LastOrDefault(p => p != null);
				if (packet != null)
				{
					return packet;
				}
				Assert.True(watch.ElapsedMilliseconds < 5000, "no " + typeof(T).Name + " reached the server");
				System.Threading.Thread.Sleep(5);
			}
		}

		static BATTLE_SOLDIER_INFO Soldier(int charKind, int skillUnique)
		{
			BATTLE_SOLDIER_INFO info = new BATTLE_SOLDIER_INFO();
			info.CharKind = charKind;
			info.Level = 5;
			info.HP = 100;
			info.BattleSkillData[0].BattleSkillUnique = skillUnique;
			info.BattleSkillData[0].BattleSkillLevel = 1;
			return info;
		}

		static GS_BATTLE_CHAR_POS_NFY Pos(short buid, eBATTLE_ALLY ally, byte grid, int soldierIndex, int hp)
		{
			GS_BATTLE_CHAR_POS_NFY nfy = new GS_BATTLE_CHAR_POS_NFY();
			nfy.i16BUID = buid;
			nfy.i8Ally = (sbyte)ally;
			nfy.i8GridPos = grid;
			nfy.i32SoldierIndex = soldierIndex;
			nfy.i64SolID = 1000 + buid;
			nfy.i32HP = hp;
			nfy.i32MaxHP = 100;
			return nfy;
		}

		// the battle starts from the server's packets: the squad's soldiers and the enemy take their grid cells
		static void StartBattle()
		{
			Battle.IsPVP = false;
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList().Clear();
			NmMotionBlurLoading.GoToNormalBattle();
			Battle.BATTLE.GS_BATTLE_SOLDIER_LIST_NFY(new BATTLE_SOLDIER_INFO[] { Soldier(101, 601), Soldier(102, 601) });
			Battle.BATTLE.GS_BATTLE_CHAR_POS_NFY(Pos(1, eBATTLE_ALLY.eBATTLE_ALLY_0, 4, 0, 100));
			Battle.BATTLE.GS_BATTLE_CHAR_POS_NFY(Pos(2, eBATTLE_ALLY.eBATTLE_ALLY_0, 7, 1, 100));
			GS_BATTLE_CHAR_POS_NFY enemy = Pos(11, eBATTLE_ALLY.eBATTLE_ALLY_1, 1, -1, 40);
			enemy.i32CharKind = 101;
			Battle.BATTLE.GS_BATTLE_CHAR_POS_NFY(enemy);
		}

		// the player's character and its leader, as the login sets them (the battle HUD shows the leader's gear)
		static void LogIn()
		{
			NkCharManager chars = NrTSingleton<NkCharManager>.Instance;
			chars.Init(false);
			GS_LOAD_CHAR_NFY load = new GS_LOAD_CHAR_NFY();
			load.PersonID = 77;
			chars.SetMyChar(load);
			GAME.NEW_MAKECHAR_INFO make = new GAME.NEW_MAKECHAR_INFO();
			make.PersonID = 77;
			make.CharUnique = 5;
			make.szCharName = "Rex".ToCharArray();
			chars.SetChar(make, false, false);
			GAME.SOLDIER_INFO leader = new GAME.SOLDIER_INFO();
			leader.SolID = 1001;
			leader.CharKind = 101;
			leader.Level = 5;
			leader.Rank = 1;
			chars.GetCharPersonInfo(1).SetSoldierInfo(0, leader);
		}

		[Fact]
		public void BattleStartPutsTheCharactersOnTheGrid()
		{
			StartBattle();

			Assert.Equal(eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_PVE, Battle.BATTLE.BattleRoomtype);
			NmBattleGridManager grid = Battle.BATTLE.GRID_MANAGER;
			Assert.Equal(new short[] { 1, 2 }, grid.GetBattleGridList(eBATTLE_ALLY.eBATTLE_ALLY_0).Select(g => g.BattleChar.GetBUID()).ToArray());
			Assert.Equal(7, grid.GetBattleGridList(eBATTLE_ALLY.eBATTLE_ALLY_0)[1].Index);
			Assert.Equal(601, grid.GetGrid(eBATTLE_ALLY.eBATTLE_ALLY_0, 4).BattleChar.GetSoldierInfo().GetBattleSkillUnique(0));
			Assert.Equal(40, grid.GetGrid(eBATTLE_ALLY.eBATTLE_ALLY_1, 1).BattleChar.GetHP());
			Assert.True(Battle.BATTLE.IsTeamAlive(eBATTLE_ALLY.eBATTLE_ALLY_1));
		}

		[Fact]
		public void ATurnsAttackReachesTheServerAndItsResultKillsTheTarget()
		{
			StartBattle();
			Battle battle = Battle.BATTLE;
			GS_BF_TURNINFO_NFY turn = new GS_BF_TURNINFO_NFY();
			turn.i8TurnAlly = (sbyte)eBATTLE_ALLY.eBATTLE_ALLY_0;
			turn.i32TurnCount = 1;
			battle.GS_BF_TURNINFO_NFY(turn);
			Assert.Equal(1, battle.GetCurrentSelectChar().GetBUID());

			// no order chosen yet: a tap on the enemy does nothing
			NkBattleChar enemy = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(11);
			battle.OnClickCharacter(enemy);
			battle.REQUEST_ORDER = eBATTLE_ORDER.eORDER_ATTACK;
			battle.m_iBattleSkillIndex = 0;
			battle.OnClickCharacter(enemy);
			GS_BF_ORDER_REQ req = Request<GS_BF_ORDER_REQ>();
			Assert.Equal(new object[] { (byte)eBATTLE_ORDER.eORDER_ATTACK, (short)1, (short)11, 601 }, new object[] { req.i8Order, req.i16FromBUID, req.i16TargetBUID, req.i32SkillUnique });
			Assert.Single(m_server.GetRequests().Where(r => r.Packet is GS_BF_ORDER_REQ));

			GS_BF_ORDER_ACK ack = new GS_BF_ORDER_ACK();
			ack.i16FromBUID = 1;
			ack.i16TargetBUID = 11;
			ack.i32SkillUnique = 601;
			ack.i32ParamFlag = 1;
			ack.i32TargetHP = 0;
			battle.GS_BF_ORDER_ACK(ack);

			Assert.True(enemy.IsDead);
			// the active skill plays behind the wipe banner with its name; its hit text waits for the skill's end
			Battle_Wipe_UGUI wipe = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_WIPE_DLG) as Battle_Wipe_UGUI;
			Assert.Equal("Piercing Shot", wipe.Panel.transform.Find("skillused_txt").GetComponent<Text>().text);
			Transform hits = NrTSingleton<FormsManager_UGUI>.Instance.GetLayerObj(FormLayer_UGUI.BACKGROUND).transform;
			// only the HP bars the turn put over the three characters
			Assert.Equal(3, hits.childCount);
			// the characters' animators start on a frame, as before any skill in a battle
			PlayerLoop.RunFrame();
			wipe.CameraCut();
			Assert.True(battle.IsPerformingSkill);
			Assert.StartsWith("clicked", new PlayerConsole(1, false).Execute("click " + PathOf(wipe.Panel.transform) + "/btn_tapexit"));
			Assert.False(battle.IsPerformingSkill);
			Assert.False(wipe.Panel.activeSelf);
			Transform hit = hits.GetChild(hits.childCount - 1);
			Assert.True(hit.Find("dmg/dmg").gameObject.activeSelf);
			Assert.Equal("40", hit.Find("dmg/dmg/txt").GetComponent<Text>().text);
			Assert.Null(battle.GRID_MANAGER.GetGrid(eBATTLE_ALLY.eBATTLE_ALLY_1, 1).BattleChar);
			Assert.False(battle.IsTeamAlive(eBATTLE_ALLY.eBATTLE_ALLY_1));
			NkBattleChar caster = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(1);
			Assert.True(caster.m_SkillHandler.SkillOnCooldown(601));
			Assert.Equal(2, battle.GetCurrentSelectChar().GetBUID());

			// the next turn of the side counts the cooldown down
			battle.GS_BF_TURNINFO_NFY(turn);
			Assert.Equal(2, caster.m_SkillHandler.GetSkillCooldown(601));
		}

		// PvP revenge: GS_INFIBATTLE_RETALIATION_INFO_GET_ACK opens the retaliation screen, "battle" asks for the revenge raid
		[Fact]
		public void RetaliationShowsTheRaidAndAsksForARevengeMatch()
		{
			GS_INFIBATTLE_RETALIATION_INFO_GET_ACK ack = new GS_INFIBATTLE_RETALIATION_INFO_GET_ACK();
			ack.i64InfinityBattleRecordID = 7001;
			ack.strEnemyName = "Raider".ToCharArray();
			ack.strEnemyGuildName = "Wolves".ToCharArray();
			ack.i64StealableSoftCurrency = 1500;
			ack.i64SubDataValue[(int)eINFI_ARGUMENT_VALUE_TYPE.INFI_ARGUMENT_VALUE_TOTAL_HIT_MELEE] = 100;
			ack.i64SubDataValue[(int)eINFI_ARGUMENT_VALUE_TYPE.INFI_ARGUMENT_VALUE_TOTAL_HIT_SKILL] = 20;
			ack.i64SubDataValue[(int)eINFI_ARGUMENT_VALUE_TYPE.INFI_ARGUMENT_VALUE_TOTAL_DMG_DOT] = 3;
			PVP_RetaliationDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PVP_RETALIATION_DLG) as PVP_RetaliationDlg_UGUI;
			dlg.SetInfo(ack);

			Transform panel = dlg.Panel.transform;
			Assert.Equal("Raider", panel.Find("Player/txt_player_name").GetComponent<Text>().text);
			Assert.Equal("Wolves", panel.Find("Player/txt_ClanName").GetComponent<Text>().text);
			Assert.Equal(TextHelper.Display(1500L), panel.Find("Resources/Resources/rsc_food/txt_obtained").GetComponent<Text>().text);
			// damage dealt = melee + skill + damage over time
			Assert.StartsWith(TextHelper.Display(123L) + Environment.NewLine, panel.Find("Stats/txt_target").GetComponent<Text>().text);

			Assert.StartsWith("clicked", new PlayerConsole(1, false).Execute("click " + PathOf(panel) + "/btn_battle"));
			GS_INFIBATTLE_MATCH_REQ req = Request<GS_INFIBATTLE_MATCH_REQ>();
			Assert.Equal((byte)eBATTLE_MODE.BATTLE_MODE_REVENGE, req.i8Mode);
			Assert.Equal(7001L, req.i64InfinityBattleRecordID);
		}

		// PvP hunt: the free cards are asked for at once; the server's answers (GS_INFIBATTLE_FLIP_MATCH_CARD_ACK → DoFlipCard)
		// turn them over; "attack" starts the infinity battle
		[Fact]
		public void HuntFlipsTheFreeCardsAndAttackStartsTheRaid()
		{
			NkUserInventory.GetInstance().SetInfo(new GAME.ITEM { m_nItemUnique = 40001, m_nItemNum = 9000, m_nPosType = 1, m_nItemPos = 1 }, -1);
			PVP_Hunt_MinigameDlg_UGUI hunt = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PVP_HUNT_MINIGAME_DLG) as PVP_Hunt_MinigameDlg_UGUI;
			// my wood (item 40001) shows as the other resources do
			Assert.Equal(TextHelper.Display(9000), hunt.Panel.transform.Find("wood_txt_current").GetComponent<Text>().text);
			Assert.Equal(0.5f, hunt.Panel.transform.Find("wood_resource_slider").GetComponent<Slider>().value);
			Request<GS_INFIBATTLE_FLIP_MATCH_CARD_REQ>();
			hunt.DoFlipCard(0, 1200);
			Stopwatch watch = Stopwatch.StartNew();
			while (m_server.GetRequests().Count(r => r.Packet is GS_INFIBATTLE_FLIP_MATCH_CARD_REQ) < 2)
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "the second free card was not asked for");
				System.Threading.Thread.Sleep(5);
			}
			hunt.DoFlipCard(2, 500);

			Transform cards = hunt.Panel.transform.Find("cards");
			Assert.Equal("Attack", cards.GetChild(0).Find("label").GetComponent<Text>().text);
			Assert.Equal(TextHelper.Display(500), cards.GetChild(1).Find("txt").GetComponent<Text>().text);
			Assert.True(cards.GetChild(1).Find("icon_food").GetComponent<Image>().enabled);
			Assert.Equal(2, hunt.GetNumCardsFlipped());
			// the third card is not free: its price shows
			Assert.True(cards.GetChild(2).Find("price").gameObject.activeSelf);

			Assert.StartsWith("clicked", new PlayerConsole(1, false).Execute("click " + PathOf(hunt.Panel.transform) + "/btn_scavenge"));
			Assert.Equal(0, Request<GS_INFIBATTLE_START_REQ>().i8IsPractice);
			Assert.True(Battle.IsPVP);
		}

		// GS_INFIBATTLE_SOL_UNEQUIPPED_NFY: a raid took a survivor's weapon; the side notice names the survivor and its squad
		[Fact]
		public void UnequippedSurvivorNoticeNamesTheSurvivorAndSquad()
		{
			NkSoldierInfo survivor = new NkSoldierInfo();
			survivor.Set(4242L, 101, 5);
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList().AddSolInfo(survivor);
			PVP_UnequippedSurvivor_Notif_UGUI notice = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PVP_UNEQUIPPED_SURVIVOR_NOTIF) as PVP_UnequippedSurvivor_Notif_UGUI;
			notice.SetUnequippedSolID(4242L, false, true, false, 1);

			Assert.Equal("Max lost the weapon in PvP Attack.", notice.Panel.transform.Find("txt_body").GetComponent<Text>().text);
			Assert.StartsWith("clicked", new PlayerConsole(1, false).Execute("click " + PathOf(notice.Panel.transform) + "/BTN_auto"));
			Assert.Null(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PVP_UNEQUIPPED_SURVIVOR_NOTIF));
		}

		// a soldier's animation event (Unity calls the function its clip's event names, with the event): the effect it names
		// plays on the bone it names; a later event of the clip stops it
		[Fact]
		public void AnimationEventPlaysItsEffectOnTheBoneUntilALaterEventStopsIt()
		{
			StartBattle();
			PlayerLoop.RunFrame();
			CharacterAnimator animator = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(1).Get3DChar().GetCharAnimator();
			Transform head = CharacterAnimator.FindChildTransform(animator.transform, Nr3DCharBase.HEAD_BONE);
			CharacterAnimator.EventData flash = new CharacterAnimator.EventData();
			flash.name = "flash";
			flash.triggerFx = "Muzzle_Flash";
			flash.triggerParent = Nr3DCharBase.HEAD_BONE;
			FireAnimationEvent(animator, flash);
			Assert.True(head.Find("muzzle_flash_mobile").gameObject.activeInHierarchy);

			CharacterAnimator.EventData stop = new CharacterAnimator.EventData();
			stop.name = "stop";
			stop.disableTriggerFx = "flash";
			FireAnimationEvent(animator, stop);
			PlayerLoop.RunFrame();
			Assert.Null(head.Find("muzzle_flash_mobile"));
		}

		static void FireAnimationEvent(CharacterAnimator animator, CharacterAnimator.EventData data)
		{
			typeof(CharacterAnimator).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(animator, new object[] { CharacterAnimatorEvent.Create(data) });
		}

		// a new turn: the battle HUD shows "your turn" and puts the HP bars over the living characters' heads (level, HP
		// by colour)
		[Fact]
		public void TurnShowsTheTurnNoticeAndHpBars()
		{
			NmMotionBlurLoading.GoToNormalBattle();
			Battle.BATTLE.GS_BATTLE_SOLDIER_LIST_NFY(new BATTLE_SOLDIER_INFO[] { Soldier(101, 601) });
			Battle.BATTLE.GS_BATTLE_CHAR_POS_NFY(Pos(1, eBATTLE_ALLY.eBATTLE_ALLY_0, 4, 0, 100));
			GS_BATTLE_CHAR_POS_NFY enemy = Pos(11, eBATTLE_ALLY.eBATTLE_ALLY_1, 1, -1, 20);
			enemy.i32CharKind = 102;
			enemy.i16Level = 7;
			Battle.BATTLE.GS_BATTLE_CHAR_POS_NFY(enemy);
			PlayerLoop.RunFrame();
			GS_BF_TURNINFO_NFY turn = new GS_BF_TURNINFO_NFY();
			turn.i8TurnAlly = (sbyte)eBATTLE_ALLY.eBATTLE_ALLY_0;
			Battle.BATTLE.GS_BF_TURNINFO_NFY(turn);
			Form_UGUI hud = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_CONTROL_DLG);
			Assert.True(hud.Panel.transform.Find("your_turn").gameObject.activeSelf);
			Assert.False(hud.Panel.transform.Find("enemy_turn").gameObject.activeSelf);
			// the bar slides down to the hit points in a second
			PlayerLoop.RunFrame(0.99f);

			Transform bars = NrTSingleton<FormsManager_UGUI>.Instance.GetLayerObj(FormLayer_UGUI.BACKGROUND).transform;
			Assert.Equal(2, bars.childCount);
			Transform enemyBar = bars.GetChild(0);
			Assert.True(enemyBar.gameObject.activeSelf);
			Assert.Equal("7", enemyBar.Find("hp/base/lvl").GetComponent<Text>().text);
			Assert.InRange(enemyBar.Find("hp/bar").GetComponent<Slider>().value, 20f, 21f);
			Color red;
			ColorUtility.TryParseHtmlString(Battle_HpDlg_UGUI.red, out red);
			Assert.Equal(red, enemyBar.Find("hp/bar/fill").GetComponent<Image>().color);
		}

		// the FTUE's first battle opens the loadout with the campaign setup; auto set fills the grid, attack saves the squad
		// and, once saved, the battle open request goes
		[Fact]
		public void LoadoutAttackSavesTheSquadThenOpensTheBattle()
		{
			// the leader stands in the raid defense (a save without one is refused) but not yet in the campaign squad
			NkSoldierInfo leader = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1).GetSoldierInfoFromSolID(1001);
			leader.SetSolSubData((int)GAME.eSOL_SUBDATA.INFINITE_BATTLE_DEFENSE, 1);
			leader.SetBattlePos(-1);
			Dalvovio.Ftue.Actions.StartBattle start = new Dalvovio.Ftue.Actions.StartBattle();
			start.openLoadout = true;
			start.missionName = "m_1_1";
			start.OnEnter();
			BattleLoadoutDlg_UGUI loadout = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
			Assert.Equal(GAME.eSQUAD_TYPE.SQUAD_CAMPAIGN, loadout.GetSelectedSquadType());
			// the first mission is a normal one: the enemy's power is its normal squad power
			Assert.Equal("120", loadout.Panel.transform.Find("enemy/ovr_txt").GetComponent<Text>().text);
			PlayerConsole console = new PlayerConsole(1, false);
			string panel = PathOf(loadout.Panel.transform);

			Assert.StartsWith("clicked", console.Execute("click " + panel + "/btn_autoset"));
			Assert.Equal("1", loadout.Panel.transform.Find("squad/num_txt").GetComponent<Text>().text);
			Assert.StartsWith("clicked", console.Execute("click " + panel + "/btn_attack"));
			Assert.Equal(1001L, Request<GS_SOLDIER_CHANGE_POSTYPE_REQ>().SolID);
			Assert.Empty(m_server.GetRequests().Where(r => r.Packet is GS_BATTLE_SCAVENGE_SPECIFIC_OPEN_REQ));

			// the position type's answer (NrReceiveGame) sends the next one; none is left: the positions, then the battle
			loadout.SendNextCampaignPosTypeRequest();
			Assert.Contains(1001L, Request<GS_SOLDIER_CHANGE_BATTLEPOS_REQ>().SolID);
			Assert.Equal("m_1_1", new string(Request<GS_BATTLE_SCAVENGE_SPECIFIC_OPEN_REQ>().szMissionName).TrimEnd('\0'));
			Assert.True(Battle.IsCampaign);
		}

		// GS_BATTLE_RESULT_NFY (the calls its handler makes): a lost scavenge battle shows the defeat, the fallen survivor,
		// the turns used and no spoils
		[Fact]
		public void DefeatShowsTheFallenSurvivorAndNoSpoils()
		{
			GS_BATTLE_RESULT_NFY result = new GS_BATTLE_RESULT_NFY();
			result.i8WinAlly = 1;
			result.iNumTurns = 6;
			GS_BATTLE_RESULT_SOLDIER fallen = new GS_BATTLE_RESULT_SOLDIER();
			fallen.SolID = 1001;
			fallen.CharKind = 101;
			fallen.SolGrade = 1;
			fallen.i16Level = 5;
			fallen.i32MaxHp = 100;
			fallen.i32Kills = 2;
			fallen.i32WaveDied = 2;
			MsgHandler.Register("PortraitFileName", new Func<int, int, string>(UIImageBundleManager.PortraitFileName));
			Battle_VictoryDefeatDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_VICTORY_DEFEAT_DLG) as Battle_VictoryDefeatDlg_UGUI;
			dlg.SetBasicData(result);
			dlg.AddSolData(fallen);
			dlg.ConfigureForScavengePVE();
			PlayerLoop.RunFrame(0.1f);

			Transform results = dlg.Panel.transform.Find("Battle_Results");
			Assert.True(results.Find("Defeat").gameObject.activeSelf);
			Assert.False(results.Find("Victory").gameObject.activeSelf);
			Assert.Equal("6", results.Find("stats_spoils/turns_used/turns_txt").GetComponent<Text>().text);
			Assert.True(results.Find("stats_spoils/nospoils_lbl").gameObject.activeSelf);
			Transform dead = results.Find("stats_player/Soldiers").Cast<Transform>().Single(t => t.gameObject.activeSelf && t.Find("killed_txt") != null);
			Assert.Equal("Killed on Wave 2", dead.Find("killed_txt").GetComponent<Text>().text);
			Assert.Equal("2", dead.Find("kills_txt").GetComponent<Text>().text);
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}
	}
}
