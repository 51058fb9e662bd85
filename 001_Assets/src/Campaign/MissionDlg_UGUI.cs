/*
 * Shows one campaign mission's details, its possible loot, and buttons to start a battle, run a
 * simulation or refresh a soldier shard. SetComponent wires the buttons and calls UpdateResources
 * once with no mission, so the battle button starts disabled. SetupDlg then stores the mission,
 * scavenge and loot data that the button handlers later read, draws the panel and refreshes
 * resources again. Battle goes through the loadout form, which calls OpenCampaignBattle back to
 * send the open request. ModifyLootItemStatus updates stored loot entries from outside and redraws
 * the spoil slots.
 */
using PROTOCOL;
using UnityEngine;
using UnityEngine.UI;
using GAME;
using System.Collections.Generic;

public class MissionDlg_UGUI : Form_UGUI
{
    /// <summary>
    /// Holds the missionIndex passed to SetupDlg; stays -1 until SetupDlg runs.
    /// </summary>
    private int m_nMissionID = -1;

    private MissionDlg_Control m_control;
    private Mission m_missionInfo;
    private SCAVENGE_MISSION_INFO m_scavengeInfo;
    private List<LOOT_REWARD_INFO> m_potentialSpoils;
    private LOOT_TABLE_INFO m_lootTableInfo;
    private GameObject m_objTooltip;
    private bool m_bIsCharManager;

    /// <summary>
    /// Set by ToggleRefresh while the spoil slots are drawn, and compared with the player's balance
    /// in OnRefreshShard.
    /// </summary>
    private int m_priceOfRefresh;

    /// <summary>
    /// Chosen in SetupDlg as the normal or hard energy cost; passed to the loadout form and used in
    /// the energy check.
    /// </summary>
    private int m_energyRequired;
    private bool m_bEnergyAvailable;
    private bool m_bTicketsAvailable;

    /// <summary>
    /// True only with three stars, enough energy and at least one ticket; it picks which simulation
    /// button is shown.
    /// </summary>
    private bool m_bSimAvailable;

    /// <summary>
    /// Number of stars earned, 1 to 3, taken from the scavenge state in SetupDlg; it gates the
    /// simulation button.
    /// </summary>
    private int m_stars;

    public int GetMissionID()
    {
        return m_nMissionID;
    }

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Main/Campaign_mission", FormLayer_UGUI.MAIN);
        m_control = Panel.GetComponent<MissionDlg_Control>();
    }

    public override void SetComponent()
    {
        // Each enabled button has a disabled twin; the Update methods show exactly one of each
        // pair.
        m_control.m_btnExit.onClick.AddListener(Close);
        m_control.m_btnBattle.onClick.AddListener(OnBtnBattle);
        m_control.m_btnTicket.onClick.AddListener(OnBtnTicket);
        m_control.m_btnRefresh.onClick.AddListener(OnRefreshShard);
        m_control.m_btnSim.onClick.AddListener(OnBtnSim);
        m_control.m_btnSimDisabled.onClick.AddListener(OnBtnSimDisabled);
        m_control.m_btnBattleDisabled.onClick.AddListener(OnBtnBattleDisabled);

        m_control.m_lblHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196046");
        m_control.m_lblSpoils.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196047");
        m_control.m_lblEnergy.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196050");
        m_control.m_lblBtnBattle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196052");
        m_control.m_lblBtnSim.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196051");

        // Hides every spoil slot until PopulatePotentialSpoils fills them for a mission.
        foreach (GameObject template in m_control.m_ItemTemplates)
        {
            template.SetActive(false);
        }

        m_control.m_pveEnergy.SetComponent(true);
        // m_missionInfo is still null here, so UpdateEnergy shows the disabled battle button until
        // SetupDlg calls this again.
        UpdateResources();
    }

    public override void OnClose()
    {
        if (m_objTooltip != null)
        {
            UnityEngine.Object.Destroy(m_objTooltip);
            m_objTooltip = null;
        }

        // Restores the wallet that SetupDlg hid when the dialog was opened with isCharManager
        // true, and clears the flag so it is shown only once.
        if (m_bIsCharManager)
        {
            PlayerWalletDlg_UGUI.ShowWallet();
            m_bIsCharManager = false;
        }

        base.OnClose();
    }

    /// <summary>
    /// Energy must be updated first because UpdateTickets reads m_bEnergyAvailable to decide
    /// whether simulation is allowed.
    /// </summary>
    public void UpdateResources()
    {
        UpdateEnergy();
        UpdateTickets();
    }

    /// <summary>
    /// Must run after SetComponent, since it writes into controls from m_control; it stores every
    /// input before drawing because the button handlers and ModifyLootItemStatus read the stored
    /// fields later.
    /// </summary>
    public void SetupDlg(Mission missionInfo, int missionIndex, SCAVENGE_MISSION_INFO scavengeInfo, LOOT_TABLE_INFO lootTableInfo, List<LOOT_REWARD_INFO> potentialSpoils, bool isCharManager = false)
    {
        m_nMissionID = missionIndex;
        m_missionInfo = missionInfo;
        m_scavengeInfo = scavengeInfo;
        m_potentialSpoils = potentialSpoils;
        m_lootTableInfo = lootTableInfo;

        m_energyRequired = missionInfo.m_energyCost;
        // The floor's squad power is shown as the recommended power, replaced by the hard value
        // below for challenge categories.
        int os = missionInfo.m_floor.m_floor.m_squadPower;

        // For a challenge category both the energy cost and the recommended power switch to their
        // hard values, so the label and the energy check use the same numbers.
        if (MissionDataContainer.MissionDataInstance.m_campaign.GetCategoryInfo(scavengeInfo.i32CategoryID).m_categoryDifficulty == SCAVENGE_CATEGORY_TYPE.SCAT_CHALLENGE)
        {
            m_energyRequired = missionInfo.m_hardEnergyCost;
            os = missionInfo.m_floor.m_floor.m_hardSquadPower;
        }

        int enemyCount = missionInfo.m_floor.m_floor.CalculateEnemyCount();

        m_control.m_txtMission.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(missionInfo.m_tkName);
        m_control.m_txtLevel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(missionInfo.m_tkHeader);
        m_control.m_txtDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(missionInfo.m_tkDesc);
        m_control.m_imgBG.sprite = SpriteSheetCommon.GetMissionBG(missionInfo.m_bgImage);
        m_control.m_txtEnemyCount.text = TextHelper.Display(enemyCount);

        GameObject patchObj = m_control.m_imgPatch.gameObject;
        ItemTexture_UGUI imgTexture = patchObj.GetComponent<ItemTexture_UGUI>();

        // Adds the texture component the first time the patch image is used, then reuses it on
        // later setups.
        if (imgTexture == null)
            imgTexture = patchObj.AddComponent<ItemTexture_UGUI>();

        imgTexture.SetPatchImageTexture(UnityForms.eCharImageType.SMALL, missionInfo.m_patchImg, false);

        m_control.m_txtEnergyReq.text = m_energyRequired.ToString();
        m_control.m_txtRecOVR.text = os.ToString();

        eCharRPSType rps = (eCharRPSType)missionInfo.m_floor.m_floor.m_rps;
        m_control.m_txtRPSType.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromRPS((short)rps);
        m_control.m_imgRPSType.sprite = SpriteSheetCommon.GetRPSSprite(rps);

        PopulatePotentialSpoils();

        // States other than these three leave m_stars unchanged; on a new dialog that is 0, so
        // every star is drawn off.
        switch ((eMISSION_STATE_TYPE)scavengeInfo.i32State)
        {
            case eMISSION_STATE_TYPE.MIST_1_ONESTAR:
                m_stars = 1;
                break;

            case eMISSION_STATE_TYPE.MIST_1_TWOSTAR:
                m_stars = 2;
                break;

            case eMISSION_STATE_TYPE.MIST_1_THREESTAR:
                m_stars = 3;
                break;
        }

        for (int i = 0; i < 3; i++)
        {
            // With m_stars = 2, slots 0 and 1 get the on color and slot 2 the off color.
            bool isOn = (i <= m_stars - 1);
            if (isOn)
            {
                m_control.m_vImgStars[i].color = m_control.m_clrStarOn;
            }
            else
            {
                m_control.m_vImgStars[i].color = m_control.m_clrStarOff;
            }
        }

        UpdateResources();

        // The flag is stored so OnClose knows to show the wallet again.
        m_bIsCharManager = isCharManager;
        if (m_bIsCharManager)
        {
            PlayerWalletDlg_UGUI.HideWallet();
        }
    }

    private void OnBtnTicket()
    {
        Shop_LowCurrency_UGUI popUpDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
        // Opens the battle mini shop for the same item ID that UpdateTickets counts.
        popUpDlg.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE, 8675309, 0L, 0L);
    }

    private void OnBtnBattle()
    {
        BattleLoadoutDlg_UGUI battleLoadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;

        if (battleLoadoutDlg != null)
        {
            // Passes OpenCampaignBattle as a callback, so the battle request is sent only when the
            // loadout form calls it.
            battleLoadoutDlg.SetUpCampaignBattle(m_energyRequired, OpenCampaignBattle, m_scavengeInfo.i32CategoryID, m_scavengeInfo.i32ChapterID, m_scavengeInfo.i32MissionID);
        }
    }

    private void OnBtnBattleDisabled()
    {
        Shop_LowCurrency_UGUI popUpDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
        popUpDlg.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE, 1337973, 0L, 0L); //Energy
    }

    private void OpenCampaignBattle()
    {
        // Falls back to the offense squad if the loadout form can no longer be found.
        eSQUAD_TYPE squadType = eSQUAD_TYPE.OFFENSE;

        BattleLoadoutDlg_UGUI battleLoadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
        if (battleLoadoutDlg != null)
        {
            squadType = battleLoadoutDlg.GetSelectedSquadType();
        }

        SquadManager squadMgr = new SquadManager();
        squadMgr.Init();

        // Builds a category_chapter_mission key; for example category 2, chapter 5, mission 3
        // gives "2_5_3". OnRefreshShard builds the same key.
        string campaignKey = m_scavengeInfo.i32CategoryID.ToString() + "_" + m_scavengeInfo.i32ChapterID.ToString() + "_" + m_scavengeInfo.i32MissionID.ToString();

        // Category 1 is recorded as a hard campaign battle and every other category as a normal
        // one.
        if (m_scavengeInfo.i32CategoryID == 1)
            NrTSingleton<StateTracker>.Instance.PushBattleRequest(eBattleType.eBattleType_HARD_CAMPAIGN, squadType, squadMgr.CalcSquadOVR(squadType), NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().InfinityBattle_Rank, squadMgr.GetSquadMap(squadType), campaignKey, -1, -1, -1);
        else
            NrTSingleton<StateTracker>.Instance.PushBattleRequest(eBattleType.eBattleType_CAMPAIGN, squadType, squadMgr.CalcSquadOVR(squadType), NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().InfinityBattle_Rank, squadMgr.GetSquadMap(squadType), campaignKey, -1, -1, -1);

        // Remembers the category, chapter and mission under the keys OnBtnSim also writes.
        PlayerPrefs.SetInt("pve_scavenge_last_viewed_category", m_scavengeInfo.i32CategoryID);
        PlayerPrefs.SetInt("PVE_Scavenge_DistrictDlg_UGUI_last_viewed_mission", m_scavengeInfo.i32ChapterID);
        PlayerPrefs.SetInt("pve_scavenge_last_viewed_mission", m_scavengeInfo.i32MissionID);

        PROTOCOL.GAME.GS_BATTLE_SCAVENGE_OPEN_REQ packet = new PROTOCOL.GAME.GS_BATTLE_SCAVENGE_OPEN_REQ();
        packet.nCategoryID = m_scavengeInfo.i32CategoryID;
        packet.nChapterID = m_scavengeInfo.i32ChapterID;
        packet.nMissionID = m_scavengeInfo.i32MissionID;

        // The static battle context is filled before the packet is sent.
        Battle.IsCampaign = true;
        Battle.CategoryID = m_scavengeInfo.i32CategoryID;
        Battle.ChapterID = m_scavengeInfo.i32ChapterID;
        Battle.MissionID = m_scavengeInfo.i32MissionID;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GAME_GS_BATTLE_SCAVENGE_OPEN_REQ, packet);
    }

    private void OnBtnSim()
    {
        PlayerPrefs.SetInt("pve_scavenge_last_viewed_category", m_scavengeInfo.i32CategoryID);
        PlayerPrefs.SetInt("PVE_Scavenge_DistrictDlg_UGUI_last_viewed_mission", m_scavengeInfo.i32ChapterID);
        PlayerPrefs.SetInt("pve_scavenge_last_viewed_mission", m_scavengeInfo.i32MissionID);

        Battle_SimulationDlg_UGUI popUpDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG) as Battle_SimulationDlg_UGUI;
        popUpDlg.SetPVEData(m_scavengeInfo.i32CategoryID, m_scavengeInfo.i32ChapterID, m_scavengeInfo.i32MissionID, m_lootTableInfo, m_potentialSpoils);
        popUpDlg.ShowPotential();
    }

    private void OnBtnSimDisabled()
    {
        // With fewer than three stars only the notice is shown; the shop checks are skipped.
        if (m_stars < 3)
        {
            int textId = 0;
            textId = 6011;                  //You must complete the level 3 stars to use the Recon option.

            Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify(textId.ToString()), SYSTEM_MESSAGE_TYPE.QUEST_REWARD_INFO);
        }

        else
        {
            // If both tickets and energy are lacking, both shop requests run in this order,
            // tickets first then energy.
            if (m_bTicketsAvailable == false)
            {
                Shop_LowCurrency_UGUI popUpDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
                popUpDlg.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE, 8675309, 0L, 0L); //Shop (Tickets)
            }

            if (m_bEnergyAvailable == false)
            {
                Shop_LowCurrency_UGUI popUpDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
                popUpDlg.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE, 1337973, 0L, 0L); //Shop (Energy)
            }
        }
    }

    void OnBtnTarget()
    {

    }

    private void UpdateTickets()
    {
        int value = NkUserInventory.instance.GetItemCnt(8675309);
        m_control.m_txtTicket.text = value.ToString();

        // Reads the ticket count again to set the flag; any count above zero allows simulation.
        m_bTicketsAvailable = NkUserInventory.instance.GetItemCnt(8675309) > 0;

        // Depends on m_bEnergyAvailable from UpdateEnergy and m_stars from SetupDlg, so it is
        // accurate only after both have run.
        m_bSimAvailable = (m_stars == 3 && m_bEnergyAvailable && m_bTicketsAvailable);
        m_control.m_btnSim.gameObject.SetActive(m_bSimAvailable);
        m_control.m_btnSimDisabled.gameObject.SetActive(!m_bSimAvailable);
    }

    private void UpdateEnergy()
    {
        NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        long cur = charInfo.GetPVEEnergy();
        long max = NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", charInfo.GetLevel());
        // The energy bar is updated even with no mission loaded.
        m_control.m_pveEnergy.UpdateEnergy(cur, max, charInfo.GetPercentPVERecharge(), false);

        // Without a mission there is no energy cost to test, so battle is treated as unavailable.
        if (m_missionInfo != null)
        {
            m_bEnergyAvailable = charInfo.IsEnableBattleUsePVEEnergy(m_energyRequired);
            m_control.m_btnBattle.gameObject.SetActive(m_bEnergyAvailable);
            m_control.m_btnBattleDisabled.gameObject.SetActive(!m_bEnergyAvailable);
        }

        else
        {
            m_bEnergyAvailable = false;
            m_control.m_btnBattle.gameObject.SetActive(false);
            m_control.m_btnBattleDisabled.gameObject.SetActive(true);
        }
    }

    public void ModifyLootItemStatus(int lootTableUnique, long lootItemUnique, short lootType, byte claimAvailable, int priceOfRefresh)
    {
        // Updates that name another loot table, or arrive before a loot table is set, are ignored.
        if (m_lootTableInfo != null && lootTableUnique == m_lootTableInfo.i32LootTableUniqueID)
        {
            for (int i = 0; i < m_potentialSpoils.Count; i++)
            {
                // An entry must match both its ID and its loot type; every matching entry is
                // updated, not just the first.
                if (m_potentialSpoils[i].i32LootUniqueID == lootItemUnique && m_potentialSpoils[i].i8LootType == lootType)
                {
                    m_potentialSpoils[i].i8LootState = claimAvailable;
                    m_potentialSpoils[i].i32RefreshPrice = priceOfRefresh;
                }
            }

            // All slots are redrawn, which also reapplies the refresh button for the new state and
            // price.
            PopulatePotentialSpoils();
        }
    }

    private void PopulatePotentialSpoils()
    {
        // Hides every slot first so slots left over from an earlier draw do not stay visible.
        foreach (GameObject template in m_control.m_ItemTemplates)
        {
            template.SetActive(false);
        }

        if (m_potentialSpoils != null)
        {
            int itemCount = 0;

            foreach (LOOT_REWARD_INFO spoil in m_potentialSpoils)
            {
                // Spoils beyond the number of slots are dropped; with 4 slots and 6 spoils only
                // the first 4 that get drawn appear.
                if (itemCount < m_control.m_ItemTemplates.Length)
                {
                    GameObject item = m_control.m_ItemTemplates[itemCount];

                    // A slot index advances only when a spoil is drawn, so skipped entries leave
                    // no gap.
                    if (spoil.i8LootType == (int)LOOT_TYPE.ITEM)
                    {
                        SpriteSheetCommon.SetSpoilItemIcon(item, spoil.i32LootUniqueID, 1, "sprite", "img/gear", "mod", "soldier_shard", "patch", "text/amount_txt", false);
                        itemCount++;
                        item.SetActive(true);
                    }

                    else if (spoil.i8LootType == (int)LOOT_TYPE.SOLDIER)
                    {
                        int charKindCode = -1;

                        // A soldier spoil whose pairing ID does not resolve to a character kind is
                        // skipped and takes no slot.
                        if (NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId(spoil.i32LootUniqueID, out charKindCode))
                        {
                            SpriteSheetCommon.SetSoldierShard(item, charKindCode, 1, "text/amount_txt", "sprite", "img/gear", "mod", "patch", "soldier_shard", "soldier_shard/msk/portrait", false, spoil.i8LootState);

                            // Each soldier spoil sets the single refresh button, so the last
                            // soldier drawn decides its visibility and price; with no soldier
                            // spoils the button keeps its previous state.
                            if (spoil.i8LootState == (int)RECONLOOT_TYPE.RECONLOOT_TYPE_REFRESH)
                                ToggleRefresh(true, spoil.i32RefreshPrice); //Refresh button is shown
                            else
                                ToggleRefresh(false, 0);

                            itemCount++;
                            item.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    private void ToggleRefresh(bool toggleState, int priceOfRefresh = 0)
    {
        // The stored price is what OnRefreshShard charges and checks, so it must match the label
        // written below.
        m_priceOfRefresh = priceOfRefresh;
        m_control.m_refreshContents.SetActive(toggleState);
        m_control.m_txtRefreshPrice.text = priceOfRefresh.ToString();
    }

    void OnRefreshShard()
    {
        // Reads the player's count of item 70000, which is also the currency passed to the
        // purchase request below.
        long userSCash = NkUserInventory.GetInstance().Get_First_ItemCnt(70000);

        // A price equal to the balance is allowed; for example price 50 with balance 50 sends the
        // request, while balance 40 opens the shop instead.
        if (m_priceOfRefresh <= userSCash)
        {
            // The purchase is recorded with the balance before spending and the same
            // category_chapter_mission key used for battles, then the refresh request is sent.
            NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_REFRESH_SHARD, userSCash, m_priceOfRefresh, 70000, m_scavengeInfo.i32CategoryID + "_" + m_scavengeInfo.i32ChapterID + "_" + m_scavengeInfo.i32MissionID, false, false, false);

            PROTOCOL.GAME.GS_REFRESH_SHARD_REQ packet = new PROTOCOL.GAME.GS_REFRESH_SHARD_REQ();
            packet.i32CategoryID = m_scavengeInfo.i32CategoryID;
            packet.i32ChapterID = m_scavengeInfo.i32ChapterID;
            packet.i32MissionID = m_scavengeInfo.i32MissionID;

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GAME_GS_REFRESH_SHARD_REQ, packet);
        }

        else
        {
            Shop_LowCurrency_UGUI popUpDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
            // The shop is given the currency item, the current balance and the price needed.
            popUpDlg.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_HC, 70000, NkUserInventory.GetInstance().Get_First_ItemCnt(70000), m_priceOfRefresh);
        }
    }
}
