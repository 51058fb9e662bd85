using System;
using System.Collections.Generic;
using System.IO;
using GameMessage;
using Player;
using GAME;
using PROTOCOL.GAME;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using ServerStandIn;
using Teldetec.Framework.Stage;

namespace Tests
{
	// The territory map through its real classes: the shipped district map 1 (tests/TerritoryData/make_map9.py).
	[Collection("Engine")]
	public class TerritoryTests : IDisposable
	{
		readonly ITestOutputHelper m_output;

		public TerritoryTests(ITestOutputHelper output)
		{
			m_output = output;
			PlayerLoop.Reset();
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			PlayerConsole.BuildStartScene();
			new GameObject("GameMain").AddComponent<NmMainFrameWork>();
			PlayerLoop.AddFrameHook(NrTSingleton<FormsManager_UGUI>.Instance.Update);
			MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
			// Deletes the cached copy of map 1, so each test loads the shipped map; the building
			// test checks that it is written back.
			File.Delete(Path.Combine(Application.persistentDataPath, "1.map9"));
		}

		public void Dispose()
		{
			NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
			TsSceneSwitcher.Instance.ClearAllScene();
			PlayerLoop.Reset();
		}

		// the territory scene and the map form, run until the map is built
		static TerritoryViewDlg_UGUI EnterTerritory(long territoryID)
		{
			// The territory id must be set before the switch, because the map form opens on it.
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryID = territoryID;
			TsSceneSwitcher.Instance.Switch(TsSceneSwitcher.ESceneType.TerritoryScene);
			PlayerLoop.RunFrame();
			TerritoryViewDlg_UGUI view = (TerritoryViewDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
			// Loading gets at most ten frames, so a map that never loads returns an unfinished
			// view for the caller to assert on. The extra frame lets whatever the finished load
			// set off run once.
			for (int i = 0; i < 10 && !view.IsLoadingDone; i++)
			{
				PlayerLoop.RunFrame();
			}
			PlayerLoop.RunFrame();
			return view;
		}

		static Mesh MeshOf(string template)
		{
			// Throws if no building object of that template exists.
			return GameObject.Find("buildings/" + template).GetComponent<MeshFilter>().mesh;
		}

		static GS_WORLDMAP_TERRITORY_INFO_ACK District(TerritoryViewDlg_UGUI view, long myPersonId)
		{
			GS_WORLDMAP_TERRITORY_INFO_ACK ack = new GS_WORLDMAP_TERRITORY_INFO_ACK();
			// The view keeps this ack; the baron test fills its extended info after this call
			// returns.
			view.OnTerritoryInfo(ack, new List<WORLDMAP_TERRITORY_PLAYER_INFO>(), new List<WORLDMAP_TERRITORY_RESOURCE_INFO>());
			// The well (position 2, size 2) has my person id in its second seat; the mine
			// (position 1, size 1) has 99 in its first.
			view.InstantiateResourceNode(new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 2, nResourceType = 40003, sSize = 2, lPerson2ID = myPersonId, szName = "Well".ToCharArray() });
			view.InstantiateResourceNode(new WORLDMAP_TERRITORY_RESOURCE_INFO { nPositionIndex = 1, nResourceType = 40001, sSize = 1, lPerson1ID = 99, szName = "Mine".ToCharArray() });
			view.InstantiateBaseCamp(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = (int)myPersonId, nPosIndex = 0, nLevel = 7 });
			view.InstantiateBaseCamp(new WORLDMAP_TERRITORY_PLAYER_INFO { nPersonID = 99, nPosIndex = 1, nLevel = 9, szName = "Rival".ToCharArray() });
			// Called once all nodes and bases are placed.
			view.InfoReceived();
			return ack;
		}

		[Fact]
		public void DistrictInfoKeepsBasesAndResourceNodesByPosition()
		{
			TerritoryViewDlg_UGUI view = EnterTerritory(1);
			// My person id is set before the district arrives, so the ownership checks compare
			// against 42.
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID = 42;
			District(view, 42);

			Assert.Equal(40003, view.GetResourceInfoByPositionIndex(2).nResourceType);
			Assert.True(view.IsResourceNodeOwnedByAlly(view.GetResourceInfoByPositionIndex(2)));
			Assert.False(view.IsResourceNodeOwnedByAlly(view.GetResourceInfoByPositionIndex(1)));
			Assert.Null(view.GetResourceInfoByPositionIndex(0));
			Assert.Equal(0, view.m_playerBaseCampIndex);
			Assert.Equal(new List<int> { 1 }, view.m_enemyBaseCampIndices);
			Assert.Equal(1, view.GetBaseIndexFromPersonId(99));
			Assert.Equal("Rival", view.GetBaseBuildingUI(1).transform.Find("name_txt").GetComponent<UnityEngine.UI.Text>().text);
			// the home base at (0,0) reaches the enemy base at (0,10.24) and the nodes at (8,3) and (13,8), not the one at (23,3)
			Assert.True(view.m_influenceSelect.IsActivePlayer(0));
			Assert.Equal(new List<int> { 0, 1 }, view.GetBuildingsInInfluence(TerritoryBuildingObject.Building.BASE));
			Assert.Equal(new List<int> { 0, 2 }, view.GetBuildingsInInfluence(TerritoryBuildingObject.Building.RESOURCE));
			Assert.True(view.CheckIfResourceBuildingIsInfluenced(view.GetResourceInfoByPositionIndex(2)));
			// the reach is measured from the selected building: the enemy profile selects the enemy's base and asks for my home
			InfluenceSelect influence = view.m_influenceSelect;
			influence.Select(view.GetBuilding(TerritoryBuildingObject.Building.RESOURCE, 1));
			Assert.False(influence.IsInfluenced(influence.GetHomeBase()));
			influence.SelectPlayerIndex(1);
			Assert.True(influence.IsInfluenced(influence.GetHomeBase()));

			view.DeleteResourceNode(2, 1);
			view.RemovePlayerFromMap(99);
			Assert.Null(view.GetResourceInfoByPositionIndex(2));
			Assert.Empty(view.m_enemyBaseCampIndices);
			Assert.Null(view.GetBaseBuildingUI(1));
		}

		[Fact]
		public void BaronNodeInfoOpensTheBaronDialogOnTheDistrict()
		{
			NrTSingleton<NrTextMgr>.Instance.LoadTexts();
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
			TerritoryViewDlg_UGUI view = EnterTerritory(1);
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID = 42;
			GS_WORLDMAP_TERRITORY_INFO_ACK ack = District(view, 42);
			ack.extendedInfo.nPopulation = 37;
			ack.extendedInfo.szName = "Harbor".ToCharArray();

			// a tap on the baron building (once the district's intro has flown out over the map) before the district's info and
			// the node holders' profiles are in: it opens once they are
			for (int i = 0; i < 100; i++)
			{
				PlayerLoop.RunFrame();
			}
			// m_pos is in map units a hundredth of a world metre, so (1000, 0, 2000) is world (10,
			// 0, 20).
			Input.TapAt(Camera.main.WorldToScreenPoint(view.GetMap().GetBuildingsByType(TerritoryBuildingObject.Building.BARON)[0].m_pos * 0.01f));
			PlayerLoop.RunFrame();
			PlayerLoop.RunFrame();
			view.InstantiateBaronNode();
			view.OnResourceNodePlayerLookup(new GS_CHAR_PROFILE_ACK { i64PlayerID = 99, szCharName = "Rival".ToCharArray(), szClanName = "Wolves".ToCharArray() });
			// After Rival's profile alone the dialog is still shut; it opens only after my own
			// profile (42) comes in.
			Assert.Null(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_BARON_NODE_DLG));
			view.OnResourceNodePlayerLookup(new GS_CHAR_PROFILE_ACK { i64PlayerID = 42, szCharName = "Me".ToCharArray() });
			Territory_Baron_Node_Dlg_UGUI dlg = (Territory_Baron_Node_Dlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_BARON_NODE_DLG);
			Assert.NotNull(dlg);
			Assert.Equal("37/120", dlg.Panel.transform.Find("Content/Header/population/txt_population").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal("2/45", dlg.Panel.transform.Find("Content/Header/resource_nodes/txt_resource_nodes").GetComponent<UnityEngine.UI.Text>().text);

			// the Nodes tab: a row per node with the seats of its size (mine beside an empty one is contested), and the totals
			Transform nodes = dlg.Panel.transform.Find("Content/Nodes/ScrollView");
			Transform well = nodes.Find("List/node_info 0");
			Assert.Equal("Well", well.Find("txt_name").GetComponent<UnityEngine.UI.Text>().text);
			Assert.True(well.Find("Control/Medium/2").gameObject.activeSelf);
			Assert.False(well.Find("Control/Medium/1").gameObject.activeSelf || well.Find("Control/Small").gameObject.activeSelf);
			Assert.Equal("Contested", well.Find("Control/txt_last").GetComponent<UnityEngine.UI.Text>().text);
			Assert.True(nodes.Find("List/node_info 1/Control/Small/1").gameObject.activeSelf);
			Assert.Equal("1/3", nodes.Find("Footer/txt_owned").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal("0/2", nodes.Find("Footer/txt_clan").GetComponent<UnityEngine.UI.Text>().text);

			// the node's state answer fills the baron tab
			view.OnRecvBossIdleAck(new GS_BARON_NODE_INFO_BOSS_IDLE_ACK { i32BossID = 1, i64BaronNodeID = 900 });
			Assert.True(dlg.Panel.transform.Find("Content/Baron Control/Boss Idle").gameObject.activeSelf);
			Assert.Equal((byte)BaronNodeDefine.eBARON_NODE_STATE.BOSS_IDLE, view.GetTerritoryInfo().extendedInfo.nBaronNodeState);
		}

		// the example reply file's server on the game connection, its packets through the client's receive path
		static GameServerStandIn ExampleServer()
		{
			// The reply file sits four levels above the test output directory, under
			// stubs/Server/example.
			GameServerStandIn server = new GameServerStandIn(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "stubs", "Server", "example", "replies.txt")), null, TextWriter.Null);
			server.Start(0, 0, 0);
			PROTOCOL.BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", server.GamePort);
			Assert.True(PROTOCOL.BaseNet_Game.GetInstance().ConnectServer());
			// The game's own handlers are registered, so packets take the client's real receive
			// path.
			PROTOCOL.NrReceiveGame.RegisterReceivePacketFunction();
			PROTOCOL.NetReceiver.SetReceiveFunction(PROTOCOL.NrReceiveGame.Receive_GamePacket);
			return server;
		}

		static void StopExampleServer(GameServerStandIn server)
		{
			// Back to the LOGIN stage first, then the callback is cleared, then the connection and
			// the server close.
			StageSystem.SetStage(Scene.Type.LOGIN);
			PROTOCOL.NetReceiver.SetReceiveFunction(null);
			PROTOCOL.BaseNet_Game.GetInstance().Quit();
			server.Stop();
		}

		// runs the frames (the stage, the receive loop) until the map form is as asked
		static TerritoryViewDlg_UGUI RunUntilTheMap(Func<TerritoryViewDlg_UGUI, bool> done)
		{
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			TerritoryViewDlg_UGUI view = null;
			// The form is fetched again every frame, because a move to another district can
			// replace it. The limit is 8 seconds, and the failure message dumps the screen.
			while ((null == view || !done(view)) && watch.ElapsedMilliseconds < 8000)
			{
				PlayerLoop.RunFrame();
				System.Threading.Thread.Sleep(5);
				view = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			}
			Assert.True(null != view && done(view), "screen:\n" + PlayerConsole.Show());
			return view;
		}

		// entering the map (the stage) tells the server once that it has loaded; the example reply file's district info
		// that answers it reaches the map: the bases with their name tags, the nodes
		[Fact]
		public void TheMapStanding_TheDistrictsBasesTagsAndNodesComeFromTheExampleReplies()
		{
			GameServerStandIn server = ExampleServer();
			try
			{
				NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID = 5001;
				NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.PlayerLevel = 3;
				NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryID = 1;
				StageSystem.MoveStage(Scene.Type.TERRITORY);
				TerritoryViewDlg_UGUI view = RunUntilTheMap(v => v.IsLoadingDone && null != v.GetBaseBuildingUI(1));

				Assert.Equal(0, view.m_playerBaseCampIndex);
				Assert.Equal("Rook", view.GetBaseBuildingUI(1).transform.Find("name_txt").GetComponent<UnityEngine.UI.Text>().text);
				Assert.Equal(new List<int> { 0, 1, 2 }, view.m_resourcePositionIndex);
				// The request is sent once, however many frames the map takes to stand.
				Assert.Single(server.GetRequests(), r => r.Name == "GS_LOAD_COMPLETED_REQ");
			}
			finally
			{
				StopExampleServer(server);
			}
		}

		// the district's info that comes after the map stands opens the map on my base, once: a later info leaves the camera be
		[Fact]
		public void TheDistrictsInfoAfterTheMap_PansToMyBaseOnce()
		{
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID = 5001;
			TerritoryViewDlg_UGUI view = EnterTerritory(1);
			Transform camera = Camera.main.transform;
			// The camera is put over node 2 at (13, 8) first, so a pan to my base is visible as a
			// move away from x = 13.
			view.PanToResource(2, true, 0.0f, 0.0f);
			PlayerLoop.RunFrame();
			GameServerStandIn server = ExampleServer();
			// the stage's request that the server answers with the district's info
			Action loadCompleted = () => PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_LOAD_COMPLETED_REQ, new PROTOCOL.GAME.Item.GS_LOAD_COMPLETED_REQ());
			try
			{
				loadCompleted();
				RunUntilTheMap(v => 0 == v.m_playerBaseCampIndex);
				PlayerLoop.RunFrame();
				Vector3 home = view.GetBaseBuilding(0).m_pos;
				// The pan target is my base's position less PAN_ORIGIN on both axes.
				Assert.Equal(new Vector2(home.x - TerritoryViewDlg_UGUI.PAN_ORIGIN, home.z - TerritoryViewDlg_UGUI.PAN_ORIGIN), view.m_pan_point);
				Assert.False(view.m_pan_enabled);
				Assert.NotEqual(13.0f, camera.position.x, 2);

				GS_WORLDMAP_TERRITORY_INFO_ACK first = view.GetTerritoryInfo();
				view.PanToResource(2, true, 0.0f, 0.0f);
				PlayerLoop.RunFrame();
				loadCompleted();
				RunUntilTheMap(v => first != v.GetTerritoryInfo());
				PlayerLoop.RunFrame();
				// The second info leaves the camera over node 2.
				Assert.Equal(13.0f, camera.position.x, 2);
				Assert.Equal(8.0f, camera.position.z, 2);
			}
			finally
			{
				StopExampleServer(server);
			}
		}

		// an accepted move to another district of the example (GS_WORLDMAP_TERRITORY_MOVE_ACK) loads its shipped map
		[Fact]
		public void AMoveToDistrict3_LoadsItsMap()
		{
			GameServerStandIn server = ExampleServer();
			// The cached copy of map 3 is deleted, so the move has to load the shipped one.
			File.Delete(Path.Combine(Application.persistentDataPath, "3.map9"));
			try
			{
				NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryID = 1;
				StageSystem.MoveStage(Scene.Type.TERRITORY);
				RunUntilTheMap(v => v.IsLoadingDone);
				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_WORLDMAP_TERRITORY_MOVE_REQ, new GS_WORLDMAP_TERRITORY_MOVE_REQ { nNewTerritoryID = 3 });

				TerritoryViewDlg_UGUI view = RunUntilTheMap(v => 3 == v.GetTerritoryID() && v.IsLoadingDone);
				Assert.True(view.ValidMap());
				Assert.Null(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MESSAGEBOX_NETWORK_DLG));
			}
			finally
			{
				StopExampleServer(server);
			}
		}

		[Fact]
		public void PanToResourceMovesTheCameraOverIt()
		{
			TerritoryViewDlg_UGUI view = EnterTerritory(1);
			bool stopped = false;
			view.m_panStoppedEvent.AddListener(() => stopped = true);
			Transform camera = Camera.main.transform;
			Vector3 start = camera.position;

			view.PanToResource(2, false, 0.0f, 0.0f);
			// Frames are fixed at 1/30 s; 600 frames allow 20 simulated seconds for the pan.
			PlayerLoop.RunFrame(1.0f / 30.0f);
			Assert.True(view.m_pan_enabled);
			Vector3 step = camera.position;
			for (int i = 0; i < 600 && view.m_pan_enabled; i++)
			{
				PlayerLoop.RunFrame(1.0f / 30.0f);
			}
			PlayerLoop.RunFrame(1.0f / 30.0f);

			Assert.NotEqual(start, step);
			Assert.False(view.m_pan_enabled);
			Assert.True(stopped);
			// The pan ends over node 2's world position (13, 8), at height 8.
			Assert.Equal(13.0f, camera.position.x, 2);
			Assert.Equal(8.0f, camera.position.z, 2);
			Assert.Equal(8.0f, camera.position.y, 2);
		}

		[Fact]
		public void DraggingTheMapMovesTheCameraWithinTheMapBounds()
		{
			EnterTerritory(1);
			Transform camera = Camera.main.transform;
			Vector3 start = camera.position;

			Input.SetMousePosition(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f));
			Input.SetMouseButton(0, true);
			PlayerLoop.RunFrame();
			// A 100 px drag to the left.
			Input.SetMousePosition(new Vector3(Screen.width * 0.5f - 100.0f, Screen.height * 0.5f, 0.0f));
			PlayerLoop.RunFrame();
			Input.SetMouseButton(0, false);
			PlayerLoop.RunFrame();

			// dragging the ground to the left moves the camera to the right (+x), z and height unchanged
			Assert.True(camera.position.x > start.x);
			Assert.Equal(start.z, camera.position.z, 3);

			// a long drag past the map's edge comes back inside the bound once the map is let go
			PerspTouchCamera touch = camera.GetComponent<PerspTouchCamera>();
			Input.SetMouseButton(0, true);
			PlayerLoop.RunFrame();
			// An overshoot far past the left of the screen, so the camera goes more than 100 past
			// its bound before it is let go.
			Input.SetMousePosition(new Vector3(-20000.0f, Screen.height * 0.5f, 0.0f));
			for (int i = 0; i < 5; i++)
			{
				PlayerLoop.RunFrame();
			}
			Input.SetMouseButton(0, false);
			PlayerLoop.RunFrame();
			Assert.True(camera.position.x > touch.max_world_camera_pos.x + 100.0f);
			// 120 frames to ease back to within 0.1 of the bound.
			for (int i = 0; i < 120; i++)
			{
				PlayerLoop.RunFrame();
			}
			Assert.True(camera.position.x < touch.max_world_camera_pos.x + 0.1f);
		}

		[Fact]
		public void TappingABuildingHighlightsIt()
		{
			TerritoryViewDlg_UGUI view = EnterTerritory(1);
			TerritoryBuildingObject blocky = view.GetMap().GetBuildingsByType(TerritoryBuildingObject.Building.BLOCKY)[0];
			Mesh mesh = blocky.m_UnityObject.GetComponent<MeshFilter>().mesh;
			Color lit = mesh.colors[blocky.m_startVertex];

			Input.TapAt(Camera.main.WorldToScreenPoint(blocky.m_pos * 0.01f));
			PlayerLoop.RunFrame();
			PlayerLoop.RunFrame();
			// m_endVertex is one past the last vertex of the building, so both ends of its range
			// are checked.
			Assert.Equal((Color)new Color32(179, 244, 255, 255), mesh.colors[blocky.m_startVertex]);
			Assert.Equal((Color)new Color32(179, 244, 255, 255), mesh.colors[blocky.m_endVertex - 1]);

			// a tap on the open ground gives the building its light back
			Input.TapAt(Camera.main.WorldToScreenPoint(new Vector3(6.0f, 0.0f, 6.0f)));
			PlayerLoop.RunFrame();
			PlayerLoop.RunFrame();
			Assert.Equal(lit, mesh.colors[blocky.m_startVertex]);
		}

		[Fact]
		public void TappingAPoliceCarBlowsItUpAndCountsTheKill()
		{
			EnterTerritory(1);
			PlayerLoop.RunFrame();
			GameObject car = null;
			foreach (Transform child in GameObject.Find("vehicles").transform)
			{
				if (child.name == "PoliceCar(Clone)" && child.gameObject.activeSelf)
				{
					car = child.gameObject;
					break;
				}
			}
			Assert.NotNull(car);
			int kills = MovingQuest.GetKills(QuestSystem.AttachPointType.Automobile);

			Input.TapAt(Camera.main.WorldToScreenPoint(car.transform.position));
			PlayerLoop.RunFrame();
			PlayerLoop.RunFrame();

			Assert.False(car.activeSelf);
			Assert.Equal(kills + 1, MovingQuest.GetKills(QuestSystem.AttachPointType.Automobile));
			bool exploding = false;
			foreach (Transform child in GameObject.Find("effects").transform)
			{
				// The explosion has to be active and within 0.5 m of the car's position.
				exploding |= child.name == "Explosion(Clone)" && child.gameObject.activeSelf && Vector3.Distance(child.position, car.transform.position) < 0.5f;
			}
			Assert.True(exploding);
		}

		[Fact]
		public void CloneAndTinyPackGeneratorsFitTheirFootprint()
		{
			// a resource bubble model: a 1 m box standing on the ground
			GameObject model = new GameObject("bubble", typeof(MeshFilter));
			Mesh box = model.GetComponent<MeshFilter>().mesh;
			box.vertices = new[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(0.5f, 0, -0.5f), new Vector3(0.5f, 1, 0.5f), new Vector3(-0.5f, 1, 0.5f) };
			box.triangles = new[] { 0, 1, 2, 0, 2, 3 };
			box.RecalculateNormals();
			box.tangents = new Vector4[4];
			CreateCloneBuilding clone = new GameObject("Resource", typeof(MeshFilter), typeof(CreateCloneBuilding)).GetComponent<CreateCloneBuilding>();
			clone.m_templates = new List<GameObject> { model };
			clone.m_colors = new List<Color> { Color.white };
			PlayerLoop.RunFrame();

			// a 2 m lot at (10, 20): the model is scaled to its 64 cm cap and turned round
			TerritoryBuildingObject lot = new TerritoryBuildingObject { m_pos = new Vector3(1000, 0, 2000), m_dim = new Vector3(200, 1, 200), m_seed = 5 };
			// Four vertices, one per vertex of the model.
			Assert.Equal(4, clone.AddBuilding(lot));
			clone.UpdateMesh();
			Bounds bounds = clone.GetComponent<MeshFilter>().mesh.bounds;
			Assert.True(Vector3.Distance(new Vector3(10.0f, 0.32f, 20.0f), bounds.center) < 0.001f);
			Assert.True(Vector3.Distance(new Vector3(0.64f, 0.64f, 0.64f), bounds.size) < 0.001f);

			// a 96 x 64 cm block of 3 x 2 lots: up to six 8-floor-capped boxes inside the block
			CreateTinyPackBuilding pack = new GameObject("TinyPack", typeof(MeshFilter), typeof(CreateTinyPackBuilding)).GetComponent<CreateTinyPackBuilding>();
			// At (500, 500) with a width of 96, the block spans x from 4.52 to 5.48, which the
			// bounds must stay inside.
			TerritoryBuildingObject block = new TerritoryBuildingObject { m_pos = new Vector3(500, 0, 500), m_dim = new Vector3(96, 1, 64), m_seed = 3 };
			int verts = pack.AddBuilding(block);
			pack.UpdateMesh();
			Mesh mesh = pack.GetComponent<MeshFilter>().mesh;
			Assert.True(verts > 0 && mesh.triangles.Length > 0);
			Assert.True(mesh.bounds.min.x >= 4.52f && mesh.bounds.max.x <= 5.48f);
			// No box rises above 0.8 m.
			Assert.True(mesh.bounds.max.y <= 0.8f + 0.001f);
		}

		[Fact]
		public void TrafficDrivesTheRoadGridAndTheToysMakeTheirMeshes()
		{
			EnterTerritory(1);
			List<GameObject> cars = new List<GameObject>();
			foreach (Transform child in GameObject.Find("vehicles").transform)
			{
				if (child.name == "PoliceCar(Clone)")
				{
					cars.Add(child.gameObject);
				}
			}
			// Six police cars are spawned on map 1.
			Assert.Equal(6, cars.Count);
			Vector3 before = cars[0].transform.position;
			for (int i = 0; i < 60; i++)
			{
				PlayerLoop.RunFrame();
			}

			// the roads run along x = -2.56, 5.12, 15.36, 23.04 and the same z
			float[] roads = { -2.56f, 5.12f, 15.36f, 23.04f };
			foreach (GameObject car in cars)
			{
				Vector3 p = car.transform.position;
				// After 60 frames every car is still 0.1 m above the ground, on one of the four
				// road lines in x or z.
				Assert.Equal(0.1f, p.y, 3);
				Assert.Contains(roads, r => Mathf.Abs(p.x - r) < 0.001f || Mathf.Abs(p.z - r) < 0.001f);
			}
			Assert.NotEqual(before, cars[0].transform.position);

			// a 20-segment disc, the same disc jittered
			Mesh circle = GameObject.Find("toys/Circle").GetComponent<MeshFilter>().mesh;
			// 21 vertices are 20 rim points plus the centre, giving 20 triangles of radius 1.
			Assert.Equal(21, circle.vertices.Length);
			Assert.Equal(20, circle.triangles.Length / 3);
			Assert.Equal(1.0f, circle.bounds.max.x, 3);
			Mesh wacky = GameObject.Find("toys/WackyCircle").GetComponent<MeshFilter>().mesh;
			Assert.Equal(21, wacky.vertices.Length);
			Assert.NotEqual(circle.vertices[1], wacky.vertices[1]);
			Assert.True(GameObject.Find("toys/Ring").GetComponent<MeshFilter>().mesh.triangles.Length > 0);
		}

		// the login's move to the territory stage: its tasks switch to the territory scene and open the map form on
		// the player's district, which builds the map
		[Fact]
		public void TheTerritoryStageOpensTheMapOnThePlayersDistrict()
		{
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryID = 1;
			StageSystem.MoveStage(Scene.Type.TERRITORY);
			// the server's GS_GACHA_INFO_ACK to the stage's GS_GACHA_INFO_REQ: the map form waits for it
			NrTSingleton<BlackMarketManager>.Instance.SetReady();
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			TerritoryViewDlg_UGUI view = null;
			while ((null == view || !view.IsLoadingDone) && watch.ElapsedMilliseconds < 8000)
			{
				PlayerLoop.RunFrame();
				System.Threading.Thread.Sleep(5);
				view = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			}

			Assert.True(null != view && view.IsLoadingDone, "no map; screen:\n" + PlayerConsole.Show());
			Assert.Equal(1, view.GetTerritoryID());
			Assert.Equal(18, view.GetMap().GetBuildings().Count);
			Assert.True(MeshOf("Extruded").vertices.Length > 0);
		}

		[Fact]
		public void EnteringTheTerritoryBuildsTheMapAndEveryBuildingMesh()
		{
			TerritoryViewDlg_UGUI view = EnterTerritory(1);

			Assert.True(view.IsLoadingDone);
			TerritoryMap map = view.GetMap();
			Assert.True(map.IsValid());
			// Width 3 gives the 3 × 3 = 9 tiles checked below.
			Assert.Equal(3, map.GetWidth());
			Assert.Equal(18, map.GetBuildings().Count);
			Assert.Equal(2, map.GetBuildingsByType(TerritoryBuildingObject.Building.POLY).Count);
			Assert.Equal(16, map.GetRoadVerts().Count);
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "1.map9")));
			// the BARON node is widened after load
			Assert.Equal(512.0f, map.GetBuildingsByType(TerritoryBuildingObject.Building.BARON)[0].m_dim.x);

			// the campaign tag with its button
			Assert.NotNull(view.PVETagGo.transform.Find("campaign").GetComponent<UnityEngine.UI.Button>());

			// 9 tiles placed (the catalog is hidden again), turned by the flip bits of the tile ids
			GameObject[] tiles = GameObject.FindGameObjectsWithTag("City Tile");
			Assert.Equal(9, tiles.Length);
			Assert.Equal(new Vector3(20.48f, 0.0f, 0.0f), tiles[2].transform.position);
			Assert.NotEqual(tiles[0].transform.rotation, tiles[2].transform.rotation);

			foreach (string template in new[] { "DebugPlate", "Base", "Campaign", "Extruded", "Blocky", "SkyScraper" })
			{
				Mesh mesh = MeshOf(template);
				m_output.WriteLine(template + ": " + mesh.vertices.Length + " verts, " + mesh.triangles.Length / 3 + " tris, bounds " + mesh.bounds);
				Assert.True(mesh.triangles.Length >= 3, template);
				Assert.Equal(mesh.vertices.Length, mesh.colors.Length);
			}

			// a base: a box on its 2x2 m footprint at (0,0), as high as it is wide, with its roof toppers on it
			TerritoryBuildingObject home = map.GetBuildingsByType(TerritoryBuildingObject.Building.BASE)[0];
			Vector3 min, max;
			home.m_UnityObject.GetVertexBounds(home.m_startVertex, home.m_endVertex, out min, out max);
			// A 2 m footprint centred at (0, 0) runs from -1 to 1. Walls of height 2 plus the
			// toppers stay under 2.5.
			Assert.Equal(-1.0f, min.x, 3);
			Assert.Equal(1.0f, max.z, 3);
			Assert.True(max.y >= 2.0f && max.y < 2.5f);

			// the contour buildings are extruded from their map polygon (centre 10.25, 20.5; 2.5 x 2 m)
			TerritoryBuildingObject quad = map.GetBuildingsByType(TerritoryBuildingObject.Building.POLY)[0];
			quad.m_UnityObject.GetVertexBounds(quad.m_startVertex, quad.m_endVertex, out min, out max);
			// Centre 10.25 and width 2.5 give x from 9.0 to 11.5; centre 20.5 and depth 2 give a
			// minimum z of 19.5.
			Assert.Equal(9.0f, min.x, 2);
			Assert.Equal(11.5f, max.x, 2);
			Assert.Equal(19.5f, min.z, 2);
		}
	}
}
