using System.Collections.Generic;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME.ID;
using UnityEngine;
using UnityEngine.Events;

// The running battle: static session settings and the battle driven by the server's GS_BATTLE_* / GS_BF_* packets.
public partial class Battle
{
	public static Battle BATTLE;

	public static bool IsCampaign;
	public static int CategoryID = -1;
	public static int ChapterID = -1;
	public static int MissionID = -1;
	public static bool IsTrackedCampaign;
	public static bool IsPVP;
	public static bool IsBaseRaid;
	public static bool IsResourceNode;
	public static long NodePlateLayout;
	// cheats: no battle plates; the battle map named by OverrideMap instead of the battle's own
	public static bool IsPlateOverride;
	public static bool IsMapOverride;
	public static string OverrideMap = string.Empty;
	public static string QuestName = string.Empty;
	public static bool Replay;
	public static eEndTurnReason m_endTurnReason;
	public static int BabelPartyCount = 1;

	public const float DefaultGameSpeed = 1f;
	public const float SpeedUpAmount = 1f;
	public const float SpeedUpGameSpeed = DefaultGameSpeed + SpeedUpAmount;

	public Dictionary<int, SkillHitInfo> m_mapSkillInfo = new Dictionary<int, SkillHitInfo>();
	public GS_BF_TURN_ACTIVE_POWER[] m_TurnActivePower;
	public int m_nBattleContinueCount;
	public int totalWaveCount = 1;
	public bool PauseBattleAttackOrders;
	public eBATTLE_ALLY MyAlly = eBATTLE_ALLY.eBATTLE_ALLY_0;
	public eBATTLE_ALLY CurrentTurnAlly = eBATTLE_ALLY.eBATTLE_ALLY_0;
	public eBATTLE_ROOMTYPE BattleRoomtype = eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_PVE;
	public eBATTLE_ORDER REQUEST_ORDER;
	public int m_iBattleSkillIndex;
	public int COMPOUND_INDEX;
	public int COMPOUND_ITEM_UNIQUE;
	public int COMPOUND_EQUIP_SLOT;
	public float GameSpeed = DefaultGameSpeed;
	public bool IsGameSpedUp;
	public bool Observer;
	public bool ExitReservation;
	public float m_fContinueBattleWaitTime;
	public UnityEvent m_waveWipeFinishedEvent = new UnityEvent();
	public int CurrentAttackWave;
	public int CurrentDefenseWave;
	public bool Busy;
	public bool SkillCamActive;
	public bool WillUseSkillCam;
	public bool IsPerformingSkill;
	public bool InputControlTrigger;
	public BattleMapAudio MapAudio;
	public BattleBabelTowerCharInfo[] babelCharInfo = new BattleBabelTowerCharInfo[0];
	public List<GAME.SOLDIER_INFO> checkpointSoldierList = new List<GAME.SOLDIER_INFO>();
	public List<KeyValuePair<GAME.ITEM, int>> checkpointItemList = new List<KeyValuePair<GAME.ITEM, int>>();
	public bool Stop;
	public bool ReceivingPreTurnDoT;
	public int ChangeSolCount;

	private HitTextManager m_kHitText = new HitTextManager();
	private NmBattleGridManager m_kGridManager = new NmBattleGridManager();
	private BattleCamera m_kBattleCamera = new BattleCamera();
	private List<BATTLE_SOLDIER_INFO> m_kSoldierList = new List<BATTLE_SOLDIER_INFO>();
	// no orders until the server's first GS_BF_TURNINFO_NFY
	private eBATTLE_ROOM_STATE m_eRoomState = eBATTLE_ROOM_STATE.Schedule_Turn;
	private short m_nSelectBUID = -1;
	private bool m_bAuto;
	private Dictionary<short, Battle_IndicatorDlg_UGUI> m_kIndicators = new Dictionary<short, Battle_IndicatorDlg_UGUI>();
	private Battle_Skill_Name_Dlg_UGUI m_kSkillName;

	public NmBattleGridManager GRID_MANAGER
	{
		get
		{
			return m_kGridManager;
		}
	}

	public BattleCamera BattleCamera
	{
		get
		{
			return m_kBattleCamera;
		}
	}

	public HitTextManager HitText
	{
		get
		{
			return m_kHitText;
		}
	}

	// the plate skill of a grid cell in a plate layout, 0 for none
	public static long GetBattlePlate(long layoutID, int gridIndex)
	{
		int skillUnique;
		if (IsPlateOverride)
		{
			return 0;
		}
		BASE_BATTLE_PLATE_Manager.GetInstance().GetPlateLayout((short)layoutID).TryGetValue((short)gridIndex, out skillUnique);
		return skillUnique;
	}

	// a battle opened by the server (GS_BATTLE_OPEN_ACK): a new battle scene with its HUD; it starts in the player's auto mode
	public static void Create(eBATTLE_ROOMTYPE roomType)
	{
		NrTSingleton<NkBattleCharManager>.Instance.DeleteAll();
		BATTLE = new Battle();
		BATTLE.BattleRoomtype = roomType;
		BATTLE.m_bAuto = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetAutoBattle() == E_BF_AUTO_TYPE.AUTO;
		if (Camera.main != null && Camera.main.GetComponent<maxCamera>() == null)
		{
			Camera.main.gameObject.AddComponent<maxCamera>();
		}
	}

	public eBATTLE_ROOM_STATE GetBattleRoomState()
	{
		return m_eRoomState;
	}

	public bool IsEnableOrderTime
	{
		get
		{
			return m_eRoomState == eBATTLE_ROOM_STATE.Schedule_None && CurrentTurnAlly == MyAlly && !PauseBattleAttackOrders;
		}
	}

	// the soldiers of the player's squad, in the order GS_BATTLE_CHAR_POS_NFY refers to them
	public void GS_BATTLE_SOLDIER_LIST_NFY(BATTLE_SOLDIER_INFO[] soldiers)
	{
		m_kSoldierList.Clear();
		m_kSoldierList.AddRange(soldiers);
	}

	// one character takes its place on the grid
	public void GS_BATTLE_CHAR_POS_NFY(GS_BATTLE_CHAR_POS_NFY packet)
	{
		NkSoldierInfo info = new NkSoldierInfo();
		if (packet.i32SoldierIndex >= 0 && packet.i32SoldierIndex < m_kSoldierList.Count)
		{
			info.Set(m_kSoldierList[packet.i32SoldierIndex]);
		}
		else
		{
			info.Set(packet.i64SolID, packet.i32CharKind, packet.i16Level);
		}
		info.SetSolID(packet.i64SolID);
		NkBattleChar battleChar = new NkBattleChar(packet.i16BUID, (eBATTLE_ALLY)packet.i8Ally, info, packet.i32MaxHP, packet.i32HP);
		battleChar.Waveindex = packet.i32WaveIndex;
		NrTSingleton<NkBattleCharManager>.Instance.AddChar(battleChar);
		m_kGridManager.SetChar(battleChar, packet.i8GridPos);
		if (battleChar.Ally != MyAlly && battleChar.IsCharKindATB(128L))
		{
			ShowBoss(battleChar);
		}
	}

	// a boss steps in: its HP bar comes up and the HUD plays the boss intro
	private void ShowBoss(NkBattleChar boss)
	{
		Battle_BossInfo_DLG_UGUI bossInfo = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_BOSSINFO_DLG) as Battle_BossInfo_DLG_UGUI;
		if (bossInfo != null)
		{
			bossInfo.SetBossData(boss);
		}
		Battle_Control_Dlg_UGUI hud = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_CONTROL_DLG) as Battle_Control_Dlg_UGUI;
		if (hud != null)
		{
			hud.SetChallengeCount(m_nBattleContinueCount, true, null);
		}
	}

	private void UpdateBossHP()
	{
		Battle_BossInfo_DLG_UGUI bossInfo = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_BOSSINFO_DLG) as Battle_BossInfo_DLG_UGUI;
		if (bossInfo != null)
		{
			bossInfo.UpdateBossHP();
		}
	}

	// whose turn it is: the side's characters count their effects and cooldowns down
	public void GS_BF_TURNINFO_NFY(GS_BF_TURNINFO_NFY packet)
	{
		CurrentTurnAlly = (eBATTLE_ALLY)packet.i8TurnAlly;
		m_eRoomState = eBATTLE_ROOM_STATE.Schedule_None;
		foreach (NkBattleChar battleChar in NrTSingleton<NkBattleCharManager>.Instance.GetChars(CurrentTurnAlly))
		{
			battleChar.m_SkillHandler.InitTurn();
			battleChar.HasActed = false;
		}
		if (m_TurnActivePower != null)
		{
			foreach (GS_BF_TURN_ACTIVE_POWER power in m_TurnActivePower)
			{
				NkBattleChar battleChar = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(power.i16BUID);
				if (battleChar != null)
				{
					battleChar.ActivePower = power.i32ActivePower;
				}
			}
		}
		m_nSelectBUID = -1;
		SelectNextChar();
		NrTSingleton<NkBattleCharManager>.Instance.NeedsTurnVFX = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_CONTROL_DLG) != null;
		SwapHudTurn(CurrentTurnAlly == MyAlly);
	}

	// the battle HUD shows whose turn it is (BattleHud.cs, which comes in with the HUD)
	partial void SwapHudTurn(bool playerTurn);

	public void GS_BF_TURNREADY_NFY(GS_BF_TURNREADY_NFY packet)
	{
		m_eRoomState = eBATTLE_ROOM_STATE.Schedule_Turn;
	}

	public void GS_BF_TURN_STATE_NFY(GS_BF_TURN_STATE_NFY packet)
	{
		m_eRoomState = packet.i8TurnState == (byte)eBATTLE_TURN_STATE.eTURN_STATE_WAIT ? eBATTLE_ROOM_STATE.Schedule_Turn : eBATTLE_ROOM_STATE.Schedule_None;
	}

	// the result of an order: the skill lands on the target, which takes the damage and may die
	public void GS_BF_ORDER_ACK(GS_BF_ORDER_ACK packet)
	{
		REQUEST_ORDER = eBATTLE_ORDER.eORDER_NONE;
		HideAllIndicators();
		if (m_kSkillName != null)
		{
			m_kSkillName.Hide();
		}
		if (packet.i32Result != 0)
		{
			return;
		}
		NkBattleCharManager manager = NrTSingleton<NkBattleCharManager>.Instance;
		NkBattleChar caster = manager.GetCharByBUID(packet.i16FromBUID);
		NkBattleChar target = manager.GetCharByBUID(packet.i16TargetBUID);
		if (caster == null || target == null)
		{
			return;
		}
		caster.HasActed = true;
		caster.m_SkillHandler.ResetSkillCooldown(packet.i32SkillUnique);
		ABILITY_INFO skillInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(packet.i32SkillUnique);
		if (skillInfo != null && skillInfo.m_nSkillType == ABILITY_INFO.eSKILLTYPE.ST_ACTIVE)
		{
			// an active skill plays behind the wipe banner with its name; its hits wait for the skill's end
			WillUseSkillCam = true;
			Battle_Wipe_UGUI wipe = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_WIPE_DLG) as Battle_Wipe_UGUI;
			if (wipe != null)
			{
				wipe.BeginWipe(caster, NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(packet.i32SkillUnique), true);
			}
		}
		if (skillInfo != null && packet.i32ParamFlag != 0)
		{
			List<int> turns = new List<int>();
			foreach (ABILITY_STAT stat in skillInfo.m_vStats)
			{
				turns.Add(stat.m_nTurnCount);
			}
			target.m_SkillHandler.ReceiveSkillFromGS(caster, packet.i32SkillUnique, packet.i32ParamFlag, packet.i8IsCrit != 0, turns);
		}
		int oldHP = target.GetHP();
		target.SetHP(packet.i32TargetHP);
		UpdateBossHP();
		Battle_HpDlg_UGUI hpBar = GetHpBar(target.GetBUID());
		if (hpBar != null)
		{
			hpBar.UpdateHP();
		}
		m_kHitText.AddHit(packet.i32SkillUnique, caster, target, target.GetHP() - oldHP, 0, target.GetHP() - oldHP, packet.i8IsCrit != 0);
		if (skillInfo != null && skillInfo.m_nSkillType == ABILITY_INFO.eSKILLTYPE.ST_ACTIVE)
		{
			NkBattleChar.s_skillOrderEvent.Invoke((int)target.Ally);
		}
		else
		{
			NkBattleChar.s_executeOrderEvent.Invoke((int)target.Ally);
		}
		if (target.IsDead)
		{
			target.m_SkillHandler.ProcessDeath();
			m_kGridManager.RemoveChar(target);
			m_kHpBars.Remove(target.GetBUID());
		}
		if (CurrentTurnAlly == MyAlly)
		{
			SelectNextChar();
		}
	}

	// the server's messages about the battle itself; a server error stops it
	public void InPacket(PacketClientOrder order)
	{
		if (order.m_strName == "GS_BATTLE_SERVER_ERROR_NFY")
		{
			Stop = true;
		}
	}

	public void GS_BATTLE_STOP_NFY(GS_BATTLE_STOP_NFY packet)
	{
		Stop = true;
	}

	public void GS_BATTLE_RESTART_NFY(GS_BATTLE_RESTART_NFY packet)
	{
		Stop = false;
	}

	// the server turned the speed-up down
	public void GS_BATTLE_SLOW_ACK(GS_BATTLE_SLOW_ACK packet)
	{
		IsGameSpedUp = false;
		GameSpeed = DefaultGameSpeed;
	}

	// characters change cells
	public void GS_BATTLE_CHANGE_POS_LIST_NFY(GS_BATTLE_CHANGE_POS[] changes)
	{
		foreach (GS_BATTLE_CHANGE_POS change in changes)
		{
			NkBattleChar battleChar = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(change.i16BUID);
			if (battleChar != null)
			{
				m_kGridManager.SetChar(battleChar, change.i8GridPos);
			}
		}
	}

	// a character walks its path (GS_BF_MOVE_POS_LIST_NFY filled its MovePath): it ends at the last point
	public void GS_BF_MOVE_POS_LIST_NFY(GS_BF_MOVE_POS_LIST_NFY packet)
	{
		NkBattleChar battleChar = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID((short)packet.iFromBFCharUnique);
		if (battleChar != null && battleChar.MovePath != null && battleChar.MovePath.Length > 0)
		{
			battleChar.Get3DChar().GetRootGameObject().transform.position = battleChar.MovePath[battleChar.MovePath.Length - 1].Pos;
		}
	}

	public void DoGS_BF_CHARINFO_NFY(GS_BF_CHARINFO_NFY packet)
	{
		NkBattleChar battleChar = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(packet.i16BUID);
		if (battleChar != null)
		{
			battleChar.SetMaxHP(packet.i32MaxHP);
			battleChar.SetHP(packet.i32HP);
			UpdateBossHP();
		}
	}

	// back in a running battle after a reconnect: the squad, then who has acted this turn
	public void BATTLE_RECONNECT_PROCESS(BATTLE_SOLDIER_INFO[] soldiers)
	{
		GS_BATTLE_SOLDIER_LIST_NFY(soldiers);
	}

	public void BATTLE_RECONNECT_PROCESS(GS_BATTLE_RECONNECT_SOLDIERINFO[] states)
	{
		foreach (GS_BATTLE_RECONNECT_SOLDIERINFO state in states)
		{
			NkBattleChar battleChar = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(state.i16BUID);
			if (battleChar != null)
			{
				battleChar.HasActed = state.i8TurnState == (byte)eBATTLE_TURN_STATE.eTURN_STATE_WAIT;
			}
		}
	}

	// a friend's helping character leaves
	public void DeleteFriendChar(short buid)
	{
		NkBattleChar battleChar = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(buid);
		if (battleChar != null)
		{
			m_kGridManager.RemoveChar(battleChar);
			NrTSingleton<NkBattleCharManager>.Instance.DeleteChar(battleChar);
		}
	}

	// a caster makes another character use its skill
	public void StartPuppetSkill(short casterBUID, short puppetBUID)
	{
		NkBattleChar puppet = NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(puppetBUID);
		if (puppet != null)
		{
			puppet.PerformingPuppetSkill = true;
		}
	}

	// the battle is over: the result screen comes with GS_BATTLE_RESULT_NFY
	public void GS_BATTLE_CLOSE_NFY(GS_BATTLE_CLOSE_NFY packet)
	{
		m_eRoomState = eBATTLE_ROOM_STATE.Schedule_End;
		REQUEST_ORDER = eBATTLE_ORDER.eORDER_NONE;
	}

	// the party of a horde battle, as its result screen shows it
	public void SetBabelCharInfo(GS_BATTLE_BABELTOWER_CHARINFO_ACK packet)
	{
		babelCharInfo = new BattleBabelTowerCharInfo[packet.kCharInfo.Count];
		for (int i = 0; i < babelCharInfo.Length; i++)
		{
			BABELTOWER_CHARINFO info = packet.kCharInfo[i];
			babelCharInfo[i] = new BattleBabelTowerCharInfo();
			babelCharInfo[i].nCharUnique = info.i16CharUnique;
			babelCharInfo[i].nLevel = info.i32Level;
			babelCharInfo[i].charName = TKString.NEWString(info.szCharName);
			babelCharInfo[i].damage = info.i32Damage;
			babelCharInfo[i].kills = info.i32Kills;
		}
	}

	public bool IsTeamAlive(eBATTLE_ALLY ally)
	{
		foreach (NkBattleChar battleChar in NrTSingleton<NkBattleCharManager>.Instance.GetChars(ally))
		{
			if (!battleChar.IsDead)
			{
				return true;
			}
		}
		return false;
	}

	// a chosen order marks what it can hit: a red arrow over the head of each living enemy of the wave
	public void ShowIndicators()
	{
		HideAllIndicators();
		if (REQUEST_ORDER == eBATTLE_ORDER.eORDER_NONE)
		{
			return;
		}
		foreach (NkBattleChar battleChar in NrTSingleton<NkBattleCharManager>.Instance.GetCharArray())
		{
			if (battleChar.Ally == MyAlly || battleChar.IsDead || !battleChar.IsReady3DModel())
			{
				continue;
			}
			Battle_IndicatorDlg_UGUI indicator;
			if (!m_kIndicators.TryGetValue(battleChar.GetBUID(), out indicator))
			{
				indicator = new Battle_IndicatorDlg_UGUI();
				indicator.InitializeForm();
				indicator.Set(battleChar);
				m_kIndicators.Add(battleChar.GetBUID(), indicator);
			}
			indicator.SetHeadPos();
			if (Camera.main != null)
			{
				indicator.UpdatePosition();
			}
			indicator.SetColor(2);
			indicator.Show();
		}
	}

	public void HideAllIndicators()
	{
		foreach (Battle_IndicatorDlg_UGUI indicator in m_kIndicators.Values)
		{
			indicator.Hide();
		}
	}

	// the chosen skill's banner: its name, what it targets and its area on the grid
	public void ShowBattleSkillRange(bool show, int skillUnique)
	{
		if (m_kSkillName == null)
		{
			m_kSkillName = new Battle_Skill_Name_Dlg_UGUI();
			m_kSkillName.InitializeForm();
		}
		if (show)
		{
			m_kSkillName.SetSkill(GetCurrentSelectChar(), skillUnique);
		}
		else
		{
			m_kSkillName.Hide();
		}
	}

	public void PlayBossBGM()
	{
		NrSound.ImmedatePlay("BGM", "BATTLE_BGM_BOSS");
	}

	public void ShowAllHpBars()
	{
		foreach (NkBattleChar battleChar in NrTSingleton<NkBattleCharManager>.Instance.GetCharArray())
		{
			battleChar.ShowHideHPBar(!battleChar.IsDead);
		}
	}

	public void HideAllHpBars()
	{
		foreach (NkBattleChar battleChar in NrTSingleton<NkBattleCharManager>.Instance.GetCharArray())
		{
			battleChar.ShowHideHPBar(false);
		}
	}

	// the hit frame of an attack animation: the waiting hits are shown
	public void ApplyNextDamage(NkBattleChar attacker)
	{
		m_kHitText.PlayQueuedHits();
	}

	public void CameraShake(CameraShakeType type)
	{
		m_kBattleCamera.Shake(type);
	}

	// a hidden (skill camera) character died: the camera returns to the wave
	public void FrameAfterSkill()
	{
		m_kBattleCamera.FrameBattleWave();
	}

	public bool IsEnableMouseInput()
	{
		return !Busy && !IsPerformingSkill && IsEnableOrderTime;
	}

	// the player chooses a new order (true) or drops the chosen one (false)
	public void Init_BattleSkill_Input(bool bReset)
	{
		REQUEST_ORDER = eBATTLE_ORDER.eORDER_NONE;
		if (bReset)
		{
			m_iBattleSkillIndex = 0;
			COMPOUND_INDEX = 0;
			COMPOUND_ITEM_UNIQUE = 0;
			COMPOUND_EQUIP_SLOT = 0;
		}
	}

	// the parties of a side by grid line, each with the BUIDs standing on the line
	public Dictionary<int, BATTLE_POS_GRID> GetBattleGrid(eBATTLE_ALLY ally)
	{
		Dictionary<int, BATTLE_POS_GRID> party = new Dictionary<int, BATTLE_POS_GRID>();
		foreach (NmBattleGridManager.eGRID_LINE_TYPE line in System.Enum.GetValues(typeof(NmBattleGridManager.eGRID_LINE_TYPE)))
		{
			List<short> buids = new List<short>();
			Vector3 center = Vector3.zero;
			foreach (NmBattleGrid grid in m_kGridManager.GetBattleGridList(ally, line))
			{
				if (grid.BattleChar != null)
				{
					buids.Add(grid.BattleChar.GetBUID());
					if (grid.BattleChar.IsReady3DModel())
					{
						center += grid.BattleChar.Get3DChar().GetRootGameObject().transform.position;
					}
				}
			}
			BATTLE_POS_GRID pos = new BATTLE_POS_GRID();
			pos.m_veBUID = buids.ToArray();
			if (buids.Count > 0)
			{
				pos.SetCenter(center / buids.Count);
			}
			party[(int)line] = pos;
		}
		return party;
	}

	public void ClearSelectCharList()
	{
		m_nSelectBUID = -1;
	}

	public NkBattleChar GetCurrentSelectChar()
	{
		return NrTSingleton<NkBattleCharManager>.Instance.GetCharByBUID(m_nSelectBUID);
	}

	public NkBattleChar SelectBattleSkillChar()
	{
		return GetCurrentSelectChar();
	}

	public void SelectCharacter(short buid)
	{
		m_nSelectBUID = buid;
	}

	// the next living character of the player's side that has not acted this turn
	public void SelectNextChar()
	{
		if (CurrentTurnAlly != MyAlly)
		{
			return;
		}
		List<NkBattleChar> chars = NrTSingleton<NkBattleCharManager>.Instance.GetChars(MyAlly);
		int start = chars.FindIndex(c => c.GetBUID() == m_nSelectBUID);
		for (int i = 1; i <= chars.Count; i++)
		{
			NkBattleChar battleChar = chars[(start + i + chars.Count) % chars.Count];
			if (!battleChar.IsDead && !battleChar.HasActed)
			{
				m_nSelectBUID = battleChar.GetBUID();
				return;
			}
		}
		m_nSelectBUID = -1;
	}

	// a tap on a character: with an order chosen, the selected character uses it on the target
	public void OnClickCharacter(NkBattleChar target)
	{
		NkBattleChar caster = GetCurrentSelectChar();
		if (caster == null || target == null || target.IsDead || !IsEnableOrderTime || REQUEST_ORDER == eBATTLE_ORDER.eORDER_NONE)
		{
			return;
		}
		GS_BF_ORDER_REQ req = new GS_BF_ORDER_REQ();
		req.i8Order = (byte)REQUEST_ORDER;
		req.i16FromBUID = caster.GetBUID();
		req.i16TargetBUID = target.GetBUID();
		req.i32SkillUnique = caster.GetSoldierInfo().GetBattleSkillUnique(m_iBattleSkillIndex);
		if (REQUEST_ORDER == eBATTLE_ORDER.eORDER_GEAR)
		{
			req.i32CompoundItemUnique = COMPOUND_ITEM_UNIQUE;
			req.i32CompoundEquipSlot = COMPOUND_EQUIP_SLOT;
		}
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_BF_ORDER_REQ, req);
		m_eRoomState = eBATTLE_ROOM_STATE.Schedule_Turn;
	}

	public void Send_GS_BATTLE_AUTO_REQ()
	{
		m_bAuto = !m_bAuto;
		GS_BATTLE_AUTO_REQ req = new GS_BATTLE_AUTO_REQ();
		req.i8Auto = (byte)(m_bAuto ? 1 : 0);
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_BATTLE_AUTO_REQ, req);
	}

	// the friends' captains that can help in this battle (answered by GS_CAPTAIN_LIST_ACK)
	public void Send_GS_CAPTAIN_LIST_REQ(long personID)
	{
		GS_CAPTAIN_LIST_REQ req = new GS_CAPTAIN_LIST_REQ();
		req.i64PersonID = personID;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_CAPTAIN_LIST_REQ, req);
	}

	public void Send_GS_CAPTAIN_ASSIST_REQ(long friendPersonID)
	{
		GS_CAPTAIN_ASSIST_REQ req = new GS_CAPTAIN_ASSIST_REQ();
		req.i64FriendPersonID = friendPersonID;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_CAPTAIN_ASSIST_REQ, req);
	}

	public void Send_GS_BATTLE_CLOSE_REQ()
	{
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_BATTLE_CLOSE_REQ, new GS_BATTLE_CLOSE_REQ());
	}

	public void Send_GS_BF_HOPE_TO_ENDTURN_REQ()
	{
		m_endTurnReason = eEndTurnReason.eEndTurnReason_PLAYER;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_BF_HOPE_TO_ENDTURN_REQ, new GS_BF_HOPE_TO_ENDTURN_REQ());
	}

	public void Send_GS_BATTLE_SPEEDUP_NFY()
	{
		GS_BATTLE_SPEEDUP_NFY nfy = new GS_BATTLE_SPEEDUP_NFY();
		nfy.i8SpeedUp = (byte)(IsGameSpedUp ? 1 : 0);
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_BATTLE_SPEEDUP_NFY, nfy);
	}

	private Dictionary<short, Battle_HpDlg_UGUI> m_kHpBars = new Dictionary<short, Battle_HpDlg_UGUI>();
	private BattleInput m_kBattleInput = new BattleInput();

	public BattleInput GetBattleInput()
	{
		return m_kBattleInput;
	}

	public Battle_HpDlg_UGUI GetHpBar(short buid)
	{
		Battle_HpDlg_UGUI hpBar;
		m_kHpBars.TryGetValue(buid, out hpBar);
		return hpBar;
	}

	// the living characters of the wave get their HP bar over their heads
	public void SetHeadPosHpBars()
	{
		foreach (NkBattleChar battleChar in NrTSingleton<NkBattleCharManager>.Instance.GetCharArray())
		{
			if (battleChar.IsDead || !battleChar.IsReady3DModel())
			{
				continue;
			}
			Battle_HpDlg_UGUI hpBar;
			if (!m_kHpBars.TryGetValue(battleChar.GetBUID(), out hpBar))
			{
				hpBar = NrTSingleton<FormsManager_UGUI>.Instance.LoadGroupForm(G_ID_UGUI.BATTLE_HP_DLG) as Battle_HpDlg_UGUI;
				hpBar.Set(battleChar);
				m_kHpBars.Add(battleChar.GetBUID(), hpBar);
			}
			hpBar.SetHeadPos();
			hpBar.UpdateHP();
		}
	}
}
