/*
 * Holds the panel references that AchievementClaimDlg_UGUI reads. The length of m_spoils sets how
 * many rewards that dialog can show and count.
 */
using UnityEngine;

public class AchievementsClaimDlg_Controls : MonoBehaviour 
{
	public UnityEngine.UI.Button	m_btnExit;
	public UnityEngine.UI.Button	m_btnClose;

	public UnityEngine.UI.Text		m_txtAchievementHeader;
	public GameObject	m_objClaimed;
	public UnityEngine.UI.Text		m_txtNameClaimed;
	public UnityEngine.UI.Text		m_txtDescClaimed;
	public UnityEngine.UI.Text		m_txtRewardsHeader;
	public GameObject[]	m_spoils;
	public GameObject	m_rootSpoilsObject;		
	

	// Use this for initialization
	void Start() 
	{
	
	}
	
	// Update is called once per frame
	void Update() 
	{
	
	}
}
