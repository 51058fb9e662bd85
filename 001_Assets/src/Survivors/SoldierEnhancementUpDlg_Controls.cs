/*
 * Widget references for the enhancement-complete panel, read by SoldierEnhancementUpDlg_UGUI;
 * Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoldierEnhancementUpDlg_Controls : MonoBehaviour
{
    public Button m_btnClose;
    public Animator m_animator;
    public Text m_txtSoldierName;
    public Text m_txtEnhancementBody;
    public Text m_txtEnhancementLabel;
    public Text m_txtEnhanceStep;
    public RawImage m_imgPortrait;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
