/*
 * Runs the main in-game HUD. It builds the panel from a prefab, connects every button to a
 * handler, and on each frame refreshes the energy bars, the shield countdown and a queued chat
 * preview. Six main buttons (Shop, Gacha, Social, Battle, Gangs, Soldiers) either open a form or
 * switch to a sub-menu. A sub-menu swap shows some sub-buttons, hides the rest, makes all six main
 * buttons non-interactable and plays a state on the shared sub-button animator. The interactable
 * flags also serve as the menu state: IsMainHudButtonsAvailable reads them to choose between
 * LeaveFromMainButton and LeaveFromSubButton. InitializeComponent must run before SetComponent,
 * because it fills m_controls, the chat queue and the chat animator that every other member relies
 * on.
 */
using NL.CombatRating;
using PROTOCOL;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Main_HUD_Dlg_UGUI : Form_UGUI
{
    /// <summary>
    /// Controls component on the instantiated panel. Nearly every member reads widgets through it,
    /// so it stays null until InitializeComponent has run.
    /// </summary>
    private Main_HUD_Dlg_Controls m_controls;
    /// <summary>
    /// Countdown that OnClickClan sets to 2. IsWaitingForCreate decrements it and returns true
    /// while it is positive, so exactly the next two calls report true.
    /// </summary>
    private int m_nIsWaitingForClan;
    /// <summary>
    /// Pending chat previews. AddChat caps it at 10, and UpdateChatWindow removes one each time the
    /// preview window opens.
    /// </summary>
    private Queue<MainChatMsg> m_nChatMsgs;
    /// <summary>
    /// Stays false until the end of SetComponent. UpdateChatWindow does nothing while it is false.
    /// </summary>
    private bool m_nChatEnabled;
    /// <summary>
    /// Time.time at which the preview window last closed, or when SetComponent finished. A new
    /// preview opens only after more than 2 seconds have passed since this moment.
    /// </summary>
    private float m_fStartChatBlockTime;
    /// <summary>
    /// Animator cached from the chat window object. IsAnimFinished reads it to decide when a shown
    /// preview may close.
    /// </summary>
    private Animator m_currChatAnim;

    /// <summary>
    /// Instantiates the HUD prefab on the MAIN layer and then takes the controls component from it;
    /// the Panel must exist before GetComponent. It also creates the quest scoring panels, which
    /// OnClose destroys.
    /// </summary>
    public override void InitializeComponent()
    {
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
        InstantiatePanel("Mobile/GUI/Main/HUD_Main", FormLayer_UGUI.MAIN);
        m_controls = Panel.GetComponent<Main_HUD_Dlg_Controls>();
        NrTSingleton<QuestSystem.QuestSystemManager>.Instance.CreateScoringPanels();

        m_currChatAnim = m_controls.m_objChatWindow.GetComponent<Animator>();
        m_nChatMsgs = new Queue<MainChatMsg>();
    }

    /// <summary>
    /// Pairs with CreateScoringPanels in InitializeComponent.
    /// </summary>
    public override void OnClose()
    {
        NrTSingleton<QuestSystem.QuestSystemManager>.Instance.DestroyScoringPanels();
    }

    /// <summary>
    /// Puts the HUD into its starting main-menu state. It labels the shop, registers every click
    /// handler, hides the notification badges and all sub-buttons, and applies the PvP level gate.
    /// It then requests guild and item-mall data, fills every display once and finally opens the
    /// chat preview pipeline. AddListener appends, so each call of this method adds one more
    /// handler to each button.
    /// </summary>
    public override void SetComponent()
    {
        // Shop label text comes from the interface text table under key 32800.
        m_controls.m_btnShop.transform.FindChild("btn_txt").
            GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32800");
        
        m_controls.m_btnPlayer.onClick.AddListener(OnClickPlayer);
        m_controls.m_btnClan.onClick.AddListener(OnClickClan);
        m_controls.m_btnClanList.onClick.AddListener(OnClickClanList);
        m_controls.m_btnShield.onClick.AddListener(OnClickShield);
        m_controls.m_btnHardCurrency.onClick.AddListener(OnClickHardCurrency);
        m_controls.m_btnSoftCurrency.onClick.AddListener(OnClickSoftCurrency);
        m_controls.m_btnHome.onClick.AddListener(OnClickHome);
        m_controls.m_btnDailyAchievement.onClick.AddListener(OnClickDailyAchievementBtn);
        m_controls.m_btnCampaignMain.onClick.AddListener(OnClickCampaignMain);

        m_controls.m_btnChat.onClick.AddListener(OnClickChat);
        m_controls.m_btnShop.onClick.AddListener(OnClickShop);
        m_controls.m_btnGacha.onClick.AddListener(OnClickGacha);
        m_controls.m_btnSocial.onClick.AddListener(OnClickSocial);
        m_controls.m_btnSideQuests.onClick.AddListener(OnClickSideQuests);
        m_controls.m_btnGangs.onClick.AddListener(OnClickGangs);
        m_controls.m_btnSoldiers.onClick.AddListener(OnClickSoldiers);
        m_controls.m_btnBattle.onClick.AddListener(OnClickBattle);
        m_controls.m_btnMail.onClick.AddListener(OnClickMail);
        m_controls.m_btnAchievements.onClick.AddListener(OnClickAchievements);
        m_controls.m_btnLeaderboards.onClick.AddListener(OnClickLeaderboards);
        m_controls.m_btnSetSquads.onClick.AddListener(OnClickSetSquads);
        m_controls.m_btnCodex.onClick.AddListener(OnClickCodex);
        m_controls.m_btnPatches.onClick.AddListener(OnClickPatches);
        m_controls.m_btnCampaign.onClick.AddListener(OnClickCampaign);
        m_controls.m_btnMultiplayer.onClick.AddListener(OnClickMultiplayer);
        m_controls.m_btnTipsTricks.onClick.AddListener(OnClickTipsAndTricks);
        m_controls.m_btnExit.onClick.AddListener(OnClickExitSubMenu);
        m_controls.m_btnDistricts.onClick.AddListener(OnClickDistricts);
        m_controls.m_btnPlayerList.onClick.AddListener(OnClickPlayerList);
        m_controls.m_btnDistrictSearch.onClick.AddListener(OnClickDistrictSearch);

        // Notification badges all start hidden. This class never turns them back on.
        m_controls.m_objChatNotif.SetActive(false);
        m_controls.m_objShopNotif.SetActive(false);
        m_controls.m_objGachaNotif.SetActive(false);
        m_controls.m_objSocialNotif.SetActive(false);
        m_controls.m_objSideQuestNotif.SetActive(false);
        m_controls.m_objGangsNotif.SetActive(false);
        m_controls.m_objSoldiersNotif.SetActive(false);
        m_controls.m_objBattleNotif.SetActive(false);

        // Sub-menu buttons start hidden. OnClickSocial, OnClickGangs and OnClickBattle each reveal
        // their own subset later.
        m_controls.m_btnTipsTricks.gameObject.SetActive(false);
        m_controls.m_btnSetSquads.gameObject.SetActive(false);
        m_controls.m_btnCodex.gameObject.SetActive(false);
        m_controls.m_btnPatches.gameObject.SetActive(false);
        m_controls.m_btnMail.gameObject.SetActive(false);
        m_controls.m_btnAchievements.gameObject.SetActive(false);
        m_controls.m_btnLeaderboards.gameObject.SetActive(false);

        m_controls.m_objConnecting.SetActive(false);
        m_controls.m_pveEnergy.SetComponent(true);
        m_controls.m_pvpEnergy.SetComponent(true);

        // The PvP energy widget is shown only at or above the PVP districts unlock level. For
        // example, with an unlock of 10, level 9 hides it and level 10 shows it.
        // OnClickMultiplayer uses the same threshold.
        int minimum_lvl = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.UNLOCK_LEVEL_PVP_DISTRICTS);
        if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel() >= minimum_lvl)
        {
            m_controls.m_pvpEnergy.m_objEnergy.SetActive(true);
        }
        else
        {
            m_controls.m_pvpEnergy.m_objEnergy.SetActive(false);
        }

        // The clan button appears only when the guild ID is positive. The guild info request that
        // follows asks the server for fresh guild data.
        m_controls.m_btnClan.gameObject.SetActive(NrTSingleton<NewGuildManager>.Instance.GetGuildID() > 0);
        NrTSingleton<NewGuildManager>.Instance.Send_GS_NEWGUILD_INFO_REQ(1);

        // Fills every display once. Update refreshes energy and shield time on every frame after
        // this, but resources and player data change only when their methods are called again.
        UpdateCurrentResources();
        UpdatePlayerData();
        UpdateEnergy();
        UpdateShieldTime();

        NrTSingleton<DashboardSystem>.Instance.UpdateManagers();

        NrTSingleton<ItemMallItemManager>.Instance.UpdateItemQuantities();
        NrTSingleton<ItemMallItemManager>.Instance.Send_GS_ITEMMALL_INFO_REQ(GAME.eITEMMALL_TYPE.eITEMMALL_TYPE_VALUE_PACK);

        // Hiding the starter pack button first sets the dashboard limit to 6. SetValuePackButton
        // shows the button again, with limit 4, if an active value pack is found; otherwise the
        // button stays hidden.
        ShowStartPackButton(false);
        SetValuePackButton();

        // Stamping the time here means the first chat preview waits more than 2 seconds after
        // setup.
        m_nChatEnabled = true;
        m_fStartChatBlockTime = Time.time;
    }

    /// <summary>
    /// Runs every frame. Energy is recomputed, including recharge times, and the shield text is
    /// rebuilt on every frame before the chat preview state is advanced.
    /// </summary>
    public override void Update()
    {
        UpdateEnergy();
        UpdateShieldTime();
        UpdateChatWindow();
        base.Update();
    }

    /// <summary>
    /// Re-enables the sub-button animator, which Hide disables, so button animations resume when
    /// the HUD reappears.
    /// </summary>
    public override void Show()
    {
        if (!m_controls.m_animSubButtons.enabled)
        {
            m_controls.m_animSubButtons.enabled = true;
        }

        base.Show();
    }

    /// <summary>
    /// Disables the sub-button animator while the HUD is hidden. Each handler that plays a state
    /// re-enables it first.
    /// </summary>
    public override void Hide()
    {
        if (m_controls.m_animSubButtons.enabled)
        {
            m_controls.m_animSubButtons.enabled = false;
        }

        base.Hide();
    }

    /// <summary>
    /// Fills the starter pack button from the active value pack found by GetActiveValuePackInfo:
    /// name, recommended image and time left. When no pack qualifies, nothing here changes, so the
    /// button keeps whatever visibility it had.
    /// </summary>
    public void SetValuePackButton()
    {
        ITEM_MALL_ITEM itemMallInfo = null;
        GAME.ITEMMALL_DURATION_INFO itemMallDuration = null;
        if (GetActiveValuePackInfo(ref itemMallInfo, ref itemMallDuration))
        {
            ShowStartPackButton(true);

            // The name label is looked up at the path name/txt and only written when a Text
            // component is found.
            Text txtPackName = m_controls.m_btnValuePack.transform.Find("name/txt").GetComponent<Text>();
            if (txtPackName != null)
            {
                txtPackName.text = NrTSingleton<ItemMallItemManager>.Instance.Get_ItemName(itemMallInfo.m_strTextKey);
            }

            // Reuses an ItemTexture_UGUI on the image object if one exists and adds one only when
            // it is missing, so repeated calls do not stack components.
            RawImage img = m_controls.m_btnValuePack.transform.FindChild("img").GetComponent<RawImage>();
            ItemTexture_UGUI itemTexture = img.gameObject.GetComponent<ItemTexture_UGUI>();
            if (itemTexture == null)
            {
                itemTexture = img.gameObject.AddComponent<ItemTexture_UGUI>();
            }
            // "NA" means there is no recommended image. In that case the texture is left as it
            // was.
            if (itemMallInfo.m_strRecommendImg != "NA")
            {
                itemTexture.SetGachaPanelImageTexture(itemMallInfo.m_strRecommendImg);
            }          

            // Seconds left equals end time minus current time. For example, end 10000 and now 6400
            // gives 3600, which is cast to int for formatting. GetActiveValuePackInfo has just
            // confirmed this difference is positive.
            long duration = itemMallDuration.i64EndTime - PublicMethod.GetCurTime();
            m_controls.m_btnValuePack.transform.FindChild("timer/txt").GetComponent<Text>().text = TextHelper.SecondsToHoursMinutesLeft((int)duration);

            // Clearing the listeners before adding keeps exactly one OnClickValuePack handler
            // however often this method runs.
            m_controls.m_btnValuePack.onClick.RemoveAllListeners();
            m_controls.m_btnValuePack.onClick.AddListener(OnClickValuePack);
        }
    }

    /// <summary>
    /// Walks the enabled duration items from the last index down to the first. It returns the first
    /// non-null entry whose end time is still in the future and whose loot-table item passes
    /// IsBuyCountLimit. On success both ref arguments are set; on false they are left as passed in.
    /// </summary>
    private bool GetActiveValuePackInfo(ref ITEM_MALL_ITEM outItemMallInfo, ref GAME.ITEMMALL_DURATION_INFO outItemMallDuration)
    {
        for (int i = NrTSingleton<ItemMallItemManager>.Instance.m_enabledDurationItems.Count - 1; i >= 0; --i)
        {
            GAME.ITEMMALL_DURATION_INFO bundle = NrTSingleton<ItemMallItemManager>.Instance.m_enabledDurationItems[i];
            if (bundle != null)
            {
                // Entries whose remaining time is zero or negative count as expired and are
                // skipped.
                long duration = bundle.i64EndTime - PublicMethod.GetCurTime();

                if (duration > 0)
                {
                    ITEM_MALL_ITEM bundle_info = NrTSingleton<ItemMallItemManager>.Instance.GetItemByLootTableUnique(bundle.i32LootTableUnique);
                    // The bundle's item is looked up by its loot table unique, and the entry only
                    // qualifies when IsBuyCountLimit returns true for it.
                    if (NrTSingleton<ItemMallItemManager>.Instance.IsBuyCountLimit(bundle_info))
                    {
                        outItemMallInfo = bundle_info;
                        outItemMallDuration = bundle;
                        return true;
                    }
                }
            }
        }
        // No qualifying entry, including when the list is empty.
        return false;
    }

    private void UpdateChatWindow()
    {
        // Two-step state machine. The window opens when it is closed, more than 2 s have passed
        // since the last close and a message is waiting. Once open, it closes after its animation
        // finishes. For example, a close at t=50 lets the next message open on the first frame
        // where Time.time exceeds 52.
        if (m_nChatEnabled)
        {
            // show next dialog to show chat.
            if (!m_controls.m_objChatWindow.activeSelf &&
                m_fStartChatBlockTime + 2.0f < Time.time &&
                m_nChatMsgs.Count > 0)
            {
                m_controls.m_objChatWindow.SetActive(true);
                // Enabling the animator starts the preview animation. IsAnimFinished treats a
                // disabled animator as already finished.
                m_controls.m_objChatWindow.GetComponent<Animator>().enabled = true;
                // Messages are shown in arrival order.
                MainChatMsg msg = m_nChatMsgs.Dequeue();
                m_controls.m_txtChatPlayer.text = msg.name.ToUpper();
                m_controls.m_txtChatMessage.text = msg.msg;
                // Guild-related message types colour the sender name teal (49, 170, 150 out of
                // 255). All other types use white. Both branches set the colour because it
                // persists from the previous message.
                if (msg.type == CHAT_TYPE.GUILD ||
                    msg.type == CHAT_TYPE.GUILD_JOINED ||
                    msg.type == CHAT_TYPE.GUILD_LEFT ||
                    msg.type == CHAT_TYPE.GUILD_LINK ||
                    msg.type == CHAT_TYPE.GUILD_LINK_FULFILLED ||
                    msg.type == CHAT_TYPE.GUILD_SYSTEM ||
                    msg.type == CHAT_TYPE.NTGUILD)
                {
                    m_controls.m_txtChatPlayer.color = new Color(49 / 255.0f, 170 / 255.0f, 150 / 255.0f);
                }
                else
                {
                    m_controls.m_txtChatPlayer.color = Color.white;
                }
            }
            // close chat one it's time.
            else if (IsAnimFinished() && m_controls.m_objChatWindow.activeSelf)
            {
                // Recording the close time starts the 2-second gap before the next preview may
                // open.
                m_fStartChatBlockTime = Time.time;
                m_controls.m_objChatWindow.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns true when there is no cached animator, when it is disabled, or when its object is
    /// inactive in the hierarchy. Otherwise it returns true once layer 0's current state has a
    /// normalized time of at least 1, meaning one full pass through that state.
    /// </summary>
    public bool IsAnimFinished()
    {
        // if currAnim is null then let's assume it's finished
        if (m_currChatAnim == null ||
            !m_currChatAnim.enabled ||
            !m_currChatAnim.gameObject.activeInHierarchy)
            return true;
        else
            return m_currChatAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f;
    }

    /// <summary>
    /// Fills a local string with interface text 32806, with the DistrictName parameter replaced by
    /// the given name.
    /// </summary>
    public void SetVisitingDistrictName(string name)
    {
        string str = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32806"), "DistrictName", name);
    }

    /// <summary>
    /// The Battle button's interactable flag decides which hide animation plays: it is interactable
    /// only in the main-menu state. The profile form is loaded afterwards.
    /// </summary>
    private void OnClickPlayer()
    {
        if(m_controls.m_btnBattle.interactable)
        {
            LeaveFromMainButton();
        }
        else
        {
            LeaveFromSubButton();
        }

        ProfileYoursDlg_UGUI profileYoursDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PROFILE_YOURS_DLG) as ProfileYoursDlg_UGUI;
    }

    /// <summary>
    /// Builds a character rename request. The current name comes from person info slot 1, and the
    /// new name is the argument cast with as, so a non-string argument gives null. The request is
    /// sent with that slot's person ID.
    /// </summary>
    private void RequestNameChange(object obj)
    {
        string strNewName = obj as string;
        PROTOCOL.WORLD.WS_CHANGE_CHAR_NAME_REQ req = new PROTOCOL.WORLD.WS_CHANGE_CHAR_NAME_REQ();
        NrPersonInfoUser personinfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
        TKString.StringChar(personinfo.GetCharName(), ref req.szCharName);
        TKString.StringChar(strNewName, ref req.szChangeName);

        req.nPersonID = personinfo.GetPersonID();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.WORLD.WORLD_PACKET_ID.WS_CHANGE_CHAR_NAME_REQ, req);
    }

    /// <summary>
    /// Refreshes guild info and arms the two-call countdown read by IsWaitingForCreate. It then
    /// hides the sub-buttons and loads the clan form.
    /// </summary>
    private void OnClickClan()
    {

        NrTSingleton<NewGuildManager>.Instance.Send_GS_NEWGUILD_INFO_REQ(1);
        m_nIsWaitingForClan = 2;

        LeaveFromSubButton();

        ClanDlg_UGUI dlg = (ClanDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CLAN_DLG);
    }

    /// <summary>
    /// Level gate: at or above the syndicates unlock level the clan list form opens. Below it,
    /// notify text 5718 is shown in a balloon with UnlockLevelSyndicates replaced by the formatted
    /// level. Unlike most sub-button handlers, this one leaves the HUD button state unchanged.
    /// </summary>
    private void OnClickClanList()
    {
        int minimum_lvl = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.UNLOCK_LEVEL_SYNDICATES);
        if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel() >= minimum_lvl)
        {
            ClanListDlg_UGUI dlg = (ClanListDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CLAN_LIST_DLG);
        }
        else
        {
            string str = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(
                ref str, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5718"),
                "UnlockLevelSyndicates", TextHelper.Display(minimum_lvl));

            Main_UI_SystemMessage_UGUI.ADDMessage(str, SYSTEM_MESSAGE_TYPE.BALLOON_OUT_BOX);
        }
    }

    /// <summary>
    /// Same gate pattern as OnClickClanList, using the quest unlock level and notify text 5713.
    /// Only the success path hides the sub-buttons.
    /// </summary>
    private void OnClickSideQuests()
    {
        int minimum_lvl = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.UNLOCK_LEVEL_QUEST);
        if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel() >= minimum_lvl)
        {
            LeaveFromSubButton();
            NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SIDEQUESTLIST_DLG);
        }
        else
        {
            string str = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(
                ref str, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5713"),
                "UnlockLevelQuests", TextHelper.Display(minimum_lvl));

            Main_UI_SystemMessage_UGUI.ADDMessage(str, SYSTEM_MESSAGE_TYPE.BALLOON_OUT_BOX);
        }
    }

    private void OnClickShield()
    {
    }

    /// <summary>
    /// Opens the mini shop for item 70000. UpdateCurrentResources reads the hard currency count
    /// from the same ID.
    /// </summary>
    private void OnClickHardCurrency()
    {
        Shop_LowCurrency_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
        dlg.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_HC, 70000, 0, 0);
    }

    private void OnClickSoftCurrency()
    {
        // Same mini shop for item 78007, which UpdateCurrentResources reads as soft currency.
        Shop_LowCurrency_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
        dlg.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, 78007, 0, 0);
    }

    private void OnClickChat()
    {
        // The chat form opens on top of the HUD without changing the button state.
        ChatDlg_UGUI dlg = (ChatDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CHAT_DLG);
    }

    private void OnClickShop()
    {
        // Hides the main buttons before the shop form loads.
        LeaveFromMainButton();
        NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_MAIN_DLG);
    }

    /// <summary>
    /// Looks up the active pack again at click time instead of reusing what SetValuePackButton
    /// displayed. If the pack expired in between, nothing opens. The hide animation is chosen from
    /// the current menu state, and only when the confirm form loaded.
    /// </summary>
    private void OnClickValuePack()
    {
        ITEM_MALL_ITEM itemMallInfo = null;
        GAME.ITEMMALL_DURATION_INFO itemMallDuration = null;
        if (GetActiveValuePackInfo(ref itemMallInfo, ref itemMallDuration))
        {
            Shop_Confirm_Purchase_Bundle_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_BUNDLE_DLG) as Shop_Confirm_Purchase_Bundle_UGUI;
            if (dlg != null)
            {
                if (IsMainHudButtonsAvailable())
                    LeaveFromMainButton();
                else
                    LeaveFromSubButton();

                dlg.SetItem(itemMallInfo, eShopPurchaseSource.eShopPurchaseSource_MAIN_HUD);
            }
        }
    }

    private void OnClickGacha()
    {
        // Hides the main buttons and opens the black market form.
        LeaveFromMainButton();
        NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BLACK_MARKET_DLG);
    }

    /// <summary>
    /// Switches to the Social sub-menu: Mail, Achievements, Leaderboards and ClanList are shown,
    /// Clan only when in a guild, and every other sub-button is hidden. All six main buttons are
    /// then locked. Play with layer -1 and time 0 restarts the HUD_buttons state from its
    /// beginning. The animator is enabled first because Hide may have disabled it.
    /// </summary>
    private void OnClickSocial()
    {
        m_controls.m_btnMail.gameObject.SetActive(true);
        m_controls.m_btnAchievements.gameObject.SetActive(true);
        m_controls.m_btnLeaderboards.gameObject.SetActive(true);
        m_controls.m_btnClan.gameObject.SetActive(NrTSingleton<NewGuildManager>.Instance.GetGuildID() > 0);
        m_controls.m_btnClanList.gameObject.SetActive(true);

        m_controls.m_btnSetSquads.gameObject.SetActive(false);
        m_controls.m_btnCodex.gameObject.SetActive(false);
        m_controls.m_btnPatches.gameObject.SetActive(false);
        m_controls.m_btnCampaign.gameObject.SetActive(false);
        m_controls.m_btnMultiplayer.gameObject.SetActive(false);
        m_controls.m_btnSideQuests.gameObject.SetActive(false);
        m_controls.m_btnTipsTricks.gameObject.SetActive(false);

        m_controls.m_btnShop.interactable = false;
        m_controls.m_btnGacha.interactable = false;
        m_controls.m_btnSocial.interactable = false;
        m_controls.m_btnBattle.interactable = false;
        m_controls.m_btnGangs.interactable = false;
        m_controls.m_btnSoldiers.interactable = false;

        if (m_controls.m_animSubButtons != null)
        {
            if (!m_controls.m_animSubButtons.enabled)
            {
                m_controls.m_animSubButtons.enabled = true;
                m_controls.m_animSubButtons.Play("HUD_buttons", -1, 0);
            }
            else
            {
                m_controls.m_animSubButtons.Play("HUD_buttons", -1, 0);
            }
        }
    }

    /// <summary>
    /// Hides the sub-buttons and opens the mail form.
    /// </summary>
    private void OnClickMail()
    {
        LeaveFromSubButton();
        NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MAIL_DLG);
    }

    /// <summary>
    /// No form is loaded here. It only asks AchievementManager to update its history.
    /// </summary>
    private void OnClickAchievements()
    {
        LeaveFromSubButton();
        NrTSingleton<AchievementManager>.Instance.RequestHistoryUpdate();
    }

    /// <summary>
    /// Opens leaderboards without changing the HUD button state.
    /// </summary>
    private void OnClickLeaderboards()
    {
        NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.LEADERBOARDS_DLG);
    }

    /// <summary>
    /// Switches to the Gangs sub-menu, which shows Codex, Patches and TipsTricks. The rest of the
    /// sequence mirrors OnClickSocial.
    /// </summary>
    private void OnClickGangs()
    {
        m_controls.m_btnCodex.gameObject.SetActive(true);
        m_controls.m_btnPatches.gameObject.SetActive(true);
        m_controls.m_btnTipsTricks.gameObject.SetActive(true);

        m_controls.m_btnCampaign.gameObject.SetActive(false);
        m_controls.m_btnMultiplayer.gameObject.SetActive(false);
        m_controls.m_btnSideQuests.gameObject.SetActive(false);
        m_controls.m_btnMail.gameObject.SetActive(false);
        m_controls.m_btnAchievements.gameObject.SetActive(false);
        m_controls.m_btnLeaderboards.gameObject.SetActive(false);
        m_controls.m_btnClan.gameObject.SetActive(false);
        m_controls.m_btnClanList.gameObject.SetActive(false);
        m_controls.m_btnSetSquads.gameObject.SetActive(false);

        m_controls.m_btnShop.interactable = false;
        m_controls.m_btnGacha.interactable = false;
        m_controls.m_btnSocial.interactable = false;
        m_controls.m_btnBattle.interactable = false;
        m_controls.m_btnGangs.interactable = false;
        m_controls.m_btnSoldiers.interactable = false;

        if (m_controls.m_animSubButtons != null)
        {
            if (!m_controls.m_animSubButtons.enabled)
            {
                m_controls.m_animSubButtons.enabled = true;
                m_controls.m_animSubButtons.Play("HUD_buttons", -1, 0);
            }
            else
            {
                m_controls.m_animSubButtons.Play("HUD_buttons", -1, 0);
            }
        }
    }

    /// <summary>
    /// Opens squad management with both setup flags false.
    /// </summary>
    private void OnClickSetSquads()
    {
        LeaveFromSubButton();

        ManageSquadsDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MANAGE_SQUADS_DLG) as ManageSquadsDlg_UGUI;
        dlg.ManageSquadsSetup(false, false);
    }

    /// <summary>
    /// Hides the sub-buttons and opens the gang intel form.
    /// </summary>
    private void OnClickCodex()
    {
        LeaveFromSubButton();
        NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.INTEL_GANGS_DLG);
    }

    private void OnClickPatches()
    {
        LeaveFromSubButton();
        NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PATCH_DLG);
    }

    /// <summary>
    /// Leaves a sub-menu. It restores all six main buttons and plays HUD_buttons_out, but leaves
    /// each sub-button's active flag as it was.
    /// </summary>
    private void OnClickExitSubMenu()
    {
        m_controls.m_btnShop.interactable = true;
        m_controls.m_btnGacha.interactable = true;
        m_controls.m_btnSocial.interactable = true;
        m_controls.m_btnBattle.interactable = true;
        m_controls.m_btnGangs.interactable = true;
        m_controls.m_btnSoldiers.interactable = true;

        if (!m_controls.m_animSubButtons.enabled)
        {
            m_controls.m_animSubButtons.enabled = true;
            m_controls.m_animSubButtons.Play("HUD_buttons_out", -1, 0);
        }
        else
        {
            m_controls.m_animSubButtons.Play("HUD_buttons_out", -1, 0);
        }
    }

    private void OnClickSoldiers()
    {
        LeaveFromSubButton();
        NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG);
    }

    /// <summary>
    /// Switches to the Battle sub-menu: SetSquads, SideQuests, Campaign and Multiplayer are shown,
    /// and the rest are hidden. The rest mirrors OnClickSocial.
    /// </summary>
    private void OnClickBattle()
    {
        m_controls.m_btnSetSquads.gameObject.SetActive(true);
        m_controls.m_btnSideQuests.gameObject.SetActive(true);
        m_controls.m_btnCampaign.gameObject.SetActive(true);
        m_controls.m_btnMultiplayer.gameObject.SetActive(true);
        m_controls.m_btnCodex.gameObject.SetActive(false);
        m_controls.m_btnPatches.gameObject.SetActive(false);
        m_controls.m_btnMail.gameObject.SetActive(false);
        m_controls.m_btnAchievements.gameObject.SetActive(false);
        m_controls.m_btnLeaderboards.gameObject.SetActive(false);
        m_controls.m_btnClan.gameObject.SetActive(false);
        m_controls.m_btnClanList.gameObject.SetActive(false);
        m_controls.m_btnTipsTricks.gameObject.SetActive(false);

        m_controls.m_btnShop.interactable = false;
        m_controls.m_btnGacha.interactable = false;
        m_controls.m_btnSocial.interactable = false;
        m_controls.m_btnBattle.interactable = false;
        m_controls.m_btnGangs.interactable = false;
        m_controls.m_btnSoldiers.interactable = false;

        if (m_controls.m_animSubButtons != null)
        {
            if (!m_controls.m_animSubButtons.enabled)
            {
                m_controls.m_animSubButtons.enabled = true;
                m_controls.m_animSubButtons.Play("HUD_buttons", -1, 0);
            }
            else
            {
                m_controls.m_animSubButtons.Play("HUD_buttons", -1, 0);
            }
        }
    }

    /// <summary>
    /// Requests campaign city data for category 0 and the highest unlocked chapter. No form is
    /// loaded here.
    /// </summary>
    private void OnClickCampaign()
    {
        LeaveFromSubButton();

        PROTOCOL.GAME.GS_SCAVENGE_CITY_GET_REQ packet = new PROTOCOL.GAME.GS_SCAVENGE_CITY_GET_REQ();
        packet.i32CategoryID = 0;
        packet.i32ChapterID = NrTSingleton<CampaignManager>.Instance.GetHighestUnlockedChapter();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_SCAVENGE_CITY_GET_REQ, packet);
    }

    /// <summary>
    /// Sends the same packet as OnClickCampaign but can be pressed from either menu state, so it
    /// picks the matching hide animation first.
    /// </summary>
    private void OnClickCampaignMain()
    {
        if(IsMainHudButtonsAvailable())
        {
            LeaveFromMainButton();
        }
        else
        {
            LeaveFromSubButton();
        }
        PROTOCOL.GAME.GS_SCAVENGE_CITY_GET_REQ packet = new PROTOCOL.GAME.GS_SCAVENGE_CITY_GET_REQ();
        packet.i32CategoryID = 0;
        packet.i32ChapterID = NrTSingleton<CampaignManager>.Instance.GetHighestUnlockedChapter();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_SCAVENGE_CITY_GET_REQ, packet);
    }

    /// <summary>
    /// The starting tab is set to daily before the history update is requested.
    /// </summary>
    private void OnClickDailyAchievementBtn()
    {
        if (IsMainHudButtonsAvailable())
        {
            LeaveFromMainButton();
        }
        else
        {
            LeaveFromSubButton();
        }

        AchievementsDlg_UGUI.SetStartingTab(GAME.eAchievementType.eAchievementType_DAILY_ACHIEVEMENT);
        NrTSingleton<AchievementManager>.Instance.RequestHistoryUpdate();
    }

    /// <summary>
    /// Gated by the same unlock level as the PvP energy widget. At or above it, a matchmaking info
    /// request is sent; below it, notify text 5712 is shown. Neither path changes the HUD button
    /// state.
    /// </summary>
    private void OnClickMultiplayer()
    {
        int minimum_lvl = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.UNLOCK_LEVEL_PVP_DISTRICTS);
        if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel() >= minimum_lvl)
        {
            PROTOCOL.GAME.GS_INFIBATTLE_MATCHMAKING_GET_REQ packet = new PROTOCOL.GAME.GS_INFIBATTLE_MATCHMAKING_GET_REQ();
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_INFIBATTLE_MATCHMAKING_GET_REQ, packet);
        }
        else
        {

            string str = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(
                ref str, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5712"),
                "UnlockLevelPVPDistricts", TextHelper.Display(minimum_lvl));

            Main_UI_SystemMessage_UGUI.ADDMessage(str, SYSTEM_MESSAGE_TYPE.BALLOON_OUT_BOX);
        }
    }

    /// <summary>
    /// Pans the territory view back home, but only if that form is already loaded. Otherwise the
    /// click does nothing.
    /// </summary>
    private void OnClickHome()
    {
        TerritoryViewDlg_UGUI dlg = (TerritoryViewDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
        if (dlg != null)
        {
            dlg.PanToHome();
        }
    }

    /// <summary>
    /// Requests a page of 30 territories starting from the player's own territory, with request
    /// mode 2. Unlike OnClickDistrictSearch, it does not set i32Page, so the packet's default page
    /// is used.
    /// </summary>
    private void OnClickDistricts()
    {
        PROTOCOL.GAME.GS_WORLDMAP_TERRITORY_PAGE_REQ packet = new PROTOCOL.GAME.GS_WORLDMAP_TERRITORY_PAGE_REQ();

        packet.i32PageSize = 30;
        packet.i8NextRequest = 2;
        packet.i64FirstTerritoryID = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().m_nTerritoryID;

        PROTOCOL.SendPacket.GetInstance().SendObject((ushort)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_WORLDMAP_TERRITORY_PAGE_REQ, packet);
    }

    /// <summary>
    /// Needs an open territory view to know which territory to list; without one it returns before
    /// sending anything. The list form is loaded, hidden straight away and given the territory ID.
    /// </summary>
    private void OnClickPlayerList()
    {
        long nTerritoryID = 0;
        TerritoryViewDlg_UGUI pTerritoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
        if (null == pTerritoryViewDlg)
            return;
        nTerritoryID = pTerritoryViewDlg.GetTerritoryID();

        PROTOCOL.GAME.GS_WORLDMAP_TERRITORY_PLAYER_LIST_REQ E_PACKET = new PROTOCOL.GAME.GS_WORLDMAP_TERRITORY_PLAYER_LIST_REQ();
        E_PACKET.nTerritoryID = nTerritoryID;
        PROTOCOL.SendPacket.GetInstance().SendObject((ushort)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_WORLDMAP_TERRITORY_PLAYER_LIST_REQ, E_PACKET);

        TerritoryPlayerListDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TERRITORY_PLAYER_LIST_DLG) as TerritoryPlayerListDlg_UGUI;
        if (dlg != null)
        {
            dlg.Hide();
            dlg.SetTerritoryID(nTerritoryID);
        }
    }

    /// <summary>
    /// Same request as OnClickDistricts but with page 1 set explicitly.
    /// </summary>
    private void OnClickDistrictSearch()
    {
        PROTOCOL.GAME.GS_WORLDMAP_TERRITORY_PAGE_REQ E_PACKET = new PROTOCOL.GAME.GS_WORLDMAP_TERRITORY_PAGE_REQ();
        E_PACKET.i32Page = 1;
        E_PACKET.i32PageSize = 30;
        E_PACKET.i64FirstTerritoryID = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryID;
        E_PACKET.i8NextRequest = 2;               // 현재명성으로 검색
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_WORLDMAP_TERRITORY_PAGE_REQ, E_PACKET);
    }

    /// <summary>
    /// The sub-buttons are hidden only when the tips form loaded.
    /// </summary>
    private void OnClickTipsAndTricks()
    {
        TipsTricksDlg_UGUI dlg = (TipsTricksDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TIPS_TRICKS_DLG);
        if (dlg != null)
        {
            LeaveFromSubButton();
        }
    }

    /// <summary>
    /// Shows the hard currency count (item 70000) and the soft currency count (item 78007). The
    /// soft currency slider fills toward the vault capacity for the level of base entity 2. For
    /// example, 2500 owned with capacity 10000 on a 0..1 slider gives 0.25. A capacity of 0 makes
    /// the float division yield Infinity or NaN.
    /// </summary>
    public void UpdateCurrentResources()
    {
        NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        NkBaseEntityList entityInfoList = myCharInfo.GetBaseEntityList();
        NkBaseEntityInfo baseEntInfo = entityInfoList.GetEntityInfo(2);

        int level = baseEntInfo.m_kBase.nLevel;

        VAULT_INFO vaultInfo = NrTSingleton<NrBaseTableManager>.Instance.GetVaultInfo(level);

        int value;

        value = NkUserInventory.GetInstance().Get_First_ItemCnt(70000);
        m_controls.m_txtHardCurrencyOwned.text = TextHelper.Display(value);

        int capacitySC = vaultInfo.GetCapacitySoftCurrency();

        value = NkUserInventory.GetInstance().Get_First_ItemCnt(78007);
        m_controls.m_txtSoftCurrencyOwned.text = TextHelper.Display(value);
        // The fraction is scaled by the slider's span (max minus min), but minValue is not added
        // back, so the result only matches the fill when minValue is 0.
        m_controls.m_sldSoftCurrencyOwned.value = (value / (float)capacitySC)
            * (m_controls.m_sldSoftCurrencyOwned.maxValue - m_controls.m_sldSoftCurrencyOwned.minValue);
    }

    /// <summary>
    /// Fills the level, name and XP bar, then refreshes both energy cap labels. The XP bar shows
    /// progress within the current level.
    /// </summary>
    public void UpdatePlayerData()
    {
        NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;

        if (m_controls.m_txtPlayerLevel != null)
        {
            m_controls.m_txtPlayerLevel.text = myCharInfo.PlayerLevel.ToString();
        }

        // xpStart is XP earned since the level's starting total, and nextXP is the span of the
        // level. For example, a start of 1000, a span of 500 and a current total of 1250 give
        // 250/500 = 0.5.
        long currentXP = myCharInfo.PlayerXP;
        long nextXP = NrTSingleton<NkLevelManager>.Instance.GetNextDeltaExpSoldier(
            "PLAYER", myCharInfo.PlayerLevel);
        long xpStart = currentXP -
            NrTSingleton<NkLevelManager>.Instance.GetExpSoldier(
            "PLAYER", myCharInfo.PlayerLevel);

        if (m_controls.m_sldPlayerXP != null)
        {
            m_controls.m_sldPlayerXP.maxValue = 1;
            // A span of zero or less is clamped to 1 to avoid dividing by zero.
            if (nextXP <= 0) nextXP = 1;
            m_controls.m_sldPlayerXP.value = (float)xpStart / (float)nextXP;
        }

        // The name comes from the WITHOUT_INVENTORY person slot and is written only when both the
        // label and the info exist.
        NrPersonInfoUser personInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)PERSON_TYPE.WITHOUT_INVENTORY);
        if (m_controls.m_txtPlayerName != null && personInfo != null)
        {
            m_controls.m_txtPlayerName.text = personInfo.GetCharName();
        }

        string syndicate = NrTSingleton<NewGuildManager>.Instance.GetGuildName();

        UpdateMaxPVEEnergy();
        UpdateMaxPVPEnergy();
    }

    /// <summary>
    /// Called from Update on every frame. UpdateRechargeTimes runs first so the current amounts and
    /// recharge percentages read afterwards are brought up to date. Both maximums are looked up for
    /// the player's current level on every frame.
    /// </summary>
    public void UpdateEnergy()
    {
        NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        myCharInfo.UpdateRechargeTimes();

        long curPVEEnergy = myCharInfo.GetPVEEnergy();

        long curPVPEnergy = myCharInfo.GetPVPEnergy();

        long maxPVEEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy(
            "PLAYER", myCharInfo.GetLevel());
        long maxPVPEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVPEnergy(
            "PLAYER", myCharInfo.GetLevel());

        m_controls.m_pveEnergy.UpdateEnergy(curPVEEnergy, maxPVEEnergy, myCharInfo.GetPercentPVERecharge());
        m_controls.m_pvpEnergy.UpdateEnergy(curPVPEnergy, maxPVPEnergy, myCharInfo.GetPercentPVPRecharge());
    }

    /// <summary>
    /// Writes the PVE cap label as a slash followed by the formatted maximum. Concatenating a char
    /// with a string produces a string.
    /// </summary>
    public void UpdateMaxPVEEnergy()
    {
        // update max PVE energy
        NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        long maxPVEEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy(
            "PLAYER", myCharInfo.GetLevel());

        m_controls.m_pveEnergy.m_txtEnergyCap.text = '/' + TextHelper.Display(maxPVEEnergy);
    }

    /// <summary>
    /// Same as UpdateMaxPVEEnergy, for the PVP widget.
    /// </summary>
    public void UpdateMaxPVPEnergy()
    {
        // update max PVP energy
        NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        long maxPVPEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVPEnergy(
            "PLAYER", myCharInfo.GetLevel());

        m_controls.m_pvpEnergy.m_txtEnergyCap.text = '/' + TextHelper.Display(maxPVPEnergy);
    }

    /// <summary>
    /// Builds the shield countdown from the shield expiry in the character sub-data. An expiry at
    /// or before now leaves the remaining time at 0.
    /// </summary>
    public void UpdateShieldTime()
    {
        string strSTPSText = string.Empty;

        NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        long nExpTime =
                            myCharInfo.GetCharSubData(GAME.eCHAR_SUBDATA.eCHAR_SUBDATA_SHIELD_TIME);
        long nNow = PROTOCOL.PublicMethod.GetCurTime();
        long nLeftTime = 0;

        if (nExpTime > nNow)
        {
            nLeftTime = nExpTime - nNow;
        }

        long nDay = PROTOCOL.PublicMethod.GetDayFromSec(nLeftTime);
        long nHour = PROTOCOL.PublicMethod.GetHourFromSec(nLeftTime);
        long nMin = PROTOCOL.PublicMethod.GetMinuteFromSec(nLeftTime);
        string strText;
        // Format choice, from largest unit down: no time left shows interface text 48. At least
        // one day shows days and hours. At least 6 hours shows hours only. At least one hour shows
        // hours and minutes. Anything less shows minutes.
        if (nLeftTime <= 0)
            strText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(("48"));
        else if (nDay >= 1)
        {
            strText = string.Format("{0}d {1}h",
                     nDay, nHour);
        }
        else if (nHour >= 6)
            strText = string.Format("{0}h",
                    nHour);
        else if (nHour >= 1)
            strText = string.Format("{0}h {1}m",
                    nHour, nMin);
        else
            strText = string.Format("{0}m",
                    nMin);
        m_controls.m_txtShieldTimeLeft.text = strText;
    }

    /// <summary>
    /// Consumes one step of the countdown armed by OnClickClan. After a clan click, the first two
    /// calls return true and the third returns false.
    /// </summary>
    public bool IsWaitingForCreate()
    {
        if (m_nIsWaitingForClan > 0)
        {
            m_nIsWaitingForClan--;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the first ready soldier whose char kind matches, in the order the ready list's
    /// values enumerate, or null if none match.
    /// </summary>
    private NkSoldierInfo GetSurvivorByCharKind(int charKind)
    {
        NkReadySolList solList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
        foreach (NkSoldierInfo soldier in solList.GetList().Values)
        {
            if (charKind == soldier.GetCharKind())
            {
                return soldier;
            }
        }

        return null;
    }

    public GameObject GetQuestProgress()
    {
        // Exposes the quest progress object from the controls.
        return m_controls.m_questProgress;
    }

    public void CheckPlayerLevelUp()
    {
        // Asks the level-up storage manager to validate a level-up, passing null.
        NrTSingleton<LevelUpStorageManager>.Instance.ValidateLevelUp(null);
    }

    /// <summary>
    /// Restores the initial main-menu state: every sub-button hidden, all six main buttons
    /// interactable, and hud_buttons_shown played from its start. Animator state names are hashed
    /// exactly as written, so the differing case of the state names used across this class must
    /// match the controller.
    /// </summary>
    public void ReturnFromDlg()
    {
        m_controls.m_btnMail.gameObject.SetActive(false);
        m_controls.m_btnAchievements.gameObject.SetActive(false);
        m_controls.m_btnLeaderboards.gameObject.SetActive(false);
        m_controls.m_btnClan.gameObject.SetActive(false);
        m_controls.m_btnClanList.gameObject.SetActive(false);
        m_controls.m_btnSetSquads.gameObject.SetActive(false);
        m_controls.m_btnCodex.gameObject.SetActive(false);
        m_controls.m_btnPatches.gameObject.SetActive(false);
        m_controls.m_btnCampaign.gameObject.SetActive(false);
        m_controls.m_btnMultiplayer.gameObject.SetActive(false);
        m_controls.m_btnSideQuests.gameObject.SetActive(false);
        m_controls.m_btnTipsTricks.gameObject.SetActive(false);

        m_controls.m_btnShop.interactable = true;
        m_controls.m_btnGacha.interactable = true;
        m_controls.m_btnSocial.interactable = true;
        m_controls.m_btnBattle.interactable = true;
        m_controls.m_btnGangs.interactable = true;
        m_controls.m_btnSoldiers.interactable = true;

        if (m_controls.m_animSubButtons != null)
        {
            if (!m_controls.m_animSubButtons.enabled)
            {
                m_controls.m_animSubButtons.enabled = true;
                m_controls.m_animSubButtons.Play("hud_buttons_shown", -1, 0);
            }
            else
            {
                m_controls.m_animSubButtons.Play("hud_buttons_shown", -1, 0);
            }
        }
    }

    /// <summary>
    /// Closes the district intro form if it is open, locks all six main buttons and plays
    /// HUD_subButtons_hidden. It differs from LeaveFromMainButton only in the state it plays.
    /// </summary>
    public void LeaveFromSubButton()
    {
        Notify_District_Intro_UGUI pForm = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_INTRO_DLG) as Notify_District_Intro_UGUI;
        if (null != pForm)
            pForm.Close();

        m_controls.m_btnShop.interactable = false;
        m_controls.m_btnGacha.interactable = false;
        m_controls.m_btnSocial.interactable = false;
        m_controls.m_btnBattle.interactable = false;
        m_controls.m_btnGangs.interactable = false;
        m_controls.m_btnSoldiers.interactable = false;

        if (!m_controls.m_animSubButtons.enabled)
        {
            m_controls.m_animSubButtons.enabled = true;
            m_controls.m_animSubButtons.Play("HUD_subButtons_hidden", -1, 0);
        }
        else
        {
            m_controls.m_animSubButtons.Play("HUD_subButtons_hidden", -1, 0);
        }
    }

    /// <summary>
    /// Same steps as LeaveFromSubButton but plays HUD_Buttons_hidden, the state used when leaving
    /// from the main menu.
    /// </summary>
    public void LeaveFromMainButton()
    {
        Notify_District_Intro_UGUI pForm = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_INTRO_DLG) as Notify_District_Intro_UGUI;
        if (null != pForm)
            pForm.Close();

        m_controls.m_btnShop.interactable = false;
        m_controls.m_btnGacha.interactable = false;
        m_controls.m_btnSocial.interactable = false;
        m_controls.m_btnBattle.interactable = false;
        m_controls.m_btnGangs.interactable = false;
        m_controls.m_btnSoldiers.interactable = false;

        if (!m_controls.m_animSubButtons.enabled)
        {
            m_controls.m_animSubButtons.enabled = true;
            m_controls.m_animSubButtons.Play("HUD_Buttons_hidden", -1, 0);
        }
        else
        {
            m_controls.m_animSubButtons.Play("HUD_Buttons_hidden", -1, 0);
        }
    }

    public bool IsMainHudButtonsAvailable()
    {
        // Every method here sets the six flags together, so true means the HUD is in the main-menu
        // state rather than a sub-menu or a left state.
        return m_controls.m_btnShop.interactable || m_controls.m_btnGacha.interactable || m_controls.m_btnSocial.interactable || m_controls.m_btnBattle.interactable || m_controls.m_btnGangs.interactable || m_controls.m_btnSoldiers.interactable;
    }

    /// <summary>
    /// Keeps at most 10 pending previews. Messages arriving while 10 are already waiting are
    /// dropped.
    /// </summary>
    public void AddChat(MainChatMsg msg)
    {
        if (m_nChatMsgs.Count < 10)
            m_nChatMsgs.Enqueue(msg);
    }

    /// <summary>
    /// Toggles the starter pack button and sizes the dashboard to match: 4 items while the button
    /// shows, 6 while it is hidden.
    /// </summary>
    public void ShowStartPackButton(bool show)
    {
        m_controls.m_btnStarterPack.gameObject.SetActive(show);
        if (show)
        {
            m_controls.m_dashboardManager.SetMaxItems(4);
        }
        else
        {
            m_controls.m_dashboardManager.SetMaxItems(6);
        }
    }
}
