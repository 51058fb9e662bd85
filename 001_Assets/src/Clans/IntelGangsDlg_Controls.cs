/*
 * Holds the gang-intel panel's UI references: close and prev/next buttons, header and
 * owned/members/turf/vehicle labels, the gang and member containers with their template objects,
 * and the selected gang's patch, name, formation date, description and boss details.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntelGangsDlg_Controls : MonoBehaviour
{
	public Button m_btnClose;
	public Button m_btnPrev;
	public Button m_btnNext;
	public Text m_txtHeader;
	public Text m_lblOwned;
	public Text m_lblMembers;
	public Text m_lblTurf;
	public Text m_lblVehicle;
	public GameObject m_goGangs;
	public GameObject m_goMembers;
	public GameObject m_goGangTemplate;
	public GameObject m_goGangLockedTemplate;
	public GameObject m_goMemberTemplate;
    public GameObject m_goPatch;
    public Text m_txtName;
    public Text m_txtDateFormed;
    public Text m_txtDescription;
    public Image m_imgBossTurf;
    public Text m_txtBossTurf;
    public Text m_txtBossName;
    public GameObject m_goBossPortrait;

	private void Start ()
	{
	}

	private void Update ()
	{
	}
}
