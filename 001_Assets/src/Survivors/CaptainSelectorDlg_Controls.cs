/*
 * Holds Inspector-assigned references to the buttons, texts, colours and objects of a
 * captain-selection dialog so that other scripts can read them. It has no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;


public class CaptainSelectorDlg_Controls : MonoBehaviour
{
	[SerializeField]	public Button	m_btnClose;
	[SerializeField]	public Button	m_btnCycleSortType;
	[SerializeField]	public Text		m_txtHeader;
	[SerializeField]	public Text		m_txtSelectedSortType;
	
	
	/// <summary>
	/// A template object that this class never clones or shows.
	/// </summary>
	[SerializeField]	public	GameObject	m_goCharacterTemplate;
	
	/// <summary>
	/// These two colours are only set in the Inspector. Nothing in this class applies them.
	/// </summary>
	[SerializeField]	public Color	m_clrRankOn;
	[SerializeField]	public Color	m_clrRankOff;

	[SerializeField]	public	GameObject m_goFooter;
	[SerializeField]	public GameObject	m_goCaptain;
	
	[SerializeField]	public GameObject	m_goFooterText;
	
	
	[SerializeField]	public GameObject	m_goSoldierProfile;
	[SerializeField]	public GameObject	m_goSoldierInfo;
	
	[SerializeField]	public GameObject	m_goSoldierProfileCaptain;
	[SerializeField]	public GameObject	m_goSoldierInfoCaptain;
	
	
	[SerializeField]	public	Text		m_txtFriendName;
	[SerializeField]	public	Button		m_btnCallAssist;
	[SerializeField]	public	Button		m_btnPurchase;
	[SerializeField]	public	Button		m_btnSet;

	
}
