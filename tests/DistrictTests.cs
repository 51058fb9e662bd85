using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GAME;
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
	// The district screens through their real forms: opened as the packet handlers open them, filled through the
	// methods the handlers call, clicked through the player console; their requests reach the in-process server stand-in.
	[Collection("Engine")]
	public class DistrictTests : IDisposable
	{
		readonly GameServerStandIn m_server;
		readonly PlayerConsole m_console;

		/// <summary>
		/// Every form lookup goes to this one singleton, which outlives each test. That is why the
		/// constructor and Dispose both call DeleteAll.
		/// </summary>
		static FormsManager_UGUI Forms
		{
			get { return NrTSingleton<FormsManager_UGUI>.Instance; }
		}

		public DistrictTests()
		{
			// Clearing first means GetForm in a test cannot return a form an earlier test left
			// open.
			Forms.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			// With this hook, PlayerLoop.RunFrame also updates the forms. The intro and
			// base-changed tests depend on it to let their forms close over frames.
			PlayerLoop.AddFrameHook(Forms.Update);
			// Registered before any test calls LoadForm.
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
			// Built after the start scene, because Click sends every click through this console.
			m_console = new PlayerConsole(1, false);

			m_server = new GameServerStandIn(string.Empty, null, TextWriter.Null);
			// Started before the next line reads GamePort from it.
			m_server.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			// If the connection fails, the constructor fails, and the test body never runs.
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
		}

		/// <summary>
		/// Forms and loop hooks are cleared first, then the client quits, and only then is the
		/// server stopped.
		/// </summary>
		public void Dispose()
		{
			Forms.DeleteAll();
			PlayerLoop.Reset();
			BaseNet_Game.GetInstance().Quit();
			m_server.Stop();
		}

		/// <summary>
		/// Polls the whole request log every 5 ms until at least count packets of type T are there,
		/// then returns all of them. When callers pass 1 and call Single(), a second copy already
		/// logged at that moment makes the test fail.
		/// </summary>
		List<T> Requests<T>(int count) where T : class
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (true)
			{
				// The `as T` cast drops packets of other types, which is why T has the class
				// constraint.
				List<T> packets = m_server.GetRequests().Select(r => r.Packet as T).Where(p => p != null).ToList();
				if (packets.Count >= count)
				{
					return packets;
				}
				// After 5 seconds the assert fails and names the packet type that never arrived.
				Assert.True(watch.ElapsedMilliseconds < 5000, "no " + typeof(T).Name + " reached the server");
				System.Threading.Thread.Sleep(5);
			}
		}

		void Click(Transform target)
		{
			// The console's reply must begin with "clicked"; any other reply fails the test at the
			// click itself.
			Assert.StartsWith("clicked", m_console.Execute("click " + PathOf(target)));
		}

		// the console's path of an object: "name#k" for the k-th of active siblings of the same name
		internal static string PathOf(Transform t)
		{
			// A root object's path is just its name.
			if (t.parent == null)
			{
				return t.name;
			}
			// k ends as the 1-based position of t among its active siblings that share its name.
			// same counts all of those siblings.
			int k = 0;
			int same = 0;
			foreach (Transform sibling in t.parent)
			{
				if (sibling.name == t.name && sibling.gameObject.activeSelf)
				{
					same++;
					if (sibling == t)
					{
						k = same;
					}
				}
			}
			// The path is built recursively up to the root and joined with "/". The "#k" suffix is
			// added only when several active siblings share the name: with three active "row"
			// children, the second becomes "row#2", and a lone one stays "row".
			return PathOf(t.parent) + "/" + (same > 1 ? t.name + "#" + k : t.name);
		}

		// the active rows (copies of the template) under a list, by the text of one of their labels
		static Transform Row(Form_UGUI form, string listPath, string labelPath, string label)
		{
			// Looks only at the direct children of the list object.
			foreach (Transform row in form.Panel.transform.Find(listPath))
			{
				Transform text = row.Find(labelPath);
				// A row matches only if it is active, has the label child and that label's text
				// equals label exactly. Inactive children and children without the label are
				// skipped.
				if (row.gameObject.activeSelf && text != null && text.GetComponent<Text>().text == label)
				{
					return row;
				}
			}
			// Returns null when nothing matches, which the replacement checks use to prove an old
			// row is gone.
			return null;
		}

		[Fact]
		public void DistrictList_ShowsEachDistrictWithItsBaronState()
		{
			TerritoryListDlg_UGUI list = (TerritoryListDlg_UGUI)Forms.LoadForm(G_ID_UGUI.TERRITORY_LIST_DLG);
			list.ClearTerritories();
			list.AddTerritory(new WORLDMAP_TERRITORY_INFO { nTerritoryID = 11, nAverageLevel = 5, nPopulation = 37, nBaronNodeState = 3, szName = "Harbor".ToCharArray() });
			list.AddTerritory(new WORLDMAP_TERRITORY_INFO { nTerritoryID = 12, nAverageLevel = 9, nPopulation = 80, nBaronNodeState = 0, szName = "Old Mill".ToCharArray() });
			list.Refresh();

			Transform harbor = Row(list, "ScrollView/Content", "content/name/name_txt", "Harbor");
			Assert.Equal("37", harbor.Find("content/pop_txt").GetComponent<Text>().text);
			Assert.Equal("Baron owned", harbor.Find("content/baron_txt").GetComponent<Text>().text);
			// The float is compared to three decimal places.
			Assert.Equal(0.5f, harbor.Find("content/ratio/resource/ammo").GetComponent<Slider>().normalizedValue, 3);
			Assert.Equal("No baron", Row(list, "ScrollView/Content", "content/name/name_txt", "Old Mill").Find("content/baron_txt").GetComponent<Text>().text);
			// With rows present, the empty label stays hidden.
			Assert.False(list.Panel.transform.Find("ScrollView/empty_lbl").gameObject.activeSelf);

			// a new answer replaces the rows
			list.ClearTerritories();
			list.AddTerritory(new WORLDMAP_TERRITORY_INFO { nTerritoryID = 13, nAverageLevel = 5, nPopulation = 50, szName = "Dock".ToCharArray() });
			list.Refresh();
			// One frame runs before the checks, so rows that are removed at the end of a frame are
			// gone by then.
			PlayerLoop.RunFrame();
			Assert.Null(Row(list, "ScrollView/Content", "content/name/name_txt", "Harbor"));
			Assert.NotNull(Row(list, "ScrollView/Content", "content/name/name_txt", "Dock"));
		}

		[Fact]
		public void DistrictPlayerList_AddFriendAndMessage()
		{
			TerritoryPlayerListDlg_UGUI players = (TerritoryPlayerListDlg_UGUI)Forms.LoadForm(G_ID_UGUI.TERRITORY_PLAYER_LIST_DLG);
			// The territory id is set before the rows are filled.
			players.SetTerritoryID(11);
			players.ClearPlayers();
			players.AddPlayer(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = 7, nLevel = 12, szName = "Zed".ToCharArray(), szGuildName = new char[0] });
			players.AddPlayer(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = 8, nLevel = 30, szName = "Alina".ToCharArray(), szGuildName = "Wolves".ToCharArray() });
			players.Refresh();

			Transform options = players.Panel.transform.Find("ScrollView/Content/options");
			// The options panel stays hidden until a row is clicked.
			Assert.False(options.gameObject.activeSelf);
			Click(Row(players, "ScrollView/Content", "content/name_txt", "Alina"));
			Assert.True(options.gameObject.activeSelf);

			// add friend asks first; the request goes when confirmed
			Click(options.Find("buttons/btn_add_friend"));
			MsgBox_MailConfirmationDlg_UGUI confirm = (MsgBox_MailConfirmationDlg_UGUI)Forms.GetForm(G_ID_UGUI.MSGBOX_MAIL_CONFIRMATION);
			// The first click only opens the confirmation; the log must still hold no friend
			// request at this point.
			Assert.DoesNotContain(m_server.GetRequests(), r => r.Packet is GS_FRIEND_APPLY_REQ);
			Click(confirm.Panel.transform.Find("Delete Message/ConfirmButton"));
			// The name travels as a char array, so any trailing '\0' padding is trimmed before
			// comparing.
			Assert.Equal("Alina", new string(Requests<GS_FRIEND_APPLY_REQ>(1).Single().name).TrimEnd('\0'));

			Click(options.Find("buttons/btn_message"));
			// The message button opens the mail form right away; no server request is needed.
			Assert.NotNull(Forms.GetForm(G_ID_UGUI.MAIL_SEND_DLG));

			// a new answer replaces the rows
			players.ClearPlayers();
			players.AddPlayer(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = 9, nLevel = 5, szName = "Bo".ToCharArray(), szGuildName = new char[0] });
			players.Refresh();
			PlayerLoop.RunFrame();
			Assert.Null(Row(players, "ScrollView/Content", "content/name_txt", "Alina"));
			Assert.NotNull(Row(players, "ScrollView/Content", "content/name_txt", "Bo"));
		}

		// the node popup's abandon shows on my node only, and asks before it sends the node once
		[Fact]
		public void ResourceNodeAbandon_FromMyNodesPopup_SendsTheNodeOnce()
		{
			NrMyCharInfo myInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			long saved = myInfo.m_PersonID;
			// The character info is a shared singleton. Its id and district info are overwritten
			// here and restored in finally, so later tests see the original values.
			myInfo.m_PersonID = 5001;
			WORLDMAP_TERRITORY_EXTENDED_INFO savedDistrict = myInfo.m_nTerritoryExtInfo;
			myInfo.m_nTerritoryExtInfo = new WORLDMAP_TERRITORY_EXTENDED_INFO { nAverageLevel = 1 };
			try
			{
				PopupResourceNodeDlg_UGUI popup = (PopupResourceNodeDlg_UGUI)Forms.LoadForm(G_ID_UGUI.POPUP_RESOURCE_NODE_DLG);
				Transform btnAbandon = popup.Panel.transform.Find("btnAbandon");
				// The node's first seat belongs to 5002, not to me, so the abandon button must
				// stay hidden.
				popup.SetInfo(4, null, 11, new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 4, lPerson1ID = 5002 }, new[] { new GS_CHAR_PROFILE_ACK { szCharName = new char[0] } }, 0f, 0f);
				Assert.False(btnAbandon.gameObject.activeSelf);
				WORLDMAP_TERRITORY_RESOURCE_INFO node = new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 4, lPerson1ID = myInfo.m_PersonID, nHarvestRate = 120, nTimeLimit = 3600, nTimeUsed = 600, szName = "Quarry".ToCharArray() };
				// The same popup, filled again with a node whose first seat is mine, now shows the
				// button.
				popup.SetInfo(4, null, 11, node, new[] { new GS_CHAR_PROFILE_ACK { szCharName = "Me".ToCharArray() } }, 0f, 0f);
				Click(btnAbandon);

				ResourceNodeAbandonDlg_UGUI abandon = (ResourceNodeAbandonDlg_UGUI)Forms.GetForm(G_ID_UGUI.RESOURCE_NODE_ABANDON_DLG);
				// The button only opens the abandon dialog; nothing has been sent yet.
				Assert.DoesNotContain(m_server.GetRequests(), r => r.Packet is GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ);
				Click(abandon.Panel.transform.Find("btn_abandon"));
				// The abandon button is clicked twice. The sleep below gives a second request time
				// to arrive, so Single() proves only one was sent.
				Click(abandon.Panel.transform.Find("btn_abandon"));

				System.Threading.Thread.Sleep(100);
				GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ req = Requests<GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ>(1).Single();
				Assert.Equal(11L, req.lTerritoryID);
				Assert.Equal(4, req.nPositionID);
				Assert.Equal(0, req.sNodeIndex);
			}
			finally
			{
				myInfo.m_PersonID = saved;
				myInfo.m_nTerritoryExtInfo = savedDistrict;
			}
		}

		[Fact]
		public void ResourceNodePopup_MyNode_SquadLeadsToTheAbandonRequest()
		{
			NrMyCharInfo myInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			long saved = myInfo.m_PersonID;
			// The chained assignment sets the character's id and keeps the same value in me.
			long me = myInfo.m_PersonID = 5001;
			WORLDMAP_TERRITORY_EXTENDED_INFO savedDistrict = myInfo.m_nTerritoryExtInfo;
			myInfo.m_nTerritoryExtInfo = new WORLDMAP_TERRITORY_EXTENDED_INFO { nAverageLevel = 1 };
			try
			{
				PopupResourceNodeDlg_UGUI popup = (PopupResourceNodeDlg_UGUI)Forms.LoadForm(G_ID_UGUI.POPUP_RESOURCE_NODE_DLG);
				WORLDMAP_TERRITORY_RESOURCE_INFO node = new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 3, nSlots = 4, lPerson1ID = me, nTimeLimit = 3600, nTimeUsed = 600, nHarvestRate = 120, szName = "Quarry".ToCharArray() };
				popup.SetInfo(0, null, 11, node, new[] { new GS_CHAR_PROFILE_ACK { i16CharLevel = 12, szCharName = "Me".ToCharArray(), szClanName = new char[0] } }, 0f, 0f);

				Assert.Equal("Quarry", popup.Panel.transform.Find("txtHeader").GetComponent<Text>().text);
				Assert.Equal("4/4", popup.Panel.transform.Find("txtSquadSize").GetComponent<Text>().text);
				Assert.True(popup.Panel.transform.Find("goPlayerOwned").gameObject.activeSelf);
				// On my own node, the attack button is hidden.
				Assert.False(popup.Panel.transform.Find("btnAttack").gameObject.activeSelf);

				// The squad button leads to the supply-depot abandon dialog. Its abandon button
				// only opens a message box, and only that box's OK sends the request.
				Click(popup.Panel.transform.Find("btnSquad"));
				SupplyDepotAbandonDlg_UGUI abandon = (SupplyDepotAbandonDlg_UGUI)Forms.GetForm(G_ID_UGUI.SUPPLY_DEPOT_ABANDON_DLG);
				Click(abandon.Panel.transform.Find("btn_abandon"));
				Assert.DoesNotContain(m_server.GetRequests(), r => r.Packet is GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ);
				Click(Forms.GetForm(G_ID_UGUI.MSGBOX_DLG).Panel.transform.Find("popup/btn_ok"));

				GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ req = Requests<GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ>(1).Single();
				Assert.Equal(11L, req.lTerritoryID);
				Assert.Equal(3, req.nPositionID);
				// After sending, the popup is waiting for the answer and the abandon dialog has
				// closed.
				Assert.True(popup.WaitingOnAbandon);
				Assert.Null(Forms.GetForm(G_ID_UGUI.SUPPLY_DEPOT_ABANDON_DLG));
			}
			finally
			{
				myInfo.m_PersonID = saved;
				myInfo.m_nTerritoryExtInfo = savedDistrict;
			}
		}

		// the node popup's LOCKED texts show below the node level only
		[Fact]
		public void ResourceNodePopup_LockedTextsShowOnlyBelowTheNodeLevel()
		{
			NrMyCharInfo myInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			short saved = myInfo.PlayerLevel;
			WORLDMAP_TERRITORY_EXTENDED_INFO savedDistrict = myInfo.m_nTerritoryExtInfo;
			myInfo.m_nTerritoryExtInfo = new WORLDMAP_TERRITORY_EXTENDED_INFO { nAverageLevel = 1 };
			try
			{
				PopupResourceNodeDlg_UGUI popup = (PopupResourceNodeDlg_UGUI)Forms.LoadForm(G_ID_UGUI.POPUP_RESOURCE_NODE_DLG);
				Transform header = popup.Panel.transform.Find("goLocked/txtLockedHeader");
				WORLDMAP_TERRITORY_RESOURCE_INFO node = new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 1, lPerson1ID = 99, szName = "Mine".ToCharArray() };
				GS_CHAR_PROFILE_ACK[] holder = { new GS_CHAR_PROFILE_ACK { szCharName = "Rook".ToCharArray() } };
				// The lock threshold is read from the common constants, so the test follows
				// whatever value the table holds.
				int lockLevel = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.RESOURCE_NODE_LOCK_PLAYER_LEVEL);

				myInfo.PlayerLevel = (short)(lockLevel - 1);
				popup.SetInfo(1, null, 11, node, holder, 0f, 0f);
				Assert.Equal("LOCKED", header.GetComponent<Text>().text);
				// activeInHierarchy is used so that hiding the header's parent, goLocked, also
				// counts as hidden.
				Assert.True(header.gameObject.activeInHierarchy);
				myInfo.PlayerLevel = (short)lockLevel;
				popup.SetInfo(1, null, 11, node, holder, 0f, 0f);
				Assert.False(header.gameObject.activeInHierarchy);
			}
			finally
			{
				myInfo.PlayerLevel = saved;
				myInfo.m_nTerritoryExtInfo = savedDistrict;
			}
		}

		// a node of mine ran dry, with no news before: the notification shows its text
		[Fact]
		public void NodeNotification_RanDry_ShowsItsText()
		{
			Notif_ResourceNodeStolen_UGUI notif = (Notif_ResourceNodeStolen_UGUI)Forms.LoadForm(G_ID_UGUI.NOTIF_RESOURCE_NODE_STOLEN_DLG);
			// Only a delete notice for position 2 arrives, with no earlier notice, which is the
			// "ran dry" case.
			notif.InitializeDelete(new GS_WORLDMAP_TERRITORY_RESOURCE_DELETE_NFY { nPositionID = 2 });
			Text body = notif.Panel.transform.Find("panel/txt_body").GetComponent<Text>();
			Assert.True(body.enabled);
			Assert.Equal("Your resource node ran dry.", body.text);
		}

		[Fact]
		public void Promotion_ReceivedInBattle_TapKeepsTheDistrict()
		{
			NrMyCharInfo me = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
			long home = me.m_nTerritoryID;
			// The promotion names district 42, but the dialog opens straight from the queue
			// without any server reply.
			NrTSingleton<TerritoryPromotionManager>.Instance.EnqueuePromotion(new GS_WORLDMAP_TERRITORY_LEVEL_UP_MOVE_NFY { nNewTerritoryID = 42 }, false);

			TerritoryPromotionDlg_UGUI dlg = (TerritoryPromotionDlg_UGUI)Forms.GetForm(G_ID_UGUI.TERRITORY_PROMOTION_DLG);
			Assert.Equal("You moved up to district 42.", dlg.Panel.transform.Find("txt_moved_to").GetComponent<Text>().text);
			// The notice carries no rewards, so the rewards panel stays hidden.
			Assert.False(dlg.Panel.transform.Find("rewards").gameObject.activeSelf);

			Click(dlg.Panel.transform.Find("btn_tap"));
			Assert.Null(Forms.GetForm(G_ID_UGUI.TERRITORY_PROMOTION_DLG));
			// Tapping closes the dialog and leaves the character's district id unchanged, not 42.
			Assert.Equal(home, me.m_nTerritoryID);
		}

		[Fact]
		public void BaronBattlefieldAttack_AsksForABaronNodeFight()
		{
			BaronNode_Battlefield_AttackDlg_UGUI attack = (BaronNode_Battlefield_AttackDlg_UGUI)Forms.LoadForm(G_ID_UGUI.BARONNODE_BATTLEFIELD_ATTACK_DLG);
			// The first info is the target, whose id 77 must come back in the match request; the
			// second is the player's own.
			attack.SetPlayerInfo(new BARONNODE_BATTLEFIELD_PLAYER_INFO { i64PersonID = 77, szCharName = "Rook".ToCharArray() }, new BARONNODE_BATTLEFIELD_PLAYER_INFO { i64PersonID = 5, i8NumAttacksDone = 1 });
			Assert.Equal("ATTACK Rook", attack.Panel.transform.Find("popup/txt_header").GetComponent<Text>().text);

			Click(attack.Panel.transform.Find("popup/BTN_Attack"));
			GS_INFIBATTLE_MATCH_REQ req = Requests<GS_INFIBATTLE_MATCH_REQ>(1).Single();
			// The request asks for the baron-node PvP mode, aimed at the target's person id.
			Assert.Equal((byte)eINFIBATTLE_MODE.en_MODE_BARONNODE_PVP, req.i8Mode);
			Assert.Equal(77L, req.i64DesiredTargetPersonID);
		}

		[Fact]
		public void BaronTab_BossIdle_MasterStartsTheChallenge_ClanIdleShowsTheOwner()
		{
			long me = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
			NewGuildManager clan = NrTSingleton<NewGuildManager>.Instance;
			long[] members = { me, me + 1, me + 2 };
			foreach (long id in members)
			{
				// Only my own id gets the master rank. The other two ids are plain members and are
				// removed again in finally.
				byte rank = (byte)(id == me ? NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_MASTER : NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_NONE);
				clan.AddMemberInfo(new NEWGUILDMEMBER_INFO { i64PersonID = id, ui8Rank = rank });
			}
			try
			{
				// The prefab is created directly, not through FormsManager.
				GameObject node = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Mobile/DLG_UGUI_NEW/Territory/Baron Node"));
				node.AddComponent<Canvas>();
				// A Canvas and a GraphicRaycaster are added so the console's UI clicks can reach
				// the tab's buttons.
				node.AddComponent<GraphicRaycaster>();
				Transform control = node.transform.Find("Content/Baron Control");
				// The tab component is attached by hand and initialized before any Setup call.
				TerritoryBaronNodeDlg_TabBaron_UGUI tab = control.gameObject.AddComponent<TerritoryBaronNodeDlg_TabBaron_UGUI>();
				tab.Initialize();

				tab.SetupBossIdle(new GS_BARON_NODE_INFO_BOSS_IDLE_ACK { i32BossID = 1, i64BaronNodeID = 900 }, BaronNodeDefine.eBARON_NODE_STATE.BOSS_IDLE, 11, 0);
				// a refresh (the same answer again): one click still asks once
				tab.SetupBossIdle(new GS_BARON_NODE_INFO_BOSS_IDLE_ACK { i32BossID = 1, i64BaronNodeID = 900 }, BaronNodeDefine.eBARON_NODE_STATE.BOSS_IDLE, 11, 0);
				Assert.True(control.Find("Boss Idle").gameObject.activeSelf);
				Assert.False(control.Find("Clan Idle").gameObject.activeSelf);
				Assert.Equal("The Warden", control.Find("Boss Idle/txt_name").GetComponent<Text>().text);
				Click(control.Find("Boss Idle/Description/BTN_Attack"));
				// The sleep lets a duplicate request arrive if two were sent, so Single() checks
				// that the second Setup did not double the click handler.
				System.Threading.Thread.Sleep(100);
				GS_BARONNODE_NEWGUILD_ROSTERINFO_REQ req = Requests<GS_BARONNODE_NEWGUILD_ROSTERINFO_REQ>(1).Single();
				Assert.Equal(900L, req.i64BaronNodeID);
				Assert.Equal(1, req.i8IsStartingBaronNodeChallenge);

				// Clan idle replaces boss idle: the boss panel hides and the owner clan's name
				// shows.
				tab.SetupClanIdle(new GS_BARON_NODE_INFO_CLAN_IDLE_ACK { i64GuildID = 77, szGuildName = "Wolves".ToCharArray() }, 900, 11, 0);
				Assert.False(control.Find("Boss Idle").gameObject.activeSelf);
				Assert.Equal("Wolves", control.Find("Clan Idle/txt_owner_clan").GetComponent<Text>().text);
			}
			finally
			{
				foreach (long id in members)
				{
					clan.RemoveGuildMember(id);
				}
			}
		}

		[Fact]
		public void PlayerBasePopup_AllyCannotBeAttacked()
		{
			PopupPlayerBaseDlg_UGUI popup = (PopupPlayerBaseDlg_UGUI)Forms.LoadForm(G_ID_UGUI.POPUP_PLAYER_BASE_DLG);
			// The popup stays inactive until SetInfo fills it.
			Assert.False(popup.Panel.activeSelf);
			popup.SetInfo(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = 8, szName = "Alina".ToCharArray() }, true);

			Assert.True(popup.Panel.activeSelf);
			Assert.Equal("ALINA BASE", popup.Panel.transform.Find("popup/txt_header").GetComponent<Text>().text);
			Assert.False(popup.Panel.transform.Find("popup/btn_battle").gameObject.activeSelf);
			// With the second argument true, the battle button is swapped for its disabled copy.
			Assert.True(popup.Panel.transform.Find("popup/btn_battle_disabled").gameObject.activeSelf);
		}

		// the first info of a district entered (GS_WORLDMAP_TERRITORY_INFO_ACK, through the map) flies its intro out for
		// its clip
		[Fact]
		public void DistrictIntro_FliesOutOnEnteringTheDistrict()
		{
			TerritoryViewDlg_UGUI view = (TerritoryViewDlg_UGUI)Forms.LoadForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
			GS_WORLDMAP_TERRITORY_INFO_ACK ack = new GS_WORLDMAP_TERRITORY_INFO_ACK();
			ack.extendedInfo = new WORLDMAP_TERRITORY_EXTENDED_INFO { szName = "Harbor".ToCharArray(), nAverageLevel = 5, nPopulation = 37, szBaronNodeOwnerClanName = "Wolves".ToCharArray() };
			// Empty player and node lists are enough; only the extended info feeds the intro.
			view.OnTerritoryInfo(ack, new List<WORLDMAP_TERRITORY_PLAYER_INFO>(), new List<WORLDMAP_TERRITORY_RESOURCE_INFO>());

			Notify_District_Intro_UGUI intro = (Notify_District_Intro_UGUI)Forms.GetForm(G_ID_UGUI.TERRITORY_INTRO_DLG);
			Assert.True(intro.Panel.activeSelf);
			Assert.Equal("HARBOR", intro.Panel.transform.Find("banner/territory_name_txt").GetComponent<Text>().text);
			Assert.Equal("Level 5-9", intro.Panel.transform.Find("banner/txt_level").GetComponent<Text>().text);
			Assert.False(intro.Panel.transform.Find("banner/clan").gameObject.activeSelf);
			PlayerLoop.RunFrame();
			// The intro is still showing after one frame and is gone within 100 frames.
			Assert.True(intro.Panel.activeSelf);
			for (int i = 0; i < 100; i++)
			{
				PlayerLoop.RunFrame();
			}
			Assert.False(intro.Panel.activeSelf);
		}

		[Fact]
		public void BaseLost_ShowsItsPicture_ThenClosesAfterItsIntro()
		{
			BaseChangedDlg_UGUI changed = (BaseChangedDlg_UGUI)Forms.LoadForm(G_ID_UGUI.BASE_CHANGED_DLG);
			changed.ShowBaseLost();

			Assert.True(changed.Panel.transform.Find("base_lost").gameObject.activeSelf);
			Assert.False(changed.Panel.transform.Find("empty_base").gameObject.activeSelf);
			Assert.Equal("BASE LOST", changed.Panel.transform.Find("txt_header").GetComponent<Text>().text);
			// Frames run until the elapsed loop time passes the animation time plus 0.1 s. For
			// example, a 0.5 s animation with a 0.05 s step runs about 12 frames.
			for (int i = 0; i * PlayerLoop.DefaultDeltaTime < changed.GetAnimTime() + 0.1f; i++)
			{
				PlayerLoop.RunFrame();
			}
			// The form has removed itself, so GetForm finds nothing.
			Assert.Null(Forms.GetForm(G_ID_UGUI.BASE_CHANGED_DLG));
		}

		[Fact]
		public void ResourceReport_ListsTheNodesIHold_ByResource()
		{
			// an empty seat (0) must not count as mine
			NrMyCharInfo myInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			long saved = myInfo.m_PersonID;
			// The chained assignment sets the character's id to 5001 and keeps it in me.
			long me = myInfo.m_PersonID = 5001;
			try
			{
				List<WORLDMAP_TERRITORY_PLAYER_INFO> players = new List<WORLDMAP_TERRITORY_PLAYER_INFO>
				{
					new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = (int)me, szName = "Me".ToCharArray() },
					new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = (int)me + 9, szName = "Raider".ToCharArray(), szGuildName = "Wolves".ToCharArray() },
				};
				List<WORLDMAP_TERRITORY_RESOURCE_INFO> nodes = new List<WORLDMAP_TERRITORY_RESOURCE_INFO>
				{
					new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 1, nResourceType = 0, sSize = 2, lPerson1ID = me, lPerson2ID = me + 9, nTimeLimit = 3600, nTimeUsed = 600, nHarvestRate = 120, szName = "Quarry".ToCharArray() },
					new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 2, nResourceType = 1, sSize = 1, lPerson1ID = me + 9, szName = "Mine".ToCharArray() },
					new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 3, nResourceType = 1, sSize = 1, lPerson1ID = me, szName = "Well".ToCharArray() },
				};
				Base_BuildingResourceReportDlg_UGUI report = (Base_BuildingResourceReportDlg_UGUI)Forms.LoadForm(G_ID_UGUI.RESOURCE_REPORT_DLG);
				report.InitializeList(new GS_WORLDMAP_TERRITORY_INFO_ACK(), players, nodes);

				Transform list = report.Panel.transform.Find("Content/ScrollView/List");
				// Only nodes whose first seat is mine are listed, in node order: Quarry and Well.
				// Mine, held by the raider, is left out.
				Assert.Equal(new[] { "Quarry", "Well" }, list.Cast<Transform>().Where(r => r.gameObject.activeSelf).Select(r => r.Find("txt_name").GetComponent<Text>().text));
				Assert.Equal("2", report.Panel.transform.Find("Content/Header/txt_nodes").GetComponent<Text>().text);
				Transform quarry = list.Find("node_info 0");
				// The expected 50m matches 3600 − 600 = 3000 seconds left.
				Assert.Equal("50m", quarry.Find("txt_time").GetComponent<Text>().text);
				// The node's second seat is held by another player, so its row reads Contested.
				Assert.Equal("Contested", quarry.Find("Control/txt_last").GetComponent<Text>().text);

				// without ore, only the wood node stays
				Click(report.Panel.transform.Find("Content/Resources/Ore"));
				// The ore toggle hides the resource-type-1 row (Well), and the node count drops
				// from 2 to 1.
				Assert.False(list.Find("node_info 2").gameObject.activeSelf);
				Assert.Equal("1", report.Panel.transform.Find("Content/Header/txt_nodes").GetComponent<Text>().text);
			}
			finally
			{
				myInfo.m_PersonID = saved;
			}
		}

		[Fact]
		public void TerritoryPositions_LevelDistrictsStayPutAndApart()
		{
			TerritoryPositionManager positions = NrTSingleton<TerritoryPositionManager>.Instance;
			// Init runs before generating positions.
			positions.Init();
			List<Vector2> first = new List<Vector2>();
			positions.GeneratePositionsForLevel(5, 7, ref first);
			List<Vector2> again = new List<Vector2>();
			positions.GeneratePositionsForLevel(5, 4, ref again);

			// Asking for 4 positions returns the first 4 of the earlier 7, so each level's layout
			// is repeatable. The 7 positions are all distinct, and every y lies within 0..1.
			Assert.Equal(first.Take(4), again);
			Assert.Equal(7, first.Distinct().Count());
			Assert.All(first, p => Assert.InRange(p.y, 0f, 1f));
		}

		// a move to a full district (GS_WORLDMAP_TERRITORY_MOVE_ACK result -5, the district the player is in): the map
		// stays on the district, no stage change is asked for
		[Fact]
		public void DistrictMove_ToAFullDistrict_KeepsTheDistrict()
		{
			// The stage is set to LOGIN so any stage change the ack asks for would show in
			// CurrentStage after the Update below.
			Teldetec.Framework.Stage.StageSystem.SetStage(Teldetec.Framework.Stage.Scene.Type.LOGIN);
			NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().m_nTerritoryID = 1;
			TerritoryViewDlg_UGUI view = (TerritoryViewDlg_UGUI)Forms.LoadForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
			GameServerStandIn full = new GameServerStandIn("on GS_WORLDMAP_TERRITORY_MOVE_REQ\nGS_WORLDMAP_TERRITORY_MOVE_ACK result=-5 nNewTerritoryID=1\n", null, TextWriter.Null);
			full.Start(0, 0, 0);
			// The client drops the fixture's connection and reconnects to this server. The receive
			// handlers are then registered so the ack gets processed.
			BaseNet_Game.GetInstance().Quit();
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", full.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
			NrReceiveGame.RegisterReceivePacketFunction();
			NetReceiver.SetReceiveFunction(NrReceiveGame.Receive_GamePacket);
			try
			{
				SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_WORLDMAP_TERRITORY_MOVE_REQ, new GS_WORLDMAP_TERRITORY_MOVE_REQ { nNewTerritoryID = 7 });
				Stopwatch watch = Stopwatch.StartNew();
				// Waits up to 5 seconds for the request to be logged. A timeout here does not fail
				// the test; the asserts below decide the result.
				while (!full.GetRequests().Any(r => r.Name == "GS_WORLDMAP_TERRITORY_MOVE_REQ") && watch.ElapsedMilliseconds < 5000)
				{
					System.Threading.Thread.Sleep(5);
				}
				// Twenty rounds of 10 ms sleep plus NetReceiver.Update pump the ack into its
				// handler.
				for (int i = 0; i < 20; i++)
				{
					System.Threading.Thread.Sleep(10);
					NetReceiver.Update();
				}
				Teldetec.Framework.Stage.StageSystem.Update();

				// The character, the view and the forms manager all still show district 1, and no
				// stage was set.
				Assert.Equal(1, NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().m_nTerritoryID);
				Assert.Equal(1, view.GetTerritoryID());
				Assert.Null(Teldetec.Framework.Stage.StageSystem.CurrentStage);
				Assert.Same(view, Forms.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG));
			}
			finally
			{
				// Detaches the receiver and stops only this extra server. The fixture server is
				// stopped in Dispose.
				NetReceiver.SetReceiveFunction(null);
				full.Stop();
			}
		}
	}
}
