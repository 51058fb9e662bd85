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
using PROTOCOL.GAME.SYS;
using ServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// The social screens through their real forms: each is opened the way the game opens it (FormsManager_UGUI.LoadForm,
	// as the Main HUD buttons do), clicked and typed into through the player console, and its requests reach the
	// in-process server stand-in decoded; the server's answers are fed to the form methods the packet handlers call.
	[Collection("Engine")]
	public class SocialTests : IDisposable
	{
		/// <summary>
		/// The one scripted answer: a character search returns two players, person 7 and person 8
		/// (the second with a clan), so Receive adds three entries to m_received, the ack and two
		/// infos.
		/// </summary>
		const string REPLIES =
			"on GS_MULTIPLE_CHAR_SEARCH_REQ\n" +
			"GS_MULTIPLE_CHAR_SEARCH_ACK i32TotalCharNum=2\n" +
			"+ CHAR_SEARCH_INFO i64CharPersonID=7 i32CharLevel=12 szCharName=Zed\n" +
			"+ CHAR_SEARCH_INFO i64CharPersonID=8 i32CharLevel=30 szCharName=Alina szGuildName=Wolves ui8GuildRank=5 ui8GuildDecalColorID=3\n";

		readonly GameServerStandIn m_server;
		readonly PlayerConsole m_console;
		/// <summary>
		/// Holds the search ack followed by its CHAR_SEARCH_INFO records, in the order read, for
		/// the search test to take apart.
		/// </summary>
		readonly List<object> m_received = new List<object>();

		static FormsManager_UGUI Forms
		{
			get { return NrTSingleton<FormsManager_UGUI>.Instance; }
		}

		static NkFriendInfo Friends
		{
			get { return NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo; }
		}

		public SocialTests()
		{
			Forms.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			PlayerLoop.AddFrameHook(Forms.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			m_console = new PlayerConsole(1, false);

			m_server = new GameServerStandIn(REPLIES, null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
			NetReceiver.SetReceiveFunction(Receive);
		}

		public void Dispose()
		{
			NrTSingleton<NewGuildManager>.Instance.Clear();
			// The ids are copied into a list before deleting, so DelFriend never changes the
			// collection being enumerated.
			foreach (long id in Friends.GetFriendInfoValues().Select(f => (long)f.nPersonID).ToList())
			{
				Friends.DelFriend(id);
			}
			Forms.DeleteAll();
			PlayerLoop.Reset();
			NetReceiver.SetReceiveFunction(null);
			BaseNet_Game.GetInstance().Quit();
			m_server.Stop();
		}

		// what the server sends, read as the packet handlers read it
		int Receive(byte[] buffer, int index, PacketHeader header)
		{
			NkDeserializePacket reader = new NkDeserializePacket(buffer, index);
			// The ack is followed in the buffer by i32TotalCharNum info records, which are read
			// one after another and stored after it.
			if (header.type == (int)eGAME_PACKET_ID.GS_MULTIPLE_CHAR_SEARCH_ACK)
			{
				GS_MULTIPLE_CHAR_SEARCH_ACK ack = reader.GetPacket<GS_MULTIPLE_CHAR_SEARCH_ACK>();
				m_received.Add(ack);
				for (int i = 0; i < ack.i32TotalCharNum; i++)
				{
					m_received.Add(reader.GetPacket<CHAR_SEARCH_INFO>());
				}
			}
			return reader.TotalReadByte;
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

		void WaitForReplies(int count)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (m_received.Count < count)
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "no reply from the server");
				NetReceiver.Update();
				System.Threading.Thread.Sleep(5);
			}
		}

		/// <summary>
		/// Returns the console's reply so a caller can inspect it; the assertion already requires
		/// it to start with "clicked".
		/// </summary>
		string Click(Form_UGUI form, string path)
		{
			string result = m_console.Execute("click " + PathOf(form.Panel.transform) + "/" + path);
			Assert.StartsWith("clicked", result);
			return result;
		}

		void Type(Form_UGUI form, string path, string text)
		{
			Assert.StartsWith("typed", m_console.Execute("type " + PathOf(form.Panel.transform) + "/" + path + " " + text));
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		static string TextAt(Form_UGUI form, string path)
		{
			return form.Panel.transform.Find(path).GetComponent<Text>().text;
		}

		/// <summary>
		/// i8UserPlayState 1 marks the friend online and 0 offline; the friends list's online-only
		/// filter shows only the 1s.
		/// </summary>
		static USER_FRIEND_INFO Friend(int personID, string name, short level, bool online)
		{
			USER_FRIEND_INFO info = new USER_FRIEND_INFO();
			info.nPersonID = personID;
			info.szName = name.ToCharArray();
			info.i16Level = level;
			info.i8UserPlayState = (sbyte)(online ? 1 : 0);
			return info;
		}

		static List<string> RowTexts(Form_UGUI form, string listPath, string textName)
		{
			// GetComponentsInChildren skips inactive objects by default, so rows hidden by a
			// filter are not read; texts are matched by object name and come in hierarchy order.
			return form.Panel.transform.Find(listPath).GetComponentsInChildren<Text>()
				.Where(t => t.name == textName).Select(t => t.text).ToList();
		}

		[Fact]
		public void MessageBoxes_AnswerThroughTheirCallbacks()
		{
			List<object> answers = new List<object>();
			MsgBoxDlg_UGUI box = (MsgBoxDlg_UGUI)Forms.LoadForm(G_ID_UGUI.MSGBOX_DLG);
			Assert.False(box.Panel.activeSelf);
			// Each callback receives the object passed after it, so cancelling reports "no n";
			// answering also closes the box.
			box.SetMsg(o => answers.Add("yes " + o), "y", o => answers.Add("no " + o), "n", "QUIT", "Leave the game?", eMsgType.MB_OK_CANCEL);
			Assert.Equal("Leave the game?", TextAt(box, "popup/txt_body"));
			Assert.Equal("CANCEL", TextAt(box, "popup/btn_cancel/btn_txt"));
			Click(box, "popup/btn_cancel");
			Assert.Equal(new object[] { "no n" }, answers);
			Assert.Null(Forms.GetForm(G_ID_UGUI.MSGBOX_DLG));

			box = (MsgBoxDlg_UGUI)Forms.LoadForm(G_ID_UGUI.MSGBOX_DLG);
			box.SetMsg(o => answers.Add("ok"), null, "NOTE", "Saved.", eMsgType.MB_OK);
			// An MB_OK box hides the cancel button and needs no cancel callback.
			Assert.False(box.Panel.transform.Find("popup/btn_cancel").gameObject.activeSelf);
			Click(box, "popup/btn_ok");
			Assert.Equal("ok", answers.Last());

			// a server notice comes while a question is open: its OK answers nothing
			box = (MsgBoxDlg_UGUI)Forms.LoadForm(G_ID_UGUI.MSGBOX_DLG);
			box.SetMsg(o => answers.Add("leave"), null, "LEAVE", "Leave the clan?", eMsgType.MB_OK_CANCEL);
			// The notice is shown while the question is open; the question's OK must then run
			// neither callback, so the last answer stays "ok".
			NrTSingleton<UnityForms.FormsManager>.Instance.ShowMessageBox("NOTICE", "Maintenance soon.", eMsgType.MB_OK, null);
			Click(box, "popup/btn_ok");
			Assert.Equal("ok", answers.Last());

			MsgBox_MailConfirmationDlg_UGUI confirm = (MsgBox_MailConfirmationDlg_UGUI)Forms.LoadForm(G_ID_UGUI.MSGBOX_MAIL_CONFIRMATION);
			// The value 42 is handed back unchanged to the confirm callback.
			confirm.SetMsg(o => answers.Add("delete " + o), 42L, null, null, "Are you sure you want to delete this message?");
			Click(confirm, "Delete Message/ConfirmButton");
			Assert.Equal("delete 42", answers.Last());

			GenericConfirmDlg_UGUI yesNo = (GenericConfirmDlg_UGUI)Forms.LoadForm(G_ID_UGUI.GENERIC_CONFIRM_DLG);
			yesNo.SetOnConfirm(() => answers.Add("move"));
			// Cancel runs no callback, so the last answer is still the earlier "delete 42".
			Click(yesNo, "popup/BTN Cancel");
			Assert.Equal("delete 42", answers.Last());
			yesNo = (GenericConfirmDlg_UGUI)Forms.LoadForm(G_ID_UGUI.GENERIC_CONFIRM_DLG);
			yesNo.SetOnConfirm(() => answers.Add("move"));
			Click(yesNo, "popup/BTN Confirm");
			Assert.Equal("move", answers.Last());
		}

		[Fact]
		public void MessageBox_WithAnAutoCloseTime_AnswersNoWhenTheTimeComes()
		{
			List<object> answers = new List<object>();
			MsgBoxDlg_UGUI box = (MsgBoxDlg_UGUI)Forms.LoadForm(G_ID_UGUI.MSGBOX_DLG);
			box.SetMsg(o => answers.Add("yes"), null, o => answers.Add("no"), null, "RECONNECT", "Try again?", eMsgType.MB_OK_CANCEL);
			// The box closes itself one second from now. After 0.5 s nothing has happened. At 1.1
			// s the time has passed, and the box answers through its cancel callback and closes.
			box.AutoCloseTime = Time.time + 1f;

			PlayerLoop.RunFrame(0.5f);
			Assert.Empty(answers);
			PlayerLoop.RunFrame(0.6f);
			Assert.Equal(new object[] { "no" }, answers);
			Assert.Null(Forms.GetForm(G_ID_UGUI.MSGBOX_DLG));
		}

		[Fact]
		public void ClickBlocker_ClosesOnTheItemMoveAnswer_AndCallsBackOnlyOnSuccess()
		{
			// the loadout's gear selector, Remove: the leader's gear goes back to the inventory behind the blocker
			NkCharManager chars = NrTSingleton<NkCharManager>.Instance;
			chars.Init(false);
			chars.SetMyChar(new GS_LOAD_CHAR_NFY { PersonID = 77 });
			chars.SetChar(new NEW_MAKECHAR_INFO { PersonID = 77, CharUnique = 5 }, false, false);
			chars.GetCharPersonInfo(1).SetSoldierInfo(0, new SOLDIER_INFO { SolID = 1001, CharKind = 101, Level = 5, Rank = 1 });
			chars.GetCharPersonInfo(1).GetSoldierInfoFromSolID(1001).SetItem(new ITEM { m_nItemID = 55, m_nItemUnique = 40001, m_nItemNum = 1 });
			BattleLoadoutDlg_UGUI loadout = (BattleLoadoutDlg_UGUI)Forms.LoadForm(G_ID_UGUI.BATTLE_LOADOUT_DLG);
			// Removing the leader's gear sends an item move for item 55 and leaves the click
			// blocker open until the answer arrives.
			loadout.OnGearItemRemoved();
			Assert.Equal(55, Request<GS_ITEM_MOVE_REQ>().m_nSrcItemID);
			List<long> moved = new List<long>();
			ClickBlockerDlg_UGUI blocker = (ClickBlockerDlg_UGUI)Forms.GetForm(G_ID_UGUI.CLICK_BLOCKER_DLG);
			blocker.SetItemMoveCallback(55, id => moved.Add(id));
			GS_ITEM_MOVE_ACK failed = new GS_ITEM_MOVE_ACK();
			// A reply for item 55 with m_nResult 3 closes the blocker without calling back.
			failed.m_nResult = 3;
			failed.m_cDestItemInfo.m_nItemID = 55;
			blocker.OnAck(failed);
			Assert.Empty(moved);
			Assert.Null(Forms.GetForm(G_ID_UGUI.CLICK_BLOCKER_DLG));

			blocker = (ClickBlockerDlg_UGUI)Forms.LoadForm(G_ID_UGUI.CLICK_BLOCKER_DLG);
			blocker.SetItemMoveCallback(55, id => moved.Add(id));
			GS_ITEM_MOVE_ACK done = new GS_ITEM_MOVE_ACK();
			// With the result left at its default, the reply for item 55 calls back with 55.
			done.m_cDestItemInfo.m_nItemID = 55;
			blocker.OnAck(done);
			Assert.Equal(new long[] { 55 }, moved);
		}

		[Fact]
		public void RecipientList_ListsFriends_AndATapOpensAComposeScreenForThem()
		{
			RecipientListDlg_UGUI empty = (RecipientListDlg_UGUI)Forms.LoadForm(G_ID_UGUI.RECIPIENT_LIST_DLG);
			// With no friends the recipient list shows its empty state instead of the scroll view.
			Assert.True(empty.Panel.transform.Find("popup/no_recipient").gameObject.activeSelf);
			Assert.False(empty.Panel.transform.Find("popup/ScrollView").gameObject.activeSelf);
			Click(empty, "popup/btn_close");
			// Three frames let the closed form be removed before the check.
			m_console.RunFrames(3);
			Assert.Null(Forms.GetForm(G_ID_UGUI.RECIPIENT_LIST_DLG));

			Friends.AddFriend(Friend(5, "Mara", 14, true));
			RecipientListDlg_UGUI list = (RecipientListDlg_UGUI)Forms.LoadForm(G_ID_UGUI.RECIPIENT_LIST_DLG);
			Assert.False(list.Panel.transform.Find("popup/no_recipient").gameObject.activeSelf);
			Assert.Equal(new[] { "Mara" }, RowTexts(list, "popup/ScrollView/Control Panel", "player_txt"));
			Assert.Equal(new[] { "14" }, RowTexts(list, "popup/ScrollView/Control Panel", "lvl"));

			Click(list, "popup/ScrollView/Control Panel/friend_widget(Clone)");
			MailSendDlg_UGUI send = (MailSendDlg_UGUI)Forms.GetForm(G_ID_UGUI.MAIL_SEND_DLG);
			Assert.Equal("Mara", TextAt(send, "popup/recipient/txt_player_name"));
			// Picking a friend opens the compose screen addressed to them, with a prefilled
			// request for help.
			Assert.Equal("Could you help me out?", TextAt(send, "popup/message/txt_message"));
		}

		[Fact]
		public void RecipientList_WithFriends_AddFriendsOpensTheFriendsList()
		{
			Friends.AddFriend(Friend(5, "Mara", 14, true));
			Friends.AddFriend(Friend(6, "Dax", 31, false));
			RecipientListDlg_UGUI recipients = (RecipientListDlg_UGUI)Forms.LoadForm(G_ID_UGUI.RECIPIENT_LIST_DLG);
			Click(recipients, "popup/btn_add_friends");
			FriendDlg_UGUI dlg = (FriendDlg_UGUI)Forms.GetForm(G_ID_UGUI.FRIEND_DLG);
			// Friends are listed by name, so the friend added second comes first.
			Assert.Equal(new[] { "Dax", "Mara" }, RowTexts(dlg, "popup/friend_list/ScrollView/Content Panel", "txt_player_name"));
			Assert.Equal("TOTAL FRIENDS", TextAt(dlg, "popup/txt_total_friends"));
		}

		[Fact]
		public void FriendsList_SortsFiltersOnline_AndFollowsTheServersFriendUpdates()
		{
			Friends.AddFriend(Friend(5, "Mara", 14, true));
			Friends.AddFriend(Friend(6, "Dax", 31, false));
			FriendDlg_UGUI dlg = (FriendDlg_UGUI)Forms.LoadForm(G_ID_UGUI.FRIEND_DLG);
			const string LIST = "popup/friend_list/ScrollView/Content Panel";

			Assert.Equal(new[] { "Dax", "Mara" }, RowTexts(dlg, LIST, "txt_player_name"));
			Assert.Equal("2", TextAt(dlg, "popup/txt_friends"));
			Assert.Equal(new[] { "NO CLAN", "NO CLAN" }, RowTexts(dlg, LIST, "txt_clan_name"));
			// The sort button cycles its modes. After two presses it reads "Player Level" and the
			// level-31 friend leads the level-14 one, so level sorts highest first. A third press
			// returns to "Name".
			Click(dlg, "popup/btn_sort");
			Click(dlg, "popup/btn_sort");
			Assert.Equal("Player Level", TextAt(dlg, "popup/btn_sort/label_sort"));
			Assert.Equal(new[] { "Dax", "Mara" }, RowTexts(dlg, LIST, "txt_player_name"));
			Click(dlg, "popup/btn_sort");
			Assert.Equal("Name", TextAt(dlg, "popup/btn_sort/label_sort"));

			// Only the friend added as online remains, with an online icon, so the empty label
			// stays hidden.
			Click(dlg, "popup/online_only/CheckBox");
			Assert.Equal(new[] { "Mara" }, RowTexts(dlg, LIST, "txt_player_name"));
			Assert.True(dlg.Panel.transform.Find(LIST).GetComponentsInChildren<Transform>().Any(t => t.name == "icon_online"));
			Assert.False(dlg.Panel.transform.Find("popup/label_noFriends").gameObject.activeSelf);

			// GS_FRIEND_LOGOUT_NFY / GS_FRIEND_LOGIN_NFY: the friend's state changes and the list is refreshed
			Friends.UpdateFriend(Friend(5, "Mara", 14, false));
			// RefreshItems rebuilds the rows from the friend data and one frame applies it. With
			// the only online friend now offline, the list empties and the label switches to its
			// online-only wording.
			dlg.RefreshItems();
			m_console.RunFrames(1);
			Assert.Empty(RowTexts(dlg, LIST, "txt_player_name"));
			Assert.Equal("None of your friends is online.", TextAt(dlg, "popup/label_noFriends"));
			Friends.UpdateFriend(Friend(6, "Dax", 31, true));
			dlg.RefreshItems();
			m_console.RunFrames(1);
			Assert.Equal(new[] { "Dax" }, RowTexts(dlg, LIST, "txt_player_name"));

			// GS_ADD_FRIEND_ACK / GS_DEL_FRIEND_ACK: the friend joins or leaves the list
			Friends.AddFriend(Friend(7, "Zed", 12, true));
			// The online filter is still on, so only the new online friend shows. The total counts
			// both remaining friends, offline included: 2.
			Friends.DelFriend(6);
			dlg.RefreshItems();
			m_console.RunFrames(1);
			Assert.Equal(new[] { "Zed" }, RowTexts(dlg, LIST, "txt_player_name"));
			Assert.Equal("2", TextAt(dlg, "popup/txt_friends"));
		}

		[Fact]
		public void FriendsList_WithNoFriends_SaysSo()
		{
			// the mail's recipient list (MailDlg_UGUI.OnClickSend) with no friends offers to add some
			RecipientListDlg_UGUI recipients = (RecipientListDlg_UGUI)Forms.LoadForm(G_ID_UGUI.RECIPIENT_LIST_DLG);
			Click(recipients, "popup/btn_add_friends");
			FriendDlg_UGUI dlg = (FriendDlg_UGUI)Forms.GetForm(G_ID_UGUI.FRIEND_DLG);

			// With no friends at all the label gives the plain empty wording and the count reads
			// 0.
			Assert.True(dlg.Panel.transform.Find("popup/label_noFriends").gameObject.activeSelf);
			Assert.Equal("You have no friends yet.", TextAt(dlg, "popup/label_noFriends"));
			Assert.Equal("0", TextAt(dlg, "popup/txt_friends"));
		}

		[Fact]
		public void AddFriend_SearchesByName_ListsThePlayersFoundWhoAreNotFriends_AndAPickedOneGetsARequest()
		{
			Friends.AddFriend(Friend(7, "Zed", 12, true));
			FriendDlg_UGUI friends = (FriendDlg_UGUI)Forms.LoadForm(G_ID_UGUI.FRIEND_DLG);
			Click(friends, "popup/btn_add");
			AddFriendDlg_UGUI add = (AddFriendDlg_UGUI)Forms.GetForm(G_ID_UGUI.FRIEND_ADD_DLG);
			Click(add, "popup/btn_search");
			Assert.False(add.Panel.activeSelf);

			GenericSearchDlg_UGUI search = (GenericSearchDlg_UGUI)Forms.GetForm(G_ID_UGUI.GENERIC_SEARCH_DLG);
			Assert.Equal("FIND A FRIEND", TextAt(search, "popup/txt_title"));
			// Two letters leave the confirm button hidden; the full name brings it back.
			Type(search, "popup/input", "al");
			Assert.False(search.Panel.transform.Find("popup/btn_confirm").gameObject.activeSelf);
			Type(search, "popup/input", "ALina");
			Click(search, "popup/btn_confirm");

			// The searched name is sent in lower case: "ALina" becomes "alina".
			Assert.Equal("alina", TKString.NEWString(Request<GS_MULTIPLE_CHAR_SEARCH_REQ>().szCharName));
			// Three entries are expected: the ack plus the two players it reports.
			WaitForReplies(3);
			GS_MULTIPLE_CHAR_SEARCH_ACK ack = (GS_MULTIPLE_CHAR_SEARCH_ACK)m_received[0];
			CHAR_SEARCH_INFO[] found = m_received.Skip(1).Cast<CHAR_SEARCH_INFO>().ToArray();
			// The result goes to the add-friend form as the search reply's handler would pass it.
			// Person 7 is already a friend, so only person 8 is listed.
			add.SetCharacterList(ack.i32TotalCharNum, ref found);

			GenericPlayerListDlg_UGUI list = (GenericPlayerListDlg_UGUI)Forms.GetForm(G_ID_UGUI.GENERIC_PLAYER_LIST_DLG);
			Assert.True(list.Panel.activeSelf);
			Assert.Equal("PLAYERS FOUND", TextAt(list, "popup/txt_header"));
			const string LIST = "popup/ScrollView/Content Panel";
			Assert.Equal(new[] { "Alina" }, RowTexts(list, LIST, "txt_player_name"));
			Assert.Equal(new[] { "Wolves" }, RowTexts(list, LIST, "txt_clan_name"));
			Assert.Equal(new[] { "LEADER" }, RowTexts(list, LIST, "txt_clan_title"));
			Assert.Equal(new[] { "30" }, RowTexts(list, LIST, "txt_lvl"));
			// Showing the results closes the search form.
			Assert.Null(Forms.GetForm(G_ID_UGUI.GENERIC_SEARCH_DLG));
			// a player picked from the list gets a friend request
			Click(list, LIST + "/player_info(Clone)/content");
			// The friend request carries the found player's name as the server spelled it, not as
			// it was typed.
			Assert.Equal("Alina", TKString.NEWString(Request<GS_FRIEND_APPLY_REQ>().name));
		}

		[Fact]
		public void AddFriend_SearchWithoutResults_ShowsTheErrorInTheSearchBox()
		{
			AddFriendDlg_UGUI add = (AddFriendDlg_UGUI)Forms.LoadForm(G_ID_UGUI.FRIEND_ADD_DLG);
			// Opens the search form directly, then answers it with zero results.
			add.OnAddFriendSearch();
			CHAR_SEARCH_INFO[] none = new CHAR_SEARCH_INFO[0];
			add.SetCharacterList(0, ref none);

			GenericSearchDlg_UGUI search = (GenericSearchDlg_UGUI)Forms.GetForm(G_ID_UGUI.GENERIC_SEARCH_DLG);
			Assert.True(search.Panel.transform.Find("popup/txt_error").gameObject.activeSelf);
			Assert.Equal("No player has that name.", TextAt(search, "popup/txt_error"));
			Assert.Null(Forms.GetForm(G_ID_UGUI.GENERIC_PLAYER_LIST_DLG));

			search.OnBackButton();
			Assert.True(add.Panel.activeSelf);
			Click(add, "popup/btn_suggested");
			MsgBox_NoEventDlg_UGUI notice = (MsgBox_NoEventDlg_UGUI)Forms.GetForm(G_ID_UGUI.MSGBOX_NO_EVENT);
			Assert.Equal("SUGGESTED FRIENDS", TextAt(notice, "popup/TitleText"));
		}

		static List<string> ChatLines(ChatDlg_UGUI chat, string panel)
		{
			// Rows come in two layouts: plain lines keep their text under "txt", others under
			// "text/body_txt". A row with neither makes GetComponent fail on null.
			return chat.Panel.transform.Find("popup/" + panel + "/Content Panel").Cast<Transform>()
				.Select(row => row.Find("txt") ?? row.Find("text/body_txt")).Select(t => t.GetComponent<Text>().text).ToList();
		}

		[Fact]
		public void GlobalChat_SendsTypedLines_AndShowsReceivedOnes()
		{
			ChatDlg_UGUI chat = (ChatDlg_UGUI)Forms.LoadForm(G_ID_UGUI.CHAT_DLG);
			Assert.False(chat.Panel.transform.Find("popup/tabs/tab_clan").gameObject.activeSelf);
			// Without a clan the clan tab is replaced by a disabled one that explains itself in
			// the system message line.
			Click(chat, "popup/tabs/tab_clan_disabled");
			Assert.Equal("Join a clan to chat with it.", GameObject.Find("SystemMessage").GetComponentInChildren<Text>().text);

			// Typing into the input submits the line: it goes out with ChatType 0 for global chat
			// and the input is emptied.
			Type(chat, "popup/input", "hello survivors");
			GS_CHAT_REQ req = Request<GS_CHAT_REQ>();
			Assert.Equal(0, req.ChatType);
			Assert.Equal("hello survivors", TKString.NEWString(req.szChatStr));
			Assert.Equal(string.Empty, TextAt(chat, "popup/input/txt_input"));

			// GS_CHAT_ACK (global): the line is pushed and the open chat refreshed
			NrTSingleton<ChatManager>.Instance.PushMsg(CHAT_TYPE.GENERAL, ChatManager.GetChatNameStr("Mara", true), 5, "hello survivors");
			NrTSingleton<ChatManager>.Instance.PushSystemMsg("NOTICE", "Server restarts soon", "303");
			chat.GlobalRefresh();
			m_console.RunFrames(1);
			List<string> lines = ChatLines(chat, "global");
			// Only the last two lines are compared because the singleton ChatManager still holds
			// lines pushed by earlier tests.
			Assert.Equal(new[] { "hello survivors", "Server restarts soon" }, lines.Skip(lines.Count - 2));
			Transform row = chat.Panel.transform.Find("popup/global/Content Panel").Cast<Transform>().Last(r => r.Find("txt") != null);
			// The sender is shown in upper case inside brackets, and the send time as a relative
			// "... ago".
			Assert.Equal("[MARA]", row.Find("name_txt").GetComponent<Text>().text);
			Assert.EndsWith(" ago", row.Find("sent_txt").GetComponent<Text>().text);
		}

		[Fact]
		public void ClanChat_OpensForClanMembers_AndShowsJoinsAndLines()
		{
			GS_NEWGUILD_INFO_ACK info = new GS_NEWGUILD_INFO_ACK();
			info.GuildInfo.i64GuildID = 77;
			// Registering clan info makes the local player a clan member, which enables the clan
			// tab.
			NrTSingleton<NewGuildManager>.Instance.AddGuildInfo(info);
			ChatDlg_UGUI chat = (ChatDlg_UGUI)Forms.LoadForm(G_ID_UGUI.CHAT_DLG);

			Click(chat, "popup/tabs/tab_clan");
			Assert.True(chat.Panel.transform.Find("popup/clan").gameObject.activeSelf);
			Assert.False(chat.Panel.transform.Find("popup/global").gameObject.activeSelf);
			Assert.True(chat.Panel.transform.Find("popup/btn_shard_request").gameObject.activeSelf);

			Type(chat, "popup/input", "raid at noon");
			GS_CHAT_REQ req = Request<GS_CHAT_REQ>();
			// Lines typed on the clan tab go out with ChatType 1.
			Assert.Equal(1, req.ChatType);
			Assert.Equal("raid at noon", TKString.NEWString(req.szChatStr));

			// GS_CHAT_ACK (clan): a join notice and a line
			NrTSingleton<ChatManager>.Instance.PushClanMsg(CHAT_TYPE.GUILD_JOINED, "[Dax]", 6, "joined the clan");
			NrTSingleton<ChatManager>.Instance.PushClanMsg(CHAT_TYPE.GUILD, "[Mara]", 5, "raid at noon");
			chat.ClanRefresh();
			m_console.RunFrames(1);
			List<string> lines = ChatLines(chat, "clan");
			Assert.Equal(new[] { "joined the clan", "raid at noon" }, lines.Skip(lines.Count - 2));
			Assert.Contains(chat.Panel.transform.Find("popup/clan/Content Panel").Cast<Transform>(), r => r.name == "player_join(Clone)");

			// GS_CHAT_LINK_ACK: a member's shard request, its row's label beside the shard count
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
			NkCharManager chars = NrTSingleton<NkCharManager>.Instance;
			chars.Init(false);
			chars.SetMyChar(new GS_LOAD_CHAR_NFY { PersonID = 77 });
			chars.SetChar(new NEW_MAKECHAR_INFO { PersonID = 77, CharUnique = 5 }, false, false);
			SOLDIER_INFO[] sol = { new SOLDIER_INFO { SolID = 77, CharKind = 101 } };
			ITEM[] items = new ITEM[0];
			byte[] positions = new byte[6];
			// One linked soldier, no items and six position bytes make a shard request row.
			NrTSingleton<ChatManager>.Instance.PushClanLinkMsg(CHAT_TYPE.GUILD_LINK, SQUAD_LINK_TYPE.SOLDIER, "[Mara]", 5, "", 1, ref sol, ref items, ref positions);
			chat.ClanRefresh();
			m_console.RunFrames(1);
			Assert.Equal("Owned", TextAt(chat, "popup/clan/Content Panel/shard_request(Clone)/donation/owned_lbl"));
		}

		[Fact]
		public void Chat_ReceivedLinesReachTheCommandBox_AndATypedLineGoesToTheServer()
		{
			ChatManager chat = NrTSingleton<ChatManager>.Instance;
			// The queue is drained first so the command box log only holds the three lines pushed
			// below.
			while (chat.GetChatMsgCount() > 0)
			{
				chat.ChatMsgDequeue();
			}
			CommandBoxDlg_UGUI box = (CommandBoxDlg_UGUI)Forms.LoadForm(G_ID_UGUI.COMMAND_BOX_DLG);
			chat.PushMsg(CHAT_TYPE.GENERAL, ChatManager.GetChatNameStr("Mara", true), 5, "anyone near the mall?");
			chat.PushClanMsg(CHAT_TYPE.GUILD, "[Dax]", 6, "raid at noon");
			chat.PushSystemMsg("NOTICE", "Server restarts soon", "303");
			m_console.RunFrames(1);

			string log = TextAt(box, "popup/txt_log");
			// The command box logs lines from both the global and clan queues, in push order, one
			// per line.
			Assert.Contains("anyone near the mall?\nraid at noon\nServer restarts soon\n", log);
			Assert.Equal("[Mara]", chat.ChatMsgQueue.Last(m => m.type == CHAT_TYPE.GENERAL).name);
			Assert.Equal("raid at noon", chat.ClanMsgQueue.Last().msg);
			Assert.Equal(CHAT_TYPE.SYSTEM, chat.ChatMsgQueue.Last().type);

			// The typed command travels as an ordinary global chat line when send is clicked.
			Type(box, "popup/Enter_recipient", "/lu 0");
			Click(box, "popup/btn_send");
			GS_CHAT_REQ req = Request<GS_CHAT_REQ>();
			Assert.Equal((int)CHAT_TYPE.GENERAL, req.ChatType);
			Assert.Equal("/lu 0", TKString.NEWString(req.szChatStr));
		}

		[Fact]
		public void ChatManager_KeepsTheLastFiftyLines_AndDropsAnsweredShardRequests()
		{
			ChatManager chat = NrTSingleton<ChatManager>.Instance;
			for (int i = 0; i < 60; i++)
			{
				chat.PushMsg(CHAT_TYPE.GENERAL, "[Bot]", 9, "line " + i);
			}
			Assert.Equal(50, chat.ChatMsgQueue.Count);
			Assert.Equal("line 10", chat.ChatMsgQueue.First().msg);

			SOLDIER_INFO[] sol = { new SOLDIER_INFO { SolID = 77, CharKind = 3 } };
			ITEM[] items = new ITEM[0];
			byte[] positions = new byte[6];
			chat.PushClanLinkMsg(CHAT_TYPE.GUILD_LINK, SQUAD_LINK_TYPE.SOLDIER, "[Mara]", 5, "", 1, ref sol, ref items, ref positions);
			Assert.Equal(77, chat.ClanMsgQueue.Last().solInfo[0].SolID);
			// Shard requests are removed by the linked soldier's id, here 77.
			chat.RemoveClanLinkMsg(77);
			Assert.DoesNotContain(chat.ClanMsgQueue, m => m.type == CHAT_TYPE.GUILD_LINK && m.solInfo[0].SolID == 77);
		}

		[Fact]
		public void Whisper_RoomsFollowTheServersNotices_AndTheInviteBoxAnswers()
		{
			WhisperManager whisper = NrTSingleton<WhisperManager>.Instance;
			// Two users join room 31, which is then made the current room; user 6's chat state is
			// later set to 2.
			whisper.AddUser(31, 5, "Mara", 1, 0, 0);
			whisper.AddUser(31, 6, "Dax", 1, 0, 0);
			whisper.ChangeRoom(31);
			whisper.PushText(31, "[Mara]", 5, "psst", 0, false);
			whisper.SetUserStateChange(6, 31, 2);
			Assert.Equal(31, whisper.CurrentRoom);
			Assert.Equal("psst", whisper.GetRoom(31).GetMsgs().Last().msg);
			Assert.Equal(2, whisper.GetRoom(31).GetUsers()[6].m_i8ChatState);
			whisper.DelUser(31, 6);
			Assert.Equal(new long[] { 5 }, whisper.GetRoom(31).GetUsers().Keys);
			// Deleting the current room also resets CurrentRoom to -1.
			whisper.DelRoom(31);
			Assert.Null(whisper.GetRoom(31));
			Assert.Equal(-1, whisper.CurrentRoom);

			// GS_WHISPER_INVITE_ACK asks the player through the message box
			MsgBoxDlg_UGUI box = (MsgBoxDlg_UGUI)Forms.LoadForm(G_ID_UGUI.MSGBOX_DLG);
			box.SetMsg(whisper.WhisperApplyYesDelegate, null, whisper.WhisperApplyNoDelegate, null, "WHISPER", "Mara invites you", eMsgType.MB_OK_CANCEL);
			// The whisper manager's own delegates answer the invite: cancel sets WindowClose and
			// OK clears it.
			Click(box, "popup/btn_cancel");
			Assert.True(whisper.WindowClose);
			box = (MsgBoxDlg_UGUI)Forms.LoadForm(G_ID_UGUI.MSGBOX_DLG);
			box.SetMsg(whisper.WhisperApplyYesDelegate, null, whisper.WhisperApplyNoDelegate, null, "WHISPER", "Mara invites you", eMsgType.MB_OK_CANCEL);
			Click(box, "popup/btn_ok");
			Assert.False(whisper.WindowClose);
		}

		[Fact]
		public void SystemMessages_ShowAboveTheFormsForAFewSeconds()
		{
			// A FAIL message is drawn in red; the message without a type is shown after it.
			Main_UI_SystemMessage_UGUI.ADDMessage("Not enough resources.", SYSTEM_MESSAGE_TYPE.FAIL);
			Main_UI_SystemMessage_UGUI.ADDMessage("Clan chat needs a clan.");

			Transform hud = GameObject.Find("SystemMessage").transform;
			Assert.Equal("SYSTEMMESSAGE", hud.parent.name);
			Text[] lines = hud.GetComponentsInChildren<Text>();
			Assert.Equal(new[] { "Not enough resources.", "Clan chat needs a clan." }, lines.Select(t => t.text));
			Assert.Equal(Color.red, lines[0].color);

			// A 3.5-second frame outlasts both messages, so none remain.
			PlayerLoop.RunFrame(3.5f);
			Assert.Empty(hud.GetComponentsInChildren<Text>());
		}
	}
}
