using UnityEngine;
using UnityEngine.UI;

public class TerritoryPromotionDlg_Controls : MonoBehaviour
{
    public Button	m_btnTapToContinue;
    public Text		m_lblPromotion;
    public Text		m_lblYouMovedTo;
    public Text		m_lblReward;
    public Text		m_lblRewardDescription;
    public GameObject	m_goRewards;
    /// <summary>
    /// AddReward fills these slots in call order, so the array length caps the shown rewards.
    /// </summary>
    public GameObject[]	m_goItemReceivedTemplates;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
