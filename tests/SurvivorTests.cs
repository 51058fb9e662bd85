/*
 * Drives the survivor screens through their real forms: a test loads a form with LoadForm, clicks
 * it through the player console, and its requests go over a real game connection to
 * GameServerStandIn, which answers each request from the REPLIES script. The constructor seeds one
 * character with three soldiers and an inventory, then starts the server and connects. Answers are
 * read only when WaitFor pumps NetReceiver: Receive and Read apply each packet to the soldier data
 * and the open form, then record its type in m_received. Request polls the server's log of
 * received requests. Read also uses m_squads, which only the squad test sets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GameMessage;
using Player;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using PROTOCOL.GAME.SYS;
using ServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// The survivor screens through their real forms, opened as the game opens them (LoadForm), clicked through the
	// player console; their requests reach the in-process server stand-in and its answers are fed to the methods the
	// packet handlers call.
	[Collection("Engine")]
	public class SurvivorTests : IDisposable
	{
		/// <summary>
		/// As Read shows for the patch list, a "+" line is a struct sent after the packet above it:
		/// the patch ack's i32PatchCount=1 makes Read take one PLAYER_PATCH_INFO.
		/// </summary>
		const string REPLIES =
			"on GS_PLAYER_PATCH_GET_REQ\n" +
			"GS_PLAYER_PATCH_GET_ACK i32PatchCount=1\n" +
			"+ PLAYER_PATCH_INFO i32PatchID=2 i64Timestamp=4102444800\n" +
			"on GS_SOLDIER_PATCH_SET_REQ\n" +
			"GS_SOLDIER_PATCH_SET_ACK i32Result=0 i64SolID=1001 i32SkillIndex=0 i32SkillUnique=2\n" +
			"on GS_SOLDIER_PATCH_UNEQUIP_SET_REQ\n" +
			"GS_SOLDIER_PATCH_UNEQUIP_SET_ACK i32Result=0 i64Sol1ID=1002 i64Sol2ID=1001 i32SkillIndex1=1 i32SkillIndex2=0 i32SkillUnique=2\n" +
			"on GS_SOLDIERS_LEVELUP_REQ\n" +
			"GS_SOLDIERS_LEVELUP_ACK i32Result=0 i64BaseSolID=1001 i16NewLevel=11 i64NewExp=3000\n" +
			"on GS_SOLDIER_RANKUP_REQ\n" +
			"GS_SOLDIER_RANKUP_ACK i32Result=0 i64SolID=1003 i8Grade=2 i32Shards=5\n" +
			"on GS_SOLDIER_ENHANCE_REQ\n" +
			"GS_SOLDIER_ENHANCE_ACK i32Result=0 i64SolID=1001 i32Skill1ID=601 i32Skill1Level=1 i32Skill2ID=602 i32Skill3ID=603\n" +
			"on GS_SOLDIER_CHANGE_POSTYPE_REQ\n" +
			"GS_SOLDIER_CHANGE_POSTYPE_ACK SolID=1002 SolPosType=1\n";

		readonly GameServerStandIn m_server;
		readonly PlayerConsole m_console;
		/// <summary>
		/// Types of the answers Read has handled, in arrival order. Once a type is here, any later
		/// WaitFor on it returns at once.
		/// </summary>
		readonly List<int> m_received = new List<int>();
		/// <summary>
		/// Set by Receive so that WaitFor can fail with the exception's full text instead of timing
		/// out.
		/// </summary>
		Exception m_error;
		/// <summary>
		/// Null in every test but the squad test. A GS_SOLDIER_CHANGE_POSTYPE_ACK arriving in any
		/// other test would throw in Read and end up in m_error.
		/// </summary>
		SquadManager m_squads;

		static FormsManager_UGUI Forms
		{
			get { return NrTSingleton<FormsManager_UGUI>.Instance; }
		}

		public SurvivorTests()
		{
			// Forms and PlayerLoop are process-wide, so whatever an earlier test left behind is
			// cleared before the new scene is built.
			Forms.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			// After this hook, each frame the console runs also updates the forms. Tests call
			// RunFrames to let deferred form changes happen.
			PlayerLoop.AddFrameHook(Forms.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			MsgHandler.Register("PortraitFileName", new Func<int, int, string>(UIImageBundleManager.PortraitFileName));
			Assert.True(NrTSingleton<NrBaseTableManager>.Instance.LoadTables());
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			m_console = new PlayerConsole(1, false);
			// the territory's camera, which the roster borrows for its 3D stage
			GameObject.Find("Main Camera").AddComponent<PerspTouchCamera>();

			// Sol() looks soldiers up in person info 1, so every soldier is put there: slot 0 is
			// Max (1001, level 10, rank 2), slot 1 is 1002, and slot 2 is 1003.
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
			NrPersonInfoBase person = chars.GetCharPersonInfo(1);
			GAME.SOLDIER_INFO max = Soldier(1001, 101);
			max.Level = 10;
			max.Rank = 2;
			person.SetSoldierInfo(0, max);
			person.SetSoldierInfo(1, Soldier(1002, 102));
			// Set above Max's level 10 so that his serum upgrade is enabled. The serum-tab test
			// lowers it to 10 to reach the cap.
			chars.m_kMyCharInfo.PlayerLevel = 20;
			GAME.BASE_ENTITY_INFO vault = new GAME.BASE_ENTITY_INFO();
			vault.nEntityCode = 2;
			vault.nLevel = 1;
			chars.m_kMyCharInfo.GetBaseEntityList().AddEntityInfo(vault);
			GAME.ITEM serum = Item(9001, 10, 0);
			// The inventory is cleared before the four items go in, so stock from an earlier test
			// doesn't change what the recipes find.
			NkUserInventory.GetInstance().Clear();
			NkUserInventory.GetInstance().SetInfo(serum, -1);
			NkUserInventory.GetInstance().SetInfo(Item(70001, 1500, 1), -1);
			NkUserInventory.GetInstance().SetInfo(Item(9002, 3, 2), -1);
			NkUserInventory.GetInstance().SetInfo(Item(9121, 2, 3), -1);
			// A second soldier of kind 102 (the second Anna), holding 25 shards. The rank-up
			// answer takes her to grade 2 with 5 shards left.
			GAME.SOLDIER_INFO ready = Soldier(1003, 102);
			ready.Shards = 25;
			person.SetSoldierInfo(2, ready);

			// GamePort is read only after Start. The receive function is installed after the
			// connection succeeds, and nothing is read until NetReceiver.Update runs.
			m_server = new GameServerStandIn(REPLIES, null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
			NetReceiver.SetReceiveFunction(Receive);
		}

		/// <summary>
		/// The receive function is cleared before the connection quits, so late packets don't reach
		/// a disposed instance. The server is stopped last.
		/// </summary>
		public void Dispose()
		{
			Forms.DeleteAll();
			PlayerLoop.Reset();
			NetReceiver.SetReceiveFunction(null);
			BaseNet_Game.GetInstance().Quit();
			m_server.Stop();
		}

		/// <summary>
		/// Defaults are level 1, rank 1, enhancement 1 and position type 1. Callers change only the
		/// fields their test needs.
		/// </summary>
		static GAME.SOLDIER_INFO Soldier(long solID, int charKind)
		{
			GAME.SOLDIER_INFO info = new GAME.SOLDIER_INFO();
			info.SolID = solID;
			info.CharKind = charKind;
			info.Level = 1;
			info.Rank = 1;
			info.EnhanceLevel = 1;
			info.SolPosType = 1;
			return info;
		}

		static GAME.ITEM Item(int unique, int count, int pos)
		{
			GAME.ITEM item = new GAME.ITEM();
			item.m_nItemUnique = unique;
			item.m_nItemNum = count;
			item.m_nPosType = 1;
			item.m_nItemPos = pos;
			return item;
		}

		/// <summary>
		/// Person info 1 is where the constructor placed every soldier.
		/// </summary>
		static NkSoldierInfo Sol(long solID)
		{
			return NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1).GetSoldierInfoFromSolID(solID);
		}

		// the server's answers, read and applied as the packet handlers (NrReceiveGame) do
		int Receive(byte[] buffer, int index, PacketHeader header)
		{
			// The exception is kept for WaitFor and then rethrown, so NetReceiver still sees the
			// failure.
			try
			{
				return Read(buffer, index, header);
			}
			catch (Exception e)
			{
				m_error = e;
				throw;
			}
		}

		/// <summary>
		/// Each branch deserializes one ack and applies it as the game's handlers would. Soldier
		/// data is updated before the form's handler runs, so the form sees the new values.
		/// </summary>
		int Read(byte[] buffer, int index, PacketHeader header)
		{
			// The return, TotalReadByte, counts the packet plus every struct read after it. A
			// packet's trailing structs must therefore all be read, as the patch loop does.
			NkDeserializePacket reader = new NkDeserializePacket(buffer, index);
			PatchManager patches = NrTSingleton<PatchManager>.Instance;
			if (header.type == (int)eGAME_PACKET_ID.GS_PLAYER_PATCH_GET_ACK)
			{
				GS_PLAYER_PATCH_GET_ACK ack = reader.GetPacket<GS_PLAYER_PATCH_GET_ACK>();
				for (int i = 0; i < ack.i32PatchCount; i++)
				{
					patches.AddPlayerPatchInfo(reader.GetPacket<PLAYER_PATCH_INFO>());
				}
				// The patch form may have been closed by the time the list arrives, so it is only
				// refreshed when open.
				PatchesDlg_UGUI dlg = Forms.GetForm(G_ID_UGUI.PATCH_DLG) as PatchesDlg_UGUI;
				if (dlg != null)
				{
					dlg.ShowPatches();
				}
			}
			else if (header.type == (int)eGAME_PACKET_ID.GS_SOLDIER_PATCH_SET_ACK)
			{
				// Slot 0 gets patch 2 on soldier 1001. The form cast that follows expects
				// PATCH_EQUIP_DLG to be open; a closed form would throw here.
				GS_SOLDIER_PATCH_SET_ACK ack = reader.GetPacket<GS_SOLDIER_PATCH_SET_ACK>();
				Sol(ack.i64SolID).SetPatchSkillData(ack.i32SkillIndex, ack.i32SkillUnique);
				((PatchEquipDlg_UGUI)Forms.GetForm(G_ID_UGUI.PATCH_EQUIP_DLG)).OnEquipReceived();
				patches.SetPatchEquipped(ack.i64SolID, ack.i32SkillUnique);
			}
			else if (header.type == (int)eGAME_PACKET_ID.GS_SOLDIER_PATCH_UNEQUIP_SET_ACK)
			{
				// Sol1 (1002) takes patch 2 into slot 1, and Sol2 (1001) has slot 0 cleared to 0.
				// These are exactly the values the swap test asserts.
				GS_SOLDIER_PATCH_UNEQUIP_SET_ACK ack = reader.GetPacket<GS_SOLDIER_PATCH_UNEQUIP_SET_ACK>();
				Sol(ack.i64Sol1ID).SetPatchSkillData(ack.i32SkillIndex1, ack.i32SkillUnique);
				Sol(ack.i64Sol2ID).SetPatchSkillData(ack.i32SkillIndex2, 0);
				((PatchEquipDlg_UGUI)Forms.GetForm(G_ID_UGUI.PATCH_EQUIP_DLG)).OnEquipReceived();
				patches.SetPatchEquipped(ack.i64Sol1ID, ack.i32SkillUnique);
			}
			else if (header.type == (int)eGAME_PACKET_ID.GS_SOLDIERS_LEVELUP_ACK)
			{
				// Experience and level (11 in REPLIES) are set before ProcessLevelUpAck, so the
				// form redraws at the new level.
				GS_SOLDIERS_LEVELUP_ACK ack = reader.GetPacket<GS_SOLDIERS_LEVELUP_ACK>();
				Sol(ack.i64BaseSolID).SetExp(ack.i64NewExp);
				Sol(ack.i64BaseSolID).SetLevel(ack.i16NewLevel);
				((ManageCharactersDlg_UGUI)Forms.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG)).ProcessLevelUpAck(ack);
			}
			else if (header.type == (int)eGAME_PACKET_ID.GS_SOLDIER_RANKUP_ACK)
			{
				// Rank becomes 2 and shards go from 25 to 5 before the form handles the rank up.
				GS_SOLDIER_RANKUP_ACK ack = reader.GetPacket<GS_SOLDIER_RANKUP_ACK>();
				Sol(ack.i64SolID).SetRank(ack.i8Grade);
				Sol(ack.i64SolID).SetShards(ack.i32Shards);
				((ManageCharactersDlg_UGUI)Forms.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG)).ProcessRankUpAck(ack);
			}
			else if (header.type == (int)eGAME_PACKET_ID.GS_SOLDIER_ENHANCE_ACK)
			{
				// Only the first skill from the ack is stored. The enhancement level comes from
				// the soldier's own value plus one, not from the ack: 1 → 2 for Max.
				GS_SOLDIER_ENHANCE_ACK ack = reader.GetPacket<GS_SOLDIER_ENHANCE_ACK>();
				NkSoldierInfo sol = Sol(ack.i64SolID);
				sol.SetBattleSkillData(0, ack.i32Skill1ID, ack.i32Skill1Level);
				sol.SetEnhanceLevel((byte)(sol.GetEnhanceLevel() + 1));
				((ManageCharactersDlg_UGUI)Forms.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG)).ProcessEnhanceAck();
			}
			else if (header.type == (int)eGAME_PACKET_ID.GS_SOLDIER_CHANGE_POSTYPE_ACK)
			{
				// The packet is read only to advance the reader. Its arrival triggers the next
				// position-type request, which is how SquadManager sends them one at a time.
				reader.GetPacket<GS_SOLDIER_CHANGE_POSTYPE_ACK>();
				m_squads.SendNextCampaignPosTypeRequest();
			}
			// The type is recorded whether or not a branch handled it.
			m_received.Add(header.type);
			return reader.TotalReadByte;
		}

		/// <summary>
		/// The server keeps every request, so this returns the last packet of type T. A request
		/// that arrived earlier counts too. It polls every 5 ms and fails after 5 s with T's name
		/// in the message.
		/// </summary>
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

		// until the server's answer has been read (then one frame, as the game goes on)
		void WaitFor(eGAME_PACKET_ID ack)
		{
			// Each pass checks for a read error first, then the deadline. NetReceiver.Update is
			// what runs Receive on this thread; without it the ack would never be read.
			Stopwatch watch = Stopwatch.StartNew();
			while (!m_received.Contains((int)ack))
			{
				Assert.True(m_error == null, m_error == null ? "" : m_error.ToString());
				Assert.True(watch.ElapsedMilliseconds < 5000, "no reply from the server");
				NetReceiver.Update();
				System.Threading.Thread.Sleep(5);
			}
			m_console.RunFrames(1);
		}

		void Click(Form_UGUI form, string path)
		{
			Click(form.Panel.transform.Find(path));
		}

		void Click(Transform t)
		{
			// On success the console's reply starts with "clicked". Otherwise the whole reply
			// becomes the assertion message.
			string result = m_console.Execute("click " + PathOf(t));
			Assert.True(result.StartsWith("clicked"), result);
		}

		// the console's path: "name#k" for the k-th active child of that name
		static string PathOf(Transform t)
		{
			// Recursive up to the root. Among siblings, only active ones with the same name are
			// counted, and k is 1-based. Example: three children named "card" with the second
			// inactive gives "card#2" for the third. An inactive t next to two active namesakes
			// gets "#0".
			if (t.parent == null)
			{
				return t.name;
			}
			int k = 0;
			int count = 0;
			foreach (Transform sibling in t.parent)
			{
				if (sibling.name == t.name && sibling.gameObject.activeSelf)
				{
					count++;
					if (sibling == t)
					{
						k = count;
					}
				}
			}
			return PathOf(t.parent) + "/" + (count > 1 ? t.name + "#" + k : t.name);
		}

		static string TextAt(Form_UGUI form, string path)
		{
			// Transform.Find returns null for a wrong path, so a bad path fails here with a
			// NullReferenceException.
			return form.Panel.transform.Find(path).GetComponent<Text>().text;
		}

		[Fact]
		public void TooltipsOneAtATime()
		{
			TooltipManager tips = NrTSingleton<TooltipManager>.Instance;
			tips.DisplayTooltip("Bleed", null, "The target loses health every turn.");
			Form_UGUI tip = Forms.GetForm(G_ID_UGUI.TOOLTIP_DLG);
			Assert.Equal("Bleed", TextAt(tip, "txtHeader1"));
			// A tooltip given only one header hides the second.
			Assert.False(tip.Panel.transform.Find("txtHeader2").gameObject.activeSelf);

			// the OVR tooltip of Max takes its place, with his stats
			tips.DisplayOVRTooltip(Sol(1001));
			m_console.RunFrames(1);
			Assert.Null(Forms.GetForm(G_ID_UGUI.TOOLTIP_DLG));
			Form_UGUI ovr = Forms.GetForm(G_ID_UGUI.OVR_TOOLTIP_DLG);
			// The expected HP comes from StatInfo_Manager using Max's kind 101, rank 2 and level
			// 10 from the constructor.
			Assert.Equal(NrTSingleton<StatInfo_Manager>.Instance.GetHP(101, 2, 10, 1).ToString(), TextAt(ovr, "hp"));
		}

		[Fact]
		public void CharacterCheatGrantsARankedCharacterThroughChat()
		{
			Form_UGUI cheat = Forms.LoadForm(G_ID_UGUI.CHARACTER_CHEAT_DLG);
			Transform list = cheat.Panel.transform.Find("list/content");
			Transform max = list.Cast<Transform>().First(t => t.gameObject.activeSelf && t.Find("char_name_txt").GetComponent<Text>().text == "Max");
			Click(cheat, "up_btn");
			Click(max);
			// The chat request carries its text as a char array padded with '\0', which is trimmed
			// before comparing.
			Assert.Equal("/ga 0 5001 2", new string(Request<GS_CHAT_REQ>().szChatStr).TrimEnd('\0'));
		}

		[Fact]
		public void ShardPopupsQueueOneAfterTheOther()
		{
			CharacterShardNotificationManager shards = NrTSingleton<CharacterShardNotificationManager>.Instance;
			// Both notifications are queued, but only the first one is on screen.
			shards.DisplayCharacterShardNotification(101, 0, 4, 0);
			shards.DisplayCharacterShardNotification(102, 2, 7, 0);
			Form_UGUI popup = Forms.GetForm(G_ID_UGUI.CHARACTER_SHARDS_OBTAINED_DLG);
			Assert.Equal("Max", TextAt(popup, "txtCharacterName"));

			// the popup's end-of-animation event shows the next one
			Assert.False(shards.FinishDisplayingShardNotification());
			m_console.RunFrames(1);
			Assert.Equal("Anna", TextAt(Forms.GetForm(G_ID_UGUI.CHARACTER_SHARDS_OBTAINED_DLG), "txtCharacterName"));
			Assert.True(shards.FinishDisplayingShardNotification());
		}

		[Fact]
		public void SurvivorListSelectLevelUpEnhanceAndRankUp()
		{
			// the HUD's survivors button
			ManageCharactersDlg_UGUI manage = Forms.LoadForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
			// Opening the survivor form sends this request with i8IsManageCharacters set to 1.
			Assert.Equal(1, Request<GS_SCAVENGE_CITY_GET_REQ>().i8IsManageCharacters);
			Transform list = manage.Panel.transform.Find("goCharacterScrollView/content");
			Assert.Equal(6, list.childCount);
			m_console.RunFrames(1);

			// pick Max: his card (shown first, a tap keeps him picked), then the serum tab and its upgrade
			Transform max = list.Cast<Transform>().First(t => t.gameObject.activeSelf && t.Find("level_current").GetComponent<Text>().text == "10");
			Click(max);
			Assert.True(max.GetComponent<Toggle>().isOn);
			Click(manage, "tglSerum");
			Click(manage, "msdSerum/btnUpgrade");
			Assert.Equal(1001L, Request<GS_SOLDIERS_LEVELUP_REQ>().i64BaseSolID);
			WaitFor(eGAME_PACKET_ID.GS_SOLDIERS_LEVELUP_ACK);
			Assert.Equal(11, Sol(1001).GetLevel());

			// his next enhancement: the recipe's cash and materials are there, the upgrade asks the server
			Click(manage, "tglEnhance");
			Click(manage, "msdEnhance/goEnhanceControl/footer/btnUpgrade");
			Assert.Equal(1001L, Request<GS_SOLDIER_ENHANCE_REQ>().i64SolID);
			WaitFor(eGAME_PACKET_ID.GS_SOLDIER_ENHANCE_ACK);
			Assert.Equal(2, Sol(1001).GetEnhanceLevel());
			Assert.NotNull(Forms.GetForm(G_ID_UGUI.SOLDIER_ENHANCEUP_DLG));

			// the second Anna has the shards for rank 2: her ready card asks for the rank up
			Transform readyCard = list.Cast<Transform>().First(t => t.gameObject.activeSelf && t.GetComponent<Button>() != null);
			Click(readyCard);
			Assert.Equal(1003L, Request<GS_SOLDIER_RANKUP_REQ>().i64SolID);
			WaitFor(eGAME_PACKET_ID.GS_SOLDIER_RANKUP_ACK);
			Assert.Equal(2, Sol(1003).GetRank());
			Assert.NotNull(Forms.GetForm(G_ID_UGUI.SOLDIER_RANKUP_DLG));
		}

		[Fact]
		public void SquadsForCampaignAndRaidSaveInOrderAndRefuseAnEmptyDefense()
		{
			bool saved = false;
			// Stored in the field because Read calls SendNextCampaignPosTypeRequest on this
			// manager.
			m_squads = new SquadManager();
			m_squads.Init();
			m_squads.SetSaveCallback(() => saved = true);

			// an attack squad but no defense: the save is refused
			m_squads.SetSelectedSquadType(GAME.eSQUAD_TYPE.RAID_ATTACK);
			m_squads.AddSurvivor(Sol(1002), 0);
			// The attack squad has 1002, but the defense is empty, so the save callback never
			// runs.
			m_squads.Save();
			Assert.False(saved);
			Assert.True(m_squads.IsSquadEmpty(GAME.eSQUAD_TYPE.RAID_DEFENSE));

			// auto formation fills the defense; Anna joins the campaign squad and Max leaves it
			m_squads.SetSelectedSquadType(GAME.eSQUAD_TYPE.RAID_DEFENSE);
			m_squads.DoAutoFormation();
			Assert.False(m_squads.IsSquadEmpty(GAME.eSQUAD_TYPE.RAID_DEFENSE));
			m_squads.SetSelectedSquadType(GAME.eSQUAD_TYPE.CAMPAIGN);
			m_squads.AddSurvivor(Sol(1002), 3);
			m_squads.RemoveSurvivorBySolID(1001);
			m_squads.Save();

			// the position types go one by one, each after the server's answer, then the battle positions
			Assert.Equal(1002L, Request<GS_SOLDIER_CHANGE_POSTYPE_REQ>().SolID);
			WaitFor(eGAME_PACKET_ID.GS_SOLDIER_CHANGE_POSTYPE_ACK);
			GS_SOLDIER_CHANGE_BATTLEPOS_REQ positions = Request<GS_SOLDIER_CHANGE_BATTLEPOS_REQ>();
			Assert.Contains(1002L, positions.SolID);
			Assert.DoesNotContain(1001L, positions.SolID);
			Assert.True(saved);
			List<string> order = m_server.GetRequests().Select(r => r.Name).ToList();
			// Every position-type request must come before the first battle-position request. If
			// none was sent, IndexOf is -1 and this fails.
			Assert.True(order.LastIndexOf("GS_SOLDIER_CHANGE_POSTYPE_REQ") < order.IndexOf("GS_SOLDIER_CHANGE_BATTLEPOS_REQ"));
			// Two makeup requests, with modes 3 then 4 in that order.
			Assert.Equal(new[] { 3, 4 }, m_server.GetRequests().Select(r => r.Packet).OfType<GS_INFIBATTLE_SET_SOLMAKEUP_REQ>().Select(p => p.m_nMode).ToArray());
		}

		[Fact]
		public void SquadGridAnEmptySquarePicksASurvivor_AndOneSquadTabStaysOn()
		{
			// the HUD's set squads button
			ManageSquadsDlg_UGUI squads = Forms.LoadForm(G_ID_UGUI.MANAGE_SQUADS_DLG) as ManageSquadsDlg_UGUI;
			squads.ManageSquadsSetup(false, false);
			Click(squads, "goGrid/goGridSquares_0/empty");
			Form_UGUI picker = Forms.GetForm(G_ID_UGUI.CHARACTER_SELECTOR_DLG);
			// The picker is closed once a survivor is chosen (asserted next).
			Click(picker.Panel.transform.Find("goCharacterTemplate_list").Cast<Transform>().First(t => t.gameObject.activeSelf && t.Find("level_current").GetComponent<Text>().text == "10"));
			Assert.Null(Forms.GetForm(G_ID_UGUI.CHARACTER_SELECTOR_DLG));
			Toggle square = squads.Panel.transform.Find("goGrid/goGridSquares_0/soldier").GetComponent<Toggle>();
			Assert.True(square.isOn);

			// the squad's other survivor: her square is picked instead
			Click(squads.Panel.transform.Find("goGrid").GetComponentsInChildren<Toggle>().First(t => t != square).transform);
			Assert.False(square.isOn);

			Click(squads, "tglRaidAttackSquad");
			// A second tap on the selected squad tab leaves it on, and the campaign tab stays off.
			Click(squads, "tglRaidAttackSquad");
			Assert.True(squads.Panel.transform.Find("tglRaidAttackSquad").GetComponent<Toggle>().isOn);
			Assert.False(squads.Panel.transform.Find("tglCampaignSquad").GetComponent<Toggle>().isOn);
		}

		// the picker's sort label names the sort in use, round the four sorts; the squad's Anna (her two cards) is marked IN SQUAD, Max is not
		[Fact]
		public void SurvivorPicker_SortLabelNamesTheSortInUse()
		{
			ManageSquadsDlg_UGUI squads = Forms.LoadForm(G_ID_UGUI.MANAGE_SQUADS_DLG) as ManageSquadsDlg_UGUI;
			squads.ManageSquadsSetup(false, false);
			Click(squads, "goGrid/goGridSquares_0/empty");
			Form_UGUI picker = Forms.GetForm(G_ID_UGUI.CHARACTER_SELECTOR_DLG);
			// The first label plus three cycles gives four labels, one for each sort.
			List<string> labels = new List<string> { TextAt(picker, "txtSelectedSortType") };
			for (int i = 0; i < 3; i++)
			{
				Click(picker, "btnCycleSortType");
				labels.Add(TextAt(picker, "txtSelectedSortType"));
			}
			Assert.Equal(new[] { "Rank", "Class", "Level", "Name" }, labels);
			// Two lines, one for each of the squad's Anna cards.
			Assert.Equal(2, PlayerConsole.Show().Split('\n').Count(line => line.EndsWith("/in_squad/txt \"IN SQUAD\"")));
		}

		// the serum tab names itself; "Max Level Reached" shows for Max at the player's level (10), not for Anna (1)
		[Fact]
		public void SerumTab_ShowsItsTitle_AndMaxLevelReachedOnlyAtThePlayersLevel()
		{
			// Equal to Max's level, so he is at the cap while Anna (level 1) is not.
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.PlayerLevel = 10;
			ManageCharactersDlg_UGUI manage = Forms.LoadForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
			m_console.RunFrames(1);
			Click(manage, "tglSerum");
			Assert.Equal("Serum:", TextAt(manage, "msdSerum/txtTitle"));
			Assert.Contains("\"Max Level Reached\"", PlayerConsole.Show());
			// at the cap his upgrade is the disabled button, which says why
			Click(manage, "msdSerum/btnDisabled");
			Assert.Contains("Raise your own level to level up this survivor further.", GameObject.Find("SystemMessage").GetComponentsInChildren<Text>().Select(t => t.text));

			Transform list = manage.Panel.transform.Find("goCharacterScrollView/content");
			// The Toggle filter leaves out cards that have none. Among the rest, level "1" picks
			// an Anna card.
			Click(list.Cast<Transform>().First(t => t.gameObject.activeSelf && t.GetComponent<Toggle>() != null && t.Find("level_current").GetComponent<Text>().text == "1"));
			Assert.DoesNotContain("\"Max Level Reached\"", PlayerConsole.Show());
		}

		// Max at his last enhancement: the enhance tab says so and offers no upgrade
		[Fact]
		public void EnhanceTab_AFullyEnhancedSurvivorHasNoUpgrade()
		{
			// Level 2 is Max's last enhancement, so neither upgrade button shows.
			Sol(1001).SetEnhanceLevel(2);
			ManageCharactersDlg_UGUI manage = Forms.LoadForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
			m_console.RunFrames(1);
			Click(manage, "tglEnhance");
			MSDlg_Panel_Enhance_Control enhance = manage.Panel.GetComponentInChildren<MSDlg_Panel_Enhance_Control>();
			Assert.Equal("Final enhancement unlocked!", enhance.m_txtFinalEnhancementUnlocked.text);
			Assert.False(enhance.m_btnUpgrade.gameObject.activeInHierarchy);
			Assert.False(enhance.m_btnDisabled.gameObject.activeInHierarchy);
		}

		// Max's profile tab: his role, battle traits and stat grid; his skills tab: the basic attack, then a picked skill in its place,
		// and the locked positional skill with the enhancement that unlocks it
		[Fact]
		public void ProfileAndSkillsTabs_ShowTheSurvivorsTraitsAndSkills()
		{
			ManageCharactersDlg_UGUI manage = Forms.LoadForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
			m_console.RunFrames(1);
			Click(manage, "tglProfile");
			m_console.RunFrames(1);
			Assert.Equal("Front line", TextAt(manage, "msdProfile/txtProfileRoleDescText"));
			Assert.Equal("Battle Traits", TextAt(manage, "msdProfile/txtBattleTraitsLabel"));
			Assert.Equal(6, manage.Panel.transform.Find("msdProfile/attributes/growth/stat_grid").GetComponent<MeshFilter>().mesh.vertices.Length);

			Click(manage, "tglSkills");
			Assert.Equal("Piercing Shot", TextAt(manage, "msdSkills/goBasicAttack/txtBasicAttackName"));
			// The third active entry in the skills row. The next click takes the fourth.
			Click(manage.Panel.transform.Find("msdSkills/skills").Cast<Transform>().Where(t => t.gameObject.activeSelf).ElementAt(2).Find("skill_img"));
			Assert.Equal("Field Patch", TextAt(manage, "msdSkills/goActiveSkill/txtActiveSkillName"));
			Assert.False(manage.Panel.transform.Find("msdSkills/goBasicAttack").gameObject.activeSelf);
			Click(manage.Panel.transform.Find("msdSkills/skills").Cast<Transform>().Where(t => t.gameObject.activeSelf).ElementAt(3).Find("skill_img"));
			Assert.Equal("Unlocks at enhancement 2nd", TextAt(manage, "msdSkills/goLockedPositional/txtLockedPositionalUnlockEnhancement"));
		}

		[Fact]
		public void PatchCollectionDetailEquipAndSwap()
		{
			// the HUD's patches button: the form asks for the collection and shows it when it comes
			PatchesDlg_UGUI patches = Forms.LoadForm(G_ID_UGUI.PATCH_DLG) as PatchesDlg_UGUI;
			Request<GS_PLAYER_PATCH_GET_REQ>();
			// The form is already open when the list arrives, so Read calls ShowPatches on it.
			WaitFor(eGAME_PACKET_ID.GS_PLAYER_PATCH_GET_ACK);
			Assert.True(patches.Panel.activeSelf);
			Transform list = patches.Panel.transform.Find("list/content");
			Assert.Equal(3, list.childCount);
			Assert.False(list.GetChild(1).Find("new_txt").gameObject.activeSelf);
			Assert.True(list.GetChild(2).Find("new_txt").gameObject.activeSelf);
			// Only the third entry shows new_txt; clicking it opens that patch's detail.
			Click(list.GetChild(2));
			PatchDetailDlg_UGUI detail = Forms.GetForm(G_ID_UGUI.PATCH_DETAIL_DLG) as PatchDetailDlg_UGUI;
			Assert.Equal("Wolf Patch", TextAt(detail, "txt_name"));

			// equip the owned patch on soldier 1001, slot 0
			PatchEquipDlg_UGUI equip = Forms.LoadForm(G_ID_UGUI.PATCH_EQUIP_DLG) as PatchEquipDlg_UGUI;
			// Soldier 1001, slot 0, as the step's comment says. The list's second child is the
			// owned patch.
			equip.SetData(1001, 0, 0);
			Click(equip.Panel.transform.Find("list/content").GetChild(1));
			Assert.Equal("WOLF PATCH", TextAt(equip, "selected/txt_name"));
			Click(equip, "selected/btn_equip");
			GS_SOLDIER_PATCH_SET_REQ set = Request<GS_SOLDIER_PATCH_SET_REQ>();
			Assert.Equal(1001L, set.i64SolID);
			Assert.Equal(2, set.i32PatchID);
			WaitFor(eGAME_PACKET_ID.GS_SOLDIER_PATCH_SET_ACK);
			// The equip form is closed once its answer is handled.
			Assert.Null(Forms.GetForm(G_ID_UGUI.PATCH_EQUIP_DLG));
			Assert.Equal(2, Sol(1001).GetPatchSkillData(0).PatchID);

			// the same patch for soldier 1002, slot 1: it is on 1001, so the swap popup asks first
			equip = Forms.LoadForm(G_ID_UGUI.PATCH_EQUIP_DLG) as PatchEquipDlg_UGUI;
			equip.SetData(1002, 1, 0);
			Click(equip.Panel.transform.Find("list/content").GetChild(1));
			Click(equip, "selected/btn_equip");
			// Patch 2 is already on 1001, so equipping it on 1002 opens the swap popup instead of
			// sending at once.
			PatchSwapDlg_UGUI swap = Forms.GetForm(G_ID_UGUI.PATCH_SWAP_DLG) as PatchSwapDlg_UGUI;
			Click(swap, "btn_ok");
			GS_SOLDIER_PATCH_UNEQUIP_SET_REQ move = Request<GS_SOLDIER_PATCH_UNEQUIP_SET_REQ>();
			Assert.Equal(1002L, move.i64Sol1ID);
			Assert.Equal(1001L, move.i64Sol2ID);
			Assert.Equal(0, move.i32SkillIndex2);
			WaitFor(eGAME_PACKET_ID.GS_SOLDIER_PATCH_UNEQUIP_SET_ACK);
			Assert.Equal(0, Sol(1001).GetPatchSkillData(0).PatchID);
			Assert.Equal(2, Sol(1002).GetPatchSkillData(1).PatchID);
			// SetPatchEquipped in Read moved patch 2 to 1002.
			Assert.Equal(1002L, NrTSingleton<PatchManager>.Instance.GetEquippedSoldier(2));
		}
	}
}
