/*
 * Shows a panel announcing a soldier's enhancement and plays the matching animation. SetData
 * stores the soldier and fills the name, ordinal step, body text (chosen by enhancement type) and
 * portrait. It then shows the panel and starts a coroutine on the controls component. At the end
 * of that frame the coroutine plays an Animator state chosen from the enhancement level. The close
 * button simply closes the panel.
 */
using System.Collections;
using UnityEngine;
using UnityForms;

public class SoldierEnhancementUpDlg_UGUI : Form_UGUI
{
    private SoldierEnhancementUpDlg_Controls m_control;
    /// <summary>
    /// Kept so that the coroutine can read the enhancement level after SetData has returned.
    /// </summary>
    private NkSoldierInfo m_soldierInfo;

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Survivors/Soldier_Enhanced", FormLayer_UGUI.MAIN);
        m_control = Panel.GetComponent<SoldierEnhancementUpDlg_Controls>();
    }

    public override void SetComponent()
    {
        m_control.m_btnClose.onClick.AddListener(OnClickClose);
        Hide();
    }

    public void SetData(NkSoldierInfo solInfo, SoldierEnhancementUpDlg_UGUI.eENHANCE_TYPE enhancementType)
    {
        m_soldierInfo = solInfo;
        m_control.m_txtSoldierName.text = solInfo.GetName().ToUpper();
        // The displayed step is one below the current enhancement level; at level 3, ToOrdinal
        // receives 2.
        m_control.m_txtEnhanceStep.text = TextHelper.ToOrdinal(solInfo.GetEnhanceLevel() - 1);
        m_control.m_txtEnhancementLabel.text = string.Format("{0} {1}", TextHelper.ToOrdinal(solInfo.GetEnhanceLevel() - 1), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32905"));

        // eSORT_TYPE_MAX, or any other value, matches no case and leaves the body text as it was.
        switch (enhancementType)
        {
            case eENHANCE_TYPE.eSORT_TYPE_ABILITY:
                m_control.m_txtEnhancementBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32907");
                break;
            case eENHANCE_TYPE.eSORT_TYPE_STATS:
                m_control.m_txtEnhancementBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32906");
                break;
            case eENHANCE_TYPE.eSORT_TYPE_PATCH:
                m_control.m_txtEnhancementBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32908");
                break;
        }

        ItemTexture_UGUI portrait = m_control.m_imgPortrait.GetComponent<ItemTexture_UGUI>();
        if (portrait == null)
        {
            portrait = m_control.m_imgPortrait.gameObject.AddComponent<ItemTexture_UGUI>();
        }
        portrait.SetSolImageTexture(eCharImageType.SMALL, solInfo.GetCharKind(), solInfo.GetRank(), false, null);

        Show();
        // The coroutine is hosted by the controls MonoBehaviour, so it stops if that GameObject is
        // deactivated or destroyed before it resumes.
        m_control.StartCoroutine(PlayEnhancementAnimationAfterOneFrame());
    }

    private IEnumerator PlayEnhancementAnimationAfterOneFrame()
    {
        // Play is called at the end of the frame in which Show ran, rather than inside SetData.
        yield return new WaitForEndOfFrame();
        string animation = GetEnhancementAnimation(m_soldierInfo.GetEnhanceLevel());
        m_control.m_animator.Play(animation);
    }

    /// <summary>
    /// Levels 2 to 14 map to clips numbered one lower, so level 5 plays "soldier_enhance_04"; any
    /// other value yields a string built from the number.
    /// </summary>
    private string GetEnhancementAnimation(int enhancementLevel)
    {
        if (enhancementLevel <= 0)
        {
            return enhancementLevel.ToString();
        }

        switch (enhancementLevel)
        {
            case 2: return "soldier_enhance_01";
            case 3: return "soldier_enhance_02";
            case 4: return "soldier_enhance_03";
            case 5: return "soldier_enhance_04";
            case 6: return "soldier_enhance_05";
            case 7: return "soldier_enhance_06";
            case 8: return "soldier_enhance_07";
            case 9: return "soldier_enhance_08";
            case 10: return "soldier_enhance_09";
            case 11: return "soldier_enhance_10";
            case 12: return "soldier_enhance_11";
            case 13: return "soldier_enhance_12";
            case 14: return "soldier_enhance_13";
            default: return enhancementLevel + "GetEnhancementAnimation";
        }
    }

    private void OnClickClose()
    {
        Close();
    }

    public enum eENHANCE_TYPE
    {
        eSORT_TYPE_STATS = 0,
        eSORT_TYPE_ABILITY = 1,
        eSORT_TYPE_PATCH = 2,
        /// <summary>
        /// Count of the real types; SetData has no case for it.
        /// </summary>
        eSORT_TYPE_MAX = 3,
    }
}
