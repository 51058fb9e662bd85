/*
 * Shows a confirmation dialog for dropping a quest. InitializeComponent loads the panel and caches
 * its soldier and quest child elements. SetComponent localizes the buttons and wires their clicks,
 * and SetInfo fills the cached elements from a soldier and a quest. SetInfo needs the references
 * found in InitializeComponent, and OnClickAbandon reads the quest stored by SetInfo, so that
 * order must hold. Abandoning sends a quest transition request and closes; cancelling or closing
 * only closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using PROTOCOL.GAME;

public class QuestAbandonDlg_UGUI : Form_UGUI
{
	private QuestAbandonDlg_Controls m_controls;
	private QuestSystem.Quest m_quest;
	
	// info area
	private Text m_txtQuestTitle;
	private Text m_txtQuestDesc;
	
	private NkSoldierInfo m_kSolInfo;
	private RawImage m_imgSoldierPortrait;
	private Image m_imgSoldierClassIcon;
	private Image m_imgSoldierRpsIcon;
	private Text m_txtSoldierName;
	private Text m_txtSoldierLevel;
	private Image[] m_imgRankStars = new Image[5];	

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Contracts/Quest_Abandon", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		
		m_controls = Panel.GetComponent<QuestAbandonDlg_Controls>();
		
		// finding info elements
		m_imgSoldierPortrait = m_controls.m_objSoldierInfo.transform.FindChild("profile").GetComponent<RawImage>();
		m_imgSoldierClassIcon = m_controls.m_objSoldierInfo.transform.FindChild("class_img").GetComponent<Image>();
		m_imgSoldierRpsIcon = m_controls.m_objSoldierInfo.transform.FindChild("rps_img").GetComponent<Image>();
		m_txtSoldierName =  m_controls.m_objSoldierInfo.transform.FindChild("character_txt").GetComponent<Text>();
		m_txtSoldierLevel = m_controls.m_objSoldierInfo.transform.FindChild("level_current").GetComponent<Text>();
		for (int i = 0; i < 5; i++)
		{
			m_imgRankStars[i] = m_controls.m_objSoldierInfo.transform.FindChild(string.Format("Rank/star_{0}", (i + 1))).GetComponent<Image>();
		}
		
		m_txtQuestTitle = m_controls.m_objQuestInfo.transform.FindChild("header_txt").GetComponent<Text>();
		m_txtQuestDesc = m_controls.m_objQuestInfo.transform.FindChild("type_txt").GetComponent<Text>();
	}
	
	public override void SetComponent()
	{
		// Localize Buttons
		Text txtAbandon = m_controls.m_btnAbandon.transform.FindChild("btn_txt").GetComponent<Text>();
		txtAbandon.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33209");
		
		Text txtCancel = m_controls.m_btnCancel.transform.FindChild("btn_txt").GetComponent<Text>();
		txtCancel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33210");
		
		m_controls.m_btnAbandon.onClick.AddListener(OnClickAbandon);
		m_controls.m_btnCancel.onClick.AddListener(OnClickCancel);
		// The close button shares the cancel handler, so both just close without sending anything.
		m_controls.m_btnClose.onClick.AddListener(OnClickCancel);		
	}
	
	private void OnClickAbandon()
	{
		// remove quest from progress
		long questID = m_quest.m_questDefinition.m_id;
		
		// A non-positive ID skips the request but still closes the dialog.
		if (questID > 0)
		{
			GS_QUESTSYS_TRANSITION_REQ request = new GS_QUESTSYS_TRANSITION_REQ();
			request.i64QuestID = questID;
			request.ui8TransitionEvent = 15;
				
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GSC_QUESTSYS_TRANSITION_REQ, request);	
		}
			
		// Clears every abandon listener, so this form instance sends no further requests from that
		// button.
		m_controls.m_btnAbandon.onClick.RemoveAllListeners();
		Close();
	}

	private void OnClickCancel()
	{
		Close();
	}
	
	public void SetInfo(NkSoldierInfo solInfo, QuestSystem.Quest q)
	{
		m_quest = q;
		m_kSolInfo = solInfo;
		
		string body = string.Empty;
		// Fills the CharacterName parameter of the localized template with the soldier's name,
		// writing the result into body.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref body,
		                                 new object[] { NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33220"), "CharacterName", m_kSolInfo.GetName() });
		m_controls.m_txtBody.text = body;
		m_controls.m_txtLowerBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(string.Empty);
		
		// setting up small soldier slot of solInfo
		m_txtSoldierName.text = m_kSolInfo.GetName().ToUpper();
		string classCode = m_kSolInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
		m_imgSoldierClassIcon.sprite = SpriteSheetCommon.GetClassSprite(classCode);
		m_imgSoldierRpsIcon.sprite = SpriteSheetCommon.GetRPSSprite(m_kSolInfo.GetRPS());
		
		Color solClassColor = SpriteSheetCommon.GetClassColor(classCode);
		Color inactiveStarColor = m_imgRankStars[4].color; // using star 5's color for inactive color
		byte soldierRank = m_kSolInfo.GetRank();
		
		for (int i = 0; i < 5; i++)
		{
			// A star is lit when rank exceeds its index: rank 3 colors stars 0, 1 and 2 with the
			// class color and leaves 3 and 4 inactive.
			m_imgRankStars[i].color = soldierRank > i ? solClassColor : inactiveStarColor;
		}
		
		m_txtSoldierLevel.text = TextHelper.Display(m_kSolInfo.GetLevel());
		
		// setting up solider image
		ItemTexture_UGUI soldierImageTexture = m_imgSoldierPortrait.GetComponent<ItemTexture_UGUI>();
		// The texture component is added only once, so later SetInfo calls reuse it.
		if (soldierImageTexture == null)
		{
			soldierImageTexture = m_imgSoldierPortrait.gameObject.AddComponent<ItemTexture_UGUI>();
		}
		
		soldierImageTexture.SetSolImageTexture(UnityForms.eCharImageType.SMALL, m_kSolInfo.GetCharKind(), m_kSolInfo.GetRank());
		
		// assigning quest data
		// Queststring.description is the mission title (i.e. Free the ***** Forest)
		m_txtQuestTitle.text = m_quest.m_questDefinition.m_description;
		
		// Mission description (i.e. Battle the monsters in ***** Forest and claim your prize!)
		if (m_quest.m_idsToStates.ContainsKey(m_quest.m_curState))
		{
			QuestSystem.StateDefinition stateDef = m_quest.m_idsToStates[m_quest.m_curState];
			m_txtQuestDesc.text = stateDef.m_desc;
		}
		else
		{
			// Falls back to empty when the current state id has no definition.
			m_txtQuestDesc.text = string.Empty;
		}
	}
}
