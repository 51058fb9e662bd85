using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using PROTOCOL;
using PROTOCOL.GAME;
using GAME;
using QuestSystem;
using UnityForms;

public class BattleLoadoutDlg_UGUI : Form_UGUI
{
	public delegate void OnClickLoadoutButton();

    private BattleLoadoutDlg_Controls m_controls;

    private SquadManager m_squadManager;

    private GAME.eEQUIP_ITEM m_selectedGearSlot;

    private long m_questID;
    private short m_squadMin;
    private short m_squadMax;

	private int m_resourceTerritoryID;
	private int m_resourcePositionID;
	private int m_resourceNodeIndex;
	private int m_resourceNodeSlots;

	private long m_resourceNodeLayout;

	private WORLDMAP_TERRITORY_RESOURCE_INFO m_resourceNodeInfo;

	private eSQUAD_TYPE m_selectedSquadType = eSQUAD_TYPE.SQUAD_NONE;
	private int m_selectedSurvivorGridPos = -1;

	private int m_campaignCategory;
	private int m_campaignChapter;
	private int m_campaignMission;
	private Mission m_MissionInfo;

	private int m_pvpEnergyRequired;

	private bool m_bShowWalletOnExit;

	private OnClickLoadoutButton m_onClickAttack;

	private string m_questFilterReq = string.Empty;

	private string m_questNameId = string.Empty;

	private GameObject m_gridUpRef;
	private GameObject m_gridDownRef;
	public GameObject GridUpRef
	{
		get { return m_gridUpRef; }
	}
	public GameObject GridDownRef
	{
		get { return m_gridDownRef; }
	}

	private int m_opponentELO;
	private int m_opponentSquadPower;

	private List<GameObject> m_gearButtons = new List<GameObject>();

	private static int[] creationOrderArray = new int[9]
	{
		(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_RIGHT,
		(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_RIGHT,
		(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_CENTER,
		(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_CENTER,
		(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_LEFT,
		(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_LEFT,
		(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_FLANKER,
		(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_FLANKER,
		(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_VANGUARD
	};

	public int GetNodeSlots()
	{
		return m_resourceNodeSlots;
	}

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Battle/Loadout_New", FormLayer_UGUI.MAIN);
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;

        m_controls = Panel.GetComponent<BattleLoadoutDlg_Controls>();

        m_squadManager = new SquadManager();
        m_squadManager.Init();
        m_squadManager.SetSaveCallback(OnSquadSaveDone);

        PlayerWalletDlg_UGUI walletDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_WALLET_DLG) as PlayerWalletDlg_UGUI;
        if (walletDlg != null && walletDlg.Panel.activeSelf == true)
        {
            m_bShowWalletOnExit = true;
        }
        PlayerWalletDlg_UGUI.HideWallet();
    }

    public override void SetComponent()
    {
        m_controls.m_btnBack.onClick.AddListener(OnClickBack);
        m_controls.m_btnAutoSet.onClick.AddListener(OnClickAutoSet);
        m_controls.m_btnAttack.onClick.AddListener(OnClickAttack);

        m_controls.m_lblPrepareForBattle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33040");
        m_controls.m_lblEquippedGear.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33041");
		m_controls.m_lblResourceNodeWarning.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33048");

        m_controls.m_btnAutoSet.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33044");

        m_controls.m_goGearTemplateEquipped.SetActive(false);
        m_controls.m_goGearTemplateEmpty.SetActive(false);
        m_controls.m_goGearTemplateLocked.SetActive(false);

        m_controls.m_pveEnergy.SetComponent(true);
        m_controls.m_pvpEnergy.SetComponent(true);

        RefreshEquippedGear();
        UpdateEnergy();

        NrTSingleton<StateTracker>.Instance.PushActivityInstanceID();
    }

    public override void OnClose()
    {
        SurvivorPositioningHelper.m_bIsPracticeBattle = false;
        base.OnClose();

        if (m_bShowWalletOnExit == true)
        {
            PlayerWalletDlg_UGUI.ShowWallet();
        }
    }

    public override void Update()
    {
        base.Update();
    }

	public void UpdateEnergy()
	{
		UpdatePVEEnergy();
		UpdatePVPEnergy();
	}

	public eSQUAD_TYPE GetSelectedSquadType()
	{
		return m_selectedSquadType;
	}

    private void OnClickBack()
    {
        Close();

        NrTSingleton<StateTracker>.Instance.PopActivityInstanceID();

        if (m_questID > 0)
        {
            GS_QUESTSYS_TRANSITION_REQ p = new GS_QUESTSYS_TRANSITION_REQ();
            p.i64QuestID = m_questID;
            p.ui8TransitionEvent = 10;
            SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GSC2S_QUESTSYS_TRANSITION_REQ, p);
        }
    }

    private void OnClickAutoSet()
    {
        m_squadManager.DoAutoFormation();
        GenerateGrid();
        CheckIfSelected();
    }

    private void OnClickEditGear()
    {
    }

    private void OnClickAttack()
    {
        bool bEmpty = m_squadManager.IsSquadEmpty(m_selectedSquadType);
        if( bEmpty == true )
        {
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("2999"), SYSTEM_MESSAGE_TYPE.SELECT_1_MESSAGE );
            return;
        }

        m_squadManager.Save();
    }

	private void OnClickAttackQuest()
	{
        if (m_squadManager.IsSquadEmpty(m_selectedSquadType))
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("2999"), SYSTEM_MESSAGE_TYPE.SELECT_1_MESSAGE);
			return;
		}

		GS_QUESTSYS_BATTLE_SETSOL_REQ p = new GS_QUESTSYS_BATTLE_SETSOL_REQ();
		p.i64QuestID = m_questID;
		p.i64PersonID = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;

		// if filterReq.size() > 0 then
		// char_kind of the character for contract. 
		// This character must be a member of Squad.
		bool bIsInclude = false;

		short num = 0;
		if (string.IsNullOrEmpty(m_questFilterReq))
			bIsInclude = true;

		int index = 0;
		Dictionary<int, NkSoldierInfo> squadMap = m_squadManager.GetSquadMap(eSQUAD_TYPE.SQUAD_TERRITORY);
		foreach (KeyValuePair<int, NkSoldierInfo> kPair in squadMap)
		{
			NkSoldierInfo nkSoldierInfo = kPair.Value;
			if (nkSoldierInfo != null && nkSoldierInfo.GetSolID() > 0L)
			{
				bIsInclude = (bIsInclude || nkSoldierInfo.GetCharKindInfo().GetCode() == m_questFilterReq);
				p.lTerritorySolID[index] = nkSoldierInfo.GetSolID();
				p.sTerrSolPos[index] = (short)kPair.Key;
				++index;
				++num; // Squad Size
			}
		}

		Battle.QuestName = m_questNameId;
		if (bIsInclude && num >= m_squadMin && num <= m_squadMax)
		{
            NrTSingleton<StateTracker>.Instance.PushBattleRequest(eBattleType.eBattleType_QUEST, m_selectedSquadType, m_squadManager.CalcSquadOVR(m_selectedSquadType),
                NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().InfinityBattle_Rank, squadMap, "contract_" + m_questID.ToString(), -1, -1, -1);

			SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GSC2S_QUESTSYS_BATTLE_SETSOL_REQ, p);
		}

		if( m_onClickAttack != null )
		{
			m_onClickAttack();
		}
	}

	private void OnClickAttackResourceNode()
	{
		if (m_squadManager.IsSquadEmpty(m_selectedSquadType))
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("2999"), SYSTEM_MESSAGE_TYPE.SELECT_1_MESSAGE);
			return;
		}

		GS_WORLDMAP_TERRITORY_RESOURCE_ENGAGE_REQ req = new GS_WORLDMAP_TERRITORY_RESOURCE_ENGAGE_REQ();
		req.lTerritoryID = m_resourceTerritoryID;
		req.nPositionID = m_resourcePositionID;
		req.sNodeIndex = (short)m_resourceNodeIndex;

		int index = 0;
		Dictionary<int, NkSoldierInfo> squadMap = m_squadManager.GetSquadMap(eSQUAD_TYPE.SQUAD_RESOURCE_NODE);
		foreach (KeyValuePair<int, NkSoldierInfo> kPair in squadMap)
		{
			NkSoldierInfo nkSoldierInfo = kPair.Value;
			if (nkSoldierInfo != null && nkSoldierInfo.GetSolID() > 0L)
			{
				req.lTerritorySolID[index] = nkSoldierInfo.GetSolID();
				req.sTerrSolPos[index] = (short)kPair.Key;

				++index;
			}
		}
		
		Battle.IsResourceNode = true;
		Battle.NodePlateLayout = m_resourceNodeLayout;

		if (m_resourceNodeInfo.lPerson1ID > 0L)
		{
			Battle.IsPVP = true;
            NrTSingleton<StateTracker>.Instance.PushBattleRequest(eBattleType.eBattleType_PVP_RESOURCE_NODE, m_selectedSquadType, m_squadManager.CalcSquadOVR(m_selectedSquadType),
                NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().InfinityBattle_Rank, squadMap, null, m_resourceNodeInfo.lPerson1ID, m_opponentSquadPower, m_opponentELO);
		}
		else
		{
			Battle.IsPVP = false;
            NrTSingleton<StateTracker>.Instance.PushBattleRequest(eBattleType.eBattleType_PVE_RESOURCE_NODE, m_selectedSquadType, m_squadManager.CalcSquadOVR(m_selectedSquadType),
                NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().InfinityBattle_Rank, squadMap, null, -1, -1, -1);
		}

		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_WORLDMAP_TERRITORY_RESOURCE_ENGAGE_REQ, req);

		// Set data for when we redirect to Resource Node View
		PlayerPrefs.SetInt("RESOURCE_ENGAGE_TERRITORY_ID", 0);
		PlayerPrefs.SetInt("resource_node_goto_node", req.sNodeIndex);
	}

    private void OnToggleOnlyGearOwned(bool isOn)
    {
    }

    private void OnClickCloseEditGear()
    {
        RefreshEquippedGear();
    }

    public void SetSquadType(eSQUAD_TYPE squadType)
    {
        m_selectedSquadType = squadType;
        m_squadManager.SetSelectedSquadType(squadType);
        GenerateGrid();
    }

    private void GenerateGrid()
    {
        GameObject goGridSquare;
        int soldierCount = 0;

        for (int b = 0; b < 9; b++)
        {
			int gridPos = creationOrderArray[b];
			NkSoldierInfo solInfo = GetSolInfoFromGridPos(gridPos);

			if (solInfo != null && solInfo.GetSolID() > 0)
			{
				soldierCount++;
			}
        }

        m_controls.m_btnAttack.gameObject.SetActive(soldierCount > 0);
        m_controls.m_btnAttackDisabled.gameObject.SetActive(soldierCount <= 0);

        for (int a = 0; a < 9; a++)
        {
            goGridSquare = m_controls.m_goGridSquares[a];

            Transform xformEmpty = goGridSquare.transform.FindChild("empty");
            Transform xformButtonAdd = goGridSquare.transform.FindChild("empty/add");
            Transform xformSoldier = goGridSquare.transform.FindChild("soldier");

			int gridPos = creationOrderArray[a];
			NkSoldierInfo solInfo = GetSolInfoFromGridPos(gridPos);

			if (solInfo != null && solInfo.GetSolID() > 0)
            {
                xformEmpty.gameObject.SetActive(true);
                xformButtonAdd.gameObject.SetActive(false);
                xformSoldier.gameObject.SetActive(false);

                Toggle toggle = xformSoldier.GetComponent<Toggle>();
                toggle.onValueChanged.RemoveAllListeners();
                toggle.onValueChanged.AddListener((isOn) =>
                {
                    if (isOn)
                    {
                        SelectSurvivor(solInfo);
                    }
                    else
                    {
                        CheckIfSelected();
                    }
                });
                toggle.isOn = false;

                ItemTexture_UGUI imgProfile = goGridSquare.transform.FindChild("soldier/profile").GetComponent<ItemTexture_UGUI>();
                if (imgProfile == null)
                {
                    imgProfile = goGridSquare.transform.FindChild("soldier/profile").gameObject.AddComponent<ItemTexture_UGUI>();
                }

                imgProfile.SetSolImageTexture(eCharImageType.SMALL, solInfo.GetCharKind(), (int)solInfo.GetRank(), false,
                    () =>
                    {
                        xformEmpty.gameObject.SetActive(false);
                        xformButtonAdd.gameObject.SetActive(true);
                        xformSoldier.gameObject.SetActive(true);
                    }
                );

                string classCode = solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;

                foreach (Transform child in goGridSquare.transform.FindChild("soldier/profile"))
                {
                    child.gameObject.SetActive(false);
                }

                goGridSquare.transform.FindChild("soldier/img_class").GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite(classCode);

                ManageSquads_DragHandler soldierDragHandler = goGridSquare.GetComponent<ManageSquads_DragHandler>();
                if (soldierDragHandler != null)
                {
                    soldierDragHandler.enabled = true;
                }
			}
			else
			{
				xformEmpty.gameObject.SetActive(true);
				xformSoldier.gameObject.SetActive(false);

				GameObject imgEmpty = goGridSquare.transform.FindChild("empty").gameObject;
				if (soldierCount >= GetMaxSolCount(m_selectedSquadType))
				{
					imgEmpty.transform.Find("add").gameObject.SetActive(false);
					imgEmpty.GetComponent<Button>().onClick.RemoveAllListeners();
				}
				else
				{
					imgEmpty.SetActive(true);
					imgEmpty.transform.Find("add").gameObject.SetActive(true);

					imgEmpty.GetComponent<Button>().onClick.RemoveAllListeners();
					imgEmpty.GetComponent<Button>().onClick.AddListener(() =>
					{
						SelectEmptyGridPos(gridPos);
					});
				}

				ManageSquads_DragHandler soldierDragHandler = goGridSquare.GetComponent<ManageSquads_DragHandler>();
				if (soldierDragHandler != null)
				{
					soldierDragHandler.enabled = false;
				}
			}

            goGridSquare.SetActive(true);
        }

        RefreshSquadStats(m_selectedSquadType);
    }

    private void SelectEmptyGridPos(int gridPos)
    {
        m_selectedSurvivorGridPos = gridPos;

		Dictionary<int, NkSoldierInfo> campaignSquad = m_squadManager.GetSquadMap(eSQUAD_TYPE.SQUAD_CAMPAIGN);
		Dictionary<int, NkSoldierInfo> attackSquad = m_squadManager.GetSquadMap(eSQUAD_TYPE.SQUAD_RAID_ATTACK);
		Dictionary<int, NkSoldierInfo> defenseSquad = m_squadManager.GetSquadMap(eSQUAD_TYPE.SQUAD_RAID_DEFENSE);
		Dictionary<int, NkSoldierInfo> resourceNodeSquad = m_squadManager.GetSquadMap(eSQUAD_TYPE.SQUAD_RESOURCE_NODE);
		Dictionary<int, NkSoldierInfo> questSquad = m_squadManager.GetSquadMap(eSQUAD_TYPE.SQUAD_TERRITORY);

        CharacterSelectorDlg_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CHARACTER_SELECTOR_DLG) as CharacterSelectorDlg_UGUI;
        if (form != null)
        {
			switch (m_selectedSquadType)
			{
				case eSQUAD_TYPE.SQUAD_CAMPAIGN:
					form.SetSquadTypeString(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32922"));
					form.SetSquadMaps(campaignSquad, campaignSquad, attackSquad, defenseSquad);
					break;
				case eSQUAD_TYPE.SQUAD_RAID_ATTACK:
					form.SetSquadTypeString(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32923"));
					form.SetSquadMaps(attackSquad, campaignSquad, attackSquad, defenseSquad);
					break;
				case eSQUAD_TYPE.SQUAD_RAID_DEFENSE:
					form.SetSquadTypeString(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32924"));
					form.SetSquadMaps(defenseSquad, campaignSquad, attackSquad, defenseSquad);
					break;
				case eSQUAD_TYPE.SQUAD_RESOURCE_NODE:
					form.SetSquadTypeString(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32925"));
					form.SetSquadMaps(resourceNodeSquad, campaignSquad, attackSquad, defenseSquad);
					form.SetResourceNode(true);
					break;
				case eSQUAD_TYPE.SQUAD_TERRITORY:
					form.SetSquadTypeString(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203092"));
					form.SetSquadMaps(questSquad, campaignSquad, attackSquad, defenseSquad);
					break;
			}
            form.SetCallbacks(OnCharacterSelected, OnCloseCharacterSelector);
            form.SetData();
        }
    }

    public void OnCloseCharacterSelector()
    {
        m_selectedSurvivorGridPos = -1;
    }

    public void OnCharacterSelected(NkSoldierInfo selectedCharacter)
    {
        m_squadManager.AddSurvivor(selectedCharacter, m_selectedSurvivorGridPos);
        GenerateGrid();

        int newIndex = GetIndexFromGridPos(m_selectedSurvivorGridPos);
        SelectSoldierAtGridIndex(newIndex);
    }

	private int GetSelectedSoldierIndex()
	{
		for (int a = 0; a < 9; a++)
		{
			Transform xformChild = m_controls.m_goGridSquares[a].transform.FindChild("soldier");
			if (xformChild.gameObject.activeSelf == true)
			{
				Toggle toggle = xformChild.GetComponent<Toggle>();
				if (toggle.isOn == true)
				{
					return a;
				}
			}
		}
		return -1;
	}

    private void CheckIfSelected()
    {
        for (int a = 0; a < 9; a++)
        {
            Transform xformChild = m_controls.m_goGridSquares[a].transform.FindChild("soldier");
            if (xformChild.gameObject.activeSelf == true)
            {
                Toggle toggle = xformChild.GetComponent<Toggle>();
                if (toggle.isOn == true)
                {
                    return;
                }
            }
        }

        m_controls.m_txtSoldierFooter.gameObject.SetActive(true);
        m_controls.m_goSoldier.SetActive(false);
    }

    private void SelectSurvivor(NkSoldierInfo solInfo)
    {
        m_controls.m_txtSoldierFooter.gameObject.SetActive(false);

        ItemTexture_UGUI imgProfile = m_controls.m_goSoldier.transform.Find("profile").GetComponent<ItemTexture_UGUI>();
        if (imgProfile == null)
        {
            imgProfile = m_controls.m_goSoldier.transform.FindChild("profile").gameObject.AddComponent<ItemTexture_UGUI>();
        }

        imgProfile.SetSolImageTexture(eCharImageType.SMALL, solInfo.GetCharKind(), (int)solInfo.GetRank(), false, null);

        m_controls.m_goSoldier.transform.Find("info/character_txt").GetComponent<Text>().text = solInfo.GetName().ToUpper();
        m_controls.m_goSoldier.transform.Find("info/class_img").GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite(solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE);
        m_controls.m_goSoldier.transform.Find("info/lvl_txt").GetComponent<Text>().text = TextHelper.Display((int)(solInfo.GetLevel()));

        Color colorClass = SpriteSheetCommon.GetClassColor(solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE);
        Color colorDefault = m_controls.m_goSoldier.transform.Find("info/Rank/star_5").GetComponent<Image>().color;
        int rank = solInfo.GetRank();
        for (int a = 1; a <= 5; a++)
        {
            if (a > rank)
            {
                m_controls.m_goSoldier.transform.Find("info/Rank/star_" + a.ToString()).GetComponent<Image>().color = colorDefault;
            }
            else
            {
                m_controls.m_goSoldier.transform.Find("info/Rank/star_" + a.ToString()).GetComponent<Image>().color = colorClass;
            }
        }

        m_controls.m_goSoldier.transform.Find("info/class_txt").GetComponent<Text>().color = colorClass;
        m_controls.m_goSoldier.transform.Find("info/class_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromRPS((short)solInfo.GetRPS()) + " " + NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(solInfo.GetCharKindInfo().GetCHARKIND_INFO().TEXTKEY_SUBCLASS);

        m_controls.m_goSoldier.transform.Find("info/ovr_current/ovr_txt").GetComponent<Text>().text = TextHelper.Display(solInfo.ComputeCombatPower());
        eCharRPSType eRPS = solInfo.GetRPS();
        m_controls.m_goSoldier.transform.Find("info/rps/rps_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromRPS(eRPS);
        m_controls.m_goSoldier.transform.Find("info/rps/rps_icon").GetComponent<Image>().sprite = SpriteSheetCommon.GetRPSSprite(eRPS);

        m_controls.m_btnSoldierOVR.SetTooltipCreationFunction(() =>
            {
                NrTSingleton<TooltipManager>.Instance.DisplayOVRTooltip(solInfo);

                RectTransform rtOVR = m_controls.m_btnSoldierOVR.GetComponent<RectTransform>();

                Vector2 v2Size = new Vector2(0, 0);
                Vector3 scale = rtOVR.localScale;
                Transform parent = rtOVR.parent;

                while (parent != null)
                {
                    scale.x *= parent.localScale.x;
                    scale.y *= parent.localScale.y;
                    scale.z *= parent.localScale.z;

                    parent = parent.parent;
                }

                if (rtOVR != null)
                {
                    v2Size = rtOVR.rect.size;
                    v2Size.x *= scale.x;
                    v2Size.y *= scale.y;
                }

                NrTSingleton<TooltipManager>.Instance.SetTooltipPos(rtOVR.position, v2Size, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP, false);
           });

        m_controls.m_btnSoldierRPS.SetTooltipCreationFunction(() =>
            {
                NrTSingleton<TooltipManager>.Instance.DisplayRPSTooltip(solInfo);

                RectTransform rtRPS = m_controls.m_btnSoldierRPS.GetComponent<RectTransform>();

                Vector2 v2Size = new Vector2(0, 0);
                Vector3 scale = rtRPS.localScale;
                Transform parent = rtRPS.parent;

                while (parent != null)
                {
                    scale.x *= parent.localScale.x;
                    scale.y *= parent.localScale.y;
                    scale.z *= parent.localScale.z;

                    parent = parent.parent;
                }

                if (rtRPS != null)
                {
                    v2Size = rtRPS.rect.size;
                    v2Size.x *= scale.x;
                    v2Size.y *= scale.y;
                }

                NrTSingleton<TooltipManager>.Instance.SetTooltipPos(rtRPS.position, v2Size, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP, false);
            });


        m_controls.m_goSoldier.SetActive(true);
    }

	private NkSoldierInfo GetSolInfoFromGridPos(int gridPos)
	{
		Dictionary<int, NkSoldierInfo> squadMap = m_squadManager.GetSquadMap(m_selectedSquadType);

		if( squadMap.ContainsKey(gridPos) == true )
		{
			return squadMap[gridPos];
		}

		return null;
	}

    private bool IsGearEquipSlotUnlocked(eEQUIP_ITEM equipSlot)
    {
        return true;
    }

    public void RefreshEquippedGear()
    {
        foreach (Transform xformChild in m_controls.m_goGearTemplateEquipped.transform.parent)
        {
            if (xformChild.gameObject != m_controls.m_goGearTemplateEquipped &&
                xformChild.gameObject != m_controls.m_goGearTemplateEmpty &&
                xformChild.gameObject != m_controls.m_goGearTemplateLocked)
            {
                GameObject.Destroy(xformChild.gameObject);
            }
        }

        m_gearButtons.Clear();
        SetEquippedGear(eEQUIP_ITEM.EQUIP_ITEM_WEAPON);
        SetEquippedGear(eEQUIP_ITEM.EQUIP_ITEM_SHIELD);
        SetEquippedGear(eEQUIP_ITEM.EQUIP_ITEM_PATCH);
    }

    private void SetEquippedGear(eEQUIP_ITEM equipSlot)
    {
        NrCharUser user = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
        NrPersonInfoBase pib = user.GetPersonInfo();
        NkSoldierInfo curSoldier = pib.GetSoldierInfoFromSolID(pib.GetBasicInfo().m_nSolID);

        GameObject obj = null;
        if (IsGearEquipSlotUnlocked(equipSlot) == true)
        {
            GAME.ITEM itemInfo = curSoldier.GetEquipItem((int)equipSlot);
            if (itemInfo.m_nItemID > 0)
            {
                obj = GameObject.Instantiate(m_controls.m_goGearTemplateEquipped) as GameObject;
                GameObject goIcon = obj.transform.FindChild("icon").gameObject;
                ITEMINFO item_info = NrTSingleton<ItemManager>.Instance.GetItemInfo(itemInfo.m_nItemUnique);
                goIcon.GetComponent<Image>().sprite = SpriteSheetCommon.GetCompoundSprite(item_info.m_strIconFile);
            }
            else
            {
                obj = GameObject.Instantiate(m_controls.m_goGearTemplateEmpty) as GameObject;
            }
        }
        else
        {
            obj = GameObject.Instantiate(m_controls.m_goGearTemplateLocked) as GameObject;
        }

        obj.SetActive(true);
        obj.transform.SetParent(m_controls.m_goGearTemplateLocked.transform.parent);
        obj.GetComponent<Toggle>().onValueChanged.AddListener((isOn) =>
            {
                if (isOn == true)
                {
                    OnSelectGearSlot(equipSlot);
                }
            });

        m_gearButtons.Add(obj);
    }

    private void OnSelectGearSlot(eEQUIP_ITEM equipSlot)
    {
        m_selectedGearSlot = equipSlot;

        GearItemSelectorDlg_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.GEAR_ITEM_SELECTOR_DLG) as GearItemSelectorDlg_UGUI;
        if (form != null)
        {
            form.SetCallbacks(OnGearItemSelected, OnGearItemRemoved);
        }
    }

    public void OnGearItemSelected(int itemUnique)
    {
        GAME.ITEM item = NkUserInventory.instance.GetItem(itemUnique);

        if (item != null)
        {
            Protocol_Item.Compound_Use(item, m_selectedGearSlot);
        }
    }

    public void OnGearItemRemoved()
    {
        NrCharUser user = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
        NrPersonInfoBase pib = user.GetPersonInfo();
        NkSoldierInfo curSoldier = pib.GetSoldierInfoFromSolID(pib.GetBasicInfo().m_nSolID);

        if (curSoldier == null)
        {
            return;
        }

        GAME.ITEM item = curSoldier.GetEquipItem((int)m_selectedGearSlot);

        if (item != null)
        {
            // Construct move item packet to inventory
            int itemPosType = Protocol_Item.GetItemPosType(item.m_nItemUnique);
            int itemPos;

            if (GetCompoundInventoryPos(item.m_nItemUnique, out itemPos) == false)
            {
                // Item is not in the inventory yet, so use the next empty inventory slot.
                itemPosType = (int)eITEM_POS_TYPE.POS_TYPE_INVENTORY;
                itemPos = NkUserInventory.instance.GetEmptySlot(itemPosType);
            }

            PROTOCOL.GS_ITEM_MOVE_REQ packet = new PROTOCOL.GS_ITEM_MOVE_REQ();
            packet.m_nSrcItemID = item.m_nItemID;
            packet.m_nSrcItemPos = item.m_nItemPos;
            packet.m_nSrcSolID = curSoldier.GetSolID();
            packet.m_nMoveType = 16;
            packet.m_nDestItemID = 0;
#if UNITY_EDITOR
            Debug.Log("OnGearItemRemoved : itemPos=" + itemPos + ", itemPosType=" + itemPosType);
#endif
            packet.m_nDestItemPos = itemPos;
            packet.m_nDestSolID = curSoldier.GetSolID();

            SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_ITEM_MOVE_REQ, packet);
            NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CLICK_BLOCKER_DLG);

            // Close item select dialog, and when server magically receives the change then the item will show up in inventory
            GearItemSelectorDlg_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.GEAR_ITEM_SELECTOR_DLG) as GearItemSelectorDlg_UGUI;
            if (form != null)
            {
                form.Close();
            }
        }
    }

    private bool GetCompoundInventoryPos(int itemUnique, out int pos)
    {
        GAME.ITEM invItem = NkUserInventory.instance.GetItem(itemUnique);

        if (invItem == null)
        {
            pos = -1;

            return false;
        }

        pos = invItem.m_nItemPos;

        return true;
    }

    private void UpdatePVEEnergy()
    {
        NrMyCharInfo myChar = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        long currentEnergy = myChar.GetPVEEnergy();
        long maxEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", myChar.GetLevel());

        m_controls.m_pveEnergy.UpdateEnergy(currentEnergy, maxEnergy, myChar.GetPercentPVERecharge(), false);

        if (m_MissionInfo != null)
        {
            bool canPlay = myChar.IsEnableBattleUsePVEEnergy(m_MissionInfo.m_energyCost);
            m_controls.m_btnAttack.gameObject.SetActive(canPlay);
            m_controls.m_btnAttackDisabled.gameObject.SetActive(!canPlay);
        }
        else
        {
            m_controls.m_btnAttack.gameObject.SetActive(false);
            m_controls.m_btnAttackDisabled.gameObject.SetActive(true);
        }
    }

    private void UpdatePVPEnergy()
    {
        NrMyCharInfo myChar = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        long maxEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVPEnergy("PLAYER", myChar.GetLevel());
        long curEnergy = myChar.GetPVPEnergy();

        m_controls.m_pvpEnergy.UpdateEnergy(curEnergy, maxEnergy, myChar.GetPercentPVPRecharge(), false);

		bool canPlay = curEnergy >= m_pvpEnergyRequired;
		m_controls.m_btnAttack.gameObject.SetActive(canPlay);
		m_controls.m_btnAttackDisabled.gameObject.SetActive(!canPlay);
    }

    private void RefreshSquadStats(eSQUAD_TYPE squadType)
    {
        // Number of soldiers
        int solCount = GetSolCountBySquadType(squadType);
        m_controls.m_txtNumSurvivors.text = TextHelper.Display(solCount);

		int maxSolCount = GetMaxSolCount(squadType);
        m_controls.m_txtMaxSurvivors.text = string.Format("/{0}", maxSolCount.ToString());

        // OVR
        long ovr = GetOVRBySquadType(squadType);
        m_controls.m_txtOVR.text = TextHelper.Display(ovr);

        // RPS
        m_controls.m_txtRPS.text = TextHelper.GetTextFromRPS(CalcSquadRPS(squadType));

        // Tooltip
        Dictionary<int, NkSoldierInfo> squadMap = m_squadManager.GetSquadMap(squadType);
        m_controls.m_btnSquad.SetTooltipCreationFunction(() =>
        {
            NrTSingleton<TooltipManager>.Instance.DisplaySquadTooltip(squadMap);

            RectTransform rtOVR = m_controls.m_btnSquad.GetComponent<RectTransform>();

            Vector2 v2Size = new Vector2(0, 0);
            Vector3 scale = rtOVR.localScale;
            Transform parent = rtOVR.parent;

            while (parent != null)
            {
                scale.x *= parent.localScale.x;
                scale.y *= parent.localScale.y;
                scale.z *= parent.localScale.z;

                parent = parent.parent;
            }

            if (rtOVR != null)
            {
                v2Size = rtOVR.rect.size;
                v2Size.x *= scale.x;
                v2Size.y *= scale.y;
            }

            NrTSingleton<TooltipManager>.Instance.SetTooltipPos(rtOVR.position, v2Size, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_DOWN, false);
        });
    }

    private int GetSolCountBySquadType(eSQUAD_TYPE squadType)
    {
        int result = 0;

		Dictionary<int, NkSoldierInfo> squadMap = m_squadManager.GetSquadMap(squadType);
		foreach (KeyValuePair<int, NkSoldierInfo> kPair in squadMap)
		{
			NkSoldierInfo solInfo = kPair.Value;
			if (solInfo != null && solInfo.GetSolID() > 0)
			{
				result++;
			}
		}

        return result;
    }

	public int GetMaxSolCount( eSQUAD_TYPE squadType )
	{
		switch( squadType )
		{
		case eSQUAD_TYPE.SQUAD_RESOURCE_NODE:
			{
				if( m_resourceNodeSlots > 0 )
				{
					return m_resourceNodeSlots;
				}
			} break;
		case eSQUAD_TYPE.SQUAD_TERRITORY:
			{
				if( m_questID > 0 )
				{
					return m_squadMax;
				}
			} break;
		}

		return 6;
	}

    private long GetOVRBySquadType(eSQUAD_TYPE squadType)
    {
        long result = 0;

		Dictionary<int, NkSoldierInfo> squadMap = m_squadManager.GetSquadMap(squadType);
		foreach (KeyValuePair<int, NkSoldierInfo> kPair in squadMap)
		{
			NkSoldierInfo solInfo = kPair.Value;
			if (solInfo != null && solInfo.GetSolID() > 0)
			{
				result += solInfo.ComputeCombatPower();
			}
		}

        return result;
    }

    public eCharRPSType CalcSquadRPS(eSQUAD_TYPE squadType)
    {
        int countRock = 0;
		int countScissor = 0;
		int countPaper = 0;

		Dictionary<int, NkSoldierInfo> squadMap = m_squadManager.GetSquadMap(squadType);
		foreach (KeyValuePair<int, NkSoldierInfo> kPair in squadMap)
		{
			NkSoldierInfo solInfo = kPair.Value;
			if (solInfo != null && solInfo.GetSolID() > 0)
			{
				if (solInfo.GetRPS() == eCharRPSType.ROCK)
				{
					countRock++;
				}
				else if (solInfo.GetRPS() == eCharRPSType.SCISSOR)
				{
					countScissor++;
				}
				else
				{
					countPaper++;
				}
			}

		}

        if (countRock > countScissor && countRock > countPaper)
        {
            return eCharRPSType.ROCK;
        }
        else if (countScissor > countRock && countScissor > countPaper)
        {
            return eCharRPSType.SCISSOR;
        }
        else if (countPaper > countRock && countPaper > countScissor)
        {
            return eCharRPSType.PAPER;
        }

		// All equal
		return eCharRPSType.NONE;
    }

    public void SetUpCampaignBattle(int energyRequired, OnClickLoadoutButton onClickAttack, int category, int chapter, int mission)
    {
        m_gridUpRef = null;
        m_gridDownRef = null;
        m_onClickAttack = onClickAttack;
        m_campaignCategory = category;
        m_campaignChapter = chapter;
        m_campaignMission = mission;
        m_MissionInfo = MissionDataContainer.MissionDataInstance.m_campaign.GetMissionInfo(category, chapter, mission);
        m_controls.m_pveEnergy.m_objEnergy.SetActive(true);
        m_controls.m_pvpEnergy.m_objEnergy.SetActive(false);

        eCharRPSType eRPS = eCharRPSType.NONE;
        int ovrValue = 0;
        int numSol = 0;
        if (m_MissionInfo != null)
        {
        eRPS = (eCharRPSType)m_MissionInfo.m_floor.m_floor.m_rps;
        ovrValue = m_MissionInfo.m_floor.m_floor.m_squadPower;
		if( (Category_Type)MissionDataContainer.MissionDataInstance.m_campaign.GetCategoryInfo( category ).m_categoryDifficulty != Category_Type.NORMAL )
		{
			ovrValue = m_MissionInfo.m_floor.m_floor.m_hardSquadPower;
		}
        numSol = m_MissionInfo.m_floor.m_floor.CalculateEnemyCount();
        }
        m_controls.m_txtEnemyOVR.text = TextHelper.Display(ovrValue);
        m_controls.m_txtEnemyRPS.text = TextHelper.GetTextFromRPS(eRPS);
        m_controls.m_imgEnemyRPS.sprite = SpriteSheetCommon.GetRPSSprite(eRPS);
        m_controls.m_txtEnemyNumSurvivors.text = TextHelper.Display(numSol);
        m_controls.m_txtEnergyCost.text = TextHelper.Display(energyRequired);
        m_controls.m_imgEnergyIcon.sprite = m_controls.m_imgPveEnergy.sprite;
        m_controls.m_imgEnergyIcon.color = m_controls.m_imgPveEnergy.color;

        m_controls.m_tgStrat.gameObject.SetActive(false);
        m_controls.m_tgStrat.onValueChanged.AddListener(OnToggleStrat);

        m_controls.m_goFooterGear.SetActive(true);
        m_controls.m_goFooterRaid.SetActive(false);
		m_controls.m_goFooterResourceNode.SetActive(false);
		m_controls.m_goDepotAttacks.SetActive(false);

        m_controls.m_lblEnergyCost.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33042");
        m_controls.m_btnAttack.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33047");

        bool has_strat = false;
        if (m_MissionInfo != null)
        {
            m_squadManager.SetMissionInfo(m_MissionInfo);

            Dictionary<short, int> battlePlateLayout = BASE_BATTLE_PLATE_Manager.GetInstance().GetPlateLayout((short)m_MissionInfo.m_plateLayoutID);
            if (battlePlateLayout != null)
            {
                foreach (KeyValuePair<short, int> kPair in battlePlateLayout)
                {
                    int index = m_squadManager.MapGridIndexToUI(kPair.Key);
                    if (index > -1 && kPair.Value > 0)
                    {
                        Text buffText = m_controls.m_goGridSquares[index].transform.Find("overlay/buff/txt").GetComponent<Text>();
                        Text debuffText = m_controls.m_goGridSquares[index].transform.Find("overlay/debuff/txt").GetComponent<Text>();

                        GameObject goBuff = m_controls.m_goGridSquares[index].transform.Find("overlay/buff").gameObject;
                        GameObject goDebuff = m_controls.m_goGridSquares[index].transform.Find("overlay/debuff").gameObject;

                        goBuff.SetActive(false);
                        goDebuff.SetActive(false);

                        bool isBuff = false;
                        bool isDebuff = false;

                        ABILITY_INFO pBattlePlateInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(kPair.Value);
                        for (int stat_index = 0; stat_index < pBattlePlateInfo.m_vStats.Count; ++stat_index)
                        {
                            ABILITY_STAT stat = pBattlePlateInfo.m_vStats[stat_index];
                            if (stat.IsPositiveParam())
                            {
                                if (isBuff)
                                {
                                    buffText.text += "\n" + TextHelper.ParamToString(stat);
                                }
                                else
                                {
                                    buffText.text = TextHelper.ParamToString(stat);
                                }

                                isBuff = true;
                            }
                            else
                            {
                                if (isDebuff)
                                {
                                    debuffText.text += "\n" + TextHelper.ParamToString(stat);
                                }
                                else
                                {
                                    debuffText.text = TextHelper.ParamToString(stat);
                                }
                                isDebuff = true;
                            }
                        }

                        if (isBuff)
                        {
                            m_gridUpRef = m_controls.m_goGridSquares[index].transform.Find("grid_up").gameObject;
                            m_gridUpRef.SetActive(true);
                            goBuff.SetActive(true);
                            has_strat = true;
                        }

                        if (isDebuff)
                        {
                            m_gridDownRef = m_controls.m_goGridSquares[index].transform.Find("grid_down").gameObject;
                            m_gridDownRef.SetActive(true);
                            goDebuff.SetActive(true);
                            has_strat = true;
                        }
                    }
                }
            }
        }

        m_controls.m_tgStrat.gameObject.SetActive(has_strat);

        // Set initial squad to Campaign Squad
        SetSquadType(eSQUAD_TYPE.SQUAD_CAMPAIGN);
    }

    private void OnToggleStrat(bool isOn)
    {
        m_gridUpRef = null;
        m_gridDownRef = null;

		if( m_selectedSquadType == eSQUAD_TYPE.SQUAD_RESOURCE_NODE )
		{
			if (m_resourceNodeLayout > 0)
			{
				for (int a = 0; a < 9; a++)
				{
					int index = m_squadManager.MapGridIndexToUI(a);
					long plate = Battle.GetBattlePlate(m_resourceNodeLayout, a);

					if (index > -1 && plate > 0)
					{
						bool isBuff = false;
						bool isDebuff = false;

						ABILITY_INFO ai = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo((int)plate);

						if (ai != null && ai.m_vStats != null)
						{
							for (int stat_index = 0; stat_index < ai.m_vStats.Count; ++stat_index)
							{
								ABILITY_STAT stat = ai.m_vStats[stat_index];
								if (stat.IsPositiveParam())
								{
									isBuff = true;
								}
								else
								{
									isDebuff = true;
								}
							}
						}

						m_controls.m_goGridSquares[index].transform.Find("overlay").gameObject.SetActive(isOn);

						if (isBuff)
						{
							m_gridUpRef = m_controls.m_goGridSquares[index].transform.Find("grid_up").gameObject;
							m_gridUpRef.SetActive(!isOn);
						}

						if (isDebuff)
						{
							m_gridDownRef = m_controls.m_goGridSquares[index].transform.Find("grid_down").gameObject;
							m_gridDownRef.SetActive(!isOn);
						}
					}
				}
			}
		}
		else
		{
			if( m_MissionInfo != null )
			{
				Dictionary<short, int> battlePlateLayout = BASE_BATTLE_PLATE_Manager.GetInstance().GetPlateLayout((short)m_MissionInfo.m_plateLayoutID);
				if (battlePlateLayout != null)
				{
					foreach (KeyValuePair<short, int> kPair in battlePlateLayout)
					{
						int index = m_squadManager.MapGridIndexToUI(kPair.Key);

						if (index > -1 && kPair.Value > 0)
						{
							bool isBuff = false;
							bool isDebuff = false;

							ABILITY_INFO pBattlePlateInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(kPair.Value);

							if (pBattlePlateInfo != null && pBattlePlateInfo.m_vStats != null)
							{
								for (int stat_index = 0; stat_index < pBattlePlateInfo.m_vStats.Count; ++stat_index)
								{
									ABILITY_STAT stat = pBattlePlateInfo.m_vStats[stat_index];
									if (stat.IsPositiveParam())
									{
										isBuff = true;
									}
									else
									{
										isDebuff = true;
									}
								}
							}

							m_controls.m_goGridSquares[index].transform.Find("overlay").gameObject.SetActive(isOn);

							if (isBuff)
							{
								m_gridUpRef = m_controls.m_goGridSquares[index].transform.Find("grid_up").gameObject;
								m_gridUpRef.SetActive(!isOn); // !isOn because we need to toggle on/off, not show all the time
							}

							if (isDebuff)
							{
								m_gridDownRef = m_controls.m_goGridSquares[index].transform.Find("grid_down").gameObject;
								m_gridDownRef.SetActive(!isOn); // !isOn because we need to toggle on/off, not show all the time
							}
						}
					}
				}
			}
		}
    }

    public void SetUpRaidBattle(OnClickLoadoutButton onClickAttack, byte i8IsFriendlyBattle, int stealableSoftCurrency, int stealableResource1, int stealableResource2, int stealableResource3, int stealableResource4, int stealableResource5, 
    	int winELO, int loseELO, byte energyCost, int opponentELO, int opponentSquadPower, eCharRPSType opponentRPS, int opponentSquadSize)
    {
    	m_opponentELO = opponentELO;
    	m_opponentSquadPower = opponentSquadPower;

        m_controls.m_txtEnemyOVR.text = TextHelper.Display(opponentSquadPower);
        m_controls.m_txtEnemyRPS.text = TextHelper.GetTextFromRPS(opponentRPS);
        m_controls.m_imgEnemyRPS.sprite = SpriteSheetCommon.GetRPSSprite(opponentRPS);
        m_controls.m_txtEnemyNumSurvivors.text = TextHelper.Display(opponentSquadSize);

        m_controls.m_tgStrat.gameObject.SetActive(false);

        m_onClickAttack = () =>
            {
                onClickAttack();
                Battle.IsBaseRaid = true;
            };

		m_pvpEnergyRequired = energyCost;
        m_controls.m_txtEnergyCost.text = TextHelper.Display(energyCost);
        m_controls.m_imgEnergyIcon.sprite = m_controls.m_imgPvpEnergy.sprite;
        m_controls.m_imgEnergyIcon.color = m_controls.m_imgPvpEnergy.color;

        m_controls.m_pveEnergy.m_objEnergy.SetActive(false);
        m_controls.m_pvpEnergy.m_objEnergy.SetActive(true);

        int raidCoinMultiplier = (int)BATTLE_CONSTANT_Manager.GetInstance().GetValue(eBATTLE_CONSTANT.BC_BASE_RAID_SUBCURRENCY_RATIO);

        m_controls.m_lblRaidCoins.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33051");
        m_controls.m_txtRaidCoins.text = TextHelper.Display(raidCoinMultiplier);
        m_controls.m_txtStealResource1.text = TextHelper.Display(stealableResource1);
        m_controls.m_txtStealResource2.text = TextHelper.Display(stealableResource2);
        m_controls.m_txtStealResource3.text = TextHelper.Display(stealableResource3);
        m_controls.m_txtStealResource4.text = TextHelper.Display(stealableResource4);
        m_controls.m_txtWin.text = string.Format("+{0}", winELO);
        m_controls.m_txtLose.text = string.Format("{0}", loseELO);

        m_controls.m_goFooterGear.SetActive(false);
        m_controls.m_goFooterRaid.SetActive(true);
		m_controls.m_goFooterResourceNode.SetActive(false);
		m_controls.m_goDepotAttacks.SetActive(false);

        if( i8IsFriendlyBattle == 1 )
        {
            m_controls.m_goFooterRaid.SetActive(false);
            m_controls.m_goFooterFriendlyBattle.SetActive(true);
            m_controls.m_goFooterFriendlyBattle.transform.Find("node_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33052");
        }

        m_controls.m_lblEnergyCost.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33043");
        m_controls.m_btnAttack.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33046");

        // Set initial squad to RaidAttack Squad
        SetSquadType(eSQUAD_TYPE.SQUAD_RAID_ATTACK);
    }

    public void SetUpResourceNodeBattle(int energyCost, int territoryID, int positionID, int nodeIndex, int nodeSlots, long battlePlateLayout, WORLDMAP_TERRITORY_RESOURCE_INFO nodeInfo, GS_CHAR_PROFILE_ACK charProfile, int squadPower, int squadSize, int squadRPS)
	{
		if (charProfile != null)
		{
			m_opponentELO = charProfile.i32ELO;
		}

		m_resourceTerritoryID = territoryID;
		m_resourcePositionID = positionID;
		m_resourceNodeIndex = nodeIndex;
		m_resourceNodeSlots = nodeSlots;
		m_resourceNodeLayout = battlePlateLayout;

		m_controls.m_pveEnergy.m_objEnergy.SetActive(false);
		m_controls.m_pvpEnergy.m_objEnergy.SetActive(true);

		m_pvpEnergyRequired = energyCost;
		m_controls.m_txtEnergyCost.text = TextHelper.Display(energyCost);
		m_controls.m_imgEnergyIcon.sprite = m_controls.m_imgPvpEnergy.sprite;
		m_controls.m_imgEnergyIcon.color = m_controls.m_imgPvpEnergy.color;

		m_opponentSquadPower = squadPower;
		m_controls.m_txtEnemyOVR.text = TextHelper.Display(squadPower); 
		m_controls.m_txtEnemyRPS.text = TextHelper.GetTextFromRPS((eCharRPSType)squadRPS);
		m_controls.m_imgEnemyRPS.sprite = SpriteSheetCommon.GetRPSSprite((eCharRPSType)squadRPS);
		m_controls.m_txtEnemyNumSurvivors.text = TextHelper.Display(squadSize);

		m_controls.m_tgStrat.gameObject.SetActive(false);
        m_controls.m_tgStrat.onValueChanged.AddListener(OnToggleStrat);

		m_resourceNodeInfo = nodeInfo;
        m_controls.m_btnAttack.onClick.AddListener(OnClickAttackResourceNode);

		m_controls.m_goFooterGear.SetActive(false);
		m_controls.m_goFooterRaid.SetActive(false);
		m_controls.m_goFooterResourceNode.SetActive(true);
		m_controls.m_goDepotAttacks.SetActive(true);
		m_controls.m_txtDepotAttacks.text = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetCharSubData(GAME.eCHAR_SUBDATA.RESOURCE_NODE_ATTACK_COUNTER).ToString();

		m_controls.m_lblEnergyCost.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33043");
		m_controls.m_btnAttack.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33046");

		bool has_strat = false;
		if (battlePlateLayout > 0)
		{
			m_squadManager.SetResourceNodeLayout(battlePlateLayout);

			for (int a = 0; a < 9; a++)
			{
				int index = m_squadManager.MapGridIndexToUI(a);
				long plate = Battle.GetBattlePlate(battlePlateLayout, a);

				if (index > -1 && plate > 0)
				{
					Text buffText = m_controls.m_goGridSquares[index].transform.Find("overlay/buff/txt").GetComponent<Text>();
					Text debuffText = m_controls.m_goGridSquares[index].transform.Find("overlay/debuff/txt").GetComponent<Text>();

					GameObject goBuff = m_controls.m_goGridSquares[index].transform.Find("overlay/buff").gameObject;
					GameObject goDebuff = m_controls.m_goGridSquares[index].transform.Find("overlay/debuff").gameObject;

					goBuff.SetActive(false);
					goDebuff.SetActive(false);

					bool isBuff = false;
					bool isDebuff = false;

					ABILITY_INFO pBattlePlateInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo((int)plate);
					for (int stat_index = 0; stat_index < pBattlePlateInfo.m_vStats.Count; ++stat_index)
					{
						ABILITY_STAT stat = pBattlePlateInfo.m_vStats[stat_index];
						if (stat.IsPositiveParam())
						{
							if (isBuff)
							{
								buffText.text += "\n" + TextHelper.ParamToString(stat);
							}
							else
							{
								buffText.text = TextHelper.ParamToString(stat);
							}

							isBuff = true;
						}
						else
						{
							if (isDebuff)
							{
								debuffText.text += "\n" + TextHelper.ParamToString(stat);
							}
							else
							{
								debuffText.text = TextHelper.ParamToString(stat);
							}
							isDebuff = true;
						}
					}

					if (isBuff)
					{
						m_controls.m_goGridSquares[index].transform.Find("grid_up").gameObject.SetActive(true);
						goBuff.SetActive(true);
						has_strat = true;
					}

					if (isDebuff)
					{
						m_controls.m_goGridSquares[index].transform.Find("grid_down").gameObject.SetActive(true);
						goDebuff.SetActive(true);
						has_strat = true;
					}
				}
			}
		}

		m_controls.m_tgStrat.gameObject.SetActive(has_strat);

		// Set initial squad to Resource Node Squad
		SetSquadType(eSQUAD_TYPE.SQUAD_RESOURCE_NODE);
	}

	public void QuestSetup(QuestSystem.Quest q, string scenarioId, string filterReq, short min, short max, bool isInfluenced, Vector3 position)
    {
		m_questNameId = scenarioId;

		GS_QUESTSYS_BATTLE_INFO_REQ req = new GS_QUESTSYS_BATTLE_INFO_REQ();
		req.i64QuestID = q.m_questDefinition.m_id;
		scenarioId.CopyTo(0, req.szScenarioID, 0, scenarioId.Length);
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GSC2S_QUESTSYS_BATTLE_INFO_REQ, req);

		NrTSingleton<StateTracker>.Instance.TrackBuildingInfo(isInfluenced, position);

		if (MissionDataContainer.MissionDataInstance.m_missionsMap.ContainsKey(scenarioId) == true)
		{
			Mission pScenario = MissionDataContainer.MissionDataInstance.m_missionsMap[scenarioId];

			m_controls.m_txtEnemyOVR.text = pScenario.m_floor.m_floor.m_squadPower.ToString();
			m_controls.m_txtEnemyNumSurvivors.text = pScenario.m_floor.m_floor.CalculateEnemyCount().ToString();

            eCharRPSType eRPS = pScenario.m_floor.m_floor.CalculateRPS();
            m_controls.m_txtEnemyRPS.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromRPS(eRPS);
            m_controls.m_imgEnemyRPS.sprite = SpriteSheetCommon.GetRPSSprite(eRPS);
		}

		m_controls.m_pveEnergy.m_objEnergy.SetActive(true);
		m_controls.m_pvpEnergy.m_objEnergy.SetActive(false);
		m_controls.m_txtEnergyCost.gameObject.SetActive(false);
		m_controls.m_imgEnergyIcon.gameObject.SetActive(false);

		m_questID = q.m_questDefinition.m_id;
		m_questFilterReq = filterReq;
		m_squadMin = min;
		m_squadMax = max;

		// Set initial squad to Territory(Quest) Squad
		SetSquadType(eSQUAD_TYPE.SQUAD_TERRITORY);

		m_controls.m_btnAttack.onClick.AddListener(OnClickAttackQuest);

		m_controls.m_goFooterGear.SetActive(true);
		m_controls.m_goFooterRaid.SetActive(false);
		m_controls.m_goFooterResourceNode.SetActive(false);
		m_controls.m_goDepotAttacks.SetActive(false);

		m_controls.m_lblEnergyCost.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33042");
		m_controls.m_btnAttack.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33047");

        Show();
    }

	public void OnRecvQuestBattleInfo(GS_QUESTSYS_BATTLE_INFO_ACK info)
	{
		m_controls.m_txtEnemyOVR.text = info.i32EnemyOVR.ToString();
		m_controls.m_txtEnemyNumSurvivors.text = info.i32NumEnemySoldiers.ToString();
        {
            eCharRPSType eRPS = (eCharRPSType)info.i8EnemyRPS;
            m_controls.m_txtEnemyRPS.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromRPS(eRPS);
            m_controls.m_imgEnemyRPS.sprite = SpriteSheetCommon.GetRPSSprite(eRPS);
        }

		m_squadMax = info.i8MaxSquadSize;
		m_controls.m_txtMaxSurvivors.text = string.Format("/{0}", m_squadMax.ToString());
	}

	public void DoDragAndDrop(int srcIndex, int destIndex)
	{
        m_squadManager.DoDragAndDrop(srcIndex, destIndex);
        GenerateGrid();
        CheckIfSelected();

        SelectSoldierAtGridIndex(destIndex);
    }

	public void DoDragRemove( int index )
	{
		int[] creationOrderArray = new int[9]
		{
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_RIGHT,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_RIGHT,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_CENTER,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_CENTER,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_LEFT,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_LEFT,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_FLANKER,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_FLANKER,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_VANGUARD
		};

		int gridPos = creationOrderArray[index];
		int selectedIndex = GetSelectedSoldierIndex();
		m_squadManager.RemoveSurvivor(gridPos);
		GenerateGrid();
		CheckIfSelected();

		if( selectedIndex != -1 && selectedIndex != index )
		{
			SelectSoldierAtGridIndex(selectedIndex);
		}
	}

	private int GetGridPosFromIndex( int index )
	{
		int[] creationOrderArray = new int[9]
		{
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_RIGHT,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_RIGHT,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_CENTER,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_CENTER,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_LEFT,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_LEFT,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_FLANKER,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_FLANKER,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_VANGUARD
		};

		int gridPos = creationOrderArray[index];
		return gridPos;
	}

	private int GetIndexFromGridPos( int gridPos )
	{
		int[] creationOrderArray = new int[9]
		{
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_VANGUARD,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_FLANKER,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_FLANKER,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_LEFT,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_LEFT,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_CENTER,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_CENTER,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_FRONT_RIGHT,
			(int)SquadManager.SQUAD_GRID_POS.SQUAD_GRID_BACK_RIGHT
		};

		int index = creationOrderArray[gridPos];
		return index;
	}

	public NkSoldierInfo GetSolInfoFromIndex( int index )
	{
		int gridPos = GetGridPosFromIndex(index);
		return GetSolInfoFromGridPos(gridPos);
	}

    public void SendNextCampaignPosTypeRequest()
    {
        m_squadManager.SendNextCampaignPosTypeRequest();
    }

	public void OnSquadSaveDone()
	{
		if (m_onClickAttack != null)
		{
			m_onClickAttack();
		}
	}

	private void ReloadMainSquads()
	{
		m_squadManager.LoadCampaignSquad();
		m_squadManager.LoadRaidAttackSquad();
		m_squadManager.LoadRaidDefenseSquad();
	}

	public void OnRecv_GS_SOLDIER_CHANGE_POSTYPE_ACK()
	{
		if( m_selectedSquadType == eSQUAD_TYPE.SQUAD_TERRITORY ||
			m_selectedSquadType == eSQUAD_TYPE.SQUAD_RESOURCE_NODE )
		{
			ReloadMainSquads();
		}
	}

	public void OnRecv_GS_SOLDIER_SUBDATA_ACK()
	{
		if( m_selectedSquadType == eSQUAD_TYPE.SQUAD_TERRITORY ||
			m_selectedSquadType == eSQUAD_TYPE.SQUAD_RESOURCE_NODE )
		{
			ReloadMainSquads();
		}
	}

	public GameObject GetGridButton(SquadManager.SQUAD_GRID_POS index)
	{
		int gridIndex = 0;
		foreach (int creationIndex in creationOrderArray)
		{
			if ((int)index == creationIndex)
			{
				break;
			}
			++gridIndex;
		}
		var grid = m_controls.m_goGridSquares[gridIndex];

		for (int i = 0; i < grid.transform.childCount; ++i)
		{
			var item = grid.transform.GetChild(i).gameObject;
			if (!item.activeInHierarchy)
			{
				continue;
			}
			if (null != item.GetComponent<Button>() || null != item.GetComponent<Toggle>())
			{
				return item;
			}
		}

		return null;
	}

	public GameObject GetGearButton(int index)
	{
		if (0 > index || m_gearButtons.Count <= index)
		{
			return null;
		}
		return m_gearButtons[index];
	}

	private void SelectSoldierAtGridIndex(int index)
	{
		GameObject goGridSquare = m_controls.m_goGridSquares[index];
		if (goGridSquare != null)
		{
			Toggle toggle = goGridSquare.GetComponentInChildren<Toggle>(true);
			if (toggle != null)
			{
				toggle.isOn = true;
			}
		}
	}
}
