/*
 * Holds inspector-assigned references to the patch equip dialog's widgets, grouped into header,
 * template, empty, equipped, selected and sort sections. PatchEquipDlg_UGUI reads and fills them.
 * Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatchEquipDlg_Controls : MonoBehaviour
{
	// Header
	public Text		m_txtHeader;
	public Button	m_btnClose;

	// Template
	public GameObject	m_objPatchTemplate;

	// Evolution empty
	public GameObject	m_objPatchEmpty;
	public Text			m_txtEmptyHeader;
	public Text			m_txtEmptyDescription;

	// Evolution equipped
	public GameObject	m_objPatchEquipped;
	public Text			m_txtEquippedHeader;
	public Text			m_txtEquippedName;
	public Text			m_txtEquippedDescription;
	public RawImage		m_imgEquippedImage;

	// Evolution selected
	public GameObject	m_objPatchSelected;
	public Text			m_txtSelectedHeader;
	public Text			m_txtSelectedName;
	public Text			m_txtSelectedDescription;
	public RawImage		m_imgSelectedImage;
	/// <summary>
	/// PatchEquipDlg_UGUI replaces this button's listener on each selection, choosing between
	/// sending the equip request and opening the swap dialog.
	/// </summary>
	public Button		m_btnEquip;

	// Sort
	public Text	m_txtSortLabel;
	public Text	m_txtSortText;
	public Button	m_btnSort;

	// Unity Methohd
	// ------------------------------------
	void Start()
	{

	}

	void Update()
	{

	}
}
