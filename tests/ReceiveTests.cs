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
		/// The line starting with "#" is a comment inside the script. The level-up follows the
		/// notice, so waiting for it means the notice has already arrived.
		/// </summary>
		private const string REPLIES =
			"on GS_AUTH_SESSION_REQ\n" +
			"GS_NOTICE_NFY Msg=\"Server restarts soon\"\n" +
			"GS_PLAYER_LEVEL_UP_NFY i32PrevLevel=3 i32CurLevel=4\n" +
			"on GS_FRIEND_APPLY_REQ\n" +
			"# GS_CLOSE_SESSION_ACK: its packet class is CLOSE_SESSION_ACK (no fields), so the bare id, empty body\n" +
			"132\n";

		private readonly GameServerStandIn m_kServer;

		public ReceiveTests()
		{
			string views = Path.Combine(AppContext.BaseDirectory, "Views");
			// Folders outlives each test, so the Views folder is added only once.
			if (!ResourceFiles.Folders.Contains(views))
			{
				ResourceFiles.Folders.Add(views);
			}
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			PlayerLoop.AddFrameHook(NrTSingleton<FormsManager_UGUI>.Instance.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			// Tables and texts load before the handlers that use them are registered.
			Assert.True(NrTSingleton<NrBaseTableManager>.Instance.LoadTables());
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			NrReceiveGame.RegisterReceivePacketFunction();
			NetReceiver.SetReceiveFunction(NrReceiveGame.Receive_GamePacket);
			m_kServer = new GameServerStandIn(REPLIES, null, TextWriter.Null);
			m_kServer.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_kServer.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
		}

		public void Dispose()
		{
			BaseNet_Game.GetInstance().Quit();
			NetReceiver.SetReceiveFunction(null);
			m_kServer.Stop();
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			PlayerLoop.Reset();
		}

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
			// Drained, so the first dequeue below is the notice.
			while (chat.GetChatMsgCount() > 0)
			{
				chat.ChatMsgDequeue();
			}
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_AUTH_SESSION_REQ, new GS_AUTH_SESSION_REQ());

			WaitFor(() => NrTSingleton<LevelUpStorageManager>.Instance.PlayerLeveledUp());
			Assert.Equal("Server restarts soon", chat.ChatMsgDequeue().msg);
			Assert.Equal(4, NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.PlayerLevel);

			// The stored level-up opens its pop-up on the next frame.
			NrTSingleton<LevelUpStorageManager>.Instance.ValidateLevelUp(null);
			PlayerLoop.RunFrame();
			Transform panel = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_LEVELUP_DLG).Panel.transform;
			Assert.Equal("4", panel.Find("level_txt").GetComponent<Text>().text);
		}

		// GS_CLOSE_SESSION_ACK quits the game connection
		[Fact]
		public void CloseSession_QuitsTheConnection()
		{
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_FRIEND_APPLY_REQ, new GS_FRIEND_APPLY_REQ());

			// WaitFor is the check: it fails after 5 s if the connection stays up.
			WaitFor(() => !BaseNet_Game.GetInstance().IsConnected());
		}
	}
}
