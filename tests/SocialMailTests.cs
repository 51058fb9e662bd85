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
	// The mail screens through their real forms: the inbox opened as the Main HUD's mail button opens it, its requests
	// answered by the server stand-in, and the answers fed to the form methods the mail packet handlers call.
	[Collection("Engine")]
	public class SocialMailTests : IDisposable
	{
		/// <summary>
		/// Mails 101, 102 and 104 are stamped with this same time, so they read "Today"; the
		/// letter's 1699000000 is 1,000,000 seconds (about 11.6 days) earlier, so its date shows as
		/// something else.
		/// </summary>
		const long NOW = 1700000000;

		// two admin mails in one group with spoils (10 and 20 ammo), a read letter from Mara, a clan invitation
		const string INBOX =
			"on GS_MAILBOX_MINE_REQ\n" +
			"GS_MAILBOX_MINE_ACK i32MailBoxNum=4 i32TotalMailNum=4\n" +
			"+ GS_MAILBOX_INFO i64MailID=101 i64GroupID=9 i64ItemID=101 i32MailType=5 szCharName_Send=Admin ui8IsNew=1 i64DateVary_Send=1700000000\n" +
			"+ GS_MAILBOX_INFO i64MailID=102 i64GroupID=9 i64ItemID=102 i32MailType=5 szCharName_Send=Admin ui8IsNew=1 i64DateVary_Send=1700000000\n" +
			"+ GS_MAILBOX_INFO i64MailID=103 i64GroupID=0 i32MailType=1 szCharName_Send=Mara ui8IsNew=0 i64DateVary_Send=1699000000\n" +
			"+ GS_MAILBOX_INFO i64MailID=104 i64GroupID=0 i32MailType=2 szCharName_Send=Wolves ui8IsNew=1 i64DateVary_Send=1700000000\n" +
			"on GS_MAILBOX_MAILINFO_REQ\n" +
			"GS_MAILBOX_MAILINFO_ACK i32MailType=5 szSendName=Admin szMsg=\"Thanks for playing\" UserItem.m_nItemID=$nMailBoxIdx UserItem.m_nItemUnique=40001 UserItem.m_nItemNum=$nMailBoxIdx\n";

		readonly GameServerStandIn m_server;
		readonly PlayerConsole m_console;
		/// <summary>
		/// Grows by one for every ack Receive hands to a form, so WaitForReplies can wait for a
		/// cumulative count.
		/// </summary>
		readonly List<object> m_received = new List<object>();

		static FormsManager_UGUI Forms
		{
			get { return NrTSingleton<FormsManager_UGUI>.Instance; }
		}

		public SocialMailTests()
		{
			Forms.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			PlayerLoop.AddFrameHook(Forms.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
			LogIn();
			// Pins the server clock to NOW against the client's current time before any form
			// opens; the "Today" assertions depend on it.
			PublicMethod.SERVERTIME = NOW;
			PublicMethod.CLIENTTIME = Time.realtimeSinceStartup;
			m_console = new PlayerConsole(1, false);
			m_server = new GameServerStandIn(INBOX, null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
			// Incoming packets go to this class's Receive instead of the game's handlers, and only
			// while NetReceiver.Update runs, which WaitForReplies does.
			NetReceiver.SetReceiveFunction(Receive);
		}

		// the player's character, as GS_LOAD_CHAR_NFY and the character packets set it at login
		static void LogIn()
		{
			NkCharManager chars = NrTSingleton<NkCharManager>.Instance;
			chars.Init(false);
			GS_LOAD_CHAR_NFY load = new GS_LOAD_CHAR_NFY();
			load.PersonID = 77;
			chars.SetMyChar(load);
			NEW_MAKECHAR_INFO make = new NEW_MAKECHAR_INFO();
			make.PersonID = 77;
			make.CharUnique = 5;
			make.szCharName = "Rex".ToCharArray();
			chars.SetChar(make, false, false);
		}

		public void Dispose()
		{
			Forms.DeleteAll();
			PlayerLoop.Reset();
			NetReceiver.SetReceiveFunction(null);
			BaseNet_Game.GetInstance().Quit();
			m_server.Stop();
		}

		// the mailbox packet handlers: they hand what the server sends to the open mail forms
		int Receive(byte[] buffer, int index, PacketHeader header)
		{
			NkDeserializePacket reader = new NkDeserializePacket(buffer, index);
			// The ack carries the count and the GS_MAILBOX_INFO records follow it in the same
			// buffer, so exactly i32MailBoxNum of them are read; with this script that is 4.
			if (header.type == (int)eGAME_PACKET_ID.GS_MAILBOX_MINE_ACK)
			{
				GS_MAILBOX_MINE_ACK ack = reader.GetPacket<GS_MAILBOX_MINE_ACK>();
				GS_MAILBOX_INFO[] infos = new GS_MAILBOX_INFO[ack.i32MailBoxNum];
				for (int i = 0; i < infos.Length; i++)
				{
					infos[i] = reader.GetPacket<GS_MAILBOX_INFO>();
				}
				((MailDlg_UGUI)Forms.GetForm(G_ID_UGUI.MAIL_DLG)).SetRecvList(ack.i32TotalMailNum, infos.Length, ref infos);
				// Recorded only after the form has its rows, so a caller that sees the count rise
				// finds the inbox already filled.
				m_received.Add(ack);
			}
			else if (header.type == (int)eGAME_PACKET_ID.GS_MAILBOX_MAILINFO_ACK)
			{
				GS_MAILBOX_MAILINFO_ACK ack = reader.GetPacket<GS_MAILBOX_MAILINFO_ACK>();
				((MailMessageDlg_UGUI)Forms.GetForm(G_ID_UGUI.MAIL_MESSAGE_DLG)).SetData(ack);
				m_received.Add(ack);
			}
			// Tells the receiver how many bytes were consumed; for packet types not handled here
			// no packet is read from the buffer.
			return reader.TotalReadByte;
		}

		/// <summary>
		/// The count is cumulative for the whole test: 1 once the inbox reply is in, 3 once the two
		/// admin mails' details have also come back.
		/// </summary>
		void WaitForReplies(int count)
		{
			Stopwatch watch = Stopwatch.StartNew();
			// Each pass pumps NetReceiver so Receive runs on this thread, then sleeps 5 ms; after
			// 5 seconds the assertion fails the test.
			while (m_received.Count < count)
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "no reply from the server");
				NetReceiver.Update();
				System.Threading.Thread.Sleep(5);
			}
		}

		/// <summary>
		/// Returns every recorded request of type T in arrival order once at least count of them
		/// exist, so callers can take [0], Last() or the whole list.
		/// </summary>
		List<T> Requests<T>(int count) where T : class
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (true)
			{
				List<T> packets = m_server.GetRequests().Select(r => r.Packet as T).Where(p => p != null).ToList();
				if (packets.Count >= count)
				{
					return packets;
				}
				Assert.True(watch.ElapsedMilliseconds < 5000, "no " + typeof(T).Name + " reached the server");
				System.Threading.Thread.Sleep(5);
			}
		}

		void Click(Form_UGUI form, string path)
		{
			Assert.StartsWith("clicked", m_console.Execute("click " + PathOf(form.Panel.transform) + "/" + path));
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		static string TextAt(Form_UGUI form, string path)
		{
			// Transform.Find returns null for a missing path, so a wrong path ends in a
			// NullReferenceException rather than an assertion message.
			return form.Panel.transform.Find(path).GetComponent<Text>().text;
		}

		static bool ActiveAt(Form_UGUI form, string path)
		{
			return form.Panel.transform.Find(path).gameObject.activeSelf;
		}

		const string ROWS = "popup/ScrollView/Content Panel";

		// the inbox as the Main HUD's mail button opens it, with the server's rows
		MailDlg_UGUI OpenInbox()
		{
			// Loading the inbox makes it send GS_MAILBOX_MINE_REQ; waiting for the first reply
			// guarantees the rows exist before the caller inspects them.
			MailDlg_UGUI inbox = (MailDlg_UGUI)Forms.LoadForm(G_ID_UGUI.MAIL_DLG);
			WaitForReplies(1);
			return inbox;
		}

		static List<Transform> Rows(MailDlg_UGUI inbox)
		{
			// Only active children count as rows, so a row that was removed or hidden no longer
			// appears in the list.
			return inbox.Panel.transform.Find(ROWS).Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
		}

		[Fact]
		public void Inbox_GroupsTheServersMailsIntoRows()
		{
			MailDlg_UGUI inbox = OpenInbox();

			GS_MAILBOX_MINE_REQ req = Requests<GS_MAILBOX_MINE_REQ>(1)[0];
			Assert.Equal(new[] { 0, 10001, 1, 30 }, new[] { req.i32MailType_Begin, req.i32MailType_End, req.i32Page, req.i32PageSize });
			List<Transform> rows = Rows(inbox);
			// The two admin mails share group 9 and fold into one row, so four mails give three
			// rows; only the letter, sent with ui8IsNew=0, has no notification dot.
			Assert.Equal(new[] { "ADMIN", "MARA", "WOLVES" }, rows.Select(r => r.Find("sender_txt").GetComponent<Text>().text));
			Assert.Equal(new[] { "ADMIN", "MAIL", "INVITATION" }, rows.Select(r => r.Find("type_lbl").GetComponent<Text>().text));
			Assert.Equal(new[] { true, false, true }, rows.Select(r => r.Find("notif").gameObject.activeSelf));
			Assert.Equal("Today", rows[0].Find("sent_txt").GetComponent<Text>().text);
			Assert.NotEqual("Today", rows[1].Find("sent_txt").GetComponent<Text>().text);
			Assert.False(ActiveAt(inbox, "popup/no_mail"));
		}

		[Fact]
		public void Inbox_WithoutMail_SaysSo()
		{
			MailDlg_UGUI inbox = (MailDlg_UGUI)Forms.LoadForm(G_ID_UGUI.MAIL_DLG);
			GS_MAILBOX_INFO[] none = new GS_MAILBOX_INFO[0];
			// An empty list is passed straight to the method the packet handler calls, so no
			// server reply is needed to reach the empty state.
			inbox.SetRecvList(0, 0, ref none);

			Assert.True(ActiveAt(inbox, "popup/no_mail"));
			Assert.False(ActiveAt(inbox, "popup/ScrollView"));
			Assert.Equal("You have no messages.", TextAt(inbox, "popup/no_mail/txt_no_mail"));
		}

		[Fact]
		public void ReadAnAdminMessage_ClaimItsSpoils_AndTheRowGoesWhenTheServerTakesThem()
		{
			MailDlg_UGUI inbox = OpenInbox();
			// The admin row stands for both mails in group 9, so opening it asks for the details
			// of 101 and 102, and three replies in all are awaited: the inbox plus two details.
			Click(inbox, ROWS + "/mail_message_item(Clone)");
			List<GS_MAILBOX_MAILINFO_REQ> infoReqs = Requests<GS_MAILBOX_MAILINFO_REQ>(2);
			Assert.Equal(new long[] { 101, 102 }, infoReqs.Select(r => r.nMailBoxIdx));
			WaitForReplies(3);

			MailMessageDlg_UGUI message = (MailMessageDlg_UGUI)Forms.GetForm(G_ID_UGUI.MAIL_MESSAGE_DLG);
			Assert.Equal("Thanks for playing", TextAt(message, "popup/admin/body_txt"));
			Assert.Equal("Today", TextAt(message, "popup/admin/sent_txt"));
			Assert.True(ActiveAt(message, "popup/buttons/btn_claim"));
			// The script answers each details request with its own nMailBoxIdx as the item count,
			// so the two spoils read 101 and 102.
			Assert.Equal(new[] { "101", "102" }, new[] { 1, 2 }.Select(i => TextAt(message, "popup/admin/spoils/spoil_" + i + "/text/amount_txt")));

			Click(message, "popup/buttons/btn_claim");
			List<GS_MAILBOX_TAKE_REQ> takes = Requests<GS_MAILBOX_TAKE_REQ>(2);
			Assert.Equal(new long[] { 101, 102 }, takes.Select(t => t.nIdx));
			// A claim sends i8Accept 0 for each mail, and the first take carries the spoil item
			// the script gave.
			Assert.Equal(new short[] { 0, 0 }, takes.Select(t => t.i8Accept));
			Assert.Equal(40001, takes[0].nItem.m_nItemUnique);
			Assert.True(message.Panel.transform.Find("received").gameObject.activeSelf);

			// GS_MAILBOX_TAKE_ACK: the row leaves the inbox, and the message closes once the "received" banner is done
			inbox.DestroyMessageObject(101);
			message.CloseAfterRewards();
			m_console.RunFrames(1);
			Assert.Equal(new[] { "MARA", "WOLVES" }, Rows(inbox).Select(r => r.Find("sender_txt").GetComponent<Text>().text));
			// After one frame the row is gone but the message is still open.
			Assert.NotNull(Forms.GetForm(G_ID_UGUI.MAIL_MESSAGE_DLG));
			// The message closes only after a 3-second frame and one more frame after it.
			PlayerLoop.RunFrame(3f);
			PlayerLoop.RunFrame();
			Assert.Null(Forms.GetForm(G_ID_UGUI.MAIL_MESSAGE_DLG));
		}

		[Fact]
		public void ClanInvitation_AcceptAndDecline_AnswerTheServerAfterTheQuestion()
		{
			MailDlg_UGUI inbox = OpenInbox();
			// The third row is the clan invitation, mail 104.
			Click(inbox, ROWS + "/mail_message_item(Clone)#3");
			MailMessageDlg_UGUI message = (MailMessageDlg_UGUI)Forms.GetForm(G_ID_UGUI.MAIL_MESSAGE_DLG);
			// The script always answers details requests as an admin mail, so the invitation's
			// details are built here and passed to SetData as the details handler would.
			GS_MAILBOX_MAILINFO_ACK invite = new GS_MAILBOX_MAILINFO_ACK();
			invite.i32MailType = (int)GAME.eMAIL_TYPE.GUILD;
			invite.szSendName = "Wolves".ToCharArray();
			message.SetData(invite);
			Assert.Equal("CLAN INVITATION", TextAt(message, "popup/txt_msg_type"));
			Assert.True(ActiveAt(message, "popup/buttons/btn_decline"));

			Click(message, "popup/buttons/btn_accept");
			MsgBoxDlg_UGUI box = (MsgBoxDlg_UGUI)Forms.GetForm(G_ID_UGUI.MSGBOX_DLG);
			Assert.Equal("Join this clan?", TextAt(box, "popup/txt_body"));
			// Nothing is sent until the question is confirmed; the answer then goes out as a take
			// request for mail 104 with i8Accept 1.
			Click(box, "popup/btn_ok");
			GS_MAILBOX_TAKE_REQ take = Requests<GS_MAILBOX_TAKE_REQ>(1).Last();
			Assert.Equal(104, take.nIdx);
			Assert.Equal(1, take.i8Accept);

			// Decline also asks first and then sends i8Accept 0; Last() picks the newer of the two
			// recorded takes.
			Click(message, "popup/buttons/btn_decline");
			Click((MsgBoxDlg_UGUI)Forms.GetForm(G_ID_UGUI.MSGBOX_DLG), "popup/btn_ok");
			Assert.Equal(0, Requests<GS_MAILBOX_TAKE_REQ>(2).Last().i8Accept);

			// closing the message marks its row read
			Assert.True(Rows(inbox)[2].Find("notif").gameObject.activeSelf);
			// The row was new (ui8IsNew=1); closing the message clears its dot.
			Click(message, "popup/btn_close");
			Assert.False(Rows(inbox)[2].Find("notif").gameObject.activeSelf);
		}

		[Fact]
		public void NextFromTheClanInvitationToALetter_OkClosesTheLetterWithoutTheClanQuestion()
		{
			MailDlg_UGUI inbox = OpenInbox();
			Click(inbox, ROWS + "/mail_message_item(Clone)#3");
			MailMessageDlg_UGUI message = (MailMessageDlg_UGUI)Forms.GetForm(G_ID_UGUI.MAIL_MESSAGE_DLG);
			GS_MAILBOX_MAILINFO_ACK invite = new GS_MAILBOX_MAILINFO_ACK();
			invite.i32MailType = (int)GAME.eMAIL_TYPE.GUILD;
			invite.szSendName = "Wolves".ToCharArray();
			message.SetData(invite);

			// Next: Mara's letter comes
			Click(message, "popup/btn_next");
			GS_MAILBOX_MAILINFO_ACK letter = new GS_MAILBOX_MAILINFO_ACK();
			letter.i32MailType = (int)GAME.eMAIL_TYPE.NORMALLETTER;
			letter.szSendName = "Mara".ToCharArray();
			message.SetData(letter);
			// Accept on a plain letter only closes it: no clan question may be carried over from
			// the invitation shown before Next.
			Click(message, "popup/buttons/btn_accept");
			Assert.Null(Forms.GetForm(G_ID_UGUI.MSGBOX_DLG));
		}

		[Fact]
		public void Letter_ReplyOpensTheComposeScreenForTheSender_AndSendsAfterTheConfirmBox()
		{
			MailDlg_UGUI inbox = OpenInbox();
			Click(inbox, ROWS + "/mail_message_item(Clone)#2");
			MailMessageDlg_UGUI message = (MailMessageDlg_UGUI)Forms.GetForm(G_ID_UGUI.MAIL_MESSAGE_DLG);
			GS_MAILBOX_MAILINFO_ACK letter = new GS_MAILBOX_MAILINFO_ACK();
			letter.i32MailType = (int)GAME.eMAIL_TYPE.NORMALLETTER;
			letter.szSendName = "Mara".ToCharArray();
			letter.szMsg = "Meet at the mall".ToCharArray();
			message.SetData(letter);
			Assert.Equal("Meet at the mall", TextAt(message, "popup/regular/body_txt"));

			// Reply opens the compose screen addressed to the letter's sender.
			Click(message, "popup/buttons/btn_reply");
			MailSendDlg_UGUI send = (MailSendDlg_UGUI)Forms.GetForm(G_ID_UGUI.MAIL_SEND_DLG);
			Assert.Equal("Mara", TextAt(send, "popup/recipient/txt_player_name"));
			Assert.Equal("NEW MESSAGE", TextAt(send, "popup/txt_title"));

			// sent after the confirm box, to the sender alone
			Assert.StartsWith("typed", m_console.Execute("type " + PathOf(send.Panel.transform) + "/popup/message See you at the depot"));
			Click(send, "popup/btn_send");
			MsgBoxDlg_UGUI box = (MsgBoxDlg_UGUI)Forms.GetForm(G_ID_UGUI.MSGBOX_DLG);
			Assert.Equal("Send this message?", TextAt(box, "popup/txt_body"));
			Click(box, "popup/btn_ok");
			GS_MAILBOX_SEND_REQ req = Requests<GS_MAILBOX_SEND_REQ>(1).Single();
			// The recipient goes out in lower case though the screen shows the sender's name as
			// received; the typed text is sent unchanged.
			Assert.Equal(new[] { "mara", "See you at the depot" }, new[] { TKString.NEWString(req.szRecvCharName), TKString.NEWString(req.szComment) });
			Assert.Equal(new[] { (int)EmMAIL_RECV_TYPE.EMMAIL_REV_SINGLE, -1 }, new[] { req.nRecvType, (int)req.sPosItem });
			// Three frames give the compose screen time to close after sending.
			m_console.RunFrames(3);
			Assert.Null(Forms.GetForm(G_ID_UGUI.MAIL_SEND_DLG));
		}

		[Fact]
		public void DeleteAllRead_DeletesEachReadRow()
		{
			MailDlg_UGUI inbox = OpenInbox();
			// Only mail 103 arrived already read, so exactly one delete request follows; Single()
			// fails on any other count.
			Click(inbox, "popup/admin/btn_delete_read");

			GS_MAILBOX_TAKE_REQ delete = Requests<GS_MAILBOX_TAKE_REQ>(1).Single();
			Assert.Equal(103, delete.nIdx);
			Assert.Equal((short)MAIL_RESPONSE.RESPONSE_DELETE, delete.i8Accept);
		}
	}
}
