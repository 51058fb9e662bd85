using System.Collections.Generic;
using System.Text.RegularExpressions;
using Player;
using Xunit;

namespace Tests
{
	// The jobs that rest on the stand-ins, from the program's start: a section typed at the server's console, a reply
	// file's struct array, a clip's events, a root lookup.
	[Collection("Engine")]
	public class StandInJobTests : ProgramRun, System.IDisposable
	{
		/// <summary>
		/// The "+" lines are array elements; each section's count field must match the number of
		/// "+" lines after it (SolCount=1, one SOLDIER_INFO). The upper-case sections such as
		/// NOTICE, BATTLE and ACHIEVED are never requested; the tests send them with SendToAll.
		/// </summary>
		const string REPLIES =
			"on GS_AUTH_SESSION_REQ\n" +
			"GS_SOLDIERS_NFY SolCount=1\n" +
			"+ SOLDIER_INFO SolID=1001 CharKind=101 Level=5 Rank=1 SolPosType=1 SolPosIndex=0\n" +
			"GS_WORLDMAP_TERRITORY_MOVE_ACK result=0 nNewTerritoryID=1\n" +
			"on GS_GACHA_INFO_REQ\n" +
			"GS_GACHA_INFO_ACK\n" +
			"on QUEST_REWARD\n" +
			"GS_QUESTSYS_ADD_NFY i64QuestID=4 i64PersonID=1001 i64CurrentStateID=2 i8GoodsCount=1 i8AutoPopupBegin=1\n" +
			"+ GS_QUESTSYS_GOODS_RECORD i64GoodsID=41 i8LootType=0 i32LootUniqueID=78007 i32LootParam1=500\n" +
			"on NOTICE\n" +
			"GS_NOTICE_NFY Msg=\"Restart soon\"\n" +
			"on ACHIEVED\n" +
			"GS_ACHIEVEMENT_COMPLETED_ACK i32NumCompletedAchievements=1\n" +
			"+ COMPLETED_ACHIEVEMENT i64AchievementId=101\n" +
			"on GS_ACHIEVEMENT_HISTORY_GET_REQ\n" +
			"GS_ACHIEVEMENT_HISTORY_GET_ACK CompletedAchievementCount=0 InitReq=$InitReq\n" +
			"on BATTLE\n" +
			"GS_BATTLE_OPEN_ACK Result=0\n" +
			"GS_BATTLE_SOLDIER_LIST_NFY NumSoldiers=1\n" +
			"+ BATTLE_SOLDIER_INFO CharKind=101 Level=5 HP=100 BattleSkillData.0.BattleSkillUnique=602 BattleSkillData.0.BattleSkillLevel=1 BattleSkillData.1.BattleSkillUnique=601 BattleSkillData.1.BattleSkillLevel=1\n" +
			"GS_BATTLE_CHAR_POS_NFY i16BUID=1 i8Ally=0 i8GridPos=4 i32SoldierIndex=0 i64SolID=1001 i32HP=100 i32MaxHP=100\n" +
			"GS_BATTLE_CHAR_POS_NFY i16BUID=11 i8Ally=1 i8GridPos=1 i32SoldierIndex=-1 i32CharKind=102 i16Level=3 i32HP=30 i32MaxHP=30\n" +
			"GS_BF_TURNINFO_NFY i8TurnAlly=0 i32TurnCount=1\n" +
			"GS_BATTLE_ANGERLY_POINT_NFY i32AngerlyPoint=5\n";

		public StandInJobTests()
		{
			// The login's sections come first, then this file's, all in one reply text.
			Start(null, true, LoginReplies() + REPLIES);
			Login("player-1");
			// Every test starts from the logged-in main HUD, so a test's sends never race the
			// login.
			RunUntil(() => NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) != null);
		}

		// the battle's stage is left for the next test's fresh start
		public new void Dispose()
		{
			Battle.BATTLE = null;
			NrTSingleton<NkBattleCharManager>.Instance.DeleteAll();
			// The stage goes back to LOGIN before the base teardown, so the next start enters the
			// territory again from the beginning.
			Teldetec.Framework.Stage.StageSystem.SetStage(Teldetec.Framework.Stage.Scene.Type.LOGIN);
			base.Dispose();
		}

		// the notice reaches the client on its game connection only: it shows once
		[Fact]
		public void TypedNotice_ShowsOnce()
		{
			m_server.SendToAll("NOTICE");
			RunUntil(() => PlayerConsole.Show().Contains("\"Restart soon\""));
			// A second copy of the notice would come in after the first, so the test waits and
			// runs two more frames before it counts them.
			System.Threading.Thread.Sleep(100);
			m_console.RunFrames(2);
			Assert.Single(Regex.Matches(PlayerConsole.Show(), "\"Restart soon\""));
		}

		// the survivor's attack and skill (BattleSkillData.0 and .1) come from the reply file: the battle HUD shows their buttons
		[Fact]
		public void BattleSkillsFromTheReplyFile_ShowTheSkillButton()
		{
			// The campaign battle request is queued before the BATTLE section is sent.
			NrTSingleton<StateTracker>.Instance.PushBattleRequest(eBattleType.eBattleType_CAMPAIGN, GAME.eSQUAD_TYPE.SQUAD_CAMPAIGN, 10, 0, new Dictionary<int, NkSoldierInfo>(), "0_0_0", -1, -1, -1);
			m_server.SendToAll("BATTLE");
			RunUntil(() => PlayerConsole.Show().Contains("/skills/skill(Clone)") && PlayerConsole.Show().Contains("/skills/attack(Clone)"));
		}

		// the toast's clip ends with its event (EndNotification): the toast goes away
		[Fact]
		public void AchievementToast_GoesAwayWhenItsClipEnds()
		{
			m_server.SendToAll("ACHIEVED");
			RunUntil(() => PlayerConsole.Show().Contains("\"Daily Raider\""));
			RunUntil(() => NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.ACHIEVEMENT_NOTIFICATION_DLG) == null);
		}

		// the quest's reward: COLLECT waits for the spoil's clip to end (SpoilItem_Controls' event), then takes clicks
		[Fact]
		public void QuestReward_CollectTakesClicksOnceTheSpoilsClipEnds()
		{
			// The reward goes out only once the map form has finished loading.
			RunUntil(() => NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) is TerritoryViewDlg_UGUI && ((TerritoryViewDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG)).IsLoadingDone);
			m_server.SendToAll("QUEST_REWARD");
			RunUntil(() => PlayerConsole.Show().Contains("spoil_1/text/amount_txt \"500\""));
			// Just after the amounts show, COLLECT is still absent; the next wait sees it appear.
			Assert.DoesNotContain("btn_collect [button]", PlayerConsole.Show());
			RunUntil(() => PlayerConsole.Show().Contains("btn_collect [button]"));
		}

		// HUD: DAILY opens the achievements, which look the map up by its root path ("/TerritoryMap(Clone)") and go on
		// to the end of their set-up (the screen's activity id)
		[Fact]
		public void Achievements_OpenFromTheHud_ToTheEndOfTheirSetUp()
		{
			// Empties the activity id stack, so the final Peek is true only if the achievements
			// screen pushed an id.
			long id = 0;
			while (NrTSingleton<StateTracker>.Instance.PeekActivityInstanceID(ref id))
			{
				NrTSingleton<StateTracker>.Instance.PopActivityInstanceID();
			}
			Assert.StartsWith("clicked", m_console.Execute("click UGUI Canvas/MAIN/HUD_Main(Clone)/BottomBar/btn_daily"));
			RunUntil(() => NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.ACHIEVEMENT_DLG) != null);
			Assert.True(NrTSingleton<StateTracker>.Instance.PeekActivityInstanceID(ref id));
		}
	}
}
