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

		static FormsManager_UGUI Forms
		{
			get { return NrTSingleton<FormsManager_UGUI>.Instance; }
		}

		public DistrictTests()
		{
			Forms.DeleteAll();
			PlayerLoop.Reset();
			PlayerConsole.BuildStartScene();
			PlayerLoop.AddFrameHook(Forms.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
			m_console = new PlayerConsole(1, false);

			m_server = new GameServerStandIn(string.Empty, null, TextWriter.Null);
			m_server.Start(0, 0, 0);
			BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", m_server.GamePort);
			Assert.True(BaseNet_Game.GetInstance().ConnectServer());
		}

		public void Dispose()
		{
			Forms.DeleteAll();
			PlayerLoop.Reset();
			BaseNet_Game.GetInstance().Quit();
			m_server.Stop();
		}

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

		void Click(Transform target)
		{
			Assert.StartsWith("clicked", m_console.Execute("click " + PathOf(target)));
		}

		// the console's path of an object: "name#k" for the k-th of active siblings of the same name
		static string PathOf(Transform t)
		{
			if (t.parent == null)
			{
				return t.name;
			}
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
			return PathOf(t.parent) + "/" + (same > 1 ? t.name + "#" + k : t.name);
		}

		// the active rows (copies of the template) under a list, by the text of one of their labels
		static Transform Row(Form_UGUI form, string listPath, string labelPath, string label)
		{
			foreach (Transform row in form.Panel.transform.Find(listPath))
			{
				Transform text = row.Find(labelPath);
				if (row.gameObject.activeSelf && text != null && text.GetComponent<Text>().text == label)
				{
					return row;
				}
			}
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
			Assert.Equal(0.5f, harbor.Find("content/ratio/resource/ammo").GetComponent<Slider>().normalizedValue, 3);
			Assert.Equal("No baron", Row(list, "ScrollView/Content", "content/name/name_txt", "Old Mill").Find("content/baron_txt").GetComponent<Text>().text);
			Assert.False(list.Panel.transform.Find("ScrollView/empty_lbl").gameObject.activeSelf);
		}

		[Fact]
		public void DistrictPlayerList_AddFriendAndMessage()
		{
			TerritoryPlayerListDlg_UGUI players = (TerritoryPlayerListDlg_UGUI)Forms.LoadForm(G_ID_UGUI.TERRITORY_PLAYER_LIST_DLG);
			players.SetTerritoryID(11);
			players.ClearPlayers();
			players.AddPlayer(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = 7, nLevel = 12, szName = "Zed".ToCharArray(), szGuildName = new char[0] });
			players.AddPlayer(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = 8, nLevel = 30, szName = "Alina".ToCharArray(), szGuildName = "Wolves".ToCharArray() });
			players.Refresh();

			Transform options = players.Panel.transform.Find("ScrollView/Content/options");
			Assert.False(options.gameObject.activeSelf);
			Click(Row(players, "ScrollView/Content", "content/name_txt", "Alina"));
			Assert.True(options.gameObject.activeSelf);

			// add friend asks first; the request goes when confirmed
			Click(options.Find("buttons/btn_add_friend"));
			MsgBox_MailConfirmationDlg_UGUI confirm = (MsgBox_MailConfirmationDlg_UGUI)Forms.GetForm(G_ID_UGUI.MSGBOX_MAIL_CONFIRMATION);
			Assert.DoesNotContain(m_server.GetRequests(), r => r.Packet is GS_FRIEND_APPLY_REQ);
			Click(confirm.Panel.transform.Find("Delete Message/ConfirmButton"));
			Assert.Equal("Alina", new string(Requests<GS_FRIEND_APPLY_REQ>(1).Single().name).TrimEnd('\0'));

			Click(options.Find("buttons/btn_message"));
			Assert.NotNull(Forms.GetForm(G_ID_UGUI.MAIL_SEND_DLG));
		}

		[Fact]
		public void ResourceNodeAbandon_SendsTheNodeOnce()
		{
			ResourceNodeAbandonDlg_UGUI abandon = (ResourceNodeAbandonDlg_UGUI)Forms.LoadForm(G_ID_UGUI.RESOURCE_NODE_ABANDON_DLG);
			WORLDMAP_TERRITORY_RESOURCE_INFO node = new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 4, nHarvestRate = 120, nTimeLimit = 3600, nTimeUsed = 600, szName = "Quarry".ToCharArray() };
			abandon.SetInfo(null, 11, node, 2);

			Click(abandon.Panel.transform.Find("btn_abandon"));
			Click(abandon.Panel.transform.Find("btn_abandon"));

			System.Threading.Thread.Sleep(100);
			GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ req = Requests<GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ>(1).Single();
			Assert.Equal(11L, req.lTerritoryID);
			Assert.Equal(4, req.nPositionID);
			Assert.Equal(2, req.sNodeIndex);
		}

		[Fact]
		public void Promotion_ReceivedInBattle_TapKeepsTheDistrict()
		{
			NrMyCharInfo me = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
			long home = me.m_nTerritoryID;
			NrTSingleton<TerritoryPromotionManager>.Instance.EnqueuePromotion(new GS_WORLDMAP_TERRITORY_LEVEL_UP_MOVE_NFY { nNewTerritoryID = 42 }, false);

			TerritoryPromotionDlg_UGUI dlg = (TerritoryPromotionDlg_UGUI)Forms.GetForm(G_ID_UGUI.TERRITORY_PROMOTION_DLG);
			Assert.Equal("You moved up to district 42.", dlg.Panel.transform.Find("txt_moved_to").GetComponent<Text>().text);
			Assert.False(dlg.Panel.transform.Find("rewards").gameObject.activeSelf);

			Click(dlg.Panel.transform.Find("btn_tap"));
			Assert.Null(Forms.GetForm(G_ID_UGUI.TERRITORY_PROMOTION_DLG));
			Assert.Equal(home, me.m_nTerritoryID);
		}

		[Fact]
		public void TerritoryPositions_LevelDistrictsStayPutAndApart()
		{
			TerritoryPositionManager positions = NrTSingleton<TerritoryPositionManager>.Instance;
			positions.Init();
			List<Vector2> first = new List<Vector2>();
			positions.GeneratePositionsForLevel(5, 7, ref first);
			List<Vector2> again = new List<Vector2>();
			positions.GeneratePositionsForLevel(5, 4, ref again);

			Assert.Equal(first.Take(4), again);
			Assert.Equal(7, first.Distinct().Count());
			Assert.All(first, p => Assert.InRange(p.y, 0f, 1f));
		}
	}
}
