/*
 * Inspector references for the fusion success popup: header text, close and okay buttons, and
 * twenty serum display objects, one for each of four groups (tank, support, fighter, specialist)
 * at tiers 1 to 5. It has no behaviour of its own, since Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class FusionSuccessDlg_Controls : MonoBehaviour 
{
	public Text m_txtHeader;
	public Button m_btnClose;
	public Button m_btnOkay;
	/// <summary>
	/// FusionSuccessDlg_UGUI maps only these five tank objects, to unique IDs 9000 to 9004.
	/// </summary>
	public GameObject m_goFusionSerumTankTier1;
	public GameObject m_goFusionSerumTankTier2;
	public GameObject m_goFusionSerumTankTier3;
	public GameObject m_goFusionSerumTankTier4;
	public GameObject m_goFusionSerumTankTier5;
	public GameObject m_goFusionSerumSupportTier1;
	public GameObject m_goFusionSerumSupportTier2;
	public GameObject m_goFusionSerumSupportTier3;
	public GameObject m_goFusionSerumSupportTier4;
	public GameObject m_goFusionSerumSupportTier5;
	public GameObject m_goFusionSerumFighterTier1;
	public GameObject m_goFusionSerumFighterTier2;
	public GameObject m_goFusionSerumFighterTier3;
	public GameObject m_goFusionSerumFighterTier4;
	public GameObject m_goFusionSerumFighterTier5;
	public GameObject m_goFusionSerumSpecialistTier1;
	public GameObject m_goFusionSerumSpecialistTier2;
	public GameObject m_goFusionSerumSpecialistTier3;
	public GameObject m_goFusionSerumSpecialistTier4;
	public GameObject m_goFusionSerumSpecialistTier5;
	
	// Use this for initialization
	private void Start () 
  {
	}
	
	// Update is called once per frame
	private void Update () 
  {
	}
}
