/*
 * Moves a hit-marker panel to a screen point and replays its animation: SetPos maps the point into
 * the parent canvas's local space and back to world space, and PlayAnimation restarts the
 * hit_detection clip from its first frame.
 */
using UnityEngine;
using UnityEngine.UI;

using NSDefine;

public class Battle_HitDetectionDlg_UGUI : Form_UGUI
{
    Animator m_hitAnimator;

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Battle/Hit_detection", FormLayer_UGUI.BACKGROUND);

        AlwaysUpdate = true;
    }

    public override void SetComponent()
    {
        m_hitAnimator = Panel.GetComponent<Animator>();
    }

    public void SetPos(Vector3 mousePos)
    {
        Canvas parentCanvas = Panel.GetComponentInParent<Canvas>();

        Vector2 movePos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            parentCanvas.transform as RectTransform, mousePos, parentCanvas.worldCamera,
            out movePos);

        Panel.transform.position = parentCanvas.transform.TransformPoint(movePos);
    }

    public void PlayAnimation()
    {
        m_hitAnimator.Play("hit_detection", 0, 0.0f);
    }
}
