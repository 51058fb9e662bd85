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
	// The energy refill box through its real form, opened from the simulation popup: with no fuel it says so; with fuel the
	// refill request reaches the server stand-in.
	[Collection("Engine")]
	public class SocialEnergyTests : IDisposable
	{
		readonly GameServerStandIn m_server;
		readonly PlayerConsole m_console;

		static FormsManager_UGUI Forms
		{
			get { return NrTSingleton<FormsManager_UGUI>.Instance; }
		}

		public SocialEnergyTests()
		{
			Forms.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			PlayerLoop.AddFrameHook(Forms.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
			NkUserInventory.GetInstance().Clear();
			// the energy caps come with the player's level (the login's level packet)
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nMaxPVEEnergy = 0;
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.UpdatePlayerLevelAndXP(3, 0);
			m_console = new PlayerConsole(1, false);
			m_server = new GameServerStandIn("", null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
		}

		public void Dispose()
		{
			NkUserInventory.GetInstance().Clear();
			Forms.DeleteAll();
			PlayerLoop.Reset();
			BaseNet_Game.GetInstance().Quit();
			m_server.Stop();
		}

		/// <summary>
		/// Builds the absolute scene path of the target from the form's panel and asks the player
		/// console to click it; the test fails unless the console's reply starts with "clicked".
		/// </summary>
		void Click(Form_UGUI form, string path)
		{
			Assert.StartsWith("clicked", m_console.Execute("click " + PathOf(form.Panel.transform) + "/" + path));
		}

		static string PathOf(Transform t)
		{
			// Recurses up to the root: a panel named "Form" under a root "Canvas" gives
			// "Canvas/Form", and the caller appends the path inside the form.
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		[Fact]
		public void RefillWithFuel_NeedsFuel_AndThenAsksTheServer()
		{
			// the simulation popup (campaign mission, Sim): a tap on its energy cost opens the refill box
			Form_UGUI sim = Forms.LoadForm(G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG);
			Click(sim, "popup/content/requirement");
			Form_UGUI box = Forms.GetForm(G_ID_UGUI.MSGBOX_ENERGY_PURCHASE);
			Click(box, "Content/Mission/BTN_Fuel");
			// The inventory was cleared in the constructor, so the fuel button has nothing to
			// spend and the system message line reports it instead of sending a request.
			Assert.Equal("No fuel left.", GameObject.Find("SystemMessage").GetComponentInChildren<Text>().text);

			ITEM fuel = new ITEM();
			fuel.m_nItemUnique = 70005;
			fuel.m_nItemNum = 3;
			fuel.m_nItemPos = 1;
			NkUserInventory.GetInstance().SetInfo(fuel, 0);
			// One frame lets the already open box pick up the new inventory, so the three fuel
			// items show as "x3" on the button.
			m_console.RunFrames(1);
			Assert.Equal("x3", box.Panel.transform.Find("Content/Mission/BTN_Fuel/txt").GetComponent<Text>().text);
			Click(box, "Content/Mission/BTN_Fuel");

			Stopwatch watch = Stopwatch.StartNew();
			GS_CHAR_RECHARGE_ENERGY_REQ req;
			while ((req = m_server.GetRequests().Select(r => r.Packet as GS_CHAR_RECHARGE_ENERGY_REQ).FirstOrDefault(p => p != null)) == null)
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "no GS_CHAR_RECHARGE_ENERGY_REQ reached the server");
				System.Threading.Thread.Sleep(5);
			}
			Assert.Equal(1, req.EnergyType);
			Assert.False(req.UseHC);
		}
	}
}
