/*
 * Builds the skill section of an intel panel for one character kind. Setup clears earlier rows and
 * clones the hidden row template four times: once for the basic attack, once for each of the two
 * active skills and once for the positional skill, all taken from the last enhancement entry. Each
 * clone's toggle is hooked to OnToggleSkill, which sends the selected skill to
 * SetupBasicOrPositionalSkill or SetupActiveSkill. Those two methods fill one of two shared detail
 * panels and hide the other, so only the latest selection is shown. The remaining helpers read a
 * soldier's enhancement list to find unlock levels, and one posts a system message about a locked
 * ability.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class IntelDlg_Panel_Skills_Control : MonoBehaviour
{
    /// <summary>
    /// Hidden row template; Setup clones it once per skill, and it is the one child of its parent
    /// that Setup never destroys.
    /// </summary>
    public GameObject m_msdObjSkill;
    public Text m_lblBasicAttackWeapon;
    public GameObject m_goBasicAttack;
    public RawImage m_imgBasicAttack;
    public Text m_txtBasicAttackName;
    public Text m_txtBasicAttackDesc;
    public Text m_txtBasicAttackWeaponName;
    public Text m_txtEnhanceUnlock;

    public Text m_lblActiveSkillRage;
    public Text m_lblActiveSkillCooldown;
    public Text m_lblActiveSkillAoE;
    /// <summary>
    /// Detail panel shared by the basic attack and the positional skill; both setup methods hide it
    /// and m_goActiveSkill before showing their own panel.
    /// </summary>
    public GameObject m_goActiveSkill;
    public RawImage m_imgActiveSkill;
    public Text m_txtActiveSkillName;
    public Text m_txtActiveSkillDesc;
    public Text m_txtActiveSkillRage;
    public Text m_txtActiveSkillCooldown;
    public Image m_imgActiveSkillAoE;

    GameObject m_pActiveSkillObj;
    /// <summary>
    /// Status icon slots that SetupActiveSkill fills from the last slot backwards; each slot needs
    /// an "icon" child with an Image and a DalvovioToggle component on itself.
    /// </summary>
    public GameObject[] m_goActiveSkillStatus = new GameObject[4];

    List<GameObject> m_vSkillObj = new List<GameObject>();
    int m_nSkillUniqueRefresh = -1;

    // Use this for initialization
    public void Start()
    {
    }

    // Update is called once per frame
    public void Update()
    {
    }

    /// <summary>
    /// Rebuilds the rows from charKindInfo each time it is called; an empty enhancement list leaves
    /// no rows and does not touch the detail panels.
    /// </summary>
    public void Setup(NrCharKindInfo charKindInfo)
    {
        // The template stays inactive so that only its clones appear in the row list.
        m_msdObjSkill.SetActive(false);

        // Text
        m_lblBasicAttackWeapon.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32871");
        m_lblActiveSkillRage.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32872");
        m_lblActiveSkillCooldown.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32873");
        m_lblActiveSkillAoE.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32874");

        // destroy any skills existing already on panel
        Transform parent = m_msdObjSkill.transform.parent;
        // GameObject.Destroy is deferred to the end of the frame, so removing children while
        // iterating the parent's transforms does not disturb the loop.
        foreach (Transform skillSetup in parent)
        {
            if (skillSetup.gameObject != m_msdObjSkill)
                GameObject.Destroy(skillSetup.gameObject);
        }

        // setup basic attack, active skill, and positional skill in one panel since most data is the same
        //
        // setup basic attack first

        List<CHARKIND_ENHANCE_BASE> enhanceInfo = charKindInfo.GetCHARKIND_ENHANCE().m_vBaseInfo;

        if (enhanceInfo.Count > 0)
        {
            // The last entry supplies the skill IDs for all four rows, and OnToggleSkill later
            // compares against this same entry to choose a panel.
            CHARKIND_ENHANCE_BASE enhanceMax = enhanceInfo[enhanceInfo.Count - 1];

            // setup basic attack panel
            GameObject basicAttackObjOrig = m_msdObjSkill;
            GameObject basicAttackObject = GameObject.Instantiate(basicAttackObjOrig);
            // Each clone is put under the template's parent so it lines up with the template, and
            // localScale is reset to 1 after reparenting.
            basicAttackObject.transform.SetParent(basicAttackObjOrig.transform.parent);
            basicAttackObject.transform.localScale = new Vector3(1, 1, 1);
            basicAttackObject.SetActive(true);

            // setup a shortcut to skill unique
            int basicSkillUnique = enhanceMax.nAbility1ID;

            // state image
            GameObject basicAttackImageObj = basicAttackObject.transform.Find("skill_img").gameObject;
            ItemTexture_UGUI imageItemTexture = basicAttackImageObj.GetComponent<ItemTexture_UGUI>();
            if (imageItemTexture == null)
                imageItemTexture = basicAttackImageObj.AddComponent<ItemTexture_UGUI>();
            // The row icon is loaded from the skill ID itself, the same way the detail panels load
            // theirs.
            imageItemTexture.SetBattleSkillImageTexture(UnityForms.eCharImageType.LARGE, basicSkillUnique, false);
            Toggle basicAttackToggle = basicAttackObject.transform.Find("skill_img").GetComponent<Toggle>();
            // The lambda captures basicSkillUnique and enhanceMax, so each toggle reports its own
            // skill ID against the shared enhancement entry.
            basicAttackToggle.onValueChanged.AddListener((bool isOn) =>
                {
                    OnToggleSkill(isOn, basicSkillUnique, enhanceMax, charKindInfo);
                });
            // Assigned after the listener is attached, so the change reaches OnToggleSkill and the
            // basic attack's details are filled as Setup ends; the other three rows keep the
            // template's toggle state.
            basicAttackToggle.isOn = true;

            // now setup active skills
            GameObject activeSkill1Obj = m_msdObjSkill;
            GameObject activeSkill1 = GameObject.Instantiate(activeSkill1Obj);
            activeSkill1.transform.SetParent(activeSkill1Obj.transform.parent);
            activeSkill1.transform.localScale = new Vector3(1, 1, 1);
            activeSkill1.SetActive(true);

            // setup a shortcut to skill unique
            int activeSkillUnique1 = enhanceMax.nAbility2ID;

            // state image
            GameObject activeSkill1ImageObj = activeSkill1.transform.Find("skill_img").gameObject;
            ItemTexture_UGUI activeSkill1ImageIT = activeSkill1ImageObj.GetComponent<ItemTexture_UGUI>();
            if (activeSkill1ImageIT == null)
                activeSkill1ImageIT = activeSkill1ImageObj.AddComponent<ItemTexture_UGUI>();
            activeSkill1ImageIT.SetBattleSkillImageTexture(UnityForms.eCharImageType.LARGE, activeSkillUnique1, false);
            Toggle activeSkill1Toggle = activeSkill1.transform.Find("skill_img").GetComponent<Toggle>();
            activeSkill1Toggle.onValueChanged.AddListener((bool isOn) =>
                {
                    OnToggleSkill(isOn, activeSkillUnique1, enhanceMax, charKindInfo);
                });

            // now setup active skills
            GameObject activeSkill2Obj = m_msdObjSkill;
            GameObject activeSkill2 = GameObject.Instantiate(activeSkill2Obj);
            activeSkill2.transform.SetParent(activeSkill2Obj.transform.parent);
            activeSkill2.transform.localScale = new Vector3(1, 1, 1);
            activeSkill2.SetActive(true);
            // The second active skill comes from nAbility3ID; OnToggleSkill routes both this ID
            // and nAbility2ID to SetupActiveSkill.
            int activeSkillUnique2 = enhanceMax.nAbility3ID;

            // state image
            GameObject activeSkill2ImageObj = activeSkill2.transform.Find("skill_img").gameObject;
            ItemTexture_UGUI activeSkill2ImageIT = activeSkill2ImageObj.GetComponent<ItemTexture_UGUI>();
            if (activeSkill2ImageIT == null)
                activeSkill2ImageIT = activeSkill2ImageObj.AddComponent<ItemTexture_UGUI>();
            activeSkill2ImageIT.SetBattleSkillImageTexture(UnityForms.eCharImageType.LARGE, activeSkillUnique2, false);
            Toggle activeSkill2Toggle = activeSkill2.transform.Find("skill_img").GetComponent<Toggle>();
            activeSkill2Toggle.onValueChanged.AddListener((bool isOn) =>
                {
                    OnToggleSkill(isOn, activeSkillUnique2, enhanceMax, charKindInfo);
                });

            // now setup positional skills
            GameObject positionalObjOrig = m_msdObjSkill;
            GameObject positionalObject = GameObject.Instantiate(positionalObjOrig);
            positionalObject.transform.SetParent(positionalObjOrig.transform.parent);
            positionalObject.transform.localScale = new Vector3(1, 1, 1);
            positionalObject.SetActive(true);
            // The positional row uses nPositionalID and is routed to the basic-attack panel with
            // the weapon line hidden.
            int positionalSkillUnique = enhanceMax.nPositionalID;

            // state image
            GameObject positionalSkillImageObj = positionalObject.transform.Find("skill_img").gameObject;
            ItemTexture_UGUI positionalSkillImageIT = positionalSkillImageObj.GetComponent<ItemTexture_UGUI>();
            if (positionalSkillImageIT == null)
                positionalSkillImageIT = positionalSkillImageObj.AddComponent<ItemTexture_UGUI>();
            positionalSkillImageIT.SetBattleSkillImageTexture(UnityForms.eCharImageType.LARGE, positionalSkillUnique, false);
            Toggle positionalSkillToggle = positionalObject.transform.Find("skill_img").GetComponent<Toggle>();
            positionalSkillToggle.onValueChanged.AddListener((bool isOn) =>
                {
                    OnToggleSkill(isOn, positionalSkillUnique, enhanceMax, charKindInfo);
                });
        }
    }

    /// <summary>
    /// Acts only when a toggle turns on; turning one off leaves the detail panel as it is. Both
    /// branches pass level 1 and an unlocked state.
    /// </summary>
    private void OnToggleSkill(bool isOn, int skillUnique, CHARKIND_ENHANCE_BASE enhanceCurrent, NrCharKindInfo charKindInfo)
    {
        if (isOn == true)
        {
            // The basic and positional IDs are tested first, so an ID equal to nAbility1ID or
            // nPositionalID is shown in the basic panel even if it also equals an active ability
            // ID.
            if (skillUnique == enhanceCurrent.nAbility1ID
                || skillUnique == enhanceCurrent.nPositionalID)
            {
                // basic attack
                SetupBasicOrPositionalSkill(skillUnique, 1, false, skillUnique == enhanceCurrent.nAbility1ID, charKindInfo);
            }
            else if (skillUnique == enhanceCurrent.nAbility2ID
                || skillUnique == enhanceCurrent.nAbility3ID)
            {
                // active skill
                bool skillIsLocked = false;
                int skillLevel = 1;
                SetupActiveSkill(skillUnique, skillLevel, skillIsLocked, charKindInfo);
            }
        }
    }

    /// <summary>
    /// Fills the shared basic panel for either the basic attack or the positional skill;
    /// bIsBasicAttack decides whether the weapon label and name are shown.
    /// </summary>
    private void SetupBasicOrPositionalSkill(int skillUnique, int skillLevel, bool bIsLocked, bool bIsBasicAttack, NrCharKindInfo charKindInfo)
    {
        GameObject skillObject = m_goBasicAttack;
        RawImage imgSkillIcon = m_imgBasicAttack;
        Text txtSkillName = m_txtBasicAttackName;
        Text txtSkillDesc = m_txtBasicAttackDesc;

        // setup name and desc
        txtSkillName.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(skillUnique);
        txtSkillDesc.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(skillUnique, skillLevel, (int)GAME.CHAR_IMAGE_TYPE.LARGE_MENU);

        // setup enhancement unlock
        int unlockEnhancementLevel = 0;
        List<CHARKIND_ENHANCE_BASE> enhanceInfo = charKindInfo.GetCHARKIND_ENHANCE().m_vBaseInfo;
        // Counts the entries that come before the first entry where this skill qualifies: an
        // ability slot with a level above 0, or a positional slot marked earned. If the skill
        // first qualifies at index 2, the count stops at 2 and the text shows the ordinal of 2. At
        // index 0 the count is 0 and the text is cleared. If the skill never qualifies, the count
        // equals the list length.
        foreach (CHARKIND_ENHANCE_BASE enhanceElement in enhanceInfo)
        {
            if (enhanceElement.nAbility1ID == skillUnique && enhanceElement.nAbility1Level > 0)
                break;
            else if (enhanceElement.nAbility2ID == skillUnique && enhanceElement.nAbility2Level > 0)
                break;
            else if (enhanceElement.nAbility3ID == skillUnique && enhanceElement.nAbility3Level > 0)
                break;
            else if (enhanceElement.nPositionalID == skillUnique && enhanceElement.bPosEarned == true)
                break;
            unlockEnhancementLevel++;
        }
        if (unlockEnhancementLevel > 0)
        {
            CTextParser lvl_text = NrTSingleton<CTextParser>.Instance;
            string t = string.Empty;
            string text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203091");
            // ReplaceParam writes into t the interface text with its ENHANCEMENT tag replaced by
            // the ordinal of the count.
            lvl_text.ReplaceParam(ref t, text, "ENHANCEMENT", TextHelper.ToOrdinal(unlockEnhancementLevel));

            m_txtEnhanceUnlock.text = t;
        }
        else
        {
            m_txtEnhanceUnlock.text = string.Empty;
        }

        // setup image
        GameObject skillImageIconObj = imgSkillIcon.gameObject;
        ItemTexture_UGUI imageItemTexture = skillImageIconObj.GetComponent<ItemTexture_UGUI>();
        if (imageItemTexture == null)
            imageItemTexture = skillImageIconObj.AddComponent<ItemTexture_UGUI>();
        imageItemTexture.SetBattleSkillImageTexture(UnityForms.eCharImageType.LARGE, skillUnique, false);

        // setup weapon (only for basic attacks)
        if (bIsBasicAttack == true)
        {
            m_lblBasicAttackWeapon.gameObject.SetActive(true);
            m_txtBasicAttackWeaponName.gameObject.SetActive(true);

            string weaponTextKeyDB = charKindInfo.GetCHARKIND_INFO().TEXTKEY_WEAPON;
            // The weapon name is looked up in the character-info text by TEXTKEY_WEAPON; the label
            // is reactivated and its text set again here.
            m_txtBasicAttackWeaponName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(weaponTextKeyDB);
            m_lblBasicAttackWeapon.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32871");
        }
        else
        {
            m_lblBasicAttackWeapon.gameObject.SetActive(false);
            m_txtBasicAttackWeaponName.gameObject.SetActive(false);
        }

        // swap skill panel
        m_goBasicAttack.SetActive(false);
        m_goActiveSkill.SetActive(false);
        // Both panels are hidden first and then the chosen one is shown, which here is always
        // m_goBasicAttack.
        skillObject.SetActive(true);
    }

    /// <summary>
    /// Fills the active-skill panel with the skill's name, description, unlock text, icon, rage
    /// cost, cooldown, area image and status icons.
    /// </summary>
    private void SetupActiveSkill(int skillUnique, int skillLevel, bool bIsLocked, NrCharKindInfo charKindInfo)
    {
        GameObject skillObject = m_goActiveSkill;
        RawImage imgSkillIcon = m_imgActiveSkill;
        Text txtSkillName = m_txtActiveSkillName;
        Text txtSkillDesc = m_txtActiveSkillDesc;
        Text txtRage = m_txtActiveSkillRage;
        Text txtCooldown = m_txtActiveSkillCooldown;
        GameObject[] imgSkillBorders = m_goActiveSkillStatus;

        // setup name and desc
        txtSkillName.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(skillUnique);
        txtSkillDesc.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(skillUnique, skillLevel, (int)GAME.CHAR_IMAGE_TYPE.LARGE_MENU);

        // setup enhancement unlock
        int unlockEnhancementLevel = 0;
        List<CHARKIND_ENHANCE_BASE> enhanceInfo = charKindInfo.GetCHARKIND_ENHANCE().m_vBaseInfo;
        // Same unlock count as in SetupBasicOrPositionalSkill: the entries before the first
        // qualifying one, where 0 clears the text.
        foreach (CHARKIND_ENHANCE_BASE enhanceElement in enhanceInfo)
        {
            if (enhanceElement.nAbility1ID == skillUnique && enhanceElement.nAbility1Level > 0)
                break;
            else if (enhanceElement.nAbility2ID == skillUnique && enhanceElement.nAbility2Level > 0)
                break;
            else if (enhanceElement.nAbility3ID == skillUnique && enhanceElement.nAbility3Level > 0)
                break;
            else if (enhanceElement.nPositionalID == skillUnique && enhanceElement.bPosEarned == true)
                break;
            unlockEnhancementLevel++;
        }
        if (unlockEnhancementLevel > 0)
        {
            CTextParser lvl_text = NrTSingleton<CTextParser>.Instance;
            string t = string.Empty;
            string text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203091");
            lvl_text.ReplaceParam(ref t, text, "ENHANCEMENT", TextHelper.ToOrdinal(unlockEnhancementLevel));

            m_txtEnhanceUnlock.text = t;
        }
        else
        {
            m_txtEnhanceUnlock.text = string.Empty;
        }

        // setup image
        GameObject skillImageIconObj = imgSkillIcon.gameObject;
        ItemTexture_UGUI imageItemTexture = skillImageIconObj.GetComponent<ItemTexture_UGUI>();
        if (imageItemTexture == null)
            imageItemTexture = skillImageIconObj.AddComponent<ItemTexture_UGUI>();
        imageItemTexture.SetBattleSkillImageTexture(UnityForms.eCharImageType.LARGE, skillUnique, false);

        // setup rage and cooldown
        ABILITY_INFO pAINFO = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(skillUnique);
        // Without ability info, the rage and cooldown texts keep whatever the previous selection
        // left in them.
        if (pAINFO != null)
        {
            int nAPCost = pAINFO.m_nAPCost;
            txtRage.text = TextHelper.Display(nAPCost);

            int nCooldown = pAINFO.m_nCooldown;
            // The cooldown is shown as the number, a space, then an interface word; for example, 3
            // becomes "3 " followed by that text.
            txtCooldown.text = string.Format("{0} {1}", nCooldown, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32878"));
        }

        // setup AoE image
        if (pAINFO != null && pAINFO.GetMasterParam() != null)
        {
            GAME.E_ATTACK_GRID_TYPE enAttackType = (GAME.E_ATTACK_GRID_TYPE)pAINFO.GetGridType();
            m_imgActiveSkillAoE.sprite = SpriteSheetCommon.GetSpriteByGridEnum(enAttackType);
            m_imgActiveSkillAoE.gameObject.SetActive(true);
        }
        else
        {
            m_imgActiveSkillAoE.gameObject.SetActive(false);
        }

        // setup status icon
        for (int i = 0; i < m_goActiveSkillStatus.Length; ++i)
        {
            // Every slot is hidden first, so icons from an earlier skill never remain.
            m_goActiveSkillStatus[i].SetActive(false);
        }

        // The null check sits in the loop condition, so missing ability info skips the loop and
        // leaves all slots hidden.
        for (int nI = 0; pAINFO != null && nI < pAINFO.m_vStats.Count; ++nI)
        {
            ABILITY_NOTIF pINFO = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityNotif((GAME.eBATTLESKILL_DETAIL_CODE)pAINFO.m_vStats[nI].m_nParam);
            if (pINFO == null)
                continue;

            // Slots fill from the end: stat 0 goes to slot 3 and stat 3 to slot 0, while stat 4
            // gives -1 and is dropped by the range check. A stat without notification info still
            // uses up its index, so its slot stays hidden.
            int nInvertedIndex = 4 - nI - 1;
            if (nInvertedIndex >= 0 && nInvertedIndex < m_goActiveSkillStatus.Length)
            {
               GameObject paramObj = m_goActiveSkillStatus[nInvertedIndex];
                Image imgParamIcon = paramObj.transform.Find("icon").GetComponent<Image>();
                // A slot is shown only when its sprite is found in the atlas; otherwise it stays
                // hidden.
                Sprite pParamSprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(pINFO.m_szIcon, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
                if (pParamSprite != null)
                {
                    imgParamIcon.sprite = pParamSprite;
                    paramObj.SetActive(true);

                    // tooltip
                    DalvovioToggle paramToggle = paramObj.transform.GetComponent<DalvovioToggle>();
                    // The tooltip text and position are worked out only when the tooltip is
                    // created; the lambda captures pINFO and paramToggle for this slot.
                    paramToggle.SetTooltipCreationFunction(() =>
                        {
                            string strHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(pINFO.m_szTextHeader);
                            string strKey = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(pINFO.m_szTextKey);
                            string strDesc = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(pINFO.m_szTextDescription);
                            NrTSingleton<TooltipManager>.Instance.DisplayTooltip(strHeader, strKey, strDesc, true);

                            // 스케일 고려해 툴팁의 크기를 결정
                            RectTransform m_rcRect = paramToggle.GetComponent<RectTransform>();
                            Vector2 rcSize = new Vector2(0, 0);
                            // Multiplies the rect's own scale by every ancestor's scale to get its
                            // effective scale. With an own scale of 1, a parent at 0.5 and a
                            // grandparent at 2, the result is 1, so a 100 by 40 rect gives a 100
                            // by 40 size. With only the 0.5 parent, it gives 50 by 20.
                            Vector3 vcParentScale = m_rcRect.localScale;

                            Transform objParent = m_rcRect.parent;
                            while (objParent != null)
                            {
                                vcParentScale.x *= objParent.localScale.x;
                                vcParentScale.y *= objParent.localScale.y;
                                vcParentScale.z *= objParent.localScale.z;
                                objParent = objParent.parent;
                            }

                            if (m_rcRect != null)
                            {
                                rcSize = m_rcRect.rect.size;
                                rcSize.x *= vcParentScale.x;
                                rcSize.y *= vcParentScale.y;
                            }

                            // The tooltip is placed against the slot's world position, offset
                            // upward, using the scaled size.
                            NrTSingleton<TooltipManager>.Instance.SetTooltipPos(m_rcRect.position, rcSize, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP, false);
                        });
                }
            }
        }

        // swap skill panel
        m_goBasicAttack.SetActive(false);
        m_goActiveSkill.SetActive(false);
        // Hides both panels and then shows the active-skill panel.
        skillObject.SetActive(true);
    }

    /// <summary>
    /// Returns the 1-based index of the first entry where the skill is nAbility2ID or nAbility3ID
    /// with a level of 0 or more, or is nPositionalID with bPosEarned set. Returns -1 if no entry
    /// qualifies; for example, a match at index 0 returns 1. nAbility1ID is not checked, and unlike
    /// the setup methods, a level of 0 counts here.
    /// </summary>
    private int GetSkillUnlockEnhancement(int skillUnique, NkSoldierInfo solInfo)
    {
        List<CHARKIND_ENHANCE_BASE> enhanceInfo = solInfo.GetCharKindInfo().GetCHARKIND_ENHANCE().m_vBaseInfo;
        for (int i = 0; i < enhanceInfo.Count; ++i)
        {
            CHARKIND_ENHANCE_BASE enhanceElement = enhanceInfo[i];
            // If the ID equals nAbility2ID but that level is negative, the else-if chain skips the
            // nAbility3ID and positional checks for this entry and moves to the next one.
            if (skillUnique == enhanceElement.nAbility2ID)
            {
                if (enhanceElement.nAbility2Level >= 0)
                    return i + 1;
            }
            else if (skillUnique == enhanceElement.nAbility3ID)
            {
                if (enhanceElement.nAbility3Level >= 0)
                    return i + 1;
            }
            else if (skillUnique == enhanceElement.nPositionalID)
            {
                if (enhanceElement.bPosEarned == true)
                    return i + 1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Same 1-based search, limited to nPositionalID with bPosEarned set; returns -1 when no entry
    /// qualifies.
    /// </summary>
    private int GetPositionalSkillUnlockEnhancement(int skillUnique, NkSoldierInfo solInfo)
    {
        List<CHARKIND_ENHANCE_BASE> enhanceInfo = solInfo.GetCharKindInfo().GetCHARKIND_ENHANCE().m_vBaseInfo;
        for (int i = 0; i < enhanceInfo.Count; ++i)
        {
            CHARKIND_ENHANCE_BASE enhanceElement = enhanceInfo[i];
            if (skillUnique == enhanceElement.nPositionalID)
            {
                if (enhanceElement.bPosEarned == true)
                    return i + 1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Splits a comma-separated interface text and picks one part: 1 to 3 take parts 0 to 2, and
    /// anything above 3 takes the last part. For example, 2 returns the second part and 11 returns
    /// the last. The number must be at least 1, because number - 1 is used as the index.
    /// </summary>
    private string GetEnhancementSuffixString(int number)
    {
        string suffixString = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32877");

        string[] array = suffixString.Split(',');
        if (number <= 3)
        {
            return array[number - 1];
        }
        return array[array.Length - 1];
    }

    /// <summary>
    /// Finds the soldier by solID under character 1's person info. It then looks for the first
    /// enhancement index, from the soldier's current enhance level up to 12, whose nAbility3Level
    /// is 0 or more. The message shows the ordinal of that index plus 1, or of 0 when none
    /// qualifies. For example, enhance level 4 with a first match at index 6 gives the ordinal of
    /// 7.
    /// </summary>
    public void OnClickLockedSecondSpecialAbility(long solID)
    {
        NrPersonInfoUser person = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
        NkSoldierInfo solInfo = person.GetSoldierInfoFromSolID(solID);
        List<CHARKIND_ENHANCE_BASE> enhanceInfo = solInfo.GetCharKindInfo().GetCHARKIND_ENHANCE().m_vBaseInfo;

        int enhanceLevelForNextUnlock = 0;
        // The list is indexed directly, so it must hold an entry for every index from the current
        // enhance level to 12.
        for (int i = solInfo.GetEnhanceLevel(); i < 13; ++i)
        {
            CHARKIND_ENHANCE_BASE enhanceElement = enhanceInfo[i];
            if (enhanceElement.nAbility3Level >= 0)
            {
                enhanceLevelForNextUnlock = i + 1;
                break;
            }
        }

        string strMsg = string.Empty;

        // The notify text's level tag is replaced with the ordinal, and the result is posted as an
        // exclamation system message.
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMsg, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6007"), "level", TextHelper.ToOrdinal(enhanceLevelForNextUnlock));
        Main_UI_SystemMessage_UGUI.ADDMessage(strMsg, SYSTEM_MESSAGE_TYPE.EXCLAMATION_1);
    }
}
