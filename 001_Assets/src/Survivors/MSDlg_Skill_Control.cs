/*
 * Fills a skill detail panel for one battle skill. Setup reads the ability info from
 * BattleSkill_Manager and writes the name, type, description, level, icon, one icon per stat
 * parameter, an area-of-effect image and the stamina cost. The type, description, level,
 * parameter, AOE and stamina sections are each skipped when their control is not assigned.
 * Parameter icons are clones of a template image kept in m_vParamList, so each Setup call destroys
 * the previous clones before creating new ones.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MSDlg_Skill_Control : MonoBehaviour
{

    public Text m_txtTitle;
    public Text m_txtDesc;
    public Text m_txtType;
    public Text m_txtLevel;
    public GameObject m_objIcon;
    public Image m_imgParamTemplate;

    public Image m_imgAOE;
    public Text m_txtAOE;
    public Text m_txtStaminaLabel;
    public Text m_txtStaminaCost;

    /// <summary>
    /// Parameter icon clones from the last Setup call; ClearParamList destroys them.
    /// </summary>
    private List<GameObject> m_vParamList = new List<GameObject>();


    public void Start()
    {

    }

    public void Update()
    {

    }

    public void Setup(int skillUnique, int skillLevel = -1, int promoLevel = -1, bool isLocked = false)
    {
        ABILITY_INFO ai = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(skillUnique);

        // 명칭
        this.m_txtTitle.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(skillUnique);

        if (m_txtType != null)
        {
            m_txtType.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillType(skillUnique);
        }

        if (m_txtDesc != null)
        {
            m_txtDesc.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(skillUnique, skillLevel, promoLevel);
        }

        if (m_txtLevel != null)
        {
            // A level above 0 is shown as the interface label followed by the number, so level 3
            // gives the label, a space and "3"; the default -1 or 0 clears the text.
            if (skillLevel > 0)
            {
                m_txtLevel.text = string.Format("{0} {1}", NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99011"), skillLevel.ToString());
            }
            else
            {
                m_txtLevel.text = string.Empty;
            }
        }
        // 아이콘
        ItemTexture_UGUI itemImage = m_objIcon.GetComponent<ItemTexture_UGUI>();
        if (itemImage == null)
        {
            itemImage = m_objIcon.AddComponent<ItemTexture_UGUI>();
        }
        itemImage.SetBattleSkillImageTexture(global::UnityForms.eCharImageType.GREAT, skillUnique, false);

        // Param
        if (m_imgParamTemplate != null)
        {
            // Clear List
            m_imgParamTemplate.gameObject.SetActive(true);

            ClearParamList();

            for (int i = 0; i < ai.m_vStats.Count; ++i)
            {
                // Each stat entry's m_nParam is cast to a detail code to look up the icon name for
                // that parameter.
                ABILITY_NOTIF abilityNotif = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityNotif((GAME.eBATTLESKILL_DETAIL_CODE)ai.m_vStats[i].m_nParam);

                GameObject newParam = GameObject.Instantiate<GameObject>(m_imgParamTemplate.gameObject);
                newParam.transform.SetParent(m_imgParamTemplate.transform.parent);

                Image newParamImg = newParam.GetComponent<Image>();

                Sprite newParamIcon = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(
                    abilityNotif.m_szIcon, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048
                );
                // When the sprite lookup fails, the clone keeps the template's sprite.
                if (newParamIcon != null)
                {
                    newParamImg.sprite = newParamIcon;
                }

                m_vParamList.Add(newParam);
            }

            m_imgParamTemplate.gameObject.SetActive(false);
        }

        // AOE
        if (m_imgAOE != null)
        {
            // The AOE image is shown only when the ability has a master parameter, and its grid
            // type picks the sprite; m_txtAOE is written without a null check, so it must be
            // assigned whenever m_imgAOE is.
            if (ai.GetMasterParam() != null)
            {
                GAME.E_ATTACK_GRID_TYPE aoeType = (GAME.E_ATTACK_GRID_TYPE)ai.GetGridType();
                this.m_imgAOE.sprite = SpriteSheetCommon.GetSpriteByGridEnum(aoeType);
                this.m_imgAOE.gameObject.SetActive(true);

                this.m_txtAOE.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203062");
            }
            else
            {
                this.m_imgAOE.gameObject.SetActive(false);
            }
        }

        // Ap Cost
        if (this.m_txtStaminaLabel != null)
        {
            // m_txtStaminaCost is written whenever the label is assigned, so both must be assigned
            // together.
            this.m_txtStaminaLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203063");
            this.m_txtStaminaCost.text = ai.m_nAPCost.ToString();
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame; the list is emptied immediately so new clones
    /// are tracked from scratch.
    /// </summary>
    private void ClearParamList()
    {
        for (int i = 0; i < m_vParamList.Count; ++i)
        {
            GameObject.Destroy(m_vParamList[i]);
        }

        m_vParamList.Clear();
    }
}
