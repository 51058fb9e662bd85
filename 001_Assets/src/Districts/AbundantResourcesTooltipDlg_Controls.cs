using UnityEngine;
using UnityEngine.UI;
using UnitySlots;

/// <summary>
/// Inspector references for the tooltip prefab; the tooltip form fills these texts in.
/// </summary>
public class AbundantResourcesTooltipDlg_Controls : MonoBehaviour {
	
	public Text m_txtHeader;
	public Text m_txtAmountAmmo;
	public Text m_txtAmountArmor;
	public Text m_txtAmountMeds;
	public Text m_txtAmountExplosives;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
