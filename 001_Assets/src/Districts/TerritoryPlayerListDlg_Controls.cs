/*
 * Holds inspector-assigned header labels, a close button, a row template and an options panel for
 * a territory player list.
 */
using UnityEngine;
using UnityForms;
using GAME;
using UnityEngine.UI;

public class TerritoryPlayerListDlg_Controls : MonoBehaviour
{
	public Text			m_lblLevel;
	public Text			m_lblName;
	public Text			m_lblClan;

	public Text			m_txtHeader;
	public Button		m_btnClose;
	public GameObject	m_goPlayerTemplate;
	public GameObject	m_goOptions;
};
