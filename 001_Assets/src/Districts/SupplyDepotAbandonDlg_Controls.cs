/*
 * Holds the editor-assigned button, texts and grid squares that the supply depot abandon dialog
 * fills in and wires up.
 */
using UnityEngine;
using UnityEngine.UI;

public class SupplyDepotAbandonDlg_Controls : MonoBehaviour
{
    public Button m_btnClose;

    public Text m_lblHeader;
    public Text m_txtRPS;
    public Text m_txtOVR;
    public Text m_txtSquadSize;
    public Text m_txtSquadSlots;

    public GameObject[] m_goGridSquares;

    public Button m_btnAbandon;

    void Start () {
	
	}
	
	void Update () {
	
	}
}
