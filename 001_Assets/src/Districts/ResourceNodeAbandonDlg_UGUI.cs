/*
 * Shows a confirmation popup for giving up a captured resource node and, when confirmed, sends an
 * abandon request to the game server. The caller must call SetInfo and then Refresh. SetInfo only
 * stores the soldier, territory ID, node record and captured index. Refresh uses them to fill the
 * header, node name, icon, timer and soldier slots. Each frame, Update counts the stored remaining
 * seconds down and redraws the timer fields. ResourceNodeAbandonDlg_Controls holds the widget
 * references set on the prefab, which InitializeComponent fetches from the panel once.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityForms;
using GAME;
using PROTOCOL.GAME;
using PROTOCOL;

/// <summary>
/// Widget references are assigned on the prefab; the form does not create them and reaches them
/// through the panel's instance of this component.
/// </summary>
public class ResourceNodeAbandonDlg_Controls : MonoBehaviour
{
	public Button m_btnClose;
	public Button m_btnAbandon;
	public Button m_btnCancel;

	public Text m_txtHeader;

	public Text m_lblBody;
	public Text m_lblResourcesLeft;
	public Text m_lblTimeLeft;
	public Text m_lblCollectionRate;
	public Text m_lblClanBonusActive;
	public Text m_lblSoldiersOnThisNode;
	public Text m_lblWarning;

	public Text m_txtNodeName;
	public Text m_txtNodeResourcesLeft;
	public Text m_txtNodeTimeLeft;
	public Text m_txtNodeCollectionRate;
	public Text m_txtNodeCollectionRateClanBonus;

	public Image m_imgResourceTypeIcon;

	public Slider m_sldResourcesLeft;

	/// <summary>
	/// Portrait slots that RefreshSoldiers fills in order; each slot needs children named
	/// "portrait" and "class".
	/// </summary>
	public GameObject[] m_goSoldiers;

	private void Start()
	{
		
	}

	private void Update()
	{
		
	}
}

public class ResourceNodeAbandonDlg_UGUI : Form_UGUI
{
	ResourceNodeAbandonDlg_Controls m_controls;

	/// <summary>
	/// Soldier whose name goes into the header; Refresh draws nothing while this or the node record
	/// is null.
	/// </summary>
	NkSoldierInfo m_solInfo;

	private long m_territoryID;
	private WORLDMAP_TERRITORY_RESOURCE_INFO m_resourceNodeInfo;
	private short m_capturedIndex;

	/// <summary>
	/// Seconds left on the node. Refresh sets it from the node record and UpdateTimeLeft lowers it
	/// by frame time, so the display counts down without new server data.
	/// </summary>
	private float m_fTimeRemaining;

	/// <summary>
	/// Loads the popup prefab on the main layer and caches its controls component, which
	/// SetComponent and every refresh rely on.
	/// </summary>
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Main/Popup_Resource_Node_Abandon", FormLayer_UGUI.MAIN);
		this.ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		m_controls = Panel.GetComponent<ResourceNodeAbandonDlg_Controls>();
	}

	public override void SetComponent()
	{
		m_controls.m_lblBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33201");
		m_controls.m_lblResourcesLeft.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33202");
		m_controls.m_lblTimeLeft.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33203");
		m_controls.m_lblCollectionRate.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33204");
		m_controls.m_lblClanBonusActive.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33206");
		m_controls.m_lblSoldiersOnThisNode.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33207");
		m_controls.m_lblWarning.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33208");

		m_controls.m_btnAbandon.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33209");
		m_controls.m_btnCancel.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33210");

		// Handlers are added each time this runs, so it should run once per form; OnClickAbandon
		// later removes the abandon handler.
		m_controls.m_btnAbandon.onClick.AddListener(OnClickAbandon);
		m_controls.m_btnCancel.onClick.AddListener(OnClickCancel);
		m_controls.m_btnClose.onClick.AddListener(OnClickClose);
	}

	public override void Update()
	{
		base.Update();

		UpdateTimeLeft();
	}

	private void UpdateTimeLeft()
	{
		m_fTimeRemaining -= Time.deltaTime;

		RefreshTimeLeft();
	}

	private void RefreshTimeLeft()
	{
		// Minutes are rounded seconds divided by 60, then truncated, and resources are minutes
		// times the hourly rate over 60; e.g. 3725.4 s becomes 3725 / 60 = 62.08, then 62, and at
		// a rate of 120 that gives 62 * 2 = 124.
		int iMinutesRemaining = (int)(Mathf.Round(m_fTimeRemaining) / 60.0f);
		long iResourcesRemaining = (long)Mathf.Round(iMinutesRemaining * (m_resourceNodeInfo.nHarvestRate / 60.0f));

		m_controls.m_txtNodeResourcesLeft.text = TextHelper.Display(iResourcesRemaining);
		m_controls.m_txtNodeTimeLeft.text = TextHelper.SecondsToTimeLeft((int)m_fTimeRemaining, true);
		m_controls.m_txtNodeCollectionRate.text = m_resourceNodeInfo.nHarvestRate.ToString() + "/h";
		// The slider spans the node's full time limit, so its fill shows the share of time still
		// left, tinted by resource type.
		m_controls.m_sldResourcesLeft.maxValue = m_resourceNodeInfo.nTimeLimit;
		m_controls.m_sldResourcesLeft.value = m_fTimeRemaining;
		m_controls.m_sldResourcesLeft.transform.FindChild("fill").GetComponent<Image>().color = SpriteSheetCommon.GetColorByResourceNodeType((eRESOURCE_NODE_TYPE)m_resourceNodeInfo.nResourceType);
	}

	private void OnClickAbandon()
	{
		GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ kPakcet = new GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ();
		kPakcet.lTerritoryID = m_territoryID;
		kPakcet.nPositionID = m_resourceNodeInfo.nPositionIndex;
		kPakcet.sNodeIndex = m_capturedIndex;
		PROTOCOL.SendPacket.GetInstance().SendObject(ID.eGAME_PACKET_ID.GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ, kPakcet);

		// Clearing the listeners makes later clicks send nothing, so this dialog sends at most one
		// request; the form itself stays open.
		m_controls.m_btnAbandon.onClick.RemoveAllListeners();
	}

	private void OnClickCancel()
	{
		this.Close();
	}

	private void OnClickClose()
	{
		this.Close();
	}

	public void SetInfo(NkSoldierInfo solInfo, long territoryID, WORLDMAP_TERRITORY_RESOURCE_INFO resourceNodeInfo, short capturedIndex)
	{
		m_solInfo = solInfo;
		m_resourceNodeInfo = resourceNodeInfo;
		m_territoryID = territoryID;
		m_capturedIndex = capturedIndex;
	}

	public void Refresh()
	{
		if (m_solInfo == null)
			return;

		if (m_resourceNodeInfo == null)
			return;

		string szNText = string.Empty;
		string solName = m_solInfo.GetCharKindInfo().GetName().ToUpper();
		// The placeholder named CharacterName in the interface text is replaced by the soldier's
		// name in upper case.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref szNText, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33200"), "CharacterName", solName);
		m_controls.m_txtHeader.text = szNText;

		// The name arrives as a char array padded with null characters, which TrimEnd strips
		// before display.
		string nodeName = new string(m_resourceNodeInfo.szName);
		nodeName = nodeName.TrimEnd('\0');
		m_controls.m_txtNodeName.text = nodeName;

		// Remaining time is the limit minus the time already used; e.g. a limit of 7200 and 1800
		// used give 5400 seconds.
		m_fTimeRemaining = m_resourceNodeInfo.nTimeLimit - m_resourceNodeInfo.nTimeUsed;

		RefreshTimeLeft();
		
		m_controls.m_imgResourceTypeIcon.color = SpriteSheetCommon.GetColorByResourceNodeType((eRESOURCE_NODE_TYPE)m_resourceNodeInfo.nResourceType);
		m_controls.m_imgResourceTypeIcon.sprite = SpriteSheetCommon.GetSpriteByResourceNodeType((eRESOURCE_NODE_TYPE)m_resourceNodeInfo.nResourceType);

		RefreshSoldiers();
	}

	private void RefreshSoldiers()
	{
		// All slots are hidden first so soldiers from an earlier refresh do not stay visible.
		for (int i = 0; i < m_controls.m_goSoldiers.Length; ++i)
		{
			m_controls.m_goSoldiers[i].SetActive(false);
		}

		// One index runs through both loops, so soldiers from the ready list take the slots after
		// those from the current soldier list.
		int index = 0;

		// 현재 유저 캐릭터 정찰대 정보 읽기
		//현재 정찰대--------------------------------------
		NrPersonInfoUser kMyUserInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)PublicMethod.GetCurrentUserSelectIndex());
		NrSoldierList solList = kMyUserInfo.GetSoldierList();
		foreach (NkSoldierInfo solInfo in solList.m_kSolInfo)
		{
			// Only soldiers placed on a resource node at this node's position index are shown.
			if (solInfo.GetSolPosType() != (byte)ITEM.eGET_TYPE.RESOURCE_NODE)
				continue;

			if (solInfo.GetResourceNodePosIndex() != m_resourceNodeInfo.nPositionIndex)
				continue;

			GameObject goAddSol = m_controls.m_goSoldiers[index];
			goAddSol.SetActive(true);

			ItemTexture_UGUI sprite_Sol = goAddSol.transform.FindChild("portrait").GetComponent<ItemTexture_UGUI>();
			// The portrait component is added on first use when the slot has none.
			if(sprite_Sol == null)
			{
				sprite_Sol = goAddSol.transform.FindChild("portrait").gameObject.AddComponent<ItemTexture_UGUI>();
			}
			sprite_Sol.SetSolImageTexture(UnityForms.eCharImageType.SMALL, solInfo.GetCharKind(), (int)solInfo.GetRank());

			string strClassCode = solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
			goAddSol.transform.FindChild("class").GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite(strClassCode);
			index++;
		}

		//예비 정찰대
		NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
		// The ready list is filtered the same way as the current list; soldiers with position type
		// 0 are skipped first.
		foreach (NkSoldierInfo solInfo in readySolList.GetList().Values)
		{
			if (0 == solInfo.GetSolPosType())
				continue;

			if (solInfo.GetSolPosType() != (byte)ITEM.eGET_TYPE.RESOURCE_NODE)
				continue;

			if (solInfo.GetResourceNodePosIndex() != m_resourceNodeInfo.nPositionIndex)
				continue;

			GameObject goAddSol = m_controls.m_goSoldiers[index];
			goAddSol.SetActive(true);
			
			ItemTexture_UGUI sprite_Sol = goAddSol.transform.FindChild("portrait").GetComponent<ItemTexture_UGUI>();
			if(sprite_Sol == null)
			{
				sprite_Sol = goAddSol.transform.FindChild("portrait").gameObject.AddComponent<ItemTexture_UGUI>();
			}
			sprite_Sol.SetSolImageTexture(UnityForms.eCharImageType.SMALL, solInfo.GetCharKind(), (int)solInfo.GetRank());

			string strClassCode = solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
			goAddSol.transform.FindChild("class").GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite(strClassCode);
			index++;
		}
	}
}
