/*
 * Fills and shows a panel that describes a soldier's next enhancement step: portrait, class and
 * rank stars, and combat power and six stats at the current and next enhancement level. It also
 * shows the single unlock (an ability or a patch slot) that the next step brings. SetComponent
 * hides the panel once at setup, and SetInfo later fills the widgets from the soldier data and
 * shows it. Repeated rows, such as patch slots and ability boosts, are built by cloning
 * deactivated template objects into the templates' parent. The player wallet is hidden while the
 * panel is open and shown again in OnClose.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityForms;
using System.Collections.Generic;

public class SoldierEnhancementInfoDlg_UGUI : Form_UGUI
{
    /// <summary>
    /// Number of patch slot icons laid out when a step changes the patch slot count; slots past the
    /// newly unlocked one are drawn as locked.
    /// </summary>
    private const int PATCH_SLOT_COUNT = 3;

    /// <summary>
    /// Widget references taken from the instantiated prefab in InitializeComponent, which must run
    /// before every other method here.
    /// </summary>
    private SoldierEnhancementInfoDlg_Controls m_control;

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Survivors/Enhance_Soldier", FormLayer_UGUI.MAIN);
        m_control = Panel.GetComponent<SoldierEnhancementInfoDlg_Controls>();
    }

    public override void SetComponent()
    {
        m_control.m_btnClose.onClick.AddListener(OnClickClose);
        // Kept hidden until SetInfo fills the content and calls Show.
        Hide();
    }

    public void SetInfo(NkSoldierInfo solInfo)
    {
        // Enhancement table for the soldier's kind, one entry per enhancement level, with level 1
        // stored at index 0.
        List<CHARKIND_ENHANCE_BASE> enhanceInfos = solInfo.GetCharKindInfo().GetCHARKIND_ENHANCE().m_vBaseInfo;
        // Enhancement levels are 1-based here, so the level must be between 1 and the table size;
        // level 3 reads index 2.
        CHARKIND_ENHANCE_BASE curEnhance = enhanceInfos[solInfo.GetEnhanceLevel() - 1];
        // At the last level (level equal to the table count) there is no next entry, so
        // nextEnhance is null and neither unlock nor boost rows are built.
        CHARKIND_ENHANCE_BASE nextEnhance = solInfo.GetEnhanceLevel() == enhanceInfos.Count ? null : enhanceInfos[solInfo.GetEnhanceLevel()];

        bool unlockAbility = false;
        int abilityId = -1;
        int abilityLevel = -1;
        bool unlockPatch = false;
        // At most one unlock is reported per step, checked in this order: the third ability
        // becoming available (its level going from negative to positive), then the positional
        // ability being earned, then a change in patch slot count.
        if (nextEnhance != null)
        {
            if (curEnhance.nAbility3Level < 0 && nextEnhance.nAbility3Level > 0)
            {
                unlockAbility = true;
                abilityId = nextEnhance.nAbility3ID;
                abilityLevel = nextEnhance.nAbility3Level;
            }
            else if (!curEnhance.bPosEarned && nextEnhance.bPosEarned)
            {
                unlockAbility = true;
                abilityId = nextEnhance.nPositionalID;
                // The positional ability is always described at level 1.
                abilityLevel = 1;
            }
            else if (curEnhance.nPatchSlots != nextEnhance.nPatchSlots)
            {
                unlockPatch = true;
            }
        }

        m_control.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32895");
        m_control.m_txtSoliderBio.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32909");
        m_control.m_txtSoldierName.text = solInfo.GetName().ToUpper();

        ItemTexture_UGUI portrait = GetOrAddItemTexture(m_control.m_imgPortrait.gameObject);
        portrait.SetSolImageTexture(eCharImageType.SMALL, solInfo.GetCharKind(), solInfo.GetRank(), false, null);

        string classCode = solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
        Color classColor = SpriteSheetCommon.GetClassColor(classCode);
        byte rank = solInfo.GetRank();
        // Stars are recoloured only for ranks 1 to 5; any other rank leaves the star images as
        // they were.
        if (rank >= 1 && rank <= 5)
        {
            // For rank 3, stars 1 to 3 take the class colour and stars 4 and 5 take the off
            // colour.
            for (int star = 1; star <= 5; star++)
            {
                Image starImage = m_control.m_objSoldier.transform.FindChild("Rank/star_" + star).GetComponent<Image>();
                starImage.color = star <= rank ? classColor : m_control.m_clrSoldierStarOff;
            }
        }

        m_control.m_txtSoldierClass.text = solInfo.GetClassWithRPS();
        m_control.m_txtSoldierClass.color = classColor;
        m_control.m_imgSoldierClass.sprite = SpriteSheetCommon.GetClassSprite(classCode);
        GAME.eCharRPSType rpsType = solInfo.GetRPS();
        m_control.m_imgSoldierRPS.sprite = SpriteSheetCommon.GetRPSSprite(rpsType);

        m_control.m_txtSoliderLevelLbl.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99011");
        m_control.m_txtSoldierLevel.text = solInfo.GetLevel().ToString();

        m_control.m_txtOVRLbl.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32962");
        m_control.m_txtOVRCurrent.text = TextHelper.Display(solInfo.ComputeCombatPower());
        // Combat power preview at the same rank and level but one enhancement level higher.
        m_control.m_txtOVRNext.text = TextHelper.Display(solInfo.ComputeCombatPower(solInfo.GetRank(), solInfo.GetLevel(), solInfo.GetEnhanceLevel() + 1));

        m_control.m_txtStatBoostLbl.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32960");
        var statManager = NrTSingleton<StatInfo_Manager>.Instance;
        var charKind = solInfo.GetCharKind();
        var level = solInfo.GetLevel();
        int curLevel = solInfo.GetEnhanceLevel();
        int nextLevel = curLevel + 1;

        // Each stat is queried twice with only the enhancement level changed, so the gain shown
        // comes from enhancement alone.
        int curHP = statManager.GetHP(charKind, rank, level, curLevel);
        int curATK = statManager.GetATK(charKind, rank, level, curLevel);
        int curSATK = statManager.GetABLPWR(charKind, rank, level, curLevel);
        int curDEF = statManager.GetDEF(charKind, rank, level, curLevel);
        int curSDEF = statManager.GetABLDEF(charKind, rank, level, curLevel);
        int curCRIT = statManager.GetCRITCHANCE(charKind, rank, level, curLevel);
        int nextHP = statManager.GetHP(charKind, rank, level, nextLevel);
        int nextATK = statManager.GetATK(charKind, rank, level, nextLevel);
        int nextSATK = statManager.GetABLPWR(charKind, rank, level, nextLevel);
        int nextDEF = statManager.GetDEF(charKind, rank, level, nextLevel);
        int nextSDEF = statManager.GetABLDEF(charKind, rank, level, nextLevel);
        int nextCRIT = statManager.GetCRITCHANCE(charKind, rank, level, nextLevel);

        SetStatTexts(m_control.m_txtHPCurrent, m_control.m_txtHPAdd, m_control.m_txtHPNext, curHP, nextHP);
        SetStatTexts(m_control.m_txtATKCurrent, m_control.m_txtATKAdd, m_control.m_txtATKNext, curATK, nextATK);
        SetStatTexts(m_control.m_txtSATKCurrent, m_control.m_txtSATKAdd, m_control.m_txtSATKNext, curSATK, nextSATK);
        SetStatTexts(m_control.m_txtDEFCurrent, m_control.m_txtDEFAdd, m_control.m_txtDEFNext, curDEF, nextDEF);
        SetStatTexts(m_control.m_txtSDEFCurrent, m_control.m_txtSDEFAdd, m_control.m_txtSDEFNext, curSDEF, nextSDEF);
        SetStatTexts(m_control.m_txtCRITCurrent, m_control.m_txtCRITAdd, m_control.m_txtCRITNext, curCRIT, nextCRIT);

        // After this branch at most one of the ability and patch sections is active; when nothing
        // unlocks, both are hidden.
        if (unlockAbility)
        {
            m_control.m_objAbility.SetActive(true);
            m_control.m_objPatch.SetActive(false);
            m_control.m_txtUnlockedAbility.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32961");

            ABILITY_INFO abilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(abilityId);
            m_control.m_txtAbilityType.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillType(abilityId);
            m_control.m_txtAbilityName.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(abilityId);

            ItemTexture_UGUI abilityTexture = GetOrAddItemTexture(m_control.m_imgAbility.gameObject);
            abilityTexture.SetBattleSkillImageTexture(eCharImageType.SMALL, abilityId, false);

            m_control.m_txtStaminaLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32872");
            m_control.m_txtStaminaValue.text = abilityInfo.m_nAPCost.ToString();
            m_control.m_txtCooldownLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32873");
            m_control.m_txtCooldownValue.text = string.Format("{0} {1}", abilityInfo.m_nCooldown, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32878"));
            m_control.m_txtAOE.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32874");
            // The AOE image is optional in the prefab; when present it shows the grid pattern only
            // if the ability has master parameters, and is hidden otherwise.
            if (m_control.m_imgAOE != null)
            {
                if (abilityInfo.GetMasterParam() != null)
                {
                    GAME.E_ATTACK_GRID_TYPE gridType = (GAME.E_ATTACK_GRID_TYPE)abilityInfo.GetGridType();
                    m_control.m_imgAOE.sprite = SpriteSheetCommon.GetSpriteByGridEnum(gridType);
                    m_control.m_imgAOE.gameObject.SetActive(true);
                }
                else
                {
                    m_control.m_imgAOE.gameObject.SetActive(false);
                }
            }
            // The description is built for the unlock's ability level and the next enhancement
            // level.
            m_control.m_txtAbilityDesc.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(abilityId, abilityLevel, nextLevel);

            // The four status rows are hidden only in the ability view; the patch and no-unlock
            // branches leave them unchanged.
            m_control.m_objStatus1.SetActive(false);
            m_control.m_objStatus2.SetActive(false);
            m_control.m_objStatus3.SetActive(false);
            m_control.m_objStatus4.SetActive(false);
        }
        else if (unlockPatch)
        {
            m_control.m_objAbility.SetActive(false);
            m_control.m_objPatch.SetActive(true);
            m_control.m_txtUnlockedPatch.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32961");
            // The three slot templates are deactivated so that only the clones made below appear.
            m_control.m_objEmpty.SetActive(false);
            m_control.m_objPatchLocked.SetActive(false);
            m_control.m_objPatchUnlocked.SetActive(false);

            // The newest slot is the last one counted by the next step. With nPatchSlots 2, slot 0
            // uses the empty template, slot 1 the unlocked one and slot 2 the locked one.
            int filledSlots = nextEnhance.nPatchSlots - 1;
            for (int slot = 0; slot < PATCH_SLOT_COUNT; slot++)
            {
                GameObject template;
                if (slot < filledSlots)
                    template = m_control.m_objEmpty;
                else if (slot == filledSlots)
                    template = m_control.m_objPatchUnlocked;
                else
                    template = m_control.m_objPatchLocked;
                CloneIntoParent(template);
            }

            // With more than one slot, the "number" parameter of the interface text is filled with
            // the slot count; a single slot uses fixed text.
            if (nextEnhance.nPatchSlots > 1)
            {
                string patchDesc = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref patchDesc, new object[] { NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32964"), "number", nextEnhance.nPatchSlots.ToString() });
                m_control.m_txtPatchDesc.text = patchDesc;
            }
            else
            {
                m_control.m_txtPatchDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32963");
            }
        }
        else
        {
            m_control.m_objAbility.SetActive(false);
            m_control.m_objPatch.SetActive(false);
        }

        m_control.m_txtAbilityBoostLbl.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32959");
        // The boost template stays hidden; AddAbilityBoost clones it once per row.
        m_control.m_objAbilityBoost.SetActive(false);
        if (nextEnhance != null)
        {
            AddAbilityBoost(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32897"), nextEnhance.nAbility1ID);
            AddAbilityBoost(GetSkillBoostText(nextEnhance.nAbility2ID), nextEnhance.nAbility2ID);
            // The third ability gets a boost row only if it is already unlocked at the current
            // level; on the step that unlocks it, it appears in the unlock section instead.
            if (curEnhance.nAbility3Level > 0)
            {
                AddAbilityBoost(GetSkillBoostText(nextEnhance.nAbility3ID), nextEnhance.nAbility3ID);
            }
        }

        // Paired with ShowWallet in OnClose.
        PlayerWalletDlg_UGUI.HideWallet();
        Show();
    }

    /// <summary>
    /// Fills the current, gain and next texts; a current value of 120 and a next value of 150 put
    /// the gain of 30 inside "(+…)".
    /// </summary>
    private void SetStatTexts(Text currentText, Text addText, Text nextText, int current, int next)
    {
        currentText.text = TextHelper.Display(current);
        addText.text = string.Format("(+{0})", TextHelper.Display(next - current));
        nextText.text = TextHelper.Display(next);
    }

    /// <summary>
    /// Fills the skill name into the "SkillName" parameter of an interface text template through
    /// the text parser and returns the result.
    /// </summary>
    private string GetSkillBoostText(int abilityId)
    {
        string boostText = string.Empty;
        string skillName = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(abilityId);
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref boostText, new object[] { NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32896"), "SkillName", skillName });
        return boostText;
    }

    /// <summary>
    /// Clones the hidden boost template, then sets the label on its "stat_lbl" child and the skill
    /// icon on its "img_skill" child; both children must exist in the template.
    /// </summary>
    private void AddAbilityBoost(string label, int abilityId)
    {
        GameObject entry = CloneIntoParent(m_control.m_objAbilityBoost);
        entry.transform.Find("stat_lbl").GetComponent<Text>().text = label;
        ItemTexture_UGUI skillTexture = GetOrAddItemTexture(entry.transform.Find("img_skill").gameObject);
        skillTexture.SetBattleSkillImageTexture(eCharImageType.SMALL, abilityId, false);
    }

    /// <summary>
    /// SetParent keeps the world transform by default, which can change local scale under a scaled
    /// parent, so scale is reset to 1 afterward. The clone is activated even though its template is
    /// inactive.
    /// </summary>
    private static GameObject CloneIntoParent(GameObject template)
    {
        GameObject clone = Object.Instantiate<GameObject>(template);
        clone.transform.SetParent(template.transform.parent);
        clone.transform.localScale = new Vector3(1f, 1f, 1f);
        clone.SetActive(true);
        return clone;
    }

    /// <summary>
    /// Reuses an existing ItemTexture_UGUI so that repeated SetInfo calls do not stack components
    /// on the same image.
    /// </summary>
    private static ItemTexture_UGUI GetOrAddItemTexture(GameObject target)
    {
        ItemTexture_UGUI itemTexture = target.GetComponent<ItemTexture_UGUI>();
        if (itemTexture == null)
        {
            itemTexture = target.AddComponent<ItemTexture_UGUI>();
        }
        return itemTexture;
    }

    private void OnClickClose()
    {
        Close();
    }

    /// <summary>
    /// Restores the wallet hidden in SetInfo after the base close handling.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        PlayerWalletDlg_UGUI.ShowWallet();
    }
}
