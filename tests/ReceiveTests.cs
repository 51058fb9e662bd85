/*
 * Drives the game client's packet receive path end to end against a local GameServerStandIn. Each
 * test rebuilds the UI scene and tables, registers NrReceiveGame's handlers as NetReceiver's
 * receive function, and connects BaseNet_Game to the server. REPLIES scripts what the server
 * answers: a client request or a SendToAll call sets off a block of replies. WaitFor then pumps
 * NetReceiver until the handled packets show up in the chat, character or connection state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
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
	// Packets sent by the server stand-in reach the NrReceiveGame handler of their id's name (the wiring of GameMain).
	[Collection("Engine")]
	public class ReceiveTests : IDisposable
	{
		/// <summary>
		/// Each "on" line opens a block that the named request or SendToAll name triggers, and the
		/// lines under it are the packets sent back, in order; '+' lines add records to the packet
		/// above them. Under EQUIP, nItemCount=1,2 gives soldier 1001 the first ITEM (555) and
		/// soldier 1002 the next two (556, 557).
		/// </summary>
		private const string REPLIES =
			"on GS_AUTH_SESSION_REQ\n" +
			"GS_NOTICE_NFY Msg=\"Server restarts soon\"\n" +
			"GS_PLAYER_LEVEL_UP_NFY i32PrevLevel=3 i32CurLevel=4\n" +
			"on GS_FRIEND_APPLY_REQ\n" +
			"# GS_CLOSE_SESSION_ACK: its packet class is CLOSE_SESSION_ACK (no fields), so the bare id, empty body\n" +
			"132\n" +
			"on EQUIP\n" +
			"GS_SOLDIER_EQUIPITEM_NFY SolID=1001,1002,0,0,0,0 nItemCount=1,2,0,0,0,0\n" +
			"+ ITEM m_nItemID=555 m_nItemUnique=8001 m_nItemNum=1 m_nPosType=6 m_nItemPos=3\n" +
			"+ ITEM m_nItemID=556 m_nItemUnique=8001 m_nItemNum=1 m_nPosType=6 m_nItemPos=3\n" +
			"+ ITEM m_nItemID=557 m_nItemUnique=8001 m_nItemNum=1 m_nPosType=6 m_nItemPos=5\n";

		/// <summary>
		/// Started for each test and stopped in Dispose; the client connects to the port it reports
		/// through GamePort.
		/// </summary>
		private readonly GameServerStandIn m_kServer;

		public ReceiveTests()
		{
			string views = Path.Combine(AppContext.BaseDirectory, "Views");
			// ResourceFiles.Folders outlives each test instance, so the Views folder is added only
			// once rather than again for every test.
			if (!ResourceFiles.Folders.Contains(views))
			{
				ResourceFiles.Folders.Add(views);
			}
			// Clears forms and frame hooks left by an earlier test in the Engine collection before
			// the start scene is rebuilt.
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			PlayerLoop.AddFrameHook(NrTSingleton<FormsManager_UGUI>.Instance.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			Assert.True(NrTSingleton<NrBaseTableManager>.Instance.LoadTables());
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			// Handlers are registered and routed before connecting, so the first packets the
			// server pushes already find their handler.
			NrReceiveGame.RegisterReceivePacketFunction();
			NetReceiver.SetReceiveFunction(NrReceiveGame.Receive_GamePacket);
			m_kServer = new GameServerStandIn(REPLIES, null, TextWriter.Null);
			m_kServer.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_kServer.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
		}

		public void Dispose()
		{
			// The connection is quit before the receive function is cleared and the server
			// stopped; the close-session test may already have dropped it.
			BaseNet_Game.GetInstance().Quit();
			NetReceiver.SetReceiveFunction(null);
			m_kServer.Stop();
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			PlayerLoop.Reset();
		}

		/// <summary>
		/// Polls done until it holds and fails after 5 seconds. Each pass calls NetReceiver.Update
		/// so that received packets are dispatched to their handlers on the test thread, then
		/// sleeps 5 ms.
		/// </summary>
		private static void WaitFor(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
				NetReceiver.Update();
				System.Threading.Thread.Sleep(5);
			}
		}

		// GS_NOTICE_NFY pushes a system line into the chat; GS_PLAYER_LEVEL_UP_NFY keeps the level-up for its pop-up
		[Fact]
		public void Notice_PushesChatSystemMessage_AndLevelUp_ShowsThePopUp()
		{
			ChatManager chat = NrTSingleton<ChatManager>.Instance;
			// Empties the chat queue so that the first message dequeued after the replies is the
			// notice.
			while (chat.GetChatMsgCount() > 0)
			{
				chat.ChatMsgDequeue();
			}
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_AUTH_SESSION_REQ, new GS_AUTH_SESSION_REQ());

			// The level-up follows the notice in the reply block, so once it is stored the notice
			// has been handled too.
			WaitFor(() => NrTSingleton<LevelUpStorageManager>.Instance.PlayerLeveledUp());
			Assert.Equal("Server restarts soon", chat.ChatMsgDequeue().msg);
			Assert.Equal(4, NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.PlayerLevel);

			// Showing the pop-up takes a frame: RunFrame runs the FormsManager_UGUI.Update hook
			// added in the constructor, and the dialog then reads 4 from i32CurLevel.
			NrTSingleton<LevelUpStorageManager>.Instance.ValidateLevelUp(null);
			PlayerLoop.RunFrame();
			Transform panel = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_LEVELUP_DLG).Panel.transform;
			Assert.Equal("4", panel.Find("level_txt").GetComponent<Text>().text);
		}

		// GS_SOLDIER_EQUIPITEM_NFY: each soldier gets the items counted for it, in the packet's order
		[Fact]
		public void SoldierEquipItem_PutsTheItemsOnTheirSoldiers()
		{
			NkCharManager chars = NrTSingleton<NkCharManager>.Instance;
			// Resets the characters and makes PersonID 42 the player's own, so the packet's SolIDs
			// 1001 and 1002 resolve among this person's soldiers.
			chars.Init(false);
			chars.SetMyChar(new GS_LOAD_CHAR_NFY { PersonID = 42 });
			chars.SetChar(new NEW_MAKECHAR_INFO { PersonID = 42, CharUnique = 5, szCharName = "Rex".ToCharArray() }, false, false);
			NrPersonInfoUser person = chars.GetCharPersonInfo(1);
			person.SetSoldierInfo(0, new SOLDIER_INFO { SolID = 1001, CharKind = 101, Level = 5, Rank = 1, SolPosType = 1 });
			person.SetSoldierInfo(1, new SOLDIER_INFO { SolID = 1002, CharKind = 102, Level = 3, Rank = 1, SolPosType = 1, SolPosIndex = 1 });
			NkSoldierInfo max = person.GetSoldierInfoFromSolID(1001);
			NkSoldierInfo anna = person.GetSoldierInfoFromSolID(1002);

			m_kServer.SendToAll("EQUIP");
			// Soldier 1002 gets the last items in the packet, so its data arriving means both
			// soldiers have been filled.
			WaitFor(() => anna.IsItemReceiveData());
			// Each item lands in the slot given by its m_nItemPos: 555 at 3 for soldier 1001, and
			// 556 at 3 and 557 at 5 for soldier 1002.
			Assert.Equal(555, max.GetEquipItem(3).m_nItemID);
			Assert.Equal(new[] { 556, 557 }, new[] { anna.GetEquipItem(3).m_nItemID, anna.GetEquipItem(5).m_nItemID });
			Assert.Equal(8001, anna.GetEquipItem(5).m_nItemUnique);
		}

		// GS_CLOSE_SESSION_ACK quits the game connection
		[Fact]
		public void CloseSession_QuitsTheConnection()
		{
			// This request sets off the reply block holding the bare id 132. The test passes once
			// the handler has quit the connection.
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_FRIEND_APPLY_REQ, new GS_FRIEND_APPLY_REQ());

			WaitFor(() => !BaseNet_Game.GetInstance().IsConnected());
		}
	}
}
