/*
 * Drives the battle HUD for whichever character Battle.BATTLE has selected for skills: it builds
 * that character's attack, skill and gear buttons, shows its portrait, rank stars and health, and
 * keeps the AP slider, turn notifications, boss intro and camera shake in step from Update.
 * InitializeComponent must run before SetComponent, because it loads the panel, the execution,
 * wipe, wave and menu forms and the star images that the later wiring reads. Most button and
 * toggle handlers write an order into Battle.BATTLE (REQUEST_ORDER, skill index, compound fields)
 * and show indicators. Confirmations go through MsgBoxDlg_UGUI yes-callbacks that send server
 * requests. Server-driven calls such as SwapTurn, StopTurn, AutoBattleAck and SetChallengeCount
 * update the turn timing, End Turn buttons and slide animation, and Update then polls these frame
 * by frame.
 */
using PROTOCOL;
using PROTOCOL.GAME;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RenroTra.Dalvovio;

public class Battle_Control_Dlg_UGUI : Form_UGUI
{
	private const int MAX_NUM_COMPOUNDS = 3;
	private Battle_Control_Dlg_Controls m_Controls;
	/// <summary>
	/// Static, so every instance shares it. True makes BeginExecution skip the execution overlay
	/// and makes both wipe calls drop the skill name and tap-to-skip. The HUD panel itself is still
	/// hidden and shown by BeginExecution and EndExecution.
	/// </summary>
	public static bool m_bTurnOffUI = false;

	/// <summary>
	/// Mirrors the CameraMode PlayerPrefs value, where 1 means cinematic and 0 tactical.
	/// OnClickCamera flips this field rather than reading the toggle's value, so the field and the
	/// toggle must start in step.
	/// </summary>
	private bool m_bCameraModeIsCinema = true;
	/// <summary>
	/// AddAP keeps this within 0..m_nMaxAP. SetAP only caps the top.
	/// </summary>
	private int m_nCurrAP = 0;
	/// <summary>
	/// Default cap. SetComponent overwrites it per room type before copying it to the AP slider's
	/// maxValue.
	/// </summary>
	private int m_nMaxAP = 15;

	private bool selected = false;

	private bool m_hasUnlockedEquipSlot2 = false;
	private bool m_hasUnlockedEquipSlot3 = false;
	GAME.ITEM[] m_compound = new GAME.ITEM[MAX_NUM_COMPOUNDS];

	// map from gear button to its slot index
	Dictionary<GameObject, int> m_gameObjectToCompoundSlot = new Dictionary<GameObject, int>();

	/// <summary>
	/// Set by PlayNotifPlayer and PlayNotifEnemy. Update clears it once both notification objects
	/// are inactive, and that is also when turn VFX are requested.
	/// </summary>
	private bool m_bShowingTurnNotif = false;
	public bool IsShowingTurnNotif { get { return m_bShowingTurnNotif; } }

	private GameObject m_goLoot = null;
	private int currLootCount = 0;

	// power squad handling
	private List<short> SurvivorPartyList;
	private List<long> DeadSurvivorList;
	private int m_iStart = 0;
	private int nReviveCount = 0;

	/// <summary>
	/// Window in seconds after m_fStartBlockTime during which compound, attack and skill clicks are
	/// ignored. Update resets the start to zero once the window has passed.
	/// </summary>
	private float m_fBlockTime = 0.5f;
	private float m_fStartBlockTime = 0f;

	private bool m_bSkillHeld = false;
	private float m_fSkillHeldTimer = 0f;

	private NkBattleChar m_selectedSoldier = null;

	Text m_lbCount1;
	Text m_lbCount2;

	private float m_TurnSwapTime = 0;
	private float m_TurnTime = 0;
	/// <summary>
	/// Absolute end of the turn, computed as Time.time at SwapTurn plus its duration. For example,
	/// a call at 40.0 with 30 s gives 70.0. StopTurn and BeginExecution push this value and
	/// m_TurnSwapTime later by the paused or execution time.
	/// </summary>
	private float m_TurnTimeEnd = 0;
	/// <summary>
	/// True while the local side acts. SwapTurn compares the old value with the new one, so the End
	/// Turn buttons and the slide animation change only on a real transition.
	/// </summary>
	private bool m_PlayerTurn = true;
	private int m_turnCount = 0;

	/// <summary>
	/// While set, Update stops after the camera shake, portrait refresh and block-timer steps, so
	/// notifications, the boss intro and the turn slide all freeze.
	/// </summary>
	private bool m_bStop = false;
	private float m_fTurnStopStartTime = 0.0f;

	private int m_nCurrentContinueCount = 0;

	/// <summary>
	/// Set together with the boss warning in SetChallengeCount. Update then waits for the current
	/// notification animation to finish before it locates the boss and starts its intro.
	/// </summary>
	private bool m_nPlayingBossWarning = false;

	private int m_nCurrentCoopPlayerTurn = 0;

	private NkBattleChar m_bossChar = null;
	/// <summary>
	/// Zero means no intro is pending. Update plays the intro on the first frame after this time
	/// and sets m_fBossIntroFinishTime five seconds later. Both values return to zero when the
	/// intro ends.
	/// </summary>
	private float m_fBossIntroStartTime = 0f;
	private float m_fBossIntroFinishTime = 0f;
	private GameObject m_EffectBossIntro = null;

	private Image[] imgCards = new Image[5];

	/////////////////////////////
	// Turn Indicator Animation
	private Animator m_turnSlideAnim;
	/// <summary>
	/// Hashed once, so SwapTurn, AutoBattleAck and Update can play and compare states by hash
	/// instead of by name.
	/// </summary>
	private int m_turnSlideAnimIn = Animator.StringToHash("battle_in");
	private int m_turnSlideAnimOut = Animator.StringToHash("battle_out");
	/// <summary>
	/// Whether the gear drawer is open. OnToggleGear returns early when asked for the state it
	/// already has, so repeated closes do nothing.
	/// </summary>
	private bool m_bIsGearOn = false;
	// \Turn Indicator Animation
	/////////////////////////////

	/////////////////////////////
	// To fix the last selected skill not toggling since the AP is the same as the selected skill.
	private short m_CurrSelectedBUID = -1;
	/////////////////////////////

	private Animator m_currAnim = null;

	// gear buttons
	Dictionary<int, GameObject> m_gearButtons = new Dictionary<int, GameObject>();

	// rank stuff
	Image[] m_rankStars;
	/// <summary>
	/// Both colors are captured from the prefab in InitializeComponent: the full color from the
	/// first star and the empty color from the last. The prefab's fifth star must therefore show
	/// the empty look. Each portrait refresh replaces the full color with the class color.
	/// </summary>
	Color m_fullStarColor;
	Color m_emptyStarColor;

	private const int MAX_SQUAD_SIZE = 6; // Maximum number of squad displayed.
	private const int CARD_COUNT_MAX = 5; // Maximum number of cards displayed.
	private List<GameObject> m_skillsAttackBtns = new List<GameObject>(); // Attack and Disarm buttons

	Battle_Execution_UGUI m_BattleExecution_UGUI;
	Battle_Wipe_UGUI m_BattleWipe_UGUI;
	Battle_Wave_UGUI m_BattleWave_UGUI;
	Battle_Menu_Dlg_UGUI m_BattleMenu_UGUI;

	// Can be null
	GameObject m_basicAttackBtn;

	// camera shake
	private Vector3 m_oldCameraPosition;
	private Vector3 m_oldCameraRotation;
	/// <summary>
	/// Enum member name of the requested shake. It must match a state in the shake Animator's base
	/// layer, because both Play and the IsName check in CameraShakeUpdate use it.
	/// </summary>
	private string m_cameraShakeAnimName;
	private bool m_bCameraShakeActive;
	private bool m_bCameraShakeStarted;
	/// <summary>
	/// StartCameraShake sets this to one, so the first Update after Play is skipped. This gives the
	/// Animator a frame to enter the new state before it is queried.
	/// </summary>
	private int m_cameraShakeFrameDelay;
	/// <summary>
	/// Extra delay in seconds, counted down by Time.deltaTime once the frame delay reaches zero.
	/// The shake offsets are not applied until it runs out.
	/// </summary>
	private float m_cameraShakeTimeDelay;
	private CameraShakeType m_currentCameraShakeMode;
	/// <summary>
	/// One-shot request for a reframe on the attack wave after the current shake. EndCameraShake
	/// consumes and clears it.
	/// </summary>
	private bool m_bFrameAfterShake;

	/// <summary>
	/// Pending flag for the auto-battle round trip. It is set after Send_GS_BATTLE_AUTO_REQ and
	/// cleared in AutoBattleAck, and while it is set OnClickAutoBattle ignores further toggles
	/// until the server answers.
	/// </summary>
	private bool m_bRequestingAutoBattle;

	public Battle_Control_Dlg_Controls GetControls()
	{
		return m_Controls;
	}

	public int GetCurrAP()
	{
		return m_nCurrAP;
	}

	/// <summary>
	/// Creates the panel and its controls component, and loads the execution, wipe, wave and menu
	/// forms that SetComponent wires. It also caches the five rank star images, found as
	/// Rank/star_1 to Rank/star_5 under the soldier layout. A missing star throws here.
	/// </summary>
	public override void InitializeComponent()
	{
		SurvivorPartyList = new List<short>();
		DeadSurvivorList = new List<long>();

		InstantiatePanel("Mobile/GUI/Battle/HUD_Battle_New", FormLayer_UGUI.MAIN);
		m_Controls = Panel.GetComponent<Battle_Control_Dlg_Controls>();
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;

		m_BattleExecution_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_EXECUTION_DLG) as Battle_Execution_UGUI;
		m_BattleWipe_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_WIPE_DLG) as Battle_Wipe_UGUI;
		m_BattleWave_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_WAVE_DLG) as Battle_Wave_UGUI;
		m_BattleWave_UGUI.SetBattleControlDlg(this);
		m_BattleMenu_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_MENU_DLG) as Battle_Menu_Dlg_UGUI;

		m_rankStars = new Image[5];
		for (int i = 1; i < m_rankStars.Length + 1; i++)
		{
			m_rankStars[i - 1] = m_Controls.m_objSoldierLayout.transform.Find("Rank/star_" + i.ToString()).GetComponent<Image>();
		}
		m_fullStarColor = m_rankStars[0].color;
		m_emptyStarColor = m_rankStars[m_rankStars.Length - 1].color;
	}

	/// <summary>
	/// Wires every HUD and menu button, sizes AP by room type, and hides the skill and gear
	/// templates so only clones appear. It then builds the skill and gear buttons and restores the
	/// saved auto, speed and camera settings. The HUD's and the menu's End Turn buttons get the
	/// same handlers.
	/// </summary>
	public override void SetComponent()
	{
		if (m_BattleMenu_UGUI.m_btnRetreat != null)
		{
			// Babel ranking rooms never get a retreat handler; the button is only made
			// non-interactable.
			if (Battle.BATTLE.BattleRoomtype == eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_BABEL_RANKING)
			{
				m_BattleMenu_UGUI.m_btnRetreat.interactable = false;
			}
			else
			{
				m_BattleMenu_UGUI.m_btnRetreat.onClick.AddListener(OnClickRetreat);
			}
		}
		if (m_BattleMenu_UGUI.m_btnEndTurn != null)
		{
			m_BattleMenu_UGUI.m_btnEndTurn.onClick.AddListener(OnClickEndTurn);
		}
		if (m_BattleMenu_UGUI.m_btnEndTurnDisabled != null)
		{
			m_BattleMenu_UGUI.m_btnEndTurnDisabled.onClick.AddListener(OnClickEndTurnDisabled);
		}
		if (m_BattleMenu_UGUI.m_btnClose != null)
		{
			m_BattleMenu_UGUI.m_btnClose.onClick.AddListener(m_BattleMenu_UGUI.Deactivate);
		}
		if (m_BattleMenu_UGUI.m_btnBackToBattle != null)
		{
			m_BattleMenu_UGUI.m_btnBackToBattle.onClick.AddListener(m_BattleMenu_UGUI.Deactivate);
		}
		if (m_BattleMenu_UGUI.m_togMusic != null)
		{
			// The toggle represents the muted state, so it is on when music is disabled. The SFX
			// toggle below follows the same rule.
			m_BattleMenu_UGUI.m_togMusic.isOn = !TsAudio.IsMusicEnabled();
			m_BattleMenu_UGUI.m_togMusic.onValueChanged.AddListener(m_BattleMenu_UGUI.OnToggleMusicPlaying);
		}
		if (m_BattleMenu_UGUI.m_togSfx != null)
		{
			m_BattleMenu_UGUI.m_togSfx.isOn = !TsAudio.IsSFXEnabled();
			m_BattleMenu_UGUI.m_togSfx.onValueChanged.AddListener(m_BattleMenu_UGUI.OnToggleSFXPlaying);
		}

		if (m_Controls.m_btMenu != null)
		{
			m_Controls.m_btMenu.onClick.AddListener(OnClickMenu);
		}
		if (m_Controls.m_btFriendHelp != null)
		{
			// PvP rooms hide friend help. Elsewhere, the button starts the captain list request.
			if (Battle.BATTLE.BattleRoomtype == eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_PVP ||
				Battle.BATTLE.BattleRoomtype == eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_PVP_FRIEND)
			{
				m_Controls.m_btFriendHelp.gameObject.SetActive(false);
			}
			else
			{
				m_Controls.m_btFriendHelp.onClick.AddListener(OnClickContinueFriendHelp);
			}
		}
		if (m_Controls.m_btEndTurn != null)
		{
			m_Controls.m_btEndTurn.onClick.AddListener(OnClickEndTurn);
		}
		if (m_Controls.m_btEndTurnDisabled != null)
		{
			m_Controls.m_btEndTurnDisabled.onClick.AddListener(OnClickEndTurnDisabled);
		}
		if (m_Controls.m_objSoldierLayout != null)
		{
			m_Controls.m_objSoldierLayout.GetComponent<Button>().onClick.AddListener(OnClickPicture);
		}
		// Unity objects convert to bool, so these guards skip toggles that are absent from the
		// prefab.
		if (m_Controls.m_tglAutoBattle)
		{
			m_Controls.m_tglAutoBattle.onValueChanged.AddListener(OnClickAutoBattle);
		}
		if (m_Controls.m_tglSpeedUp)
		{
			m_Controls.m_tglSpeedUp.onValueChanged.AddListener(OnClickSpeedUp);
		}

		// For example, a Babel ranking room with BabelPartyCount 2 gets 30 AP. A single party, or
		// any other room type, gets 15.
		if (Battle.BATTLE.BattleRoomtype == eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_BABEL_RANKING)
		{
			if (Battle.BabelPartyCount == 1)
			{
				m_nMaxAP = 15;
			}
			else
			{
				m_nMaxAP = 30;
			}
		}
		else if (Battle.BATTLE.BattleRoomtype == eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_BABEL_TOWER)
		{
			m_nMaxAP = 15;
		}
		else
		{
			m_nMaxAP = 15;
		}
		m_Controls.m_sliderAP.maxValue = m_nMaxAP;

		// Templates are hidden so only their clones appear. SetSkills and TurnOffGearItemToggles
		// skip these same template objects when they walk the layouts.
		m_Controls.m_objSkillTemplate.SetActive(false);
		m_Controls.m_objSkillNoAPTemplate.SetActive(false);
		m_Controls.m_objAttackTemplate.SetActive(false);
		m_Controls.m_objAttackDisarmTemplate.SetActive(false);
		m_Controls.m_objSilencedTemplate.SetActive(false);

		// Skill and gear buttons are built before the character-info check below, so they exist
		// even when its early return is taken.
		UpdateBattleSkillData();

		if (Battle.BATTLE.BattleRoomtype == eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_PVP ||
			Battle.BATTLE.BattleRoomtype == eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_PVP_FRIEND)
		{
			m_Controls.m_btnGear.gameObject.SetActive(false);
		}
		else
		{
			m_Controls.m_btnGear.onClick.AddListener(OnClickGear);
		}
		m_Controls.m_objGearContents.SetActive(false);
		m_Controls.m_objGearTemplate.SetActive(false);

		UpdateGearData();
		LoadUnlockState();

		NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		// Returning here also skips wiring the camera toggle, applying the camera mode, the wave
		// counter and fetching m_turnSlideAnim. SwapTurn and AutoBattleAck use m_turnSlideAnim
		// later.
		if (myCharInfo == null)
		{
			return;
		}

		// The auto toggle's listener is already attached at this point. Any value-changed event
		// raised by this assignment therefore reaches OnClickAutoBattle.
		if (myCharInfo.GetAutoBattle() == E_BF_AUTO_TYPE.AUTO)
		{
			m_Controls.m_tglAutoBattle.isOn = true;
		}
		if (myCharInfo.GetBattleSpeedUp())
		{
			m_Controls.m_tglSpeedUp.isOn = true;
		}

		m_Controls.m_tglCamera.onValueChanged.AddListener(OnClickCamera);
		SetCameraMode();
		SetParty();

		if (Battle.BATTLE.BattleRoomtype == eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_PVP ||
			Battle.BATTLE.BattleRoomtype == eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_PVP_FRIEND)
		{
			m_Controls.m_objWaveIndicator.SetActive(false);
		}
		else
		{
			UpdateWaveCounter();
		}

		// The turn slide Animator sits on the panel root. SwapTurn and AutoBattleAck enable and
		// play it, and Update disables it again.
		m_turnSlideAnim = Panel.GetComponent<Animator>();
		m_turnCount = 0;
	}

	public override void Show()
	{
		base.Show();
	}

	public override void OnClose()
	{
		base.OnClose();
	}

	/// <summary>
	/// Order matters. Camera shake, portrait refresh and the block timer run even while the turn is
	/// stopped. Turn notifications, the boss intro and the turn slide are handled only when m_bStop
	/// is false.
	/// </summary>
	public override void Update()
	{
		base.Update();

		CameraShakeUpdate();
		SetCurrentSurvivor();

		// When the start is zero, this keeps it zero after the first half second of play. A
		// positive start blocks compound, attack and skill clicks until start plus 0.5 s has
		// passed.
		if (m_fStartBlockTime + m_fBlockTime < Time.time)
		{
			m_fStartBlockTime = 0f;
		}

		if (m_bStop)
			return;

		// This runs on the frame after DeactivateAllNotifs hides both notifications, because the
		// animation check below comes after it within the same frame.
		if (m_bShowingTurnNotif && !m_Controls.m_objYourTurn.activeInHierarchy && !m_Controls.m_objEnemyTurn.activeInHierarchy)
		{
			m_bShowingTurnNotif = false;
			if (NrTSingleton<NkBattleCharManager>.Instance.NeedsTurnVFX)
			{
				NrTSingleton<NkBattleCharManager>.Instance.ShowTurnVFX();
			}
		}

		if (Battle.BATTLE != null)
		{
			ShowTurnCount(m_PlayerTurn);
		}

		if (m_currAnim != null && IsAnimFinished())
		{
			DeactivateAllNotifs();
		}

		// boss intro
		if (m_fBossIntroStartTime != 0f && Time.time > m_fBossIntroStartTime)
		{
			// On the first frame past the start time, this plays the boss intro, frames the intro
			// camera, spawns the name plate and plays a sound keyed by the upper-cased boss name.
			// For example, a start of 20.0 sets the finish to 25.0, and the continue wait is held
			// until then.
			if (m_fBossIntroFinishTime == 0f)
			{
				m_bossChar.Get3DChar().GetCharAnimator().PlayIntro();
				m_fBossIntroFinishTime = m_fBossIntroStartTime + 5f;
				Battle.BATTLE.m_fContinueBattleWaitTime = m_fBossIntroFinishTime;
				Battle.BATTLE.BattleCamera.SetIntroCamera(m_bossChar, true);

				m_EffectBossIntro = NrTSingleton<FormsManager_UGUI>.Instance.CreateUIFromResource("Mobile/DLG_UGUI/Battle/Boss_namePlate", FormLayer_UGUI.MAIN2);
				Text bossName = m_EffectBossIntro.transform.Find("boss_name").GetComponent<Text>();
				if (bossName != null)
				{
					bossName.text = m_bossChar.GetCharName();
				}

				string soundKey = m_bossChar.GetCharName().ToUpper();
				NrSound.ImmedatePlay("BATTLE_SFX", soundKey);
			}
			else if (Time.time > m_fBossIntroFinishTime)
			{
				// After five seconds the intro camera is released and both times return to zero,
				// so this block is idle again. The name plate is then destroyed.
				Battle.BATTLE.BattleCamera.SetIntroCamera(m_bossChar, false);
				m_fBossIntroStartTime = 0f;
				m_fBossIntroFinishTime = 0f;
				Object.Destroy(m_EffectBossIntro);
			}
		}

		// IsAnimFinished returns true when no notification animation is set, so without a turn
		// notification the boss search happens on the next frame.
		if (m_nPlayingBossWarning && IsAnimFinished())
		{
			m_nPlayingBossWarning = false;

			NkBattleChar[] chars = NrTSingleton<NkBattleCharManager>.Instance.GetCharArray();
			foreach (NkBattleChar battleChar in chars)
			{
				// Only the first character with kind attribute 128 becomes the intro target. If
				// none matches, the flag is still cleared and no intro starts.
				if (battleChar != null && battleChar.IsCharKindATB(128L))
				{
					m_bossChar = battleChar;
					m_fBossIntroStartTime = Time.time;
					// The short continue wait holds the battle until the intro block above
					// replaces it with the five-second finish time.
					Battle.BATTLE.m_fContinueBattleWaitTime = Time.time + 0.2f;
					break;
				}
			}
		}

		// stop the turn slide animation once it's done sliding out
		if (null != m_turnSlideAnim && m_turnSlideAnim.enabled)
		{
			// Uses layer 0 only. The check needs the out state, full playback and no transition in
			// progress, so the in state or a blend never disables the Animator.
			AnimatorStateInfo stateInfo = m_turnSlideAnim.GetCurrentAnimatorStateInfo(0);
			if (m_turnSlideAnimOut == stateInfo.shortNameHash && 1f <= stateInfo.normalizedTime && !m_turnSlideAnim.IsInTransition(0))
			{
				m_turnSlideAnim.StopPlayback();
				m_turnSlideAnim.enabled = false;
			}
		}
	}

	/// <summary>
	/// Waves are shown one-based. A continue count of 0 with three total waves reads 1 and /3.
	/// </summary>
	public void UpdateWaveCounter()
	{
		int currentWave = Battle.BATTLE.m_nBattleContinueCount + 1;
		m_Controls.m_txtWaveCurrent.text = currentWave.ToString();
		m_Controls.m_txtWaveTotal.text = string.Format("/{0}", Battle.BATTLE.totalWaveCount);
	}

	void OnClickMenu()
	{
		m_BattleMenu_UGUI.Activate();
	}

	/// <summary>
	/// The speed is applied locally even without character info. The saved preference and the
	/// server notification are sent only when my character info exists.
	/// </summary>
	void OnClickSpeedUp(bool bValue)
	{
		if (Battle.BATTLE != null)
		{
			Battle.BATTLE.IsGameSpedUp = bValue;
			Battle.BATTLE.GameSpeed = bValue ? Battle.SpeedUpGameSpeed : Battle.DefaultGameSpeed;

			NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			if (myCharInfo != null)
			{
				myCharInfo.SetBattleSpeedUp(bValue);
				Battle.BATTLE.Send_GS_BATTLE_SPEEDUP_NFY();
			}
		}
	}

	/// <summary>
	/// Ignored while the room is in any schedule state other than Schedule_None, or while an
	/// earlier auto request still awaits AutoBattleAck. The toggle's shown value is not reverted
	/// here; AutoBattleAck later sets it to whatever the server reports.
	/// </summary>
	void OnClickAutoBattle(bool bValue)
	{
		if (Battle.BATTLE.GetBattleRoomState() != eBATTLE_ROOM_STATE.Schedule_None || m_bRequestingAutoBattle)
			return;

		// A running Babel macro has to be stopped first. A yes/no box is shown, and
		// RequestBabelMacroStopAndAutoBattle sends the request only on yes.
		if (NrTSingleton<NkBabelMacroManager>.Instance.IsMacro())
		{
			MsgBoxDlg_UGUI dlgMsg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
			dlgMsg_UGUI.SetMsg(new YesDelegate(RequestBabelMacroStopAndAutoBattle), null,
				NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("187"),
				NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("188"), eMsgType.YES_NO);
			return;
		}

		if (Battle.BATTLE != null)
		{
			// Indicators are hidden when turning auto on and shown when turning it off, before the
			// server confirms the change.
			if (bValue)
			{
				Battle.BATTLE.HideAllIndicators();
			}
			else
			{
				Battle.BATTLE.ShowIndicators();
			}
			Battle.BATTLE.Init_BattleSkill_Input(true);
			Battle.BATTLE.Send_GS_BATTLE_AUTO_REQ();
			m_bRequestingAutoBattle = true;
		}
	}

	/// <summary>
	/// Yes-callback for the macro box; its argument is not read.
	/// </summary>
	public void RequestBabelMacroStopAndAutoBattle(object a_oObject)
	{
		if (Battle.BATTLE != null)
		{
			Battle.BATTLE.Init_BattleSkill_Input(true);
			Battle.BATTLE.Send_GS_BATTLE_AUTO_REQ();
		}
	}

	/// <summary>
	/// Counts occupied BUID entries, meaning anything other than -1, in ally 0's grid at the given
	/// key. It moves on to the next key while a grid is empty. For example, grids {-1,-1} and
	/// {4,-1,7} at keys 0 and 1 give 2 for index 0. An index at or past Count gives 0.
	/// </summary>
	int GetPartySize(int index)
	{
		Dictionary<int, BATTLE_POS_GRID> party = Battle.BATTLE.GetBattleGrid(eBATTLE_ALLY.eBATTLE_ALLY_0);
		if (index >= party.Count)
			return 0;

		short[] boardees = party[index].m_veBUID;
		int result = 0;

		for (int i = 0; i < boardees.Length; i++)
		{
			if (boardees[i] == -1)
				continue;
			result++;
		}

		if (result == 0)
			return GetPartySize(index = index + 1);

		return result;
	}

	/// <summary>
	/// True makes BeginExecution skip the execution overlay and makes the wipe calls drop skill
	/// names and tap-to-skip. The value lives in the static field, so it affects every instance.
	/// </summary>
	public void ToggleUIOnOff(bool onOff)
	{
		m_bTurnOffUI = onOff;
	}

	public void UpdateBattleSkillData()
	{
		SetSkills();
	}

	/// <summary>
	/// Returns true for every slot, so SetEquippedGear makes a button for any slot holding an item.
	/// The saved per-slot unlock flags are read by IsEquipSlotUnlocked instead.
	/// </summary>
	bool IsGearEquipSlotUnlocked(GAME.eEQUIP_ITEM equipSlot)
	{
		// Unlock compound slot2 and slot3 at the same time.
		return true;
	}

	/// <summary>
	/// Clones the gear template for one equip slot when that slot holds an item with a positive ID,
	/// and returns whether it did. Each clone is registered in m_gameObjectToCompoundSlot by item
	/// position and in m_gearButtons by item unique. A later clone with the same unique replaces
	/// the earlier m_gearButtons entry.
	/// </summary>
	bool SetEquippedGear(GAME.eEQUIP_ITEM equipSlot)
	{
		bool hasCompound = false;
		// Character 1 is taken as the local user. Its basic info's soldier ID selects whose
		// equipment is read.
		NrCharUser pMyUser = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
		NrPersonInfoBase pInfo = pMyUser.GetPersonInfo();
		NkSoldierInfo pMySelSoldierInfo = pInfo.GetSoldierInfoFromSolID(pInfo.GetBasicInfo().m_nSolID);
		GameObject newCompound = null;

		bool hasUnlockedSlot = IsGearEquipSlotUnlocked(equipSlot);

		if (hasUnlockedSlot)
		{
			GAME.ITEM compound = pMySelSoldierInfo.GetEquipItem((int)equipSlot);

			if (compound.m_nItemID > 0)
			{
				hasCompound = true;
				newCompound = Object.Instantiate(m_Controls.m_objGearTemplate);
				// The stored value is the item's own position, which OnCompoundUsed later passes
				// back to GetEquipItem to recheck the stock.
				m_gameObjectToCompoundSlot.Add(newCompound, compound.m_nItemPos);
				ITEMINFO compoundInfo = NrTSingleton<ItemManager>.Instance.GetItemInfo(compound.m_nItemUnique);
				GameObject icon = newCompound.transform.FindChild("icon").gameObject;
				icon.GetComponent<Image>().sprite = SpriteSheetCommon.GetCompoundSprite(compoundInfo.m_strIconFile);
				newCompound.SetActive(true);
				newCompound.transform.SetParent(m_Controls.m_objGearTemplate.transform.parent);

				m_gearButtons[compound.m_nItemUnique] = newCompound;

				// The tooltip is built fresh on each request. It looks up the compound's skill
				// name and description, and marks the tooltip active only when both are non-empty.
				DalvovioToggle toggle = newCompound.GetComponent<DalvovioToggle>();
				// set tooltip callback
				toggle.SetTooltipCreationFunction(delegate
				{
					ABILITY_INFO pInfo_SkillLevel = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(compoundInfo.m_nSkillUnique);
					string SkillName = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(compoundInfo.m_nSkillUnique);
					string SkillText = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(compoundInfo.m_nSkillUnique, -1, -1);

					bool bActive = SkillName != null && SkillName != string.Empty && SkillText != null && SkillText != string.Empty;

					string headTitle = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9601");
					NrTSingleton<TooltipManager>.Instance.DisplayTooltip(headTitle, SkillName, SkillText, bActive);

					RectTransform tooltipBtn = toggle.GetComponent<RectTransform>();

					// The loop multiplies local scales up the whole parent chain to get the
					// effective scale, then scales the rect size by it. For example, a 100x50 rect
					// under parents scaled 0.5 and 0.8 gives 40x20 for positioning.
					Vector2 resultScale = new Vector2(0f, 0f);
					Vector3 tempScale = tooltipBtn.localScale;
					for (Transform p = tooltipBtn.parent; p != null; p = p.parent)
					{
						tempScale.x *= p.localScale.x;
						tempScale.y *= p.localScale.y;
						tempScale.z *= p.localScale.z;
					}
					if (tooltipBtn != null)
					{
						resultScale = tooltipBtn.rect.size;
						resultScale.x *= tempScale.x;
						resultScale.y *= tempScale.y;
					}

					// tooltip set pos
					NrTSingleton<TooltipManager>.Instance.SetTooltipPos(tooltipBtn.position, resultScale, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_LEFT);
				});

				// set toggle action
				toggle.onValueChanged.AddListener(delegate (bool pValue)
				{
					if (pValue)
					{
						// Maps the equip slot to a zero-based compound index: eEQUIP_ITEM_3 gives
						// 0 and eEQUIP_ITEM_5 gives 2. OnClickCompound adds eEQUIP_ITEM_3 back to
						// recover the slot.
						int slotIndex = (int)equipSlot - (int)GAME.eEQUIP_ITEM.eEQUIP_ITEM_3;
						OnClickCompound(compound.m_nItemUnique, slotIndex);
					}
					else
					{
						// Unchecking clears every compound field and the pending order, so a later
						// attack does not carry this gear's slot or unique.
						Battle.BATTLE.HideAllIndicators();
						Battle.BATTLE.COMPOUND_INDEX = 0;
						Battle.BATTLE.COMPOUND_ITEM_UNIQUE = 0;
						Battle.BATTLE.COMPOUND_EQUIP_SLOT = 0;
						Battle.BATTLE.Init_BattleSkill_Input(false);
						Battle.BATTLE.REQUEST_ORDER = eBATTLE_ORDER.eORDER_NONE;
						Battle.BATTLE.BattleCamera.FrameBattleWave();
					}
				});
			}
		}
		return hasCompound;
	}

	/// <summary>
	/// Builds gear buttons for the three compound slots in order. hasCompounds ends true only when
	/// none of the three slots produced a button, and it drives the empty placeholder.
	/// </summary>
	void UpdateGearData()
	{
		bool hasCompounds = true;
		m_gearButtons.Clear();

		if (SetEquippedGear(GAME.eEQUIP_ITEM.eEQUIP_ITEM_3))
		{
			hasCompounds = false;
		}
		if (SetEquippedGear(GAME.eEQUIP_ITEM.eEQUIP_ITEM_4))
		{
			hasCompounds = false;
		}
		if (SetEquippedGear(GAME.eEQUIP_ITEM.eEQUIP_ITEM_5))
		{
			hasCompounds = false;
		}

		m_Controls.m_objGearEmpty.SetActive(hasCompounds);
	}

	/// <summary>
	/// Flips the drawer and unchecks every gear toggle, so opening or closing the drawer leaves no
	/// compound toggle checked.
	/// </summary>
	void OnClickGear()
	{
		OnToggleGear(!m_bIsGearOn);
		TurnOffGearItemToggles();
	}

	/// <summary>
	/// Opening tints both the gear button and its icon orange (255, 152, 0). Closing restores
	/// white, and the contents follow the new state.
	/// </summary>
	void OnToggleGear(bool on)
	{
		if (m_bIsGearOn == on)
		{
			return;
		}

		m_bIsGearOn = on;

		if (m_bIsGearOn == true)
		{
			m_Controls.m_btnGear.GetComponent<Image>().color = new Color(255 / 255f, 152 / 255f, 0 / 255f);
			m_Controls.m_imgGear.color = new Color(255 / 255f, 152 / 255f, 0 / 255f);
		}
		else
		{
			m_Controls.m_btnGear.GetComponent<Image>().color = Color.white;
			m_Controls.m_imgGear.color = Color.white;
		}

		m_Controls.m_objGearContents.SetActive(m_bIsGearOn);
	}

	/// <summary>
	/// Every child of the template's parent, other than the template itself, must carry a Toggle;
	/// otherwise GetComponent returns null and the assignment throws.
	/// </summary>
	public void TurnOffGearItemToggles()
	{
		foreach (Transform item in m_Controls.m_objGearTemplate.transform.parent)
		{
			if (item.gameObject != m_Controls.m_objGearTemplate)
			{
				item.GetComponent<Toggle>().isOn = false;
			}
		}
	}

	/// <summary>
	/// Caps at the maximum only. For example, with a maximum of 15, SetAP(20) stores 15 and then
	/// refreshes the label and slider.
	/// </summary>
	public void SetAP(int inAP)
	{
		if (inAP >= m_nMaxAP)
		{
			inAP = m_nMaxAP;
		}

		m_nCurrAP = inAP;
		SetAPText();
	}
	/// <summary>
	/// Clamps the sum into 0..m_nMaxAP. For example, with a maximum of 15 and 12 held, AddAP(5)
	/// gives 15 and AddAP(-20) gives 0.
	/// </summary>
	public void AddAP(int inAP)
	{
		m_nCurrAP += inAP;

		if (m_nCurrAP >= m_nMaxAP)
		{
			m_nCurrAP = m_nMaxAP;
		}
		if (m_nCurrAP < 0)
		{
			m_nCurrAP = 0;
		}
		SetAPText();
	}

	/// <summary>
	/// Reads battle attribute 2 of the character selected for skills. SetSkills uses the result to
	/// choose the disarmed attack button.
	/// </summary>
	public bool IsDisarmed()
	{
		NkBattleChar pBattleChar = Battle.BATTLE.SelectBattleSkillChar();

		if (pBattleChar.IsBattleCharATB(2))
			return true;

		return false;
	}

	/// <summary>
	/// Returns false for unknown skills and true for basic attacks and battle-start skills. Active1
	/// skills are usable only when current AP covers requiredAP, and every other type returns
	/// false. For example, AP 4 against a cost of 5 gives false, so SetSkills shows the no-AP
	/// button.
	/// </summary>
	public bool CheckBattleSkillUseable(int BattleSkillUnique, int requiredAP)
	{
		ABILITY_INFO a_pInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(BattleSkillUnique);

		// Can't be null
		if (null == a_pInfo)
		{
			return false;
		}

		// Basic and Battle Start limited Skills Always Useable
		if (a_pInfo.m_nSkillType == (int)eSkillType.eSkillType_BasicAttack ||
			a_pInfo.m_nSkillType == (int)eSkillType.eSkillType_BattleStart)
		{
			return true;
		}

		// AP
		if (a_pInfo.m_nSkillType == (int)eSkillType.eSkillType_Active1)
		{
			NkBattleChar charCur = Battle.BATTLE.SelectBattleSkillChar();

			int requiredAP2 = requiredAP;		// Current AP remains the same as before cast.
			if (m_nCurrAP >= requiredAP2)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Reads two flags packed into my character's dialog-open sub data. Each slot counts as
	/// unlocked only when its decoded value is exactly 1. With no character info, both flags stay
	/// false.
	/// </summary>
	void LoadUnlockState()
	{
		NrMyCharInfo m_myChar = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
		if (m_myChar != null)
		{
			long subData = m_myChar.GetCharSubData(GAME.eCHAR_SUBDATA.CHAR_SUBDATA_DIALOG_OPEN_STATE);
			long hasUnlockedFirstSlots = AlchemyHelpers.GetDialogStateValue(eALCHEMY_DIALOG_STATE_VALUE.EQUIP_SLOT_2_UNLOCKED, subData);
			m_hasUnlockedEquipSlot2 = hasUnlockedFirstSlots == 1;

			long hasUnlockedSecondSlots = AlchemyHelpers.GetDialogStateValue(eALCHEMY_DIALOG_STATE_VALUE.EQUIP_SLOT_3_UNLOCKED, subData);
			m_hasUnlockedEquipSlot3 = hasUnlockedSecondSlots == 1;
		}
	}

	/// <summary>
	/// Slot eEQUIP_ITEM_3 is always open, the next two follow the flags from LoadUnlockState, and
	/// any other slot is locked.
	/// </summary>
	bool IsEquipSlotUnlocked(GAME.eEQUIP_ITEM equipSlot)
	{
		switch (equipSlot)
		{
			case GAME.eEQUIP_ITEM.eEQUIP_ITEM_3:
				return true;
			case GAME.eEQUIP_ITEM.eEQUIP_ITEM_4:
				return m_hasUnlockedEquipSlot2;
			case GAME.eEQUIP_ITEM.eEQUIP_ITEM_5:
				return m_hasUnlockedEquipSlot3;
			default:
				return false;
		}
	}

	/// <summary>
	/// Acts only on the local side's turn and only while selected is set. It then passes false to
	/// ShowBattleSkillRange and requests an attack order.
	/// </summary>
	void OnClickBattleSkill(int BattleSkillUnique)
	{
		bool isPlayerTurn = GetPlayerTurn();

		if (!isPlayerTurn)
			return;

		if (selected)
		{
			Battle.BATTLE.ShowBattleSkillRange(false, BattleSkillUnique);
			Battle.BATTLE.REQUEST_ORDER = eBATTLE_ORDER.eORDER_ATTACK;
		}
	}

	/// <summary>
	/// Arms a compound. It refuses outside Schedule_None or while the click block is active.
	/// Otherwise it writes skill index 1, the compound index, unique and equip slot, sets the gear
	/// order, shows range and indicators, and closes the drawer. For example, slotIndex 1 stores
	/// eEQUIP_ITEM_4 as the equip slot.
	/// </summary>
	void OnClickCompound(int compoundItemUnique, int slotIndex)
	{
		ITEMINFO compoundInfo = NrTSingleton<ItemManager>.Instance.GetItemInfo(compoundItemUnique);

		if (Battle.BATTLE.GetBattleRoomState() != eBATTLE_ROOM_STATE.Schedule_None)
			return;

		if (m_fStartBlockTime > 0f)
			return;


		Battle.BATTLE.m_iBattleSkillIndex = 1;
		Battle.BATTLE.COMPOUND_INDEX = slotIndex;
		Battle.BATTLE.COMPOUND_ITEM_UNIQUE = compoundItemUnique;
		Battle.BATTLE.COMPOUND_EQUIP_SLOT = slotIndex + (int)(GAME.eEQUIP_ITEM.eEQUIP_ITEM_3);	// this slot index is 0~2
		Battle.BATTLE.REQUEST_ORDER = eBATTLE_ORDER.eORDER_GEAR;

		Battle.BATTLE.ShowBattleSkillRange(true, compoundInfo.m_nSkillUnique);
		Battle.BATTLE.ShowIndicators();
		Battle.BATTLE.BattleCamera.FrameBattleWave();

		OnToggleGear(false);
	}

	/// <summary>
	/// Called after a compound is spent. It closes the drawer, sends use and economy-sink
	/// analytics, then shows or hides each gear button by whether its stored position still holds a
	/// positive count.
	/// </summary>
	public void OnCompoundUsed()
	{
		if (m_bIsGearOn == true)
		{
			OnToggleGear(false);
		}

		NrCharUser pMyUser = (NrCharUser)NrTSingleton<NkCharManager>.Instance.GetChar(1);
		NrPersonInfoBase pInfo = pMyUser.GetPersonInfo();
		NkSoldierInfo pMySelSoldierInfo = pInfo.GetSoldierInfoFromSolID(pInfo.GetBasicInfo().m_nSolID);

		int junkCost = NkUserInventory.instance.GetItemCnt(Battle.BATTLE.COMPOUND_ITEM_UNIQUE);
		NrTSingleton<Analytics>.Instance.SendBattleInteractionEvent(eBattleInteractionType.eBattleInteractionType_USE_GEAR, Battle.BATTLE.COMPOUND_ITEM_UNIQUE.ToString());
		// The request reports the current inventory count plus one as the balance at request time,
		// and one as the cost. For example, 2 left is reported as 3 held and 1 spent.
		PurchaseRequest request = new PurchaseRequest();
		request.m_currencyAtTimeOfRequest = junkCost + 1;
		request.m_currencyItemUnique = Battle.BATTLE.COMPOUND_ITEM_UNIQUE;
		request.m_currencyRequiredForPurchase = 1;
		request.m_purchaseTarget = Battle.BATTLE.COMPOUND_ITEM_UNIQUE.ToString();
		request.m_free = false;
		request.m_purchaseType = ePurchaseType.ePurchaseType_USE_GEAR;
		request.m_usesCash = false;
		request.m_usesShards = false;
		NrTSingleton<Analytics>.Instance.SendGearEconSinkEvent(request);

		bool hasCompounds = false;
		foreach (KeyValuePair<GameObject, int> entry in m_gameObjectToCompoundSlot)
		{
			GameObject gear = entry.Key;
			int slot = entry.Value;

			GAME.ITEM compound = pMySelSoldierInfo.GetEquipItem((int)slot);
			if (compound == null || compound.m_nItemNum <= 0)
			{
				gear.SetActive(false);
			}
			else
			{
				gear.SetActive(true);
			}

			if (gear.activeSelf)
			{
				hasCompounds = true;
			}
		}

		// This only turns the placeholder on. While some gear is still stocked, the placeholder
		// keeps whatever state it already had.
		if (!hasCompounds)
		{
			m_Controls.m_objGearEmpty.SetActive(true);
		}
	}

	/// <summary>
	/// Applies the saved camera mode to the main camera's maxCamera component. With no saved key,
	/// it writes 1 and uses the cinematic camera.
	/// </summary>
	void SetCameraMode()
	{
		if (PlayerPrefs.HasKey("CameraMode"))
		{
			m_bCameraModeIsCinema = (PlayerPrefs.GetInt("CameraMode") == 1);

			if (m_bCameraModeIsCinema == true)
			{
				Camera.main.gameObject.GetComponent<maxCamera>().SetCinematicCamera();
			}
			else
			{
				Camera.main.gameObject.GetComponent<maxCamera>().SetTacticalCamera();
			}
		}
		else
		{
			PlayerPrefs.SetInt("CameraMode", 1);
			Camera.main.gameObject.GetComponent<maxCamera>().SetCinematicCamera();
		}
	}

	/// <summary>
	/// Ignores pValue and flips the cached mode, then saves and applies the new mode.
	/// </summary>
	void OnClickCamera(bool pValue)
	{
		m_bCameraModeIsCinema = !m_bCameraModeIsCinema;

		if (m_bCameraModeIsCinema == true)
		{
			PlayerPrefs.SetInt("CameraMode", 1);
			Camera.main.gameObject.GetComponent<maxCamera>().SetCinematicCamera();
		}
		else
		{
			PlayerPrefs.SetInt("CameraMode", 0);
			Camera.main.gameObject.GetComponent<maxCamera>().SetTacticalCamera();
		}
	}

	/// <summary>
	/// Sets the retreat order, shows the confirmation and closes the menu. The server request is
	/// sent only from OnRetreatOK.
	/// </summary>
	void OnClickRetreat()
	{
		// only allow order to retreat if player has battle control
		if (Battle.BATTLE.GetBattleRoomState() != eBATTLE_ROOM_STATE.Schedule_None)
			return;

		Battle.BATTLE.Init_BattleSkill_Input(true);
		Battle.BATTLE.REQUEST_ORDER = eBATTLE_ORDER.eORDER_RETREAT;
		RequestRetreat();

		m_BattleMenu_UGUI.Deactivate();
	}

	/// <summary>
	/// Non-observers see one of two texts, chosen by ExitReservation. Observers get different
	/// button and body texts. Either way, yes leads to OnRetreatOK.
	/// </summary>
	public void RequestRetreat()
	{
		if (Battle.BATTLE.GetBattleRoomState() != eBATTLE_ROOM_STATE.Schedule_None)
			return;

		if (!Battle.BATTLE.Observer && Battle.BATTLE.GetBattleRoomState() != eBATTLE_ROOM_STATE.Schedule_None)
		{
			return;
		}

		MsgBoxDlg_UGUI dlgMsg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;

		string content = string.Empty;
		string yBtnText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1068");

		if (!Battle.BATTLE.Observer)
		{
			if (Battle.BATTLE.ExitReservation == true)
			{
				content = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("124");
			}
			else
			{
				content = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("125");
			}
		}
		else
		{
			yBtnText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1767");
			content = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("102");
		}

		dlgMsg_UGUI.SetMsg(new YesDelegate(OnRetreatOK), null, yBtnText, content, eMsgType.YES_NO);
	}

	/// <summary>
	/// Records the retreat in StateTracker before sending the close request.
	/// </summary>
	public void OnRetreatOK(object a_oObject)
	{
		NrTSingleton<StateTracker>.Instance.PushBattleRetreat();

		Battle.BATTLE.Send_GS_BATTLE_CLOSE_REQ();
	}

	/// <summary>
	/// Works only on the local ally's turn, inside the order window and outside scheduled states.
	/// It resets skill input, sets the shift order and posts a notice.
	/// </summary>
	void OnClickMove()
	{
		if (Battle.BATTLE.GetBattleRoomState() != eBATTLE_ROOM_STATE.Schedule_None)
			return;

		if (!Battle.BATTLE.IsEnableOrderTime)
		{
			return;
		}

		if (Battle.BATTLE.CurrentTurnAlly != Battle.BATTLE.MyAlly)
		{
			return;
		}

		Battle.BATTLE.Init_BattleSkill_Input(true);
		Battle.BATTLE.REQUEST_ORDER = eBATTLE_ORDER.eORDER_SHIFT;
		Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("364"), SYSTEM_MESSAGE_TYPE.BATTLE_2);
	}

	/// <summary>
	/// Blocked outside Schedule_None. Otherwise it opens the end-turn confirmation with the player
	/// reason and closes the menu.
	/// </summary>
	void OnClickEndTurn()
	{
		if (Battle.BATTLE.GetBattleRoomState() != eBATTLE_ROOM_STATE.Schedule_None)
			return;

		if (Battle.BATTLE != null)
		{
			RequestEndTurn();
		}

		m_BattleMenu_UGUI.Deactivate();
	}

	/// <summary>
	/// The disabled End Turn button, shown while the enemy acts, only posts a notice.
	/// </summary>
	void OnClickEndTurnDisabled()
	{
		Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("686"), SYSTEM_MESSAGE_TYPE.BATTLE_0);
	}

	/// <summary>
	/// fromPicture chooses both the reason stored in Battle.m_endTurnReason and the second message
	/// text. The reason is stored before the player answers, and the turn ends only when
	/// OnEndTurnOK sends the request.
	/// </summary>
	void RequestEndTurn(bool fromPicture = false)
	{
		if (Battle.BATTLE.GetBattleRoomState() != eBATTLE_ROOM_STATE.Schedule_None)
			return;

		if (!Battle.BATTLE.Observer && Battle.BATTLE.GetBattleRoomState() != eBATTLE_ROOM_STATE.Schedule_None)
		{
			return;
		}

		MsgBoxDlg_UGUI dlgMsg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;

		string content = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("182");
		string content2 = string.Empty;

		if (fromPicture)
		{
			Battle.m_endTurnReason = eEndTurnReason.eEndTurnReason_NO_MORE_ACTIONS;
			content2 = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("209");
		}
		else
		{
			Battle.m_endTurnReason = eEndTurnReason.eEndTurnReason_PLAYER;
			content2 = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("183");
		}
		dlgMsg_UGUI.SetMsg(new YesDelegate(OnEndTurnOK), null, content, content2, eMsgType.YES_NO);
	}

	void OnEndTurnOK(object a_oObject)
	{
		Battle.BATTLE.Init_BattleSkill_Input(true);
		Battle.BATTLE.Send_GS_BF_HOPE_TO_ENDTURN_REQ();
	}

	/// <summary>
	/// Asks the server for the captain list. The answer arrives through OnShowAssistSoldierList.
	/// </summary>
	void OnClickContinueFriendHelp()
	{
		Battle.BATTLE.Send_GS_CAPTAIN_LIST_REQ(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID);
	}

	/// <summary>
	/// Checks run in a fixed order: a guild requirement wins over cooldown, and cooldown wins over
	/// price. For example, a cost of 50 against 30 KAS_CODE items marks the dialog unaffordable and
	/// opens the low-currency shop with both numbers. The captains and the selection callback are
	/// set only when every check passes.
	/// </summary>
	public void OnShowAssistSoldierList(List<NkSoldierInfo> captains, bool needsGuild, bool onCooldown, int cost)
	{
		CaptainSelectorDlg_UGUI dialog = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CAPTAIN_SELECTOR_DLG) as CaptainSelectorDlg_UGUI;
		if (dialog != null)
		{
			dialog.SetMode(CaptainSelectorDlg_UGUI.eCAPTAIN_SELECTOR_MODE.ASSIST);
			if (needsGuild)
			{
				dialog.SetNeedsGuild();
			}
			else if (onCooldown)
			{
				dialog.SetOnCooldown();
			}
			else if (NkUserInventory.GetInstance().Get_First_ItemCnt((int)eITEM_SPECIAL_TABLE.KAS_CODE) < cost)
			{
				dialog.SetCantAfford();
				Shop_LowCurrency_UGUI shopPopup = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
				shopPopup.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_HC, (int)eITEM_SPECIAL_TABLE.KAS_CODE,
					NkUserInventory.GetInstance().Get_First_ItemCnt((int)eITEM_SPECIAL_TABLE.KAS_CODE), cost);
			}
			else
			{
				dialog.SetCallbacks(OnCaptainSelected, null);
				dialog.SetData(captains, cost);
			}
		}
	}

	/// <summary>
	/// Sends the assist request with the chosen captain's friend person ID. A null selection sends
	/// nothing.
	/// </summary>
	void OnCaptainSelected(NkSoldierInfo selectedCharacter)
	{
		if (selectedCharacter == null)
			return;

		Battle.BATTLE.Send_GS_CAPTAIN_ASSIST_REQ(selectedCharacter.GetFriendPersonID());
	}

	/// <summary>
	/// Called every frame from Update, but it does work only when the skill character's BUID
	/// differs from m_CurrSelectedBUID. That field starts at -1, so the first valid character
	/// always refreshes. A null character, soldier or kind info returns before the cached BUID is
	/// updated.
	/// </summary>
	void SetCurrentSurvivor()
	{
		NkBattleChar charCur = Battle.BATTLE.SelectBattleSkillChar();
		if (charCur == null)
		{
			return;
		}

		NkSoldierInfo kSolInfo = charCur.GetSoldierInfo();
		if (kSolInfo == null)
		{
			return;
		}

		NrCharKindInfo a_pCharKindInfo = kSolInfo.GetCharKindInfo();
		if (a_pCharKindInfo == null)
			return;

		if (charCur.GetBUID() != m_CurrSelectedBUID) // Fix the last selected skill not toggling since the AP is the same as the selected skill.
		{
			TurnOffSkills();
			m_CurrSelectedBUID = charCur.GetBUID(); // Fix the last selected skill not toggling since the AP is the same as the selected skill.
			// character picture
			ItemTexture_UGUI imgTex = m_Controls.m_imgSoldierPortrait.gameObject.GetComponent<ItemTexture_UGUI>();
			if (imgTex == null)
			{
				imgTex = m_Controls.m_imgSoldierPortrait.gameObject.AddComponent<ItemTexture_UGUI>();
			}
			// The texture component is added on first use, so the portrait object does not need it
			// in the prefab.
			imgTex.SetSolImageTexture(UnityForms.eCharImageType.SMALL, kSolInfo.GetCharKind(), (int)kSolInfo.GetRank(), false);

			// element and class icon
			m_Controls.m_imgSoldierClassIcon.sprite = SpriteSheetCommon.GetClassSprite(a_pCharKindInfo.GetCHARKIND_CLASSINFO().CLASSCODE);
			GAME.eCharRPSType rps = kSolInfo.GetRPS();
			m_Controls.m_imgSoldierRPSIcon.sprite = SpriteSheetCommon.GetRPSSprite(rps);

			// soldier name
			m_Controls.m_txtSoldierName.text = kSolInfo.GetName();

			// number of stars
			byte rank = kSolInfo.GetRank();
			m_Controls.m_txtSoldierLevel.text = kSolInfo.GetLevel().ToString();

			// set the star colors
			m_fullStarColor = SpriteSheetCommon.GetClassColor(kSolInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE);

			// Stars below the rank take the class color and the rest take the empty color. For
			// example, rank 3 colors stars 0 to 2 and leaves stars 3 and 4 empty.
			for (int i = 0; i < m_rankStars.Length; ++i)
			{
				if (i < rank)
				{
					m_rankStars[i].color = m_fullStarColor;
				}
				else
				{
					m_rankStars[i].color = m_emptyStarColor;
				}
			}

			// HP and shield are passed as fractions of max HP. For example, 30 HP and 12 shield
			// out of 120 give 0.25 and 0.1.
			float fPercent = charCur.GetSoldierInfo().GetHP();
			float fMaxHP = charCur.GetSoldierInfo().GetMaxHP();
			float fShieldPercent = charCur.GetSoldierInfo().GetShield();
			UpdateHealthBar(charCur.GetBUID(), (fPercent / fMaxHP), (fShieldPercent / fMaxHP));
		}
	}

	public void SetDeadSurvivor(short sBUID)
	{
	}

	/// <summary>
	/// Linear search over the survivor list; returns -1 when the BUID is absent.
	/// </summary>
	int GetSurvivorIndexByBUID(short sBUID)
	{
		for (int i = 0; i < SurvivorPartyList.Count; i++)
		{
			if (sBUID == SurvivorPartyList[i])
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Linear search over the dead list by soldier ID; returns -1 when the ID is absent.
	/// </summary>
	int GetDeadSurvivorIndexBySolID(long lSolID)
	{
		for (int i = 0; i < DeadSurvivorList.Count; i++)
		{
			if (lSolID == DeadSurvivorList[i])
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Tapping the portrait cycles to the next selectable character during the local side's turn.
	/// </summary>
	void OnClickPicture()
	{
		NkBattleChar charCur = Battle.BATTLE.GetCurrentSelectChar();

		// select the next character; if there is none left, offer to end the turn
		if (charCur != null && Battle.BATTLE.CurrentTurnAlly == Battle.BATTLE.MyAlly)
		{
			short prevChar = charCur.GetBUID();
			Battle.BATTLE.SelectNextChar();

			// If SelectNextChar leaves the same BUID selected, no other character was chosen. An
			// end-turn confirmation with the no-more-actions reason is then offered.
			if (prevChar == Battle.BATTLE.GetCurrentSelectChar().GetBUID())
			{
				if (Battle.BATTLE.GetBattleRoomState() != eBATTLE_ROOM_STATE.Schedule_None)
					return;

				if (Battle.BATTLE != null)
				{
					RequestEndTurn(true);
				}

				m_BattleMenu_UGUI.Deactivate();
			}
		}
	}

	/// <summary>
	/// Refuses when a character with the same name already stands on ally 1's grid. Otherwise it
	/// asks for confirmation and passes the soldier info as the callback argument, so
	/// OnReviveCharOk receives it.
	/// </summary>
	void OnClickPortrait(NkSoldierInfo kSolInfo)
	{
		if (kSolInfo == null)
			return;

		string sSolFID = kSolInfo.GetName();

		if (Battle.BATTLE.GRID_MANAGER.CharExists(eBATTLE_ALLY.eBATTLE_ALLY_1, kSolInfo.GetName()))
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("723"), SYSTEM_MESSAGE_TYPE.BATTLE_0);
			return;
		}

		string sReviveCount = (nReviveCount + 1).ToString();
		int nHave = 0;

		string sContext = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sContext, NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("175"), "targetname", kSolInfo.GetName(), "count", nHave.ToString());

		MsgBoxDlg_UGUI dlgMsg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
		dlgMsg_UGUI.SetMsg(new YesDelegate(OnReviveCharOk), (object)kSolInfo
			, NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("174"), sContext, eMsgType.YES_NO);
	}

	/// <summary>
	/// Checks ally 1's grid by name again before sending the revive packet with the soldier's ID.
	/// </summary>
	public void OnReviveCharOk(object a_oObject)
	{
		NkSoldierInfo selectedSoldierInfo = a_oObject as NkSoldierInfo;
		if (selectedSoldierInfo == null)
			return;

		if (Battle.BATTLE.GRID_MANAGER.CharExists(eBATTLE_ALLY.eBATTLE_ALLY_1, selectedSoldierInfo.GetName()))
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("722"), SYSTEM_MESSAGE_TYPE.BATTLE_0);
			return;
		}

		int nBabel = NkUserInventory.GetInstance().Get_First_ItemCnt((int)eITEM_SPECIAL_TABLE.KAS_CODE);
		string sReviveCount = (nReviveCount + 1).ToString();
		int nHave = 0;
		if (nHave > nBabel)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("273"), SYSTEM_MESSAGE_TYPE.BATTLE_0);
			return;
		}

		long nSolID = selectedSoldierInfo.GetSolID();
		PROTOCOL.GAME.GS_BATTLE_REVIVE_SOLDIER_REQ pSend = new PROTOCOL.GAME.GS_BATTLE_REVIVE_SOLDIER_REQ();
		pSend.nReviveSolID = nSolID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_BATTLE_REVIVE_SOLDIER_REQ, pSend);
	}

	public void AddReviveCount(short sBUID)
	{
	}

	/// <summary>
	/// Updates the bars only for the character currently selected for skills; other BUIDs are
	/// ignored. The fractions are scaled to 0..100 for the sliders, and the shield bar is hidden at
	/// zero shield. Both thresholds are strict, so exactly 0.5 takes the middle color and exactly
	/// 0.25 the lowest.
	/// </summary>
	public void UpdateHealthBar(short sBUID, float fPercent, float fShieldPercent)
	{
		if (sBUID == Battle.BATTLE.SelectBattleSkillChar().GetBUID())
		{
			m_Controls.m_sliderSoldierHealth.value = (float)fPercent * 100;
			m_Controls.m_sliderSoldierShield.value = (float)fShieldPercent * 100;

			if (fShieldPercent > 0)
				m_Controls.m_sliderSoldierShield.gameObject.SetActive(true);
			else
				m_Controls.m_sliderSoldierShield.gameObject.SetActive(false);


			if (fPercent > 0.5f) // 50% or above
			{
				Battle_HpDlg_UGUI.ChangeColor(m_Controls.m_imgSoldierHealthColor, "#31AA96FF");
			}
			else if (fPercent > 0.25f) // above 25%
			{
				Battle_HpDlg_UGUI.ChangeColor(m_Controls.m_imgSoldierHealthColor, "#FFDE52FF");
			}
			else // below 25%
			{
				Battle_HpDlg_UGUI.ChangeColor(m_Controls.m_imgSoldierHealthColor, "#C1392DFF");
			}
		}
	}

	public void SetParty()
	{
	}

	/// <summary>
	/// Refreshes only the display, so callers set m_nCurrAP first, as SetAP and AddAP do.
	/// </summary>
	public void SetAPText()
	{
		m_Controls.m_txtCurrentAP.text = m_nCurrAP.ToString();
		m_Controls.m_sliderAP.value = m_nCurrAP;
	}

	public void OnHoldBattleSkill()
	{
		m_bSkillHeld = true;
		m_fSkillHeldTimer = 0.0f;
	}

	public void OnReleaseBattleSkill()
	{
		m_bSkillHeld = false;
	}

	/// <summary>
	/// Refuses outside Schedule_None and while the click block is active. It maps the default skill
	/// unique to its index in the soldier's skill list and requests an attack. Unlike the
	/// active-skill handlers, it shows no range.
	/// </summary>
	public void OnClickBasicAttack()
	{
		// only allow order to skill if player has battle control
		if (Battle.BATTLE.GetBattleRoomState() != eBATTLE_ROOM_STATE.Schedule_None)
			return;

		NkBattleChar charCur = Battle.BATTLE.SelectBattleSkillChar();

		int basicAttackBattleSkillUnique = charCur.GetSoldierInfo().GetDefaultBattleSkillUnique();

		if (m_fStartBlockTime > 0)
			return;

		Battle.BATTLE.m_iBattleSkillIndex = charCur.GetSoldierInfo().GetBattleSkillIndexByUnique(basicAttackBattleSkillUnique);
		Battle.BATTLE.REQUEST_ORDER = eBATTLE_ORDER.eORDER_ATTACK;
		Battle.BATTLE.ShowIndicators();
	}

	public void OnClickCooldownBattleSkill()
	{
		// <skill> (is/are) on cooldown
		Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203056"), SYSTEM_MESSAGE_TYPE.BATTLE_2);
	}

	public void OnClickSilencedBattleSkill()
	{
		// Silenced
		Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203060"), SYSTEM_MESSAGE_TYPE.BATTLE_2);
	}

	/// <summary>
	/// Same flow as OnClickBasicAttack for active skill 0, with its range also shown.
	/// </summary>
	public void OnClickBattleSkill()
	{
		// only allow order to skill if player has battle control
		if (Battle.BATTLE.GetBattleRoomState() != eBATTLE_ROOM_STATE.Schedule_None)
			return;

		NkBattleChar charCur = Battle.BATTLE.SelectBattleSkillChar();

		int battleSkill1Unique = charCur.GetSoldierInfo().GetActiveBattleSkillUniqueByIndex(0);

		if (m_fStartBlockTime > 0)
			return;

		Battle.BATTLE.m_iBattleSkillIndex = charCur.GetSoldierInfo().GetBattleSkillIndexByUnique(battleSkill1Unique);
		Battle.BATTLE.REQUEST_ORDER = eBATTLE_ORDER.eORDER_ATTACK;
		Battle.BATTLE.ShowBattleSkillRange(true, battleSkill1Unique);
		Battle.BATTLE.ShowIndicators();
	}

	/// <summary>
	/// Same flow as OnClickBattleSkill for active skill 1.
	/// </summary>
	public void OnClickBattleSkill2()
	{
		// only allow order to skill if player has battle control
		if (Battle.BATTLE.GetBattleRoomState() != eBATTLE_ROOM_STATE.Schedule_None)
			return;

		NkBattleChar charCur = Battle.BATTLE.SelectBattleSkillChar();

		int battleSkill2Unique = charCur.GetSoldierInfo().GetActiveBattleSkillUniqueByIndex(1);

		if (m_fStartBlockTime > 0)
			return;

		Battle.BATTLE.m_iBattleSkillIndex = charCur.GetSoldierInfo().GetBattleSkillIndexByUnique(battleSkill2Unique);
		Battle.BATTLE.REQUEST_ORDER = eBATTLE_ORDER.eORDER_ATTACK;
		Battle.BATTLE.ShowBattleSkillRange(true, battleSkill2Unique);
		Battle.BATTLE.ShowIndicators();
	}

	/// <summary>
	/// Rebuilds the skill row for the character selected for skills. It destroys earlier clones,
	/// adds the basic-attack button, then adds up to two active skills. Each active skill becomes a
	/// cooldown, silenced, normal or no-AP clone and is appended to m_skillsAttackBtns. Nothing
	/// changes when no character or soldier info is available.
	/// </summary>
	public void SetSkills()
	{
		// Crash-report breadcrumbs throughout this method record how far the rebuild got.
		Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(System.Reflection.MethodInfo.GetCurrentMethod()));

		NkBattleChar kBattleChar = Battle.BATTLE.SelectBattleSkillChar();

		if (kBattleChar == null)
		{
			return;
		}

		NkSoldierInfo kSolInfo = kBattleChar.GetSoldierInfo();

		if (kSolInfo == null)
		{
			return;
		}

		NrCharKindInfo a_pCharKindInfo = kSolInfo.GetCharKindInfo();
		Crittercism.LeaveBreadcrumb("(kCharKindInfo != null) = " + (a_pCharKindInfo != null));

		int promoLevel = kSolInfo.GetPromoType();

		int battleSkill1Unique = kSolInfo.GetActiveBattleSkillUniqueByIndex(0);
		ABILITY_INFO skill1Info = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(battleSkill1Unique);
		int skill1Level = 0;
		if (null != skill1Info)
			skill1Level = kSolInfo.GetBattleSkillLevelFromUnique((int)skill1Info.m_nSkillUnique);

		int battleSkill2Unique = kSolInfo.GetActiveBattleSkillUniqueByIndex(1);
		ABILITY_INFO skill2Info = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(battleSkill2Unique);
		int skill2Level = 0;
		if (null != skill2Info)
			skill2Level = kSolInfo.GetBattleSkillLevelFromUnique((int)skill2Info.m_nSkillUnique);

		bool bSilenced = kBattleChar.IsSilenced();
		Crittercism.LeaveBreadcrumb("silenced = " + bSilenced);

		/////////////////////////////////////
		// Clean: previous
		foreach (Transform child in m_Controls.m_objSkillLayout.transform)
		{
			// The templates stay as children of the layout, so they are skipped; destroying them
			// would leave nothing to clone later.
			if (child.gameObject == m_Controls.m_objSkillTemplate ||
				child.gameObject == m_Controls.m_objSkillNoAPTemplate ||
				child.gameObject == m_Controls.m_objAttackTemplate ||
				child.gameObject == m_Controls.m_objAttackDisarmTemplate ||
				child.gameObject == m_Controls.m_objSkillCooldownTemplate ||
				child.gameObject == m_Controls.m_objSilencedTemplate)
			{
				continue;
			}
			Object.Destroy(child.gameObject);
		}

		Crittercism.LeaveBreadcrumb("finished m_Controls loop");

		int defaultBattleSkillUnique = kSolInfo.GetDefaultBattleSkillUnique();
		ABILITY_INFO defaultBAttackInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(defaultBattleSkillUnique);
		int defaultSkillLevel = 0;
		if (null != defaultBAttackInfo)
			defaultSkillLevel = kSolInfo.GetBattleSkillLevelFromUnique((int)defaultBAttackInfo.m_nSkillUnique);

		// Starts true when it is not ally 0's turn or when the character is waiting. This keeps
		// any skill from being checked automatically at those times.
		bool isSkillSelected = false;

		// when nothing is selecteds set the selected skill to the default
		// to prevent stuck states
		if (Battle.BATTLE.CurrentTurnAlly != eBATTLE_ALLY.eBATTLE_ALLY_0
			||
			kBattleChar.GetTurnState() == eBATTLE_TURN_STATE.eTURN_STATE_WAIT)
		{
			isSkillSelected = true;
		}


		//////////////////////////////////
		// Default Attack Skill
		if (null != defaultBAttackInfo)
		{
			if (defaultBattleSkillUnique > 0)
			{
				Crittercism.LeaveBreadcrumb("defaultAbilityInfo != null");
				GameObject goSkill = null;

				// Disarmed Skill Create
				bool bDisarmed = IsDisarmed();
				// Only this branch assigns m_basicAttackBtn, and it builds a toggle. The disarmed
				// branch builds a plain button that has a tooltip but no click handler.
				if (!bDisarmed)
				{
					// Attack
					m_basicAttackBtn = goSkill = Object.Instantiate(m_Controls.m_objAttackTemplate);
					Crittercism.LeaveBreadcrumb("(m_basicAttackBtn == null) = " + (m_basicAttackBtn == null));
					goSkill.transform.SetParent(m_Controls.m_objSkillLayout.transform, false);

					GameObject goSkillBG = goSkill.transform.Find("img_skill").gameObject;
					if (goSkillBG != null)
					{
						ItemTexture_UGUI imgTex = goSkillBG.GetComponent<ItemTexture_UGUI>();
						if (imgTex == null)
						{
							imgTex = goSkillBG.AddComponent<ItemTexture_UGUI>();
						}
						imgTex.SetBattleSkillImageTexture(UnityForms.eCharImageType.SMALL, defaultBattleSkillUnique);
					}
					GameObject typeText = goSkill.transform.Find("type_txt").gameObject;
					if (null != typeText)
					{
						typeText.SetActive(true);
						// Range types 1 and 0 pick two interface labels. Any other value keeps the
						// template's text.
						if (defaultBAttackInfo.m_nRangeType == 1)
						{
							typeText.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("600201");
						}
						else if (defaultBAttackInfo.m_nRangeType == 0)
						{
							typeText.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("600202");
						}
					}

					DalvovioToggle toggle = goSkill.GetComponent<DalvovioToggle>();
					if (toggle != null)
					{
						toggle.SetTooltipCreationFunction(delegate
						{
							Crittercism.LeaveBreadcrumb("TooltipCreationFunction");
							string SkillText = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(defaultBAttackInfo.m_nSkillUnique, defaultSkillLevel, promoLevel);
							string SkillName = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(defaultBAttackInfo.m_nSkillUnique);

							string headerTextString = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("201004");
							NrTSingleton<TooltipManager>.Instance.DisplayTooltip(headerTextString, SkillName, SkillText, true);

							RectTransform pRect = toggle.GetComponent<RectTransform>();

							Vector2 resultScale = new Vector2(0f, 0f);
							Vector3 tempScale = pRect.localScale;
							for (Transform p = pRect.parent; p != null; p = p.parent)
							{
								tempScale.x *= p.localScale.x;
								tempScale.y *= p.localScale.y;
								tempScale.z *= p.localScale.z;
							}
							if (pRect != null)
							{
								resultScale = pRect.rect.size;
								resultScale.x *= tempScale.x;
								resultScale.y *= tempScale.y;
							}


							NrTSingleton<TooltipManager>.Instance.SetAbilityStats(defaultBAttackInfo.m_vStats);
							NrTSingleton<TooltipManager>.Instance.SetTooltipPos(pRect.position, resultScale, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP);
						});

						// Action
						toggle.onValueChanged.AddListener(delegate (bool pValue)
						{
							// Checking locks the toggle and arms the basic attack. Unchecking
							// unlocks it, resets skill input, clears the order and shows
							// indicators.
							Crittercism.LeaveBreadcrumb("Tooltip toggle value changed");
							if (pValue)
							{
								toggle.interactable = false;
								OnClickBasicAttack();
							}
							else
							{
								toggle.interactable = true;
								Battle.BATTLE.Init_BattleSkill_Input(false);
								Battle.BATTLE.REQUEST_ORDER = eBATTLE_ORDER.eORDER_NONE;
								Battle.BATTLE.ShowIndicators();
							}
						});

						// The listener is attached before isOn is set, so any change event raised
						// here arms the basic attack just as a tap would. Setting isSkillSelected
						// then keeps the active skills below from being checked.
						toggle.isOn = true;
						isSkillSelected = true;

						// button is on, so no sudden input cancelling happens.
						// You'll still need another action to reenable the button
						toggle.interactable = false;
					}

					goSkill.SetActive(true);
				}
				else
				{
					Crittercism.LeaveBreadcrumb("disarmed case");
					// The disarmed clone's image is set with the extra flag true, and its button
					// only gets a tooltip.
					goSkill = Object.Instantiate(m_Controls.m_objAttackDisarmTemplate);
					goSkill.transform.SetParent(m_Controls.m_objSkillLayout.transform, false);

					GameObject goSkillBG = goSkill.transform.Find("img_skill").gameObject;
					if (null != goSkillBG)
					{
						ItemTexture_UGUI imgTex = goSkillBG.GetComponent<ItemTexture_UGUI>();
						if (imgTex == null)
						{
							imgTex = goSkillBG.AddComponent<ItemTexture_UGUI>();
						}
						imgTex.SetBattleSkillImageTexture(UnityForms.eCharImageType.SMALL, defaultBattleSkillUnique, true);
					}

					goSkill.SetActive(true);

					if (null != goSkill)
					{
						// apply disarmed tooltip
						DalvovioButton button = goSkill.GetComponent<DalvovioButton>();
						button.SetTooltipCreationFunction(delegate
						{
							string SkillText = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(defaultBAttackInfo.m_nSkillUnique, defaultSkillLevel, promoLevel);
							string SkillName = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(defaultBAttackInfo.m_nSkillUnique);

							string headerTextString = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("201004");
							NrTSingleton<TooltipManager>.Instance.DisplayTooltip(headerTextString, SkillName, SkillText, true);

							RectTransform pRect = button.GetComponent<RectTransform>();

							Vector2 resultScale = new Vector2(0f, 0f);
							Vector3 tempScale = pRect.localScale;
							for (Transform p = pRect.parent; p != null; p = p.parent)
							{
								tempScale.x *= p.localScale.x;
								tempScale.y *= p.localScale.y;
								tempScale.z *= p.localScale.z;
							}
							if (pRect != null)
							{
								resultScale = pRect.rect.size;
								resultScale.x *= tempScale.x;
								resultScale.y *= tempScale.y;
							}


							NrTSingleton<TooltipManager>.Instance.SetAbilityStats(defaultBAttackInfo.m_vStats);
							NrTSingleton<TooltipManager>.Instance.SetTooltipPos(pRect.position, resultScale, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP);
						});
					}
				}
			}
		}

		Crittercism.LeaveBreadcrumb("Check BattleSkillUnique");
		// Cleared before adding, so index 0 is the first active skill when it qualifies. If only
		// the second skill qualifies, that skill takes index 0.
		m_skillsAttackBtns.Clear();

		//////////////////////////////////
		// First Skill
		if (battleSkill1Unique > 0 && skill1Level > 0)
		{
			Crittercism.LeaveBreadcrumb("BattleSkillUnique > 0");
			GameObject goSkill = null;

			// An active skill is shown only when its unique is positive and the soldier has
			// learned it. CheckBattleSkillUseable then chooses between a usable clone and the
			// no-AP clone.
			int APCost = skill1Info.m_nAPCost;
			bool interactable = CheckBattleSkillUseable(battleSkill1Unique, APCost);
			if (interactable)
			{
				Crittercism.LeaveBreadcrumb("interactible = true");

				bool onCooldown = kBattleChar.m_SkillHandler.SkillOnCooldown(battleSkill1Unique);
				// Cooldown takes precedence over silence: a skill that is both on cooldown and
				// silenced shows the cooldown clone with its remaining turns.
				if (onCooldown)
				{
					goSkill = Object.Instantiate(m_Controls.m_objSkillCooldownTemplate);
					Text cooldownText = goSkill.transform.Find("cd_txt").GetComponent<Text>();
					int cooldown = kBattleChar.m_SkillHandler.GetSkillCooldown(battleSkill1Unique);
					cooldownText.text = cooldown.ToString();
				}
				else if (bSilenced)
				{
					// if silenced display different image
					goSkill = Object.Instantiate(m_Controls.m_objSilencedTemplate);
					goSkill.transform.Find("ap_txt").GetComponent<Text>().text = skill1Info.m_nAPCost.ToString();
				}
				else
				{
					goSkill = Object.Instantiate(m_Controls.m_objSkillTemplate);
					goSkill.transform.Find("ap_txt").GetComponent<Text>().text = skill1Info.m_nAPCost.ToString();
				}

				goSkill.transform.SetParent(m_Controls.m_objSkillLayout.transform, false);

				GameObject goSkillPortrait = goSkill.transform.Find("img_skill").gameObject;
				if (null != goSkillPortrait) // img_skill to portrait
				{
					ItemTexture_UGUI imgTex = goSkillPortrait.GetComponent<ItemTexture_UGUI>();
					if (imgTex == null)
					{
						imgTex = goSkillPortrait.AddComponent<ItemTexture_UGUI>();
					}
					imgTex.SetBattleSkillImageTexture(UnityForms.eCharImageType.SMALL, battleSkill1Unique);
				}

				if (onCooldown)
				{
					Crittercism.LeaveBreadcrumb("add cooldown skill listener");
					DalvovioButton button = goSkill.GetComponent<DalvovioButton>();
					button.onClick.AddListener(delegate
					{
						OnClickCooldownBattleSkill();
					});
				}
				else if (bSilenced)
				{
					Crittercism.LeaveBreadcrumb("add silenced skill listener");
					DalvovioButton button = goSkill.GetComponent<DalvovioButton>();
					button.onClick.AddListener(delegate
					{
						OnClickSilencedBattleSkill();
					});
				}

				// Cooldown clones get no toggle wiring, so they can neither arm the skill nor
				// become the checked default.
				DalvovioToggle toggle = onCooldown ? null : goSkill.GetComponent<DalvovioToggle>();
				if (toggle != null)
				{
					Crittercism.LeaveBreadcrumb("modify Cooldown toggle");
					// set tooltip pop up
					toggle.SetTooltipCreationFunction(delegate
					{
						Crittercism.LeaveBreadcrumb("tool tip ceation function 1");
						string SkillText = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(skill1Info.m_nSkillUnique, skill1Level, promoLevel);
						string SkillName = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(skill1Info.m_nSkillUnique);

						string headerTextString = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("201004");
						NrTSingleton<TooltipManager>.Instance.DisplayTooltip(headerTextString, SkillName, SkillText, true);

						RectTransform pRect = toggle.GetComponent<RectTransform>();

						Vector2 resultScale = new Vector2(0f, 0f);
						Vector3 tempScale = pRect.localScale;
						for (Transform p = pRect.parent; p != null; p = p.parent)
						{
							tempScale.x *= p.localScale.x;
							tempScale.y *= p.localScale.y;
							tempScale.z *= p.localScale.z;
						}
						if (pRect != null)
						{
							resultScale = pRect.rect.size;
							resultScale.x *= tempScale.x;
							resultScale.y *= tempScale.y;
						}

						NrTSingleton<TooltipManager>.Instance.SetAbilityStats(skill1Info.m_vStats);
						NrTSingleton<TooltipManager>.Instance.SetTooltipPos(pRect.position, resultScale, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP);
					});

					// set fn for toggle when pushed
					toggle.onValueChanged.AddListener(delegate (bool pValue)
					{
						Crittercism.LeaveBreadcrumb("tool tip ceation function 1 - listener");
						if (pValue)
						{
							toggle.interactable = false;
							OnClickBattleSkill();
						}
						else
						{
							toggle.interactable = true;
							Battle.BATTLE.Init_BattleSkill_Input(false);
							Battle.BATTLE.REQUEST_ORDER = eBATTLE_ORDER.eORDER_NONE;
							Battle.BATTLE.ShowIndicators();
						}
					});

					// The first usable active skill is checked only when neither the turn state
					// nor the basic attack has already set isSkillSelected.
					if (!isSkillSelected)
					{
						toggle.isOn = true;
						isSkillSelected = true;
						// button is on, so no sudden input cancelling happens.
						// You'll still need another action to reenable the button
						toggle.interactable = false;
					}
				}

				goSkill.SetActive(true);
			}
			else
			{
				Crittercism.LeaveBreadcrumb("interactible = false");
				// No-AP clones use a portrait child instead of img_skill, show the AP cost and
				// carry only a tooltip.
				goSkill = Object.Instantiate(m_Controls.m_objSkillNoAPTemplate);
				goSkill.transform.SetParent(m_Controls.m_objSkillLayout.transform, false);

				GameObject goSkillPortrait = goSkill.transform.Find("portrait").gameObject;
				if (null != goSkillPortrait)
				{
					ItemTexture_UGUI imgTex = goSkillPortrait.GetComponent<ItemTexture_UGUI>();
					if (imgTex == null)
					{
						imgTex = goSkillPortrait.AddComponent<ItemTexture_UGUI>();
					}
					imgTex.SetBattleSkillImageTexture(UnityForms.eCharImageType.SMALL, battleSkill1Unique, true);
				}

				goSkill.transform.Find("ap_txt").GetComponent<Text>().text = skill1Info.m_nAPCost.ToString();
				goSkill.SetActive(true);

				if (null != goSkill)
				{
					DalvovioButton button = goSkill.GetComponent<DalvovioButton>();
					button.SetTooltipCreationFunction(delegate
					{
						Crittercism.LeaveBreadcrumb("tool tip creation function 2");
						string SkillText = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(skill1Info.m_nSkillUnique, skill1Level, promoLevel);
						string SkillName = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(skill1Info.m_nSkillUnique);

						string headerTextString = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("201004");
						NrTSingleton<TooltipManager>.Instance.DisplayTooltip(headerTextString, SkillName, SkillText, true);

						RectTransform pRect = button.GetComponent<RectTransform>();

						Vector2 resultScale = new Vector2(0f, 0f);
						Vector3 tempScale = pRect.localScale;
						for (Transform p = pRect.parent; p != null; p = p.parent)
						{
							tempScale.x *= p.localScale.x;
							tempScale.y *= p.localScale.y;
							tempScale.z *= p.localScale.z;
						}
						if (pRect != null)
						{
							resultScale = pRect.rect.size;
							resultScale.x *= tempScale.x;
							resultScale.y *= tempScale.y;
						}

						NrTSingleton<TooltipManager>.Instance.SetAbilityStats(skill1Info.m_vStats);
						NrTSingleton<TooltipManager>.Instance.SetTooltipPos(pRect.position, resultScale, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP);
					});
				}
			}

			m_skillsAttackBtns.Add(goSkill);
		}

		//////////////////////////////////
		// Second Skill
		if (battleSkill2Unique > 0 && skill2Level > 0)
		{
			Crittercism.LeaveBreadcrumb("BattleSkillUnique2 > 0 && skillLevel2 > 0");
			GameObject goSkill = null;

			int APCost = skill2Info.m_nAPCost;
			bool interactable = CheckBattleSkillUseable(battleSkill2Unique, APCost);
			if (interactable)
			{
				Crittercism.LeaveBreadcrumb("BattleSkillUnique2 > 0 && skillLevel2 > 0 : interactable = true");

				// Follows the same rules as the first skill, but uses index 1 of the soldier's
				// active skills and OnClickBattleSkill2 as its action.
				bool onCooldown = kBattleChar.m_SkillHandler.SkillOnCooldown(battleSkill2Unique);
				if (onCooldown)
				{
					goSkill = Object.Instantiate(m_Controls.m_objSkillCooldownTemplate);
					Text cooldownText = goSkill.transform.Find("cd_txt").GetComponent<Text>();
					int cooldown = kBattleChar.m_SkillHandler.GetSkillCooldown(battleSkill2Unique);
					cooldownText.text = cooldown.ToString();
				}
				else if (bSilenced)
				{
					// if silenced display different image
					goSkill = Object.Instantiate(m_Controls.m_objSilencedTemplate);
					goSkill.transform.Find("ap_txt").GetComponent<Text>().text = skill2Info.m_nAPCost.ToString();
				}
				else
				{
					goSkill = Object.Instantiate(m_Controls.m_objSkillTemplate);
					goSkill.transform.Find("ap_txt").GetComponent<Text>().text = skill2Info.m_nAPCost.ToString();
				}

				goSkill.transform.SetParent(m_Controls.m_objSkillLayout.transform, false);

				GameObject goSkillPortrait = goSkill.transform.Find("img_skill").gameObject;
				if (null != goSkillPortrait) // img_skill to portrait
				{
					ItemTexture_UGUI imgTex = goSkillPortrait.GetComponent<ItemTexture_UGUI>();
					if (imgTex == null)
					{
						imgTex = goSkillPortrait.AddComponent<ItemTexture_UGUI>();
					}
					imgTex.SetBattleSkillImageTexture(UnityForms.eCharImageType.SMALL, battleSkill2Unique);
				}

				if (onCooldown)
				{
					DalvovioButton button = goSkill.GetComponent<DalvovioButton>();
					button.onClick.AddListener(delegate
					{
						OnClickCooldownBattleSkill();
					});
				}
				else if (bSilenced)
				{
					DalvovioButton button = goSkill.GetComponent<DalvovioButton>();
					button.onClick.AddListener(delegate
					{
						OnClickSilencedBattleSkill();
					});
				}

				DalvovioToggle toggle = onCooldown ? null : goSkill.GetComponent<DalvovioToggle>();
				if (toggle != null)
				{
					// set tooltip pop up
					toggle.SetTooltipCreationFunction(delegate
					{
						Crittercism.LeaveBreadcrumb("tool tip creation function 3");
						string SkillText = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(skill2Info.m_nSkillUnique, skill2Level, promoLevel);
						string SkillName = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(skill2Info.m_nSkillUnique);

						string headerTextString = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("201004");
						NrTSingleton<TooltipManager>.Instance.DisplayTooltip(headerTextString, SkillName, SkillText, true);

						RectTransform pRect = toggle.GetComponent<RectTransform>();

						Vector2 resultScale = new Vector2(0f, 0f);
						Vector3 tempScale = pRect.localScale;
						for (Transform p = pRect.parent; p != null; p = p.parent)
						{
							tempScale.x *= p.localScale.x;
							tempScale.y *= p.localScale.y;
							tempScale.z *= p.localScale.z;
						}
						if (pRect != null)
						{
							resultScale = pRect.rect.size;
							resultScale.x *= tempScale.x;
							resultScale.y *= tempScale.y;
						}

						NrTSingleton<TooltipManager>.Instance.SetAbilityStats(skill2Info.m_vStats);
						NrTSingleton<TooltipManager>.Instance.SetTooltipPos(pRect.position, resultScale, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP);
					});

					// set fn for toggle when pushed
					toggle.onValueChanged.AddListener(delegate (bool pValue)
					{
						Crittercism.LeaveBreadcrumb("tool tip creation function 3 - listener");
						if (pValue)
						{
							toggle.interactable = false;
							OnClickBattleSkill2();
						}
						else
						{
							toggle.interactable = true;
							Battle.BATTLE.Init_BattleSkill_Input(false);
							Battle.BATTLE.REQUEST_ORDER = eBATTLE_ORDER.eORDER_NONE;
							Battle.BATTLE.ShowIndicators();
						}
					});
					if (!isSkillSelected)
					{
						toggle.isOn = true;
						isSkillSelected = true;
						// button is on, so no sudden input cancelling happens.
						// You'll still need another action to reenable the button
						toggle.interactable = false;
					}
				}

				goSkill.SetActive(true);
			}
			else
			{
				Crittercism.LeaveBreadcrumb("BattleSkillUnique2 > 0 && skillLevel2 > 0 : interactable = false");
				goSkill = Object.Instantiate(m_Controls.m_objSkillNoAPTemplate);
				goSkill.transform.SetParent(m_Controls.m_objSkillLayout.transform, false);


				GameObject goSkillPortrait = goSkill.transform.Find("portrait").gameObject;
				if (null != goSkillPortrait)
				{
					ItemTexture_UGUI imgTex = goSkillPortrait.GetComponent<ItemTexture_UGUI>();
					if (imgTex == null)
					{
						imgTex = goSkillPortrait.AddComponent<ItemTexture_UGUI>();
					}
					imgTex.SetBattleSkillImageTexture(UnityForms.eCharImageType.SMALL, battleSkill2Unique, true);
				}
				goSkill.transform.Find("ap_txt").GetComponent<Text>().text = skill2Info.m_nAPCost.ToString();
				goSkill.SetActive(true);

				if (null != goSkill)
				{
					DalvovioButton button = goSkill.GetComponent<DalvovioButton>();
					button.SetTooltipCreationFunction(delegate
					{
						Crittercism.LeaveBreadcrumb("tool tip creation function 4");
						string SkillText = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(skill2Info.m_nSkillUnique, skill2Level, promoLevel);
						string SkillName = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(skill2Info.m_nSkillUnique);

						string headerTextString = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("201004");
						NrTSingleton<TooltipManager>.Instance.DisplayTooltip(headerTextString, SkillName, SkillText, true);

						RectTransform pRect = button.GetComponent<RectTransform>();

						Vector2 resultScale = new Vector2(0f, 0f);
						Vector3 tempScale = pRect.localScale;
						for (Transform p = pRect.parent; p != null; p = p.parent)
						{
							tempScale.x *= p.localScale.x;
							tempScale.y *= p.localScale.y;
							tempScale.z *= p.localScale.z;
						}
						if (pRect != null)
						{
							resultScale = pRect.rect.size;
							resultScale.x *= tempScale.x;
							resultScale.y *= tempScale.y;
						}

						NrTSingleton<TooltipManager>.Instance.SetAbilityStats(skill2Info.m_vStats);
						NrTSingleton<TooltipManager>.Instance.SetTooltipPos(pRect.position, resultScale, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP);
					});
				}
			}

			m_skillsAttackBtns.Add(goSkill);
		}
	}

	public void TurnOffSkills()
	{
		Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(System.Reflection.MethodInfo.GetCurrentMethod()));
	}

	public void ShowTurnCount(bool _PlayerTurn)
	{
		Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(System.Reflection.MethodInfo.GetCurrentMethod()));
	}


	/// <summary>
	/// Called at each turn change with the new side and the turn length. It frames the wave, shows
	/// HP bars, restarts the turn clock and plays the side's notification. Only on a real change of
	/// side in manual mode does it swap the End Turn buttons and slide the panel in or out.
	/// </summary>
	public void SwapTurn(bool _PlayerTurn, float _Time)
	{
		Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(System.Reflection.MethodInfo.GetCurrentMethod()));

		// show hp's
		Battle.BATTLE.SetHeadPosHpBars();
		Crittercism.LeaveBreadcrumb("Battle.BATTLE.SetHeadPosHpBars();");
		Battle.BATTLE.BattleCamera.FrameBattleWave();
		Crittercism.LeaveBreadcrumb("Battle.BATTLE.FrameBattleWave();");

		// for swap turn notif
		bool wasPlayerTurn = m_PlayerTurn;
		m_PlayerTurn = _PlayerTurn;

		Battle.BATTLE.ShowAllHpBars();
		Crittercism.LeaveBreadcrumb("Battle.BATTLE.ShowAllHpBars();");

		m_TurnTime = _Time;
		m_TurnTimeEnd = Time.time + m_TurnTime;
		m_TurnSwapTime = Time.time;

		m_nCurrentCoopPlayerTurn = 0;

		//////////////////////////////////////////////////////////////////
		// do player stuff & start turn
		if (m_PlayerTurn == true)
		{
			Crittercism.LeaveBreadcrumb("m_PlayerTurn = true");
			// Babel ranking plays the squad notification for squad 0 instead of the player
			// notification.
			if (Battle.BATTLE.BattleRoomtype == eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_BABEL_RANKING)
			{
				PlayNotifSquad(0);
				ShowPlayerTurnBorder(0);
				ShowPlayerPanel(0);
			}
			else
			{
				PlayNotifPlayer();
			}
			// Compares with the old value, so consecutive player turns do not replay the slide-in.
			// In auto mode, the buttons are left to AutoBattleAck.
			if (wasPlayerTurn == false && NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetAutoBattle() == E_BF_AUTO_TYPE.MANUAL)
			{
				Crittercism.LeaveBreadcrumb("if(!wasPlayerTurn && NkCharManager.Instance.m_kMyCharInfo.GetAutoBattle() == E_BF_AUTO_TYPE.MANUAL)");
				m_Controls.m_btEndTurn.enabled = true;
				m_BattleMenu_UGUI.m_btnEndTurn.enabled = true;
				m_Controls.m_btEndTurn.gameObject.SetActive(true);
				m_BattleMenu_UGUI.m_btnEndTurn.gameObject.SetActive(true);
				m_Controls.m_btEndTurnDisabled.gameObject.SetActive(false);
				m_BattleMenu_UGUI.m_btnEndTurnDisabled.gameObject.SetActive(false);
				m_turnSlideAnim.enabled = true;
				m_turnSlideAnim.Play(m_turnSlideAnimIn);
			}
			Crittercism.LeaveBreadcrumb("before - StateTracker.Instance.SetCurrentBattleTurn (m_turnCount);");
			// StateTracker receives the count before the increment, so the first player turn
			// reports 0.
			NrTSingleton<StateTracker>.Instance.SetCurrentBattleTurn(m_turnCount);

			Crittercism.LeaveBreadcrumb("StateTracker.Instance.SetCurrentBattleTurn (m_turnCount);");

			m_turnCount++;
		}

		//////////////////////////////////////////////////////////////////
		// do opponent stuff & start turn
		if (m_PlayerTurn == false)
		{
			Crittercism.LeaveBreadcrumb("m_PlayerTurn = false");
			PlayNotifEnemy();
			ShowPlayerTurnBorder(-1);
			DeactivateAllPlayerPanels();
			// show UI
			if (wasPlayerTurn == true && NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetAutoBattle() == E_BF_AUTO_TYPE.MANUAL)
			{
				Crittercism.LeaveBreadcrumb("if(wasPlayerTurn && NkCharManager.Instance.m_kMyCharInfo.GetAutoBattle() == E_BF_AUTO_TYPE.MANUAL)");

				m_Controls.m_btEndTurn.enabled = false;
				m_BattleMenu_UGUI.m_btnEndTurn.enabled = false;
				m_Controls.m_btEndTurn.gameObject.SetActive(false);
				m_BattleMenu_UGUI.m_btnEndTurn.gameObject.SetActive(false);
				m_Controls.m_btEndTurnDisabled.gameObject.SetActive(true);
				m_BattleMenu_UGUI.m_btnEndTurnDisabled.gameObject.SetActive(true);
				m_turnSlideAnim.enabled = true;
				m_turnSlideAnim.Play(m_turnSlideAnimOut);
			}
		}

		GameObject objSkillCur = null;
		GameObject objSkillCur2 = null;

		if (!m_PlayerTurn)
		{
			TurnOffSkills();
		}
		Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(System.Reflection.MethodInfo.GetCurrentMethod()) + " - end of method");
	}

	// called to stop turn
	public void StopTurn(bool bStop)
	{
		// A repeated call with the same value is ignored, so the pause start is not overwritten.
		// Resuming shifts both turn times by the paused span; for example, stopping at 10.0 and
		// resuming at 12.5 moves them 2.5 s later.
		if (m_bStop == bStop)
			return;

		if (bStop == true)
		{
			m_fTurnStopStartTime = Time.time;
		}
		else
		{
			m_TurnTimeEnd += (Time.time - m_fTurnStopStartTime);
			m_TurnSwapTime += (Time.time - m_fTurnStopStartTime);
		}

		m_bStop = bStop;
	}

	/// <summary>
	/// For a boss wave, this starts the warning, brings the boss info form to the front, holds the
	/// battle and plays boss music. The count is stored in every case.
	/// </summary>
	public void SetChallengeCount(int nCount, bool bBoss, int[] nMonsterKind)
	{
		if (bBoss)
		{
			// A count of 100 or more skips the warning, the long wait and the boss music.
			if (nCount < 100)
			{
				PlayBossWarning();
				m_nPlayingBossWarning = true;

				Battle_BossInfo_DLG_UGUI Dlg = (Battle_BossInfo_DLG_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_BOSSINFO_DLG);
				if (Dlg != null)
				{
					Dlg.Show();
					Dlg.Panel.gameObject.transform.SetAsLastSibling();
				}

				Battle.BATTLE.m_fContinueBattleWaitTime = Time.time + 100.0f;	// 보스가 등장하고 Dlg가 꺼지기 전까지 대기
				if (Battle.BATTLE != null)
				{
					Battle.BATTLE.PlayBossBGM();
				}
			}
		}

		m_nCurrentContinueCount = nCount;
	}

	public int GetContinueCount()
	{
		return m_nCurrentContinueCount;
	}

	public bool GetPlayerTurn()
	{
		return m_PlayerTurn;
	}

	void SetUpSquadPanel(int index)
	{
	}

	/// <summary>
	/// Clearing m_currAnim makes IsAnimFinished return true, which the boss warning in Update waits
	/// for.
	/// </summary>
	public void DeactivateAllNotifs()
	{
		m_currAnim = null;
		m_Controls.m_objYourTurn.SetActive(false);
		m_Controls.m_objEnemyTurn.SetActive(false);
	}

	/// <summary>
	/// Plays only while both sides still have living members, so a battle-ending turn change shows
	/// no notification. Update's animation check later hides it through DeactivateAllNotifs.
	/// </summary>
	public void PlayNotifPlayer()
	{
		Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(System.Reflection.MethodInfo.GetCurrentMethod()));
		if (Battle.BATTLE.IsTeamAlive(eBATTLE_ALLY.eBATTLE_ALLY_0) && Battle.BATTLE.IsTeamAlive(eBATTLE_ALLY.eBATTLE_ALLY_1))
		{
			Crittercism.LeaveBreadcrumb("if(Battle.BATTLE.IsTeamAlive(eBATTLE_ALLY.eBATTLE_ALLY_0) && Battle.BATTLE.IsTeamAlive(eBATTLE_ALLY.eBATTLE_ALLY_1)) ");
			m_Controls.m_objYourTurn.SetActive(true);
			m_currAnim = m_Controls.m_animYourTurn;

			m_bShowingTurnNotif = true;
		}
	}

	public void PlayNotifEnemy()
	{
		Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(System.Reflection.MethodInfo.GetCurrentMethod()));
		if (Battle.BATTLE.IsTeamAlive(eBATTLE_ALLY.eBATTLE_ALLY_0) && Battle.BATTLE.IsTeamAlive(eBATTLE_ALLY.eBATTLE_ALLY_1))
		{
			Crittercism.LeaveBreadcrumb("if(Battle.BATTLE.IsTeamAlive(eBATTLE_ALLY.eBATTLE_ALLY_0) && Battle.BATTLE.IsTeamAlive(eBATTLE_ALLY.eBATTLE_ALLY_1))");
			m_Controls.m_objEnemyTurn.SetActive(true);
			m_currAnim = m_Controls.m_animEnemyTurn;

			m_bShowingTurnNotif = true;
		}
	}

	public void PlayBossWarning()
	{
	}

	public void PlayAttackWave(string label)
	{
	}

	public void PlayDefenseWave(string label)
	{
	}

	public void PlayNotifSquad(int index)
	{
		Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(System.Reflection.MethodInfo.GetCurrentMethod()));
	}

	public void ShowPlayerTurnBorder(int index)
	{
		Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(System.Reflection.MethodInfo.GetCurrentMethod()));
	}

	/// <summary>
	/// No animation counts as finished. Otherwise, layer 0's normalized time must reach 1.
	/// </summary>
	public bool IsAnimFinished()
	{
		if (m_currAnim == null)
			return true;

		return (m_currAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f);
	}

	public void DeactivateAllPlayerPanels()
	{
		Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(System.Reflection.MethodInfo.GetCurrentMethod()));
	}

	public void ShowPlayerPanel(int index)
	{
		Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(System.Reflection.MethodInfo.GetCurrentMethod()));
	}

	/// <summary>
	/// Hides the HUD for the execution and pushes both turn times back by its length, so the
	/// execution does not eat into the turn. EndExecution shows the HUD again.
	/// </summary>
	public void BeginExecution(string executor, string victim, float executionTime)
	{
		Panel.SetActive(false);
		if (!m_bTurnOffUI)
			m_BattleExecution_UGUI.BeginExecution(executor, victim);
		m_TurnTimeEnd += executionTime;
		m_TurnSwapTime += executionTime;
	}

	public void EndExecution()
	{
		Panel.SetActive(true);
		if (!m_bTurnOffUI)
			m_BattleExecution_UGUI.EndExecution();
	}

	public void ShowHideUI(bool show)
	{
		Panel.SetActive(show);
	}

	/// <summary>
	/// With the UI turned off, the wipe still runs, but with an empty skill name and no
	/// tap-to-skip.
	/// </summary>
	public void BeginWipe(NkBattleChar target, string skillName, bool tapToSkip)
	{
		if (m_BattleWipe_UGUI != null)
		{
			if (!m_bTurnOffUI)
				m_BattleWipe_UGUI.BeginWipe(target, skillName, tapToSkip);
			else
				m_BattleWipe_UGUI.BeginWipe(target, string.Empty, false);
		}
	}

	public void ShowSkillText(string skillName, bool tapToSkip)
	{
		if (m_BattleWipe_UGUI != null)
		{
			if (!m_bTurnOffUI)
				m_BattleWipe_UGUI.ShowSkillText(skillName, tapToSkip);
			else
				m_BattleWipe_UGUI.ShowSkillText(string.Empty, false);
		}
	}

	/// <summary>
	/// This overload drives the wave form, not the wipe form.
	/// </summary>
	public void BeginWipe()
	{
		if (m_BattleWave_UGUI != null)
			m_BattleWave_UGUI.BeginWipe();
	}

	public GameObject GetBasicAttackBtn()
	{
		return m_basicAttackBtn;
	}

	/// <summary>
	/// Indexes follow the order in which SetSkills added the active skills; an out-of-range index
	/// gives null.
	/// </summary>
	public GameObject GetSkillAttackBtn(int index)
	{
		if (index < 0 || index >= m_skillsAttackBtns.Count)
		{
			return null;
		}

		return m_skillsAttackBtns[index];
	}

	/// <summary>
	/// Keyed by the item unique set in SetEquippedGear; an unknown unique gives null.
	/// </summary>
	public GameObject GetGearButton(int itemID)
	{
		if (!m_gearButtons.ContainsKey(itemID))
		{
			return null;
		}

		return m_gearButtons[itemID];
	}

	/// <summary>
	/// Handles the server's answer to an auto request. Gear, friend help and End Turn are shown
	/// only in manual mode, and gear and friend help are left alone in PvP. On ally 0's turn, auto
	/// turns the grid off and slides the panel out. Manual selects the next character, shows
	/// indicators and the grid, and slides the panel in.
	/// </summary>
	public void AutoBattleAck(E_BF_AUTO_TYPE type)
	{
		bool isAuto = (type == E_BF_AUTO_TYPE.AUTO);

		// The pending flag is still set during this assignment, so OnClickAutoBattle ignores any
		// value-changed event it raises.
		m_Controls.m_tglAutoBattle.isOn = isAuto;
		m_bRequestingAutoBattle = false;

		if (Battle.BATTLE.BattleRoomtype != eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_PVP &&
			Battle.BATTLE.BattleRoomtype != eBATTLE_ROOMTYPE.eBATTLE_ROOMTYPE_PVP_FRIEND)
		{
			m_Controls.m_btnGear.gameObject.SetActive(!isAuto);
			m_Controls.m_btFriendHelp.gameObject.SetActive(!isAuto);
		}
		m_Controls.m_btEndTurn.enabled = !isAuto;
		m_BattleMenu_UGUI.m_btnEndTurn.enabled = !isAuto;
		m_Controls.m_btEndTurn.gameObject.SetActive(!isAuto);
		m_BattleMenu_UGUI.m_btnEndTurn.gameObject.SetActive(!isAuto);

		if (Battle.BATTLE.CurrentTurnAlly == eBATTLE_ALLY.eBATTLE_ALLY_0)
		{
			m_turnSlideAnim.enabled = true;
			if (isAuto)
			{
				Battle.BATTLE.GRID_MANAGER.SetAllOffMode();
				m_turnSlideAnim.Play(m_turnSlideAnimOut);
			}
			else
			{
				Battle.BATTLE.SelectNextChar();
				Battle.BATTLE.ShowIndicators();
				Battle.BATTLE.GRID_MANAGER.ShowSelectGrid(true);
				m_turnSlideAnim.Play(m_turnSlideAnimIn);
			}
		}
	}

	public Battle_Menu_Dlg_UGUI GetBattleMenuDlg()
	{
		return m_BattleMenu_UGUI;
	}

	/// <summary>
	/// True from StartCameraShake until EndCameraShake restores the camera.
	/// </summary>
	public bool IsCameraShaking()
	{
		return m_bCameraShakeActive;
	}

	/// <summary>
	/// Sets a one-shot request that takes effect only when the current or next shake ends.
	/// </summary>
	public void FrameAfterShake()
	{
		m_bFrameAfterShake = true;
	}

	// Camera Shake functions
	public void StartCameraShake(CameraShakeType shakeMode, float delay = 0f)
	{
		// if there's a camera shake going on already, don't start a new one
		if (m_bCameraShakeActive || DynamicCamera.IsActive || Battle.BATTLE.SkillCamActive || Battle.BATTLE.WillUseSkillCam)
		{
			// Refuses while a shake, the dynamic camera or a skill camera is active or about to be
			// used. Nothing is cached in that case.
			return;
		}

		// The camera transform is cached so the shake can be applied as offsets and undone exactly
		// in EndCameraShake. The animation name is the enum member name.
		m_currentCameraShakeMode = shakeMode;

		// cache existing camera pos and rot
		m_oldCameraPosition = Camera.main.transform.position;
		m_oldCameraRotation = Camera.main.transform.eulerAngles;

		// set the animation we wanna play
		m_cameraShakeAnimName = shakeMode.ToString();

		// turn on camera shake feature
		m_bCameraShakeActive = true;
		// One frame is skipped before the Animator is polled, then the optional delay counts down
		// in CameraShakeUpdate.
		m_cameraShakeFrameDelay = 1;
		m_cameraShakeTimeDelay = delay;

		m_Controls.m_cameraShake.Play("Base." + m_cameraShakeAnimName);
	}

	/// <summary>
	/// Each frame while active, this waits out the frame and time delays and marks the shake
	/// started once the Animator is in the named state. It ends the shake when the Animator is back
	/// in dummy, and otherwise writes the shake object's local offsets onto the cached transform.
	/// </summary>
	void CameraShakeUpdate()
	{
		if (m_bCameraShakeActive)
		{
			if (m_cameraShakeFrameDelay > 0)
			{
				m_cameraShakeFrameDelay--;
				return;
			}
			else
			{
				if (m_cameraShakeTimeDelay > 0.0f)
				{
					m_cameraShakeTimeDelay -= Time.deltaTime;
					return;
				}
			}

			// wait until you're actually in the shake anim
			if (m_Controls.m_cameraShake.GetCurrentAnimatorStateInfo(0).IsName(m_cameraShakeAnimName))
			{
				// This latch is needed because dummy is the current state before the shake begins.
				// Without it, the check below would end the shake at once.
				m_bCameraShakeStarted = true;
			}

			// then wait until it's finished
			if (m_bCameraShakeStarted)
			{
				if (m_Controls.m_cameraShake.GetCurrentAnimatorStateInfo(0).IsName("dummy"))
				{
					EndCameraShake();
					return;
				}
			}

			// shift the camera transform to the new coordinates plus rotation shake
			// Hack: always rotate 90° left, because the camera is resetted during dynamic movement
			// and won't reset the rotation amount. 
			Vector3 rotationShakeResult = this.m_Controls.m_cameraShake.gameObject.transform.localEulerAngles;
			rotationShakeResult.y += 90;
			Camera.main.transform.eulerAngles = rotationShakeResult + this.m_oldCameraRotation;
			// The position is the cached position plus the shake object's local position. For
			// example, cached (0, 10, -20) with offset (0.2, 0, 0) gives (0.2, 10, -20).
			Camera.main.transform.position = this.m_Controls.m_cameraShake.gameObject.transform.localPosition + this.m_oldCameraPosition;
		}
	}

	/// <summary>
	/// Returns the Animator to dummy, resets all shake state and restores the cached transform.
	/// DynamicCamera is then told the restored position, and a pending FrameAfterShake request
	/// reframes to the current attack wave.
	/// </summary>
	void EndCameraShake()
	{
		if (m_bCameraShakeActive)
		{
			// clear the camera shake animation
			m_Controls.m_cameraShake.Play("Base.dummy");
			m_bCameraShakeActive = false;
			m_bCameraShakeStarted = false;
			m_cameraShakeTimeDelay = 0.0f;
			m_cameraShakeFrameDelay = 0;
			// reset the camera position and rot
			Camera.main.transform.position = this.m_oldCameraPosition;
			Camera.main.transform.eulerAngles = this.m_oldCameraRotation;
			// update its saved position for framing based on new cam pos.
			DynamicCamera.SetCurrentPosition(ref m_oldCameraPosition);

			if (m_bFrameAfterShake)
			{
				m_bFrameAfterShake = false;
				DynamicCamera.FrameCameraToBattleScene(Battle.BATTLE.CurrentAttackWave);
			}
		}
	}
}
