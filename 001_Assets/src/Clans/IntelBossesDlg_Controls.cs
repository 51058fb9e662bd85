/*
 * Holds the boss-intel panel's UI references, which IntelBossesDlg_UGUI reads: navigation buttons,
 * touch area and its button, boss name, role and description texts, and gang patch.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntelBossesDlg_Controls : MonoBehaviour
{
	public Button m_btnBack;
	public Button m_btnClose;
	public Button m_btnPrev;
	public Button m_btnNext;
    public RectTransform m_rectTouch;
    public Button m_rectTouchBtn;
	public Text m_txtBossName;
	public Text m_txtBossRole;
	public Text m_txtBossDescription;
	public GameObject m_goBossGangPatch;

	private void Start ()
	{
	}

	private void Update ()
	{
	}
}
