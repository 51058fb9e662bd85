/*
 * Holds inspector references for the campaign dialog. These cover the exit button, normal and hard
 * toggles, chapter and mission scroll lists with their example objects and star colours, battle
 * ticket energy, and the open and locked chapter intro panels. Its only logic is
 * TriggerSlideInCallback, which invokes the slide-in delegate when one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CampaignDlg_Control : MonoBehaviour
{
	public delegate void CampaignSlideInCallback();

	public Button m_btnExit;

	// For CampaignList
	public Text m_lblHeader;

	// Toggles
    public Toggle m_togNormal;
    public Toggle m_togHard;

    // Star
    public Button m_btnHard;

    public Text m_lblTogNormal;
    public Text m_lblTogHard;
    public Text m_lblBtnHard;

	// Chapters
	public Button m_btnInfo;
	public GameObject m_objExampleChapter;
	public GameObject m_objExampleChapterLocked;
	public ScrollRect m_scrlChapters;
	public GameObject m_objExampleMission;
	public GameObject m_objExampleMissionLocked;
	public ScrollRect m_scrlMissions;
	public Color m_clrStarOn;
	public Color m_clrStarOff;

    // Energy
    public Text m_txtBattleTickets;
    public Button m_btnBattleTickets;
    public EnergyDlg_ControlData m_pveEnergy;

	// Action
	public CampaignSlideInCallback m_campaignSlideInCallback;

	// Intro
	public GameObject m_objIntro;
	public RawImage m_imgIntroImg;
	public Text m_txtIntroChapterNum;
	public Text m_txtIntroChapterName;
	public Text m_txtIntroChapterDesc;
	public Button m_btnIntroStart;
	public Button m_btnIntroClose;

	// Intro Locked (!)
	public GameObject m_objIntroLocked;
	public RawImage m_imgIntroLockedImg;
	public Text m_txtIntroLockedChapterNum;
	public Text m_txtIntroLockedChapterName;
	public Text m_txtIntroLockedChapterDesc;
	public Button m_btnIntroLockedStart;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	private void TriggerSlideInCallback()
	{
		// The null check lets the dialog run with no subscriber; invoking an unassigned delegate
		// would throw NullReferenceException.
		if(m_campaignSlideInCallback != null)
		{
			m_campaignSlideInCallback();
		}
	}
}
