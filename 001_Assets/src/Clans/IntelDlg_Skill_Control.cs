/*
 * Fills one skill entry: name, type and optional description from the battle skill manager, the
 * skill icon, and one clone of a template image for each stat in the skill's ability info. Calling
 * Setup again replaces the previous stat icons.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class IntelDlg_Skill_Control : MonoBehaviour {

	public Text m_txtTitle;
    public Text m_txtDesc;
    public Text m_txtType;
    public GameObject m_objIcon;
    public Image m_imgParamTemplate;

    List<GameObject> m_vParamList = new List<GameObject>();

	public void Start () {
	
	}

	public void Update () {
	
	}

    /// <summary>
    /// skillLevel and promoLevel only go to the description lookup.
    /// </summary>
    public void Setup(int skillUnique, int skillLevel = -1, int promoLevel = -1, bool isLocked = false)
    {
        m_txtTitle.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(skillUnique);
        m_txtType.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillType(skillUnique);
        if(m_txtDesc != null)
        {
            m_txtDesc.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(skillUnique, skillLevel, promoLevel);
        }

        ItemTexture_UGUI skillTexture = m_objIcon.GetComponent<ItemTexture_UGUI>();
	    if(skillTexture == null)
        {
            // The icon component is added on first use.
            skillTexture = m_objIcon.AddComponent<ItemTexture_UGUI>();
        }
	    skillTexture.SetBattleSkillImageTexture(UnityForms.eCharImageType.SMALL, skillUnique, false);


        // Instantiate the stat values from the Skill info
        if (m_imgParamTemplate != null)
        {
            // The template is switched on so its clones start active, then switched off after
            // cloning so only the clones show.
            m_imgParamTemplate.gameObject.SetActive(true);

            ClearParamList();

            ABILITY_INFO abilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(skillUnique);
            for (int i = 0; i < abilityInfo.m_vStats.Count; ++i)
            {
                ABILITY_NOTIF notifInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityNotif((GAME.eBATTLESKILL_DETAIL_CODE)abilityInfo.m_vStats[i].m_nParam);

                GameObject newParam = GameObject.Instantiate(m_imgParamTemplate.gameObject) as GameObject;
                // Clones share the template's parent, so they sit beside it in that parent's
                // layout.
                newParam.transform.SetParent(m_imgParamTemplate.transform.parent);
                Image layoutImage = newParam.GetComponent<Image>();
                Sprite layoutSprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(notifInfo.m_szIcon, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
                if (layoutSprite != null)
                {
                    // When no sprite is found, the clone keeps the template's sprite.
                    layoutImage.sprite = layoutSprite;
                }

                m_vParamList.Add(newParam);
            }

            m_imgParamTemplate.gameObject.SetActive(false);
        }
    }

    void ClearParamList()
    {
        // Destroys every clone from an earlier Setup, then empties the list.
        for (int i = 0; i < m_vParamList.Count; ++i)
        {
            Destroy(m_vParamList[i]);
        }
        m_vParamList.Clear();
    }
}
