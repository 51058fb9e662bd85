/*
 * Tracks the timed skill effects on one battle character and the cooldowns of the skills it owns.
 * Effects live in a fixed pool of 32 BSData slots. ReceiveSkillFromGS fills one slot per enabled
 * stat, InitTurn counts the slots down and clears expired ones through DeactivateSkill, and
 * DeactivateParam undoes their buffs. Taunt, charm and guard link two handlers: the target records
 * its taunter or charmer, and the caster's handler lists the characters it affects, so
 * ProcessDeath can release them. Init must run before any other call, because every slot is
 * dereferenced without a null check.
 */
using System;
using System.Collections.Generic;
using static Battle;
using GAME;
using UnityEngine;

public class BattleCharSkillHandler
{
	/// <summary>
	/// The character these effects sit on. Its BUID keys the recorded hit info and identifies it as
	/// the caster in other handlers' lookups.
	/// </summary>
	public NkBattleChar m_pBattleChar;

	/// <summary>
	/// Caster of the taunt now on this character. ActivateParam sets it, and DeactivateParam clears
	/// it only when the removed taunt came from that same caster.
	/// </summary>
	public NkBattleChar m_pTaunter;

	public NkBattleChar m_pCharmer;

	/// <summary>
	/// Fixed slot pool in which m_nSkillUnique 0 marks a free slot. When all 32 slots are taken,
	/// new stats are dropped with an error log.
	/// </summary>
	public BSData[] m_vSkillArray = new BSData[32];

	/// <summary>
	/// Remaining turns per skill, indexed by the character's battle-skill index from
	/// GetBattleSkillIndexByUnique, not by skill unique.
	/// </summary>
	public int[] m_vCooldowns = new int[6];

	/// <summary>
	/// Characters this one has taunted. AddTaunted keeps the list free of duplicates.
	/// </summary>
	public List<NkBattleChar> m_vTauntedTargets = new List<NkBattleChar>();

	public List<NkBattleChar> m_vCharmedTargets = new List<NkBattleChar>();

	/// <summary>
	/// Characters this one guards. The target's ActivateParam fills it when this character casts
	/// guard, and ProcessDeath empties it.
	/// </summary>
	public List<NkBattleChar> m_vGuardedTargets = new List<NkBattleChar>();

	public BattleCharSkillHandler()
	{
	}

	public void Init()
	{
		for (int i = 0; i < 32; i++)
		{
			this.m_vSkillArray[i] = new BSData();
		}
		for (int j = 0; j < 6; j++)
		{
			this.m_vCooldowns[j] = 0;
		}
	}

	/// <summary>
	/// Returns the first active slot whose stat param equals nParam, or null if none matches. With
	/// caster_buid left at -1 any caster matches; otherwise only slots cast by that BUID do.
	/// </summary>
	public BSData FindBSData(int nParam, int caster_buid = -1)
	{
		for (int i = 0; i < 32; i++)
		{
			BSData bsdata = this.m_vSkillArray[i];
			if (bsdata.m_nSkillUnique > 0 && bsdata.m_pStatParam != null && (caster_buid == -1 || bsdata.m_pCaster.GetBUID() == caster_buid))
			{
				if (bsdata.m_pStatParam.m_nParam == nParam)
				{
					return bsdata;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Advances every active slot and cooldown by one turn.
	/// </summary>
	public void InitTurn()
	{
		for (int i = 0; i < 32; i++)
		{
			BSData bsdata = this.m_vSkillArray[i];
			if (bsdata.m_nSkillUnique > 0)
			{
				// The countdown drops before the expiry check, so a slot set with 2 turns reads 1
				// after the first call.
				bsdata.m_nTurnCountdown--;
				bool expired = false;
				if (bsdata.m_pParamBehavior != null)
				{
					// The turn behavior decides when a slot expires: behavior 1 below 1, behavior
					// 0 below 0, behavior 2 below -1. With 2 turns, behavior 1 expires on the 2nd
					// call, behavior 0 on the 3rd and behavior 2 on the 4th. Any other behavior
					// value never expires here.
					if ((bsdata.m_pParamBehavior.m_nTurnBehavior == 1 && bsdata.m_nTurnCountdown < 1) || (bsdata.m_pParamBehavior.m_nTurnBehavior == 2 && bsdata.m_nTurnCountdown < -1) || (bsdata.m_pParamBehavior.m_nTurnBehavior == 0 && bsdata.m_nTurnCountdown < 0))
					{
						expired = true;
					}
				}
				else
				{
					expired = (bsdata.m_nTurnCountdown < 0);
				}
				if (expired)
				{
					// This clears every slot with the same skill unique and param, not only the
					// current one.
					this.DeactivateSkill(bsdata.m_nSkillUnique, bsdata.m_pStatParam.m_nParam);
				}
			}
		}
		for (int j = 0; j < 6; j++)
		{
			// Cooldowns stop at zero and never go negative.
			if (this.m_vCooldowns[j] > 0)
			{
				this.m_vCooldowns[j]--;
			}
		}
	}

	/// <summary>
	/// Multiplier applied to a stat value when the stat uses combat calc. Codes not listed return
	/// 1.
	/// </summary>
	public float CalcSkillParamMod(BSData skill)
	{
		NkSoldierInfo casterInfo = skill.m_pCaster.GetSoldierInfo();
		NkSoldierInfo targetInfo = skill.m_pTarget.GetSoldierInfo();
		float exponent = 1f / BATTLE_CONSTANT_Manager.GetInstance().GetValue(eBATTLE_CONSTANT.ATT_DEF_SCALING_CONSTANT);
		float result = 1f;
		switch ((eBATTLESKILL_DETAIL_CODE)skill.m_pStatParam.m_nParam)
		{
		case eBATTLESKILL_DETAIL_CODE.NORMAL_ATTACK:
		case eBATTLESKILL_DETAIL_CODE.CRIT_ATTACK:
		case eBATTLESKILL_DETAIL_CODE.PHYS_MEELE_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.PHYS_RANGE_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.PHYS_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.PHYS_MULTI_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.AUTOHEAL_ABSORB:
		case eBATTLESKILL_DETAIL_CODE.CONVERT_ABL_TO_HP:
			// Example: ATK 200, DEF 100 and scaling constant 2 give (200/100)^(1/2), about 1.414.
			result = Mathf.Pow((float)casterInfo.ComputeATK() / (float)targetInfo.ComputeDEF(), exponent);
			break;
		case eBATTLESKILL_DETAIL_CODE.PERCENT_PHYS_HP_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.PERCENT_PHYS_ABL_DAMAGE:
			// This turns the stored value into a percentage of the target's max HP. For example, 5
			// against a max HP of 1000 becomes 5 * 10 = 50.
			result = targetInfo.GetMaxHP() / 100f;
			break;
		case eBATTLESKILL_DETAIL_CODE.ABL_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.ABL_MULTI_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.ABL_RANGE_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.ABL_DOT_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.ABL_AREA_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.ABL_PIERCE_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.FIRE_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.ICE_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.LIGHTNING_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.POISON_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.HOLY_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.DARK_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.BURN:
		case eBATTLESKILL_DETAIL_CODE.FREEZE:
		case eBATTLESKILL_DETAIL_CODE.SHOCK:
		case eBATTLESKILL_DETAIL_CODE.POISON:
		case eBATTLESKILL_DETAIL_CODE.BLEED:
		case eBATTLESKILL_DETAIL_CODE.HEAL:
		case eBATTLESKILL_DETAIL_CODE.MULTI_HEAL:
		case eBATTLESKILL_DETAIL_CODE.HEAL_OVER_TIME:
		case eBATTLESKILL_DETAIL_CODE.SHIELD:
		case eBATTLESKILL_DETAIL_CODE.ABSORB_SHIELD:
		case eBATTLESKILL_DETAIL_CODE.DRAIN_HP:
		case eBATTLESKILL_DETAIL_CODE.DRAIN_ABL:
		case eBATTLESKILL_DETAIL_CODE.REFLECT_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.COUNTER_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.CHAIN_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.SPLASH_DAMAGE:
		case eBATTLESKILL_DETAIL_CODE.EXPLODE_DAMAGE:
			result = Mathf.Pow((float)casterInfo.ComputeABLPWR() / (float)targetInfo.ComputeABLDEF(), exponent);
			break;
		}
		return result;
	}

	/// <summary>
	/// Applies stat i only when turnCount[i] is above 0 and bit m_nSubParamID of nParamFlag is set.
	/// For example, a flag of 5 (binary 101) enables sub params 0 and 2.
	/// </summary>
	public void ReceiveSkillFromGS(NkBattleChar pCaster, int nSkillUnique, int nParamFlag, bool isCrit, List<int> turnCount)
	{
		ABILITY_INFO abilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(nSkillUnique);
		for (int i = 0; i < abilityInfo.m_vStats.Count; i++)
		{
			if (turnCount.Count != abilityInfo.m_vStats.Count)
			{
				Main_UI_SystemMessage_UGUI.ADDMessage("Turn counts don't match, your ndt is probably out of date.", SYSTEM_MESSAGE_TYPE.BATTLE_SYSTEM);
			}
			if (i >= turnCount.Count || turnCount[i] <= 0)
			{
				continue;
			}
			ABILITY_STAT abilityStat = abilityInfo.m_vStats[i];
			if ((nParamFlag & 1 << abilityStat.m_nSubParamID) == 0)
			{
				continue;
			}
			// A slot already holding this skill and param is reused, so reapplying an effect
			// refreshes it instead of stacking it.
			BSData slot = this.FindEmptyDataSlot(nSkillUnique, abilityStat);
			if (slot != null)
			{
				slot.Set(this.m_pBattleChar.GetBUID(), nSkillUnique, pCaster, this.m_pBattleChar, abilityStat, turnCount[i]);
				PROTOCOL.GAME.BATTLESKILL_DATA skillData = pCaster.GetBattleSkillDataByUnique(nSkillUnique);
				if (skillData != null)
				{
					// The value comes from the caster's skill level and promo type. If the caster
					// has no skill data, m_fUsedValue is not assigned here.
					int usedValue = abilityStat.CalcValue(skillData.BattleSkillLevel, pCaster.GetSoldierInfo().GetPromoType());
					if (abilityStat.m_bUseCombatCalc)
					{
						// The cast truncates the result, so 40 * 1.414 = 56.56 is stored as 56.
						usedValue = (int)((float)usedValue * this.CalcSkillParamMod(slot));
					}
					slot.m_fUsedValue = (float)usedValue;
				}
				this.ActivateParam(slot, isCrit);
			}
			else
			{
				Debug.LogError("$$DEV Skill Slot Not Found !! skill == NULL");
				Debug.LogError("$$DEV Increase Skill Slotz!");
			}
		}
		// Hit info is recorded even when no stat was applied, and it replaces any earlier entry
		// for this character's BUID.
		SkillHitInfo skillHitInfo = new SkillHitInfo();
		skillHitInfo.nParamFlag = nParamFlag;
		skillHitInfo.nSkillUnique = nSkillUnique;
		skillHitInfo.vTurnCounts = turnCount;
		if (Battle.BATTLE.m_mapSkillInfo.ContainsKey((int)this.m_pBattleChar.GetBUID()))
		{
			Battle.BATTLE.m_mapSkillInfo[(int)this.m_pBattleChar.GetBUID()] = skillHitInfo;
		}
		else
		{
			Battle.BATTLE.m_mapSkillInfo.Add((int)this.m_pBattleChar.GetBUID(), skillHitInfo);
		}
	}

	/// <summary>
	/// With nParam at -1, every param of the skill is cleared. Each buff is undone before Init
	/// because DeactivateParam reads the slot's caster and param.
	/// </summary>
	public void DeactivateSkill(int nSkillUnique, int nParam = -1)
	{
		for (int i = 0; i < 32; i++)
		{
			BSData bsdata = this.m_vSkillArray[i];
			if (bsdata.m_nSkillUnique == nSkillUnique && (nParam == -1 || bsdata.m_pStatParam.m_nParam == nParam))
			{
				this.DeactivateParam(bsdata);
				bsdata.Init();
			}
		}
	}

	public void DeactivateAll()
	{
		for (int i = 0; i < 32; i++)
		{
			BSData bsdata = this.m_vSkillArray[i];
			if (bsdata.m_nSkillUnique != 0)
			{
				this.DeactivateParam(bsdata);
				bsdata.Init();
			}
		}
	}

	/// <summary>
	/// Plays death effects, then releases every character this one taunts, charms or guards.
	/// </summary>
	public void ProcessDeath()
	{
		for (int i = 0; i < 32; i++)
		{
			BSData bsdata = this.m_vSkillArray[i];
			if (bsdata.m_nSkillUnique != 0)
			{
				eBATTLESKILL_DETAIL_CODE nParam = (eBATTLESKILL_DETAIL_CODE)bsdata.m_pStatParam.m_nParam;
				ABILITY_NOTIF_EFFECTS abilityNotifEffects = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityNotifEffects(nParam);
				if (abilityNotifEffects != null && abilityNotifEffects.m_szDeathVfx != null)
				{
					if (!(abilityNotifEffects.m_szDeathVfx == string.Empty))
					{
						// This runs once per qualifying slot, so several matching slots play
						// several effects.
						this.m_pBattleChar.PlayDeathVfx(abilityNotifEffects);
					}
				}
			}
		}
		for (int j = this.m_vTauntedTargets.Count - 1; j >= 0; j--)
		{
			// Only targets whose current taunter is still this character are released. A target
			// re-taunted by someone else keeps that taunt.
			if (this.m_vTauntedTargets[j].m_SkillHandler.m_pTaunter == this.m_pBattleChar)
			{
				BSData tauntedData = this.m_vTauntedTargets[j].m_SkillHandler.FindBSData(61, this.m_pBattleChar.GetBUID());
				// DeactivateParam runs on the target's handler, which clears the target's
				// m_pTaunter and calls RemTaunted on this list. The Clear below empties any
				// entries left over.
				tauntedData.m_pTarget.m_SkillHandler.DeactivateParam(tauntedData);
				tauntedData.Init();
			}
		}
		this.m_vTauntedTargets.Clear();
		for (int k = this.m_vCharmedTargets.Count - 1; k >= 0; k--)
		{
			if (this.m_vCharmedTargets[k].m_SkillHandler.m_pCharmer == this.m_pBattleChar)
			{
				BSData charmedData = this.m_vCharmedTargets[k].m_SkillHandler.FindBSData(62, this.m_pBattleChar.GetBUID());
				charmedData.m_pTarget.m_SkillHandler.DeactivateParam(charmedData);
				charmedData.Init();
			}
		}
		this.m_vCharmedTargets.Clear();
		for (int l = 0; l < this.m_vGuardedTargets.Count; l++)
		{
			BSData guardedData = this.m_vGuardedTargets[l].m_SkillHandler.FindBSData(64, this.m_pBattleChar.GetBUID());
			// Guard entries are looked up by this character's BUID and skipped when they are
			// already gone.
			if (guardedData != null)
			{
				this.m_vGuardedTargets[l].m_SkillHandler.DeactivateParam(guardedData);
				guardedData.Init();
			}
		}
		this.m_vGuardedTargets.Clear();
	}

	/// <summary>
	/// Runs on the target's handler. Only taunt, charm and guard have side effects: the target
	/// stores the caster, and the caster's handler lists the target.
	/// </summary>
	private void ActivateParam(BSData skill, bool isCrit)
	{
		eBATTLESKILL_DETAIL_CODE nParam = (eBATTLESKILL_DETAIL_CODE)skill.m_pStatParam.m_nParam;
		switch (nParam)
		{
		case eBATTLESKILL_DETAIL_CODE.TAUNT:
			this.m_pTaunter = skill.m_pCaster;
			skill.m_pCaster.m_SkillHandler.AddTaunted(skill.m_pTarget);
			break;
		case eBATTLESKILL_DETAIL_CODE.CHARM:
			this.m_pCharmer = skill.m_pCaster;
			skill.m_pCaster.m_SkillHandler.AddCharmed(skill.m_pTarget);
			break;
		case eBATTLESKILL_DETAIL_CODE.GUARD:
			skill.m_pCaster.m_SkillHandler.m_vGuardedTargets.Add(skill.m_pTarget);
			break;
		}
	}

	/// <summary>
	/// Unlinks a taunt or charm only if the stored caster still matches. Buff effects are always
	/// removed, but the buff entry is removed only when m_nUsedTurnCountdown is above 0.
	/// </summary>
	private void DeactivateParam(BSData skill)
	{
		switch ((eBATTLESKILL_DETAIL_CODE)skill.m_pStatParam.m_nParam)
		{
		case eBATTLESKILL_DETAIL_CODE.TAUNT:
			if (this.m_pTaunter == skill.m_pCaster)
			{
				this.m_pTaunter = null;
				skill.m_pCaster.m_SkillHandler.RemTaunted(skill.m_pTarget);
			}
			break;
		case eBATTLESKILL_DETAIL_CODE.CHARM:
			if (this.m_pCharmer == skill.m_pCaster)
			{
				this.m_pCharmer = null;
				skill.m_pCaster.m_SkillHandler.RemCharmed(skill.m_pTarget);
			}
			break;
		}
		eBATTLESKILL_DETAIL_CODE nCode = (eBATTLESKILL_DETAIL_CODE)skill.m_pStatParam.m_nParam;
		if (skill.m_nUsedTurnCountdown > 0)
		{
			this.m_pBattleChar.RemoveBuff(nCode, skill.m_nSkillUnique);
		}
		this.m_pBattleChar.RemoveBuffEffects(nCode);
	}

	/// <summary>
	/// A slot with the same skill and param wins even if a free slot came earlier. Otherwise this
	/// returns the first free slot, or null when all 32 are taken.
	/// </summary>
	private BSData FindEmptyDataSlot(int nSkillUnique, ABILITY_STAT param)
	{
		BSData result = null;
		for (int i = 0; i < 32; i++)
		{
			BSData bsdata = this.m_vSkillArray[i];
			if (bsdata.m_nSkillUnique == 0 && result == null)
			{
				result = bsdata;
			}
			else if (bsdata.m_nSkillUnique == nSkillUnique && bsdata.m_pStatParam.m_nParam == param.m_nParam)
			{
				return bsdata;
			}
		}
		return result;
	}

	private void AddTaunted(NkBattleChar pTarget)
	{
		foreach (NkBattleChar taunted in this.m_vTauntedTargets)
		{
			if (taunted == pTarget)
			{
				return;
			}
		}
		this.m_vTauntedTargets.Add(pTarget);
	}

	private void RemTaunted(NkBattleChar pTarget)
	{
		for (int i = 0; i < this.m_vTauntedTargets.Count; i++)
		{
			if (this.m_vTauntedTargets[i] == pTarget)
			{
				this.m_vTauntedTargets.Remove(pTarget);
				// Steps back after a removal so the shifted element at this index is checked too.
				i--;
			}
		}
	}

	private void AddCharmed(NkBattleChar pTarget)
	{
		foreach (NkBattleChar charmed in this.m_vCharmedTargets)
		{
			if (charmed == pTarget)
			{
				return;
			}
		}
		this.m_vCharmedTargets.Add(pTarget);
	}

	private void RemCharmed(NkBattleChar pTarget)
	{
		for (int i = 0; i < this.m_vCharmedTargets.Count; i++)
		{
			if (this.m_vCharmedTargets[i] == pTarget)
			{
				this.m_vCharmedTargets.Remove(pTarget);
				i--;
			}
		}
	}

	/// <summary>
	/// Skills of type 3 are never on cooldown. A skill the character does not own also reports
	/// false.
	/// </summary>
	public bool SkillOnCooldown(int skillUnique)
	{
		ABILITY_INFO abilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(skillUnique);
		if (abilityInfo.m_nSkillType == 3)
		{
			return false;
		}
		int skillIndex = this.m_pBattleChar.GetBattleSkillIndexByUnique(skillUnique);
		return skillIndex != -1 && this.m_vCooldowns[skillIndex] != 0;
	}

	public void ResetSkillCooldown(int skillUnique)
	{
		if (skillUnique > 0)
		{
			ABILITY_INFO abilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(skillUnique);
			if (abilityInfo != null)
			{
				if (abilityInfo.m_nSkillType == 3)
				{
					return;
				}
				int skillIndex = this.m_pBattleChar.GetBattleSkillIndexByUnique(skillUnique);
				if (skillIndex != -1 && abilityInfo.m_nCooldown > 0 && !this.m_pBattleChar.PerformingPuppetSkill)
				{
					// InitTurn decrements at each turn start, so a cooldown of 2 is stored as 3.
					// Its first InitTurn leaves 2 turns still reported. No cooldown is set while a
					// puppet skill is being performed.
					this.m_vCooldowns[skillIndex] = abilityInfo.m_nCooldown + 1;
				}
			}
			else
			{
				Debug.LogError("Could not find ability info for skill unique: " + skillUnique);
			}
		}
	}

	/// <summary>
	/// Returns -1 when the character lacks the skill, and 0 when the unique is not positive or no
	/// ability info exists.
	/// </summary>
	public int GetSkillCooldown(int skillUnique)
	{
		if (skillUnique > 0)
		{
			ABILITY_INFO abilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(skillUnique);
			if (abilityInfo != null)
			{
				int skillIndex = this.m_pBattleChar.GetBattleSkillIndexByUnique(skillUnique);
				if (skillIndex == -1)
				{
					return -1;
				}
				return this.m_vCooldowns[skillIndex];
			}
		}
		return 0;
	}
}
