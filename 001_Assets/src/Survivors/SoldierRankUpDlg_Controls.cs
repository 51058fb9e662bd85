/*
 * Widget references for the rank-up panel, including a stat sub-panel and an array sized for five
 * star images; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoldierRankUpDlg_Controls : MonoBehaviour
{
    public Button m_btnClose;
    public Text m_txtCharacterName;
    public Text m_lblPromotedTo;
    public Animator m_animStat;
    public Image m_imgStarPop;
    public SoldierRankUpStat_Controls m_ctrSRUS;
    public Image[] m_vImgStars = new Image[5];

    private void Start()
    {
    }

    private void Update()
    {
    }
}
