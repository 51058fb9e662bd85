/*
 * Spawns floating battle hit text above characters. Each hit instantiates a damage prefab under
 * the UGUI background layer, places it over the target's 3D model, and switches on the child
 * panels for shield, direct damage or heal, over-time amounts and status notices. Hits that arrive
 * while a skill camera is active or pending, or while turn VFX are needed, are buffered and later
 * replayed by PlayQueuedHits, whose flag makes the replayed calls display instead of re-queue.
 * Spawned objects are tracked so Delete can destroy them all, and a hit object left with no active
 * panel is destroyed at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GAME;

public class HitTextManager
{
    /// <summary>
    /// Holds every object made by AddObj that has not yet been removed through DelObj or Delete.
    /// </summary>
    private List<GameObject> objList;
    public HitTextManager()
	{
		Init();
	}
    /// <summary>
    /// The first call creates the list; any later call destroys all tracked objects instead, so
    /// Init also serves as a reset.
    /// </summary>
    public void Init()
    {
        if (objList == null)
        {
            objList = new List<GameObject>();
        }
        else
        {
            Delete();
        }
    }
    /// <summary>
    /// Destroys each tracked object and then empties the list, leaving the manager ready for new
    /// hits.
    /// </summary>
    public void Delete()
    {
        foreach (GameObject obj in this.objList)
        {
            UnityEngine.Object.Destroy(obj);
        }
        objList.Clear();
    }

	/// <summary>
	/// Returns null after logging when the character is null, its model is not ready, its root is
	/// missing or instantiation fails, so every caller must check the result.
	/// </summary>
	public GameObject AddObj(NkBattleChar pkChar)
    {
        if (pkChar == null)
        {
            Debug.LogError("Failed to AddObj: pkChar was null.");
            return null;
        }

        if (!pkChar.IsReady3DModel())
        {
            Debug.LogError("Failed to AddObj: IsReady3DModel == false");
            return null;
        }

		var char3d = pkChar.Get3DChar();
		var obj3d = char3d.GetRootGameObject();
        if (obj3d == null)
        {
            Debug.LogError("Failed to AddObj: 3DChar GameObject is null.");
            return null;
        }

        var pref = Resources.Load<GameObject>("Mobile/GUI/Battle/Battle_dmg");
        var obj = UnityEngine.Object.Instantiate<GameObject>(pref);
        if(obj == null)
        {
			Debug.LogError("HitTextManager: Unable to create HitText!");
            return null;
        }

		// Passing false keeps the prefab's local layout relative to the background layer instead
		// of preserving its world placement.
		obj.transform.SetParent(NrTSingleton<FormsManager_UGUI>.Instance.GetLayerObj(FormLayer_UGUI.BACKGROUND).transform, false);

        // Text is anchored 2 world units above the model root, so a root at (3, 0, 5) is projected
        // from (3, 2, 5).
        float offsetY = 2.0f;
		var offset3d = new Vector3(0f, offsetY, 0f);
		var worldPos = obj3d.transform.position + offset3d;
		var screenPos = GUICamera.WorldToEZ(worldPos);
		// The projected y is flipped, and z keeps the prefab's own depth after parenting, so only
		// x and y come from the projection.
		screenPos.y = -screenPos.y;
		screenPos.z = obj.transform.position.z;
		obj.transform.position = screenPos;

		objList.Add(obj);
        return obj;
    }
	/// <summary>
	/// Tracking is dropped only if the object is listed, but any non-null object is destroyed,
	/// including ones not created here.
	/// </summary>
	public void DelObj(GameObject obj)
    {
        if (null != obj)
        {
            if (objList.Contains(obj))
            {
                objList.Remove(obj);
            }
            UnityEngine.Object.Destroy(obj);
        }
    }

    /// <summary>
    /// Stores the arguments of one buffered AddHit call so it can be replayed later.
    /// </summary>
    private class QueuedHit
    {
        public NkBattleChar pkAttacker;
        public NkBattleChar pkTarget;
        public int diffHp;
        public int diffShield; 
        public int dmg;
        public bool isCrit; 
        public bool bDeactivatedSkill;
        public int nSkillUnique;
    }

    private List<QueuedHit> queuedHits = new List<QueuedHit>();

    /// <summary>
    /// True only while PlayQueuedHits runs, so replayed hits skip the buffering branch and are
    /// shown.
    /// </summary>
    private bool m_bPlayingQueuedHits;

    /// <summary>
    /// Negative diffShield means shield was lost; a positive dmg is a heal, a negative one is
    /// damage, and zero shows no number.
    /// </summary>
    public void AddHit(int skillUnique, NkBattleChar pkAttacker, NkBattleChar pkTarget, int diffHp, int diffShield, int dmg = 0, bool isCrit = false, bool bDeactivatedSkill = false)
    {
        if (!m_bPlayingQueuedHits && (Battle.BATTLE.SkillCamActive || Battle.BATTLE.WillUseSkillCam || NrTSingleton<NkBattleCharManager>.Instance.NeedsTurnVFX))
        {
            // Buffer these hits until the skill camera is over.

            QueuedHit queuedHit = new QueuedHit();
            queuedHit.pkAttacker = pkAttacker;
            queuedHit.pkTarget = pkTarget;
            queuedHit.dmg = dmg;
            queuedHit.isCrit = isCrit;
            queuedHit.diffHp = diffHp;
            queuedHit.diffShield = diffShield;
            queuedHit.bDeactivatedSkill = bDeactivatedSkill;

            // Buffered hits leave the HP bar untouched until they are replayed.
            queuedHits.Add(queuedHit);

            return;
        }

        GameObject hitObj = AddObj(pkTarget);
        if(hitObj == null)
        {
            Debug.LogError("AddHit failed, AddObj returned null!");
            return;
        }

        if (diffShield < 0)
        {
            AddShieldDamage(hitObj, pkAttacker, pkTarget, diffShield, bDeactivatedSkill);

            // With dmg -50, diffShield -30 and diffHp -20, the shield panel shows 30 and the
            // damage panel shows 20 instead of 50.
            if(dmg < 0)
                dmg = diffHp;
		}

        SkillHitInfo skillHitInfo = null;
        // Skill info keyed by the target's BUID is consumed once, so a later hit on the same
        // target without new info takes the plain damage branch.
        if (Battle.BATTLE.m_mapSkillInfo.TryGetValue((int)pkTarget.GetBUID(), out skillHitInfo) && skillHitInfo != null)
        {
            Battle.BATTLE.m_mapSkillInfo.Remove((int)pkTarget.GetBUID());

            if (dmg != 0)
            {
				bool isDotDamage = false;
				ABILITY_INFO pkAbilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(skillHitInfo.nSkillUnique);
				// Bit i of nParamFlag enables stat i; a flag of 5 (binary 101) checks stats 0 and
				// 2. Any enabled over-time or imminent code makes the whole number display as
				// over-time.
				for (int i = 0; i < pkAbilityInfo.m_vStats.Count; ++i)
				{
					if ((skillHitInfo.nParamFlag & (1 << i)) == 0)
						continue;

					ABILITY_STAT stat = pkAbilityInfo.m_vStats[i];
					GAME.eBATTLESKILL_DETAIL_CODE detailCode = (GAME.eBATTLESKILL_DETAIL_CODE)stat.m_nParam;

					switch (detailCode)
					{
						case GAME.eBATTLESKILL_DETAIL_CODE.DAMAGE_OVER_TIME:
						case GAME.eBATTLESKILL_DETAIL_CODE.DAMAGE_TO_INF_OVER_TIME:
						case GAME.eBATTLESKILL_DETAIL_CODE.HEAL_OVER_TIME:
						case GAME.eBATTLESKILL_DETAIL_CODE.HEAL_TO_INF_OVER_TIME:
						case GAME.eBATTLESKILL_DETAIL_CODE.DAMAGE_IMMINENT:
							isDotDamage = true;
							break;
					}
				}

                if (isDotDamage)
                {
                    AddDamageOrHealOverTime(hitObj, pkAttacker, pkTarget, dmg);
                }
                else
                {
                    AddDamageOrHeal(hitObj, pkAttacker, pkTarget, dmg, isCrit);
                }
            }

            // Status notices and buffs are applied even when dmg is zero.
            AddStatus(hitObj, pkAttacker, pkTarget, skillHitInfo);		
        }
        else
        {
            AddDamageOrHeal(hitObj, pkAttacker, pkTarget, dmg, isCrit);
        }

		// The hit object is deleted right away only if none of its parts was shown.
		bool bError = false;
		
		// The dmg, dots and shield groups are scanned in turn; the first active child found is
		// logged and keeps the object alive.
		foreach (Transform child in hitObj.transform.Find("dmg"))
			if (child.gameObject.activeSelf) { Debug.LogWarning(child.name); bError = true; break; }
		if (!bError)
			foreach (Transform child in hitObj.transform.Find("dots"))
				if (child.gameObject.activeSelf) { Debug.LogError(child.name); bError = true; break; }
		if (!bError)
			foreach (Transform child in hitObj.transform.Find("shield"))
				if (child.gameObject.activeSelf) { Debug.LogError(child.name); bError = true; break; }
		if (!bError)
			DelObj(hitObj);

		// Reached only when a hit object was created, so the HP bar is shown and saved after each
		// displayed hit.
		pkTarget.ShowHideHPBar(true);
		pkTarget.SaveStateHPBar();
	}

	/// <summary>
	/// dmg is the negative shield change. A depleted shield shows a break panel with text, using
	/// the timeout icon when bDeactivatedSkill is set; otherwise the absorbed amount is shown as
	/// positive, so -30 reads "30".
	/// </summary>
	private void AddShieldDamage(GameObject obj, NkBattleChar pkAttacker, NkBattleChar pkTarget, int dmg, bool bDeactivatedSkill)
	{
		if (pkTarget.GetSoldierInfo().GetShield() <= 0)
		{
			if (bDeactivatedSkill)
			{
				obj.transform.Find("shield/shield_break/icon").GetComponent<Image>().sprite =
					NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_shield_timeout", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
				obj.transform.Find("shield/shield_break/txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("18248");
			}
			else
			{
				obj.transform.Find("shield/shield_break/txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("18249");
			}

			obj.transform.Find("shield/shield_break").gameObject.SetActive(true);
		}
		else
		{
			GameObject dmgObj = obj.transform.Find("shield/shield_dmg").gameObject;

			dmg = -dmg;
			dmgObj.transform.Find("txt").GetComponent<Text>().text = dmg.ToString();

			dmgObj.SetActive(true);
		}
	}

	/// <summary>
	/// Heals use dmg/heal. Damage prefers critical, then advantage, then plain; the advantage label
	/// and icon follow the attacker's RPS type, and any type other than ROCK or SCISSOR takes the
	/// third pair. Zero activates nothing.
	/// </summary>
	private void AddDamageOrHeal(GameObject obj, NkBattleChar pkAttacker, NkBattleChar pkTarget, int dmg, bool isCrit)
	{
		GameObject dmgObj = null;

		if (dmg > 0) // heal
		{
			dmgObj = obj.transform.Find("dmg/heal").gameObject;
		}
		else if (dmg < 0) // dmg
		{
			if (isCrit)
			{
				dmgObj = obj.transform.Find("dmg/critical").gameObject;
			}
			else
			{
				if (pkAttacker.HasAdvantage(pkTarget))
				{
					dmgObj = obj.transform.Find("dmg/rps").gameObject;

					switch (pkAttacker.GetSoldierInfo().GetRPS())
					{
						case GAME.eCharRPSType.ROCK:
							dmgObj.transform.Find("crit").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202024");
							dmgObj.transform.Find("blood").GetComponent<Image>().sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_status_focused", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
							break;
						case GAME.eCharRPSType.SCISSOR:
							dmgObj.transform.Find("crit").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202025");
							dmgObj.transform.Find("blood").GetComponent<Image>().sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_status_chaotic", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
							break;
						default:
							dmgObj.transform.Find("crit").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202026");
							dmgObj.transform.Find("blood").GetComponent<Image>().sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_status_brutal", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
							break;
					}
				}
				else
				{
					dmgObj = obj.transform.Find("dmg/dmg").gameObject;
				}
			}

			dmg = -dmg;
		}

		if (dmgObj != null)
		{
			dmgObj.transform.Find("txt").GetComponent<Text>().text = dmg.ToString();

			dmgObj.SetActive(true);
		}
	}

	/// <summary>
	/// Positive amounts use the HoT panel in the shield group, negative ones dot_1 in the dots
	/// group, and zero activates nothing.
	/// </summary>
	private void AddDamageOrHealOverTime(GameObject obj, NkBattleChar pkAttacker, NkBattleChar pkTarget, int dmg)
	{
		GameObject dmgObj = null;

		if (dmg > 0) // heal over time
		{
			dmgObj = obj.transform.Find("shield/HoT").gameObject;
		}
		else if (dmg < 0) // dmg
		{
			dmgObj = obj.transform.Find("dots/dot_1").gameObject;

			dmg = -dmg;
		}

		if (dmgObj != null)
		{
			dmgObj.transform.Find("txt").GetComponent<Text>().text = dmg.ToString();

			dmgObj.SetActive(true);
		}
	}

	/// <summary>
	/// Shows one notice by cloning the status template, which itself stays inactive. AddHit's
	/// removal check never sees this object, so it stays until DelObj or Delete.
	/// </summary>
	public void ShowHitNotif(GAME.eBATTLESKILL_DETAIL_CODE detailCode, NkBattleChar pkChar)
	{
		ABILITY_NOTIF abn = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityNotif(detailCode);
		if (abn != null)
		{
			GameObject obj = AddObj(pkChar);
			if (obj != null)
			{
				GameObject statusObj = obj.transform.Find("dmg/status").gameObject;
				if (statusObj != null)
				{
					GameObject newStatusObj = UnityEngine.Object.Instantiate<GameObject>(statusObj);
					newStatusObj.transform.SetParent(statusObj.transform.parent);
					newStatusObj.transform.Find("txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(abn.m_szTextKey);
					newStatusObj.transform.Find("fx").gameObject.SetActive(false);
					newStatusObj.SetActive(true);
				}
			}
		}
	}

	private void AddStatus(GameObject hitObj, NkBattleChar pkAttacker, NkBattleChar pkTarget, SkillHitInfo shInfo)
	{
		// Dead targets get neither notices nor buffs.
		if (pkTarget.IsDead)
			return;

		GameObject obj = hitObj.transform.Find("dmg/status").gameObject;
		
		bool isSelf = (pkAttacker.GetBUID() == pkTarget.GetBUID());

		ABILITY_INFO pkAbilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(shInfo.nSkillUnique);
		for (int i = 0; i < pkAbilityInfo.m_vStats.Count; ++i)
		{
			if ((shInfo.nParamFlag & (1 << i)) == 0)
				continue;

			ABILITY_STAT stat = pkAbilityInfo.m_vStats[i];
			GAME.eBATTLESKILL_POLARITY polarity = (GAME.eBATTLESKILL_POLARITY)stat.m_nPolarity;
			GAME.eBATTLESKILL_DETAIL_CODE detailCode = (GAME.eBATTLESKILL_DETAIL_CODE)stat.m_nParam;

			// An energy-gain stat is used only when StealingAP is set, and using it clears the
			// flag; otherwise the stat is skipped entirely, buff effects included.
			if (detailCode == GAME.eBATTLESKILL_DETAIL_CODE.POSITIVE_GAIN_ENERGY || detailCode == GAME.eBATTLESKILL_DETAIL_CODE.NEGATIVE_GAIN_ENERGY)
			{
				if (pkAttacker.StealingAP)
					pkAttacker.StealingAP = false;
				else
					continue;
			}

			// Buff effects apply to every enabled stat that reaches here, including codes that get
			// no notice below.
			pkTarget.AddBuffEffects(detailCode, isSelf);

			// None, flat damage, heal and the listed AP code get no notice because the numeric
			// panels already cover them.
			if (detailCode != GAME.eBATTLESKILL_DETAIL_CODE.NONE && 
				detailCode != GAME.eBATTLESKILL_DETAIL_CODE.POSITIVE_FLATDAMAGE && detailCode != GAME.eBATTLESKILL_DETAIL_CODE.POSITIVE_HEAL && 
				detailCode != GAME.eBATTLESKILL_DETAIL_CODE.NEGATIVE_FLATDAMAGE && detailCode != GAME.eBATTLESKILL_DETAIL_CODE.NEGATIVE_HEAL && 
				detailCode != GAME.eBATTLESKILL_DETAIL_CODE.NEGATIVE_APDMG_AND_EFFECT_DOWN)
			{
				ABILITY_NOTIF abn = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityNotif(detailCode);
                if (abn == null)
                    continue;

                // Each notice clones the status template beside it, so one hit object can stack
                // several notices.
                GameObject newStatusObj = UnityEngine.Object.Instantiate<GameObject>(obj);
				newStatusObj.transform.SetParent(obj.transform.parent);
				newStatusObj.transform.Find("txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(abn.m_szTextKey);

				if (abn.m_szHitBg != string.Empty && abn.m_szHitBg != string.Empty)
				{
					Sprite bgSprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(abn.m_szHitBg, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
					if (bgSprite != null)
						newStatusObj.transform.Find("fx").GetComponent<Image>().sprite = bgSprite;
				}

				newStatusObj.SetActive(true);

				// vTurnCounts is indexed like the stats; only a positive count registers a lasting
				// buff, flagged as friendly when attacker and target share the same Ally value.
				if (shInfo.vTurnCounts[i] > 0)
				{
					pkTarget.AddBuff(detailCode, polarity, pkAttacker.Ally == pkTarget.Ally, shInfo.nSkillUnique);
				}
			}
		}
	}

	/// <summary>
	/// Replays buffered hits in arrival order; because the flag is set, AddHit never adds to the
	/// list while it is being iterated, and the list is cleared afterwards.
	/// </summary>
	public void PlayQueuedHits()
	{
		m_bPlayingQueuedHits = true;

		foreach (var queuedHit in queuedHits)
		{
			AddHit(
				queuedHit.nSkillUnique, 
				queuedHit.pkAttacker, 
				queuedHit.pkTarget, 
				queuedHit.diffHp, 
				queuedHit.diffShield,
				queuedHit.dmg,
				queuedHit.isCrit,
				queuedHit.bDeactivatedSkill);
		}

		queuedHits.Clear();

		m_bPlayingQueuedHits = false;
	}
}
