/*
 * Checks the player's own profile dialog against a local GameServerStandIn whose reply script is
 * empty, so the server only records requests. The constructor rebuilds the scene, loads texts and
 * tables, makes PersonID 77 the player's character and connects. A test then loads
 * PROFILE_YOURS_DLG and either watches the server's request log or feeds OnProfileAck directly. It
 * drives the settings switches through Click, which addresses controls by their full hierarchy
 * path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GAME;
using GameMessage;
using Player;
using PROTOCOL;
using PROTOCOL.GAME;
using ServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// The player's own profile through its real form, opened as the Main HUD's player button opens it: the profile
	// request reaches the server stand-in, the answer is fed to OnProfileAck as GS_CHAR_PROFILE_ACK's handler does,
	// and the settings tab's switches are clicked through the player console.
	[Collection("Engine")]
	public class SocialProfileTests : IDisposable
	{
		readonly GameServerStandIn m_server;
		readonly PlayerConsole m_console;

		static FormsManager_UGUI Forms
		{
			get { return NrTSingleton<FormsManager_UGUI>.Instance; }
		}

		public SocialProfileTests()
		{
			// Clears forms and hooks left by an earlier test before the start scene is rebuilt.
			// The Engine collection keeps two tests from using these shared singletons at once.
			Forms.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			PlayerLoop.AddFrameHook(Forms.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
			// PersonID 77 is what the profile request must carry and what the settings tab shows
			// as the player id.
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
			m_console = new PlayerConsole(1, false);
			// With an empty script nothing is answered, so the test supplies the profile reply
			// itself.
			m_server = new GameServerStandIn("", null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
		}

		public void Dispose()
		{
			// Undoes what Settings_SwitchMusicAndBatterySaver switches, since the music state and
			// PlayerPrefs persist past this instance.
			TsAudio.SetMusicEnabled(true);
			PlayerPrefs.DeleteKey("SavePower");
			Forms.DeleteAll();
			PlayerLoop.Reset();
			BaseNet_Game.GetInstance().Quit();
			m_server.Stop();
		}

		/// <summary>
		/// The console's click command takes a path from the scene root, so the panel's own path is
		/// put in front. Any reply not starting with "clicked" fails the test.
		/// </summary>
		void Click(Form_UGUI form, string path)
		{
			Assert.StartsWith("clicked", m_console.Execute("click " + PathOf(form.Panel.transform) + "/" + path));
		}

		static string PathOf(Transform t)
		{
			// Walks up to the root and joins the names with '/': a panel P under a root R gives
			// "R/P".
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		static string TextAt(Form_UGUI form, string path)
		{
			// Transform.Find yields null for a missing path, so a wrong path fails with a null
			// reference rather than a text mismatch.
			return form.Panel.transform.Find(path).GetComponent<Text>().text;
		}

		[Fact]
		public void MyProfile_AsksTheServer_AndShowsItsAnswer()
		{
			ProfileYoursDlg_UGUI profile = (ProfileYoursDlg_UGUI)Forms.LoadForm(G_ID_UGUI.PROFILE_YOURS_DLG);

			Stopwatch watch = Stopwatch.StartNew();
			GS_CHAR_PROFILE_REQ req;
			// The request is outgoing, so it is read from the server's recorded requests rather
			// than through NetReceiver. Polling stops at the first GS_CHAR_PROFILE_REQ or after 5
			// seconds.
			while ((req = m_server.GetRequests().Select(r => r.Packet as GS_CHAR_PROFILE_REQ).FirstOrDefault(p => p != null)) == null)
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "no GS_CHAR_PROFILE_REQ reached the server");
				System.Threading.Thread.Sleep(5);
			}
			Assert.Equal(77, req.i64PersonID);
			Assert.Equal("77", TextAt(profile, "popup/settings/txt_player_id"));

			// the captain, one of the player's own survivors, halfway from level 5 (750 exp) to level 6 (1750)
			NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(CharType.USER).SetSoldierInfo(0, new SOLDIER_INFO { SolID = 1001, CharKind = 101, Level = 5, Exp = 1250, Rank = 2, SolPosType = 1 });

			// The soldier is set before the answer so that i64CaptainSolID 1001 finds it; its bar
			// reads (1250 - 750) / (1750 - 750) = 0.5.
			GS_CHAR_PROFILE_ACK ack = new GS_CHAR_PROFILE_ACK();
			ack.szCharName = "Rex".ToCharArray();
			ack.szTerritoryName = "Harbor".ToCharArray();
			ack.i16CharLevel = 12;
			ack.i32ELO = 1450;
			ack.i32TerritoryLevel = 5;
			ack.i64CaptainSolID = 1001;
			profile.OnProfileAck(ack);
			Assert.Equal("Rex", TextAt(profile, "popup/profile/txt_name"));
			Assert.Equal("1450", TextAt(profile, "popup/profile/txt_raid_rep"));
			Assert.Equal("Harbor", TextAt(profile, "popup/profile/txt_district_name"));
			Assert.Equal("Level 5-9", TextAt(profile, "popup/profile/txt_district_level"));
			// The answer carries no clan, so the no-clan panel shows and the clan panel stays
			// hidden.
			Assert.True(profile.Panel.transform.Find("popup/profile/no_clan").gameObject.activeSelf);
			Assert.False(profile.Panel.transform.Find("popup/profile/clan").gameObject.activeSelf);
			Assert.Equal(0.5f, profile.Panel.transform.Find("popup/profile/captain/sld_exp").GetComponent<Slider>().value, 3);
		}

		[Fact]
		public void Settings_SwitchMusicAndBatterySaver()
		{
			ProfileYoursDlg_UGUI profile = (ProfileYoursDlg_UGUI)Forms.LoadForm(G_ID_UGUI.PROFILE_YOURS_DLG);
			// Switching to the settings tab shows the settings page and hides the profile page.
			Click(profile, "popup/tabs/tab_settings");
			Assert.True(profile.Panel.transform.Find("popup/settings").gameObject.activeSelf);
			Assert.False(profile.Panel.transform.Find("popup/profile").gameObject.activeSelf);
			Assert.True(profile.Panel.transform.Find("popup/settings/btn_facebook_on").gameObject.activeSelf);

			// Music starts enabled, so one click turns it off. The battery switch then stores
			// SavePower as 1.
			Click(profile, "popup/settings/tog_music");
			Assert.False(TsAudio.IsMusicEnabled());
			Click(profile, "popup/settings/tog_battery");
			Assert.Equal(1, PlayerPrefs.GetInt("SavePower", 0));

			// Away from iOS and Android the support button only raises this system message.
			Click(profile, "popup/settings/btn_support");
			Assert.Equal("Support is only available on iOS & Android.", GameObject.Find("SystemMessage").GetComponentInChildren<Text>().text);
		}
	}
}
