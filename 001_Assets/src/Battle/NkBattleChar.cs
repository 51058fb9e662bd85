using System.Collections.Generic;
using GAME;
using UnityEngine;

// One character on the battle grid: its soldier data, side, grid cell, hit points and skill state.
public class NkBattleChar
{
	// battle-skill state flags (ATB_DISARMED = 2 is read by the battle HUD as it is)
	public const int ATB_SILENCED = 1;

	public BattleCharSkillHandler m_SkillHandler = new BattleCharSkillHandler();
	public int Waveindex = -1;
	public int GridIndex = -1;
	public int ActivePower;
	// the ally of the character an attack (execute order) or a skill (skill order) hits
	public class OrderEvent : UnityEngine.Events.UnityEvent<int>
	{
	}

	public static OrderEvent s_executeOrderEvent = new OrderEvent();
	public static OrderEvent s_skillOrderEvent = new OrderEvent();

	public bool HasActed;
	public bool PerformingPuppetSkill;
	public bool StealingAP;
	// the character takes damage over time at the start of its turn (GS_DOT_NFY)
	public bool ReceivingDoT;
	public GS_CHAR_PATH[] MovePath;
	public Nr3DCharBase m_k3DChar;

	private short m_nBUID;
	private eBATTLE_ALLY m_eAlly;
	private NkSoldierInfo m_kSoldierInfo;
	private int m_nHP;
	private int m_nMaxHP;
	private int m_nBattleSkillCharATB;
	private bool m_bSkillReady;
	private bool m_bCanBeginAttack;
	private int m_nStartPosIndex = -1;
	private int m_nHPBarSaved;
	private List<eBATTLESKILL_DETAIL_CODE> m_kBuffs = new List<eBATTLESKILL_DETAIL_CODE>();
	private Dictionary<eBATTLESKILL_DETAIL_CODE, eBATTLESKILL_POLARITY> m_kBuffPolarity = new Dictionary<eBATTLESKILL_DETAIL_CODE, eBATTLESKILL_POLARITY>();
	private eBATTLE_TURN_STATE m_eTurnState = eBATTLE_TURN_STATE.eTURN_STATE_ACT;

	// the skill's camera cut begins (the wipe banner is over): hits wait until the skill ends, which the character's
	// animator tells (EndSkill)
	public void BeginSkill()
	{
		Battle.BATTLE.WillUseSkillCam = false;
		Battle.BATTLE.SkillCamActive = true;
		Battle.BATTLE.IsPerformingSkill = true;
		m_k3DChar.GetCharAnimator().StartSkill(SkillType.Skill1, true, null, 0);
	}

	public void EndSkill()
	{
		Battle.BATTLE.WillUseSkillCam = false;
		Battle.BATTLE.SkillCamActive = false;
		Battle.BATTLE.IsPerformingSkill = false;
		Battle.BATTLE.HitText.PlayQueuedHits();
	}

	// the character's attack animation is over: it has acted this turn
	public void ActionComplete()
	{
		HasActed = true;
	}

	// the hits of the attack not yet shown are shown
	public void ApplyRemainingDamage()
	{
		Battle.BATTLE.HitText.PlayQueuedHits();
	}

	// the server lets the character's attack animation begin (GS_BEGIN_ATTACK_ANIM_NFY)
	public void SetCanBeginAttack(bool canBegin)
	{
		m_bCanBeginAttack = canBegin;
	}

	public void SetSkillReady(bool ready)
	{
		m_bSkillReady = ready;
	}

	// the grid cell the character started the battle on
	public int GetStartPosIndex()
	{
		return m_nStartPosIndex;
	}

	// the player taps to skip the skill
	public void AbortSkill()
	{
		EndSkill();
	}

	public NkBattleChar(short buid, eBATTLE_ALLY ally, NkSoldierInfo soldierInfo, int maxHP, int hp)
	{
		m_nBUID = buid;
		m_eAlly = ally;
		m_kSoldierInfo = soldierInfo;
		m_nMaxHP = maxHP;
		m_nHP = hp;
		m_kSoldierInfo.SetHP(hp);
		m_SkillHandler.m_pBattleChar = this;
		m_SkillHandler.Init();
		m_k3DChar = new Nr3DCharBase("BattleChar_" + buid, this);
	}

	public Nr3DCharBase Get3DChar()
	{
		return m_k3DChar;
	}

	public bool IsReady3DModel()
	{
		return m_k3DChar != null && m_k3DChar.GetRootGameObject() != null;
	}

	// the character's side wins the rock-paper-scissors of the soldier types against the target
	public bool HasAdvantage(NkBattleChar target)
	{
		int mine = (int)m_kSoldierInfo.GetRPS();
		int theirs = (int)target.GetSoldierInfo().GetRPS();
		return mine != 0 && theirs != 0 && (mine - theirs + 3) % 3 == 2;
	}

	public void SetStartPosIndex(int index)
	{
		if (m_nStartPosIndex < 0)
		{
			m_nStartPosIndex = index;
		}
	}

	// the HP bar over the character's head, once the battle has given it one
	public void ShowHideHPBar(bool show)
	{
		Battle_HpDlg_UGUI hpBar = Battle.BATTLE == null ? null : Battle.BATTLE.GetHpBar(m_nBUID);
		if (hpBar == null)
		{
			return;
		}
		if (show)
		{
			hpBar.Show();
		}
		else
		{
			hpBar.Hide();
		}
	}

	// the hit points the HP bar shows until the next hit
	public void SaveStateHPBar()
	{
		m_nHPBarSaved = m_nHP;
	}

	public void AddBuff(eBATTLESKILL_DETAIL_CODE code, eBATTLESKILL_POLARITY polarity, bool fromAlly, int skillUnique)
	{
		if (!m_kBuffs.Contains(code))
		{
			m_kBuffs.Add(code);
		}
		m_kBuffPolarity[code] = polarity;
	}

	public bool HasBuff(eBATTLESKILL_POLARITY polarity)
	{
		return m_kBuffPolarity.ContainsValue(polarity);
	}

	public void AddBuffEffects(eBATTLESKILL_DETAIL_CODE code, bool isSelf)
	{
	}

	public eBATTLE_ALLY Ally
	{
		get
		{
			return m_eAlly;
		}
	}

	public short GetBUID()
	{
		return m_nBUID;
	}

	public NkSoldierInfo GetSoldierInfo()
	{
		return m_kSoldierInfo;
	}

	public int GetHP()
	{
		return m_nHP;
	}

	public int GetMaxHP()
	{
		return m_nMaxHP;
	}

	// the HP bars ask for the maximum with or without the shield; the battle keeps no shield over the maximum
	public int GetMaxHP(bool withShield)
	{
		return m_nMaxHP;
	}

	public void SetMaxHP(int maxHP)
	{
		m_nMaxHP = maxHP;
	}

	// the soldier's data keeps the battle's hit points too (the HP bar and the HUD's card read them there)
	public void SetHP(int hp)
	{
		m_nHP = Mathf.Clamp(hp, 0, m_nMaxHP);
		m_kSoldierInfo.SetHP(m_nHP);
	}

	public bool IsDead
	{
		get
		{
			return m_nHP <= 0;
		}
	}

	public long GetSolID()
	{
		return m_kSoldierInfo.GetSolID();
	}

	public string GetCharName()
	{
		return m_kSoldierInfo.GetName();
	}

	public NrCharKindInfo GetCharKindInfo()
	{
		return m_kSoldierInfo.GetCharKindInfo();
	}

	// a flag of the character's kind (128 = boss)
	public bool IsCharKindATB(long atb)
	{
		NrCharKindInfo kindInfo = GetCharKindInfo();
		return kindInfo != null && kindInfo.IsATB(atb);
	}

	// the battle-skill state flags the server sets (GS_BATTLE_BATTLESKILL_ATB_NFY)
	public void SetBattleSkillCharATB(int atb)
	{
		m_nBattleSkillCharATB = atb;
	}

	public bool IsBattleCharATB(int atb)
	{
		return (m_nBattleSkillCharATB & atb) != 0;
	}

	public bool IsSilenced()
	{
		return IsBattleCharATB(ATB_SILENCED);
	}

	public eBATTLE_TURN_STATE GetTurnState()
	{
		return HasActed ? eBATTLE_TURN_STATE.eTURN_STATE_WAIT : m_eTurnState;
	}

	public int GetBattleSkillIndexByUnique(int skillUnique)
	{
		return m_kSoldierInfo.GetBattleSkillIndexByUnique(skillUnique);
	}

	public PROTOCOL.GAME.BATTLESKILL_DATA GetBattleSkillDataByUnique(int skillUnique)
	{
		return m_kSoldierInfo.GetBattleSkillDataByUnique(skillUnique);
	}

	public void RemoveBuff(eBATTLESKILL_DETAIL_CODE code, int skillUnique)
	{
		m_kBuffs.Remove(code);
		m_kBuffPolarity.Remove(code);
	}

	public void RemoveBuffEffects(eBATTLESKILL_DETAIL_CODE code)
	{
	}

	// the character strikes back (GS_COUNTER_NFY): the counter effect plays on it once
	public void PlayCounterVFX()
	{
		if (!IsReady3DModel())
		{
			return;
		}
		uint effectID = NrTSingleton<NkEffectManager>.Instance.AddEffect("fx_counter_mobile", m_k3DChar.GetRootGameObject(), true, false);
		NrTSingleton<NkEffectManager>.Instance.SetEffectPlaybackSpeed(effectID, Battle.BATTLE.GameSpeed);
		NrTSingleton<NkEffectManager>.Instance.ForceLooping(effectID, false);
	}

	public void PlayDeathVfx(ABILITY_NOTIF_EFFECTS effects)
	{
	}

	// the effects the character is under, in the order they came; an effect without a display row is not shown
	public List<Buff> GetBuffs()
	{
		List<Buff> buffs = new List<Buff>();
		foreach (eBATTLESKILL_DETAIL_CODE code in m_kBuffs)
		{
			ABILITY_NOTIF notif = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityNotif(code);
			if (notif != null)
			{
				Buff buff = new Buff();
				buff.m_abilityNotif = notif;
				buffs.Add(buff);
			}
		}
		return buffs;
	}
}
