/*
 * Level-up panel that closes itself. ProcessLevelUpAck fills the portrait, name, level text and
 * body text. Each Update closes the panel once it is active and layer 0 of its animator has
 * reached the end of its current state.
 */
using UnityEngine;
using UnityForms;

public class SoldierLevelUpDlg_UGUI : Form_UGUI
{
    private SoldierLevelUpDlg_Control m_control;

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Survivors/Soldier_Leveled", FormLayer_UGUI.MAIN);
        m_control = Panel.GetComponent<SoldierLevelUpDlg_Control>();
    }

    /// <summary>
    /// No close button is wired, so closing happens only through Update.
    /// </summary>
    public override void SetComponent()
    {
    }

    public override void Update()
    {
        if (Panel.activeSelf && IsAnimFinished())
        {
            Close();
        }
        base.Update();
    }

    public bool IsAnimFinished()
    {
        if (m_control.m_animator == null)
        {
            return true;
        }
        // normalizedTime reaches 1 at the end of one pass; a missing animator counts as finished,
        // so the panel closes on its next active Update.
        return m_control.m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f;
    }

    public void ProcessLevelUpAck(NkSoldierInfo solInfo)
    {
        ItemTexture_UGUI portrait = m_control.m_imgPortrait.gameObject.GetComponent<ItemTexture_UGUI>();
        if (portrait == null)
        {
            portrait = m_control.m_imgPortrait.gameObject.AddComponent<ItemTexture_UGUI>();
        }
        portrait.SetSolImageTexture(eCharImageType.SMALL, solInfo.GetCharKind(), solInfo.GetRank(), false, null);

        m_control.m_txtSoldierName.text = solInfo.GetName();
        // The "@level@" marker in the interface text is replaced by the soldier's level.
        m_control.m_txtLevel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32926").Replace("@level@", solInfo.GetLevel().ToString());
        m_control.m_txtBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32927");
    }
}
