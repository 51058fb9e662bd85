using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the victory/defeat dialog's label and sound references; each stays null until it is
/// assigned.
/// </summary>
public class Battle_VictoryDefeatDlg_Controls : MonoBehaviour {

	public Text m_lblTabYourSquad = null;
	public Text m_lblTabEnemySquad = null;
	public Text m_lblResultStatistics = null;
	public Text m_lblTargetDetails = null;
	public Text m_lblTurnsUsed = null;
	public Text m_lblTotalHPLeft = null;
	public Text m_lblSpoilsOfBattle = null;
	public GameObject m_sndSpoils = null;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
