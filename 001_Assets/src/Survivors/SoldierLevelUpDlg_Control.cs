/*
 * Widget references for the level-up panel, read by SoldierLevelUpDlg_UGUI; Start and Update do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoldierLevelUpDlg_Control : MonoBehaviour
{
    public Animator m_animator;
    public RawImage m_imgPortrait;
    public Text m_txtSoldierName;
    public Text m_txtBody;
    public Text m_txtLevel;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
