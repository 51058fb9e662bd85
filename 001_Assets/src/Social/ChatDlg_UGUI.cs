/*
 * Runs the chat window, with a global tab and a clan tab that share one input field, and sends
 * typed text to the server as GS_CHAT_REQ packets. SetComponent wires the tabs and buttons, shows
 * the form and opens the global tab; OnTabSelect then points the input field at the matching send
 * method and rebuilds that tab's list. GlobalRefresh and ClanRefresh each throw away the rendered
 * rows and recreate one row per queued ChatManager message by cloning template objects. Clan rows
 * can carry shard requests, whose donate buttons are chosen from the player's own soldier, shard
 * and donation-time data.
 */
using System;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using GAME;
using UnityEngine.UI;
using UnityForms;
using StageHelper;
using PROTOCOL.GAME.SYS;
using MYWEBPROTOCOL;

public class ChatDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Component on the instantiated panel that holds every text, toggle, button, template and
	/// content object used here; it is fetched in InitializeComponent, so nothing else may run
	/// before that.
	/// </summary>
	private ChatDlg_Controls m_controls;

    /// <summary>
    /// Tab identifiers; CHAT_PANEL_GLOBAL is value 0, so m_SelectedPanel starts on the global tab
    /// before any selection is made.
    /// </summary>
    private enum eChatPanel
    {
        CHAT_PANEL_GLOBAL,
        CHAT_PANEL_CLAN,
        CHAT_PANEL_NONE,
    };

    /// <summary>
    /// Tab currently open. The refresh methods compare against it to decide whether to light the
    /// other tab's notification marker.
    /// </summary>
    eChatPanel m_SelectedPanel;

    /// <summary>
    /// Loads the chat panel prefab on the main layer and keeps it hidden; SetComponent later shows
    /// it.
    /// </summary>
    public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Social/Chat", FormLayer_UGUI.MAIN);
		ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		Hide();

        m_controls = Panel.GetComponent<ChatDlg_Controls>();
    }

    /// <summary>
    /// Fills the static labels, wires every control and opens the global tab. The clan toggle only
    /// gets a listener when the player has a guild ID above zero; otherwise it is hidden and a
    /// disabled button stands in, showing a system alarm when tapped.
    /// </summary>
    public override void SetComponent()
    {
        m_controls.m_txtTitle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32400");
        m_controls.m_txtGlobalTitle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32401");
        m_controls.m_txtAdminRulesGlobal.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202022");
        m_controls.m_txtClanDisabledText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32402");
        m_controls.m_txtClanTitle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32402");
        m_controls.m_txtAdminRulesClan.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202023");

        m_controls.m_togGlobal.onValueChanged.AddListener((bool pValue) =>
        {
            OnTabSelect(eChatPanel.CHAT_PANEL_GLOBAL, pValue);
        });

        if(NrTSingleton<NewGuildManager>.Instance.GetGuildID() > 0)
        {
            m_controls.m_togClan.gameObject.SetActive(true);
            m_controls.m_btnClanDisabled.gameObject.SetActive(false);
            m_controls.m_togClan.onValueChanged.AddListener((bool pValue) =>
            {
                OnTabSelect(eChatPanel.CHAT_PANEL_CLAN, pValue);
            });
        }
        else
        {
            m_controls.m_togClan.gameObject.SetActive(false);
            m_controls.m_btnClanDisabled.gameObject.SetActive(true);

            m_controls.m_btnClanDisabled.onClick.AddListener(() =>
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("72"), SYSTEM_MESSAGE_TYPE.SYSTEM_ALARM_MESSAGE);
            });
        }

        // The form is shown before the first tab is selected, so the tab's rows are built while
        // the panel is already active.
        Show();
        
        m_controls.m_goPrivateChat.SetActive(false);

        // Selecting the global tab here attaches OnSendGlobalChat to the input field and fills the
        // global list straight away.
        OnTabSelect(eChatPanel.CHAT_PANEL_GLOBAL, true);

        // The templates sit inside the content panels, so they are hidden here and never show as
        // rows themselves.
        m_controls.m_objTextMessageTemplate.SetActive(false);
        m_controls.m_objSystemMessageTemplate.SetActive(false);

        m_controls.m_btnExit.onClick.AddListener(Close);
        m_controls.m_btnClose.onClick.AddListener(Close);
        m_controls.m_btnShardRequest.onClick.AddListener(OnClickShardRequest);

        // Paired with PopScreenView in OnClose, so the screen-view stack stays balanced across one
        // open and close.
        NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_CHAT);
    }

    void SetGlobalComponents(Transform child)
    {
        
    }
    
    /// <summary>
    /// Setting isOn raises the toggle's onValueChanged, which runs OnTabSelect for the clan tab;
    /// that only happens when SetComponent attached the clan listener, meaning the player has a
    /// guild.
    /// </summary>
    public void SetTabClanActive()
    {
        m_controls.m_togClan.isOn = true;
    }

    /// <summary>
    /// Toggle callback for both tabs. Only the "turned on" event acts, so the tab being switched
    /// off does nothing and the newly selected tab does all the work.
    /// </summary>
    void OnTabSelect(eChatPanel type, bool value)
    {
        if (value)
        {
            switch (type)
            {
                case eChatPanel.CHAT_PANEL_GLOBAL:
                    {
                        m_SelectedPanel = eChatPanel.CHAT_PANEL_GLOBAL;

                        // Clearing listeners before adding one means a finished keyboard entry
                        // goes to exactly one channel; without it, switching tabs would stack
                        // senders and post the same text twice.
                        m_controls.m_ifInput.onKeyboardDone.RemoveAllListeners();
                        m_controls.m_ifInput.onKeyboardDone.AddListener(OnSendGlobalChat);

                        m_controls.m_contentPanelGlobal.SetActive(true);
                        // The parent of each content panel is toggled along with it, so the hidden
                        // tab's whole container disappears and not just its list.
                        m_controls.m_contentPanelGlobal.transform.parent.gameObject.SetActive(true);

                        m_controls.m_contentPanelClan.SetActive(false);
                        m_controls.m_contentPanelClan.transform.parent.gameObject.SetActive(false);

                        // The shard request button belongs to the clan tab only.
                        m_controls.m_btnShardRequest.gameObject.SetActive(false);

                        // m_SelectedPanel is already set to global here, so GlobalRefresh does not
                        // light the global notification marker.
                        GlobalRefresh();
                    }
                    break;
                case eChatPanel.CHAT_PANEL_CLAN:
                    {
                        m_SelectedPanel = eChatPanel.CHAT_PANEL_CLAN;

                        m_controls.m_ifInput.onKeyboardDone.RemoveAllListeners();
                        m_controls.m_ifInput.onKeyboardDone.AddListener(OnSendClanChat);

                        m_controls.m_contentPanelGlobal.SetActive(false);
                        m_controls.m_contentPanelGlobal.transform.parent.gameObject.SetActive(false);

                        m_controls.m_contentPanelClan.SetActive(true);
                        m_controls.m_contentPanelClan.transform.parent.gameObject.SetActive(true);

                        m_controls.m_btnShardRequest.gameObject.SetActive(true);

                        ClanRefresh();
                    }
                    break;
            }
        }
    }

    public override void OnClose()
    {
        base.OnClose();
        NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_CHAT);
    }

    /// <summary>
    /// Rebuilds the global list from ChatManager.ChatMsgQueue. Called when the global tab is
    /// chosen; when the global tab is not the open one, it also lights the global notification
    /// marker.
    /// </summary>
    public void GlobalRefresh()
    {
        if(m_SelectedPanel != eChatPanel.CHAT_PANEL_GLOBAL)
        {
            m_controls.m_goGlobalNotif.SetActive(true);
        }

        // Removes every rendered row but keeps the template children, which are only deactivated.
        // Unity destroys objects at the end of the frame, so the children can be destroyed while
        // this loop is still enumerating them without any being skipped.
        foreach (Transform child in m_controls.m_contentPanelGlobal.transform)
        {
            if (child.gameObject != m_controls.m_objTextMessageTemplate && child.gameObject != m_controls.m_objSystemMessageTemplate)
            {
                DestroyObject(child.gameObject);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        foreach (MainChatMsg msg in NrTSingleton<ChatManager>.Instance.ChatMsgQueue)
        {
            GameObject chatMsg = null;
            Text chatText = null;

            // System messages use the system template and show only name and body; the object and
            // second-body labels are hidden.
            if (msg.type == CHAT_TYPE.SYSTEM)
            {
                chatMsg = Instantiate(m_controls.m_objSystemMessageTemplate) as GameObject;
                chatMsg.SetActive(true);

                chatText = chatMsg.transform.Find("text/playername_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = msg.name;

                chatText = chatMsg.transform.Find("text/body_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = msg.msg;

                chatText = chatMsg.transform.Find("text/object_txt").gameObject.GetComponentInChildren<Text>();
                chatText.gameObject.SetActive(false);

                chatText = chatMsg.transform.Find("text/body2_txt").gameObject.GetComponentInChildren<Text>();
                chatText.gameObject.SetActive(false);
            }
            else
            {
                chatMsg = Instantiate(m_controls.m_objTextMessageTemplate) as GameObject;
                chatMsg.SetActive(true);

                chatText = chatMsg.transform.Find("name_txt").gameObject.GetComponentInChildren<Text>();
                // Regular global rows show the sender name upper-cased; the clan list's regular
                // rows keep the name as received.
                chatText.text = msg.name.ToUpper();

                chatText = chatMsg.transform.Find("txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = msg.msg;

                // Age of the message in seconds, inserted into the "timestring" parameter of an
                // interface text. For example, now 10 090 and timestamp 10 000 gives 90 seconds
                // for SecondsToTimeLeft. The value is cast to int before formatting.
                long curTime = PublicMethod.GetCurTime();
                long timePassed = curTime - msg.timestamp;
                string timeString = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref timeString, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("600180"), "timestring", TextHelper.SecondsToTimeLeft((int)timePassed, false));

                chatText = chatMsg.transform.Find("sent_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = timeString;
            }

            // Passing false keeps the clone's local layout values instead of recalculating them to
            // hold its world position under the new parent.
            chatMsg.transform.SetParent(m_controls.m_contentPanelGlobal.transform, false);
        }

        // Sets a vertical scroll velocity of 1000 units per second, so the rebuilt list moves by
        // itself after it is filled.
        m_controls.m_scrollRectGlobal.velocity = new Vector2(0f, 1000f);
    }

    /// <summary>
    /// Rebuilds the clan list from ChatManager.ClanMsgQueue in the same way as GlobalRefresh. Each
    /// message type picks its own template: system, join, leave, shard request, fulfilled request,
    /// or plain text for any other type.
    /// </summary>
    public void ClanRefresh()
    {
        if (m_SelectedPanel != eChatPanel.CHAT_PANEL_CLAN)
        {
            m_controls.m_goClanNotif.SetActive(true);
        }

        // All six templates are spared here, because any of them may sit inside the clan content
        // panel.
        foreach (Transform child in m_controls.m_contentPanelClan.transform)
        {
            if (child.gameObject != m_controls.m_objTextMessageTemplate &&
                child.gameObject != m_controls.m_objSystemMessageTemplate &&
                child.gameObject != m_controls.m_objShardRequestTemplate &&
                child.gameObject != m_controls.m_objShardDonationTemplate &&
                child.gameObject != m_controls.m_objPlayerJoinTemplate &&
                child.gameObject != m_controls.m_objPlayerLeaveTemplate)
            {
                DestroyObject(child.gameObject);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        foreach (MainChatMsg msg in NrTSingleton<ChatManager>.Instance.ClanMsgQueue)
        {
            GameObject chatMsg = null;
            Text chatText = null;

            // Guild system messages are drawn exactly like general system messages.
            if (msg.type == CHAT_TYPE.SYSTEM || msg.type == CHAT_TYPE.GUILD_SYSTEM)
            {
                chatMsg = Instantiate(m_controls.m_objSystemMessageTemplate) as GameObject;
                chatMsg.SetActive(true);

                chatText = chatMsg.transform.Find("text/playername_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = msg.name;

                chatText = chatMsg.transform.Find("text/body_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = msg.msg;

                chatText = chatMsg.transform.Find("text/object_txt").gameObject.GetComponentInChildren<Text>();
                chatText.gameObject.SetActive(false);

                chatText = chatMsg.transform.Find("text/body2_txt").gameObject.GetComponentInChildren<Text>();
                chatText.gameObject.SetActive(false);
            }
            else if(msg.type == CHAT_TYPE.GUILD_JOINED)
            {
                chatMsg = Instantiate(m_controls.m_objPlayerJoinTemplate) as GameObject;
                chatMsg.SetActive(true);

                chatText = chatMsg.transform.Find("text/playername_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = msg.name;

                chatText = chatMsg.transform.Find("text/body_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = msg.msg;
            }
            else if (msg.type == CHAT_TYPE.GUILD_LEFT)
            {
                chatMsg = Instantiate(m_controls.m_objPlayerLeaveTemplate) as GameObject;
                chatMsg.SetActive(true);

                chatText = chatMsg.transform.Find("text/playername_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = msg.name;

                chatText = chatMsg.transform.Find("text/body_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = msg.msg;
            }
            else if(msg.type == CHAT_TYPE.GUILD_LINK)
            {
                chatMsg = Instantiate(m_controls.m_objShardRequestTemplate) as GameObject;
                chatMsg.SetActive(true);

                // Set player name
                chatText = chatMsg.transform.Find("text/playername_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = msg.name.ToUpper();

                // Populate soldier tile
                ItemTexture_UGUI pTexUI2 = chatMsg.transform.Find("soldier_shard/msk/portrait").GetComponent<ItemTexture_UGUI>();
                // Adds the texture component at runtime if the template's portrait object does not
                // already carry one.
                if (pTexUI2 == null)
                {
                    pTexUI2 = chatMsg.transform.Find("soldier_shard/msk/portrait").gameObject.AddComponent<ItemTexture_UGUI>();
                }
                pTexUI2.SetSolImageTexture(eCharImageType.AGL, msg.solInfo[0].CharKind, 1, false);

                // Set request text
                Text requestLbl = chatMsg.transform.Find("name_txt").GetComponent<Text>();
                requestLbl.text = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(msg.solInfo[0].CharKind).GetName().ToUpper();

                Button btnDonate = chatMsg.transform.Find("donation/button/btn_donate").GetComponent<Button>();
                Button btnDonateDisabled = chatMsg.transform.Find("donation/button/btn_donate_disabled").GetComponent<Button>();
                Text ownedLbl = chatMsg.transform.Find("donation/owned_lbl").GetComponent<Text>();
                Text shardsTxt = chatMsg.transform.Find("donation/shards_txt").GetComponent<Text>();

                chatText = chatMsg.transform.Find("sent_txt").GetComponent<Text>();

                long curTime = PublicMethod.GetCurTime();
                long timePassed = curTime - msg.timestamp;
                string timeString = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref timeString, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("600180"), "timestring", TextHelper.SecondsToTimeLeft((int)timePassed, false));
                chatText.text = timeString;

                // Determine if I have shards or not
                NrPersonInfoUser myInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);

                // The sender's own request shows no owned label, shard count or donate buttons.
                if (myInfo.GetPersonID() == msg.personID)
                {
                    ownedLbl.gameObject.SetActive(false);
                    btnDonate.gameObject.SetActive(false);
                    btnDonateDisabled.gameObject.SetActive(false);
                    shardsTxt.gameObject.SetActive(false);
                }
                else
                {
                    NkSoldierInfo solInfo = myInfo.GetSoldierInfoFromCharKind(msg.solInfo[0].CharKind);

                    // When the player has no soldier of the requested kind, the row shows 0 shards
                    // and a disabled button that reports there are no shards to give.
                    if (solInfo != null)
                    {
                        shardsTxt.text = TextHelper.Display(solInfo.GetShards());

                        // When CanDonate is false, the disabled button explains the minimum-shard
                        // rule instead.
                        if (solInfo.CanDonate())
                        {
                            long curTimeDt = PublicMethod.GetCurTime();
                            NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
                            long lastDonationTime = charInfo.GetCharSubData(eCHAR_SUBDATA.eCHAR_SUBDATA_DONATION_TIME);
                            // Max clamps to 0 when the stored donation time is later than the
                            // current time, so a negative gap never counts as time passed.
                            long timePast = System.Math.Max(0, curTimeDt - lastDonationTime);
                            long donationPeriod = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.DONATION_PERIOD_SECONDS);

                            var totalDonated = (int)charInfo.GetCharSubData(eCHAR_SUBDATA.eCHAR_SUBDATA_DONATION_COUNT);
                            var maxDonation = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.MAX_SHARDS_DONATION);

                            // The donate button is live when more than a full period has passed
                            // since the last donation, or when the donation count is at most the
                            // configured maximum. For example, with a period of 3600, a gap of 100
                            // and a count of 2 against a maximum of 5, the second test passes and
                            // the button is enabled.
                            if (timePast > donationPeriod || totalDonated <= maxDonation)
                            {
                                // The IDs are copied into locals before the closure is built, so
                                // each row's button keeps the values of its own message.
                                var fromSolID = solInfo.GetSolID();
                                var toSolID = msg.solInfo[0].SolID;
                                var toPersonID = msg.personID;
                                var toPersonName = msg.name;

                                btnDonate.gameObject.SetActive(true);
                                btnDonateDisabled.gameObject.SetActive(false);

                                btnDonate.onClick.AddListener(delegate
                                {
                                    OnClickDonate(fromSolID, toSolID, toPersonID, toPersonName, solInfo.GetCharKind());
                                });
                            }
                            else
                            {
                                btnDonate.gameObject.SetActive(false);
                                btnDonateDisabled.gameObject.SetActive(true);

                                btnDonateDisabled.onClick.AddListener(delegate
                                {
                                    OnClickDonateLimitExceeded();
                                });
                            }
                        }
                        else
                        {
                            btnDonate.gameObject.SetActive(false);
                            btnDonateDisabled.gameObject.SetActive(true);

                            btnDonateDisabled.onClick.AddListener(delegate
                            {
                                OnClickDonateMinShard();
                            });
                        }
                    }
                    else
                    {
                        shardsTxt.text = TextHelper.Display(0);

                        btnDonate.gameObject.SetActive(false);
                        btnDonateDisabled.gameObject.SetActive(true);

                        btnDonateDisabled.onClick.AddListener(delegate
                        {
                            OnClickDonateNoShards();
                        });
                    }
                }
            }
            else if(msg.type == CHAT_TYPE.GUILD_LINK_FULFILLED)
            {
                chatMsg = Instantiate(m_controls.m_objShardDonationTemplate) as GameObject;
                chatMsg.SetActive(true);

                // Set player 1 text
                chatText = chatMsg.transform.Find("text/player1_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = msg.name.ToUpper();

                // Set according to the paper design
                chatText = chatMsg.transform.Find("text/body_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("204004");

                // Set crew name
                chatText = chatMsg.transform.Find("text/object_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(msg.solInfo[0].CharKind).GetName().ToUpper();

                // Set according to the paper design
                chatText = chatMsg.transform.Find("text/body2_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("204005");

                // Set player 2 name
                chatText = chatMsg.transform.Find("text/player2_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = msg.msg.ToUpper();
            }
            else
            {
                chatMsg = Instantiate(m_controls.m_objTextMessageTemplate) as GameObject;
                chatMsg.SetActive(true);

                chatText = chatMsg.transform.Find("name_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = msg.name;

                chatText = chatMsg.transform.Find("txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = msg.msg;

                long curTime = PublicMethod.GetCurTime();
                long timePassed = curTime - msg.timestamp;
                string timeString = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref timeString, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("600180"), "timestring", TextHelper.SecondsToTimeLeft((int)timePassed, false));

                chatText = chatMsg.transform.Find("sent_txt").gameObject.GetComponentInChildren<Text>();
                chatText.text = timeString;
            }

            // Each new row is appended under the clan content panel after the kept templates.
            chatMsg.transform.SetParent(m_controls.m_contentPanelClan.transform, false);
        }

        m_controls.m_scrollRectClan.velocity = new Vector2(0f, 1000f);
    }

    /// <summary>
    /// Opens the donation dialog and passes it the giving soldier, the receiving soldier and
    /// person, the receiver's name and the character kind. Nothing happens if the loaded form is
    /// not a ClanDonationDlg_UGUI.
    /// </summary>
    void OnClickDonate(long fromSolID, long toSolID, long toPersonID, string toPersonName, int donationCharKind)
    {
        ClanDonationDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHARD_DONATION_DLG) as ClanDonationDlg_UGUI;

        if (dlg != null)
        {
            dlg.SetData(fromSolID, toSolID, toPersonID, toPersonName, donationCharKind);
        }
    }

    /// <summary>
    /// Recomputes the wait from the same donation time and period used in ClanRefresh and reports
    /// it. For example, a period of 3600 and a last donation 1000 seconds ago gives 2600 seconds
    /// remaining, inserted as "timeremaining".
    /// </summary>
    void OnClickDonateLimitExceeded()
    {
        long curTime = PublicMethod.GetCurTime();
        NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        long lastDonationTime = charInfo.GetCharSubData(eCHAR_SUBDATA.eCHAR_SUBDATA_DONATION_TIME);
        long timePast = System.Math.Max(0, curTime - lastDonationTime);
        long donationPeriod = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.DONATION_PERIOD_SECONDS);
        var timeRemaining = (int)(donationPeriod - timePast);
        string formatStr = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref formatStr, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("204001"), "timeremaining", TextHelper.SecondsToTimeLeft(timeRemaining, false));
        Main_UI_SystemMessage_UGUI.ADDMessage(formatStr, SYSTEM_MESSAGE_TYPE.INFO_MESSAGE);
    }

    void OnClickDonateNoShards()
    {
        Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("204002"), SYSTEM_MESSAGE_TYPE.INFO_MESSAGE);
    }

    void OnClickDonateMinShard()
    {
        Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("204003"), SYSTEM_MESSAGE_TYPE.INFO_MESSAGE);
    }

    /// <summary>
    /// Accepts an optional room value that defaults to -1; the body does nothing.
    /// </summary>
    public void WhisperRefresh(int roomUnique = -1)
    {

    }

    /// <summary>
    /// Sends the input text to the global channel with ChatType 0. Empty input sends nothing. When
    /// the reserved-word manager reports "true", the text is passed through its word replacement
    /// before sending.
    /// </summary>
    void OnSendGlobalChat()
    {
        if (m_controls.m_txtInput.text.Length > 0)
        {
            string strMsg = m_controls.m_txtInput.text;
            if (GameMessage.MsgHandler.HandleReturn<string>("ReservedWordManagerIsUse") == "true")
            {
                strMsg = GameMessage.MsgHandler.HandleReturn<string>("ReservedWordManagerReplaceWord", strMsg);
            }
            // The input is cleared after the text has been copied out and before the packet is
            // sent.
            m_controls.m_ifInput.text = string.Empty;

            GS_CHAT_REQ packet = new GS_CHAT_REQ();
            packet.ChatType = 0; // Do not change.
            // Copies the string into the packet's fixed character buffer.
            TKMarshal.StringChar(strMsg, ref packet.szChatStr);

            SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_CHAT_REQ, packet);
        }
    }

    /// <summary>
    /// Clan counterpart of OnSendGlobalChat, using ChatType 1. It skips the reserved-word
    /// replacement.
    /// </summary>
    void OnSendClanChat()
    {
        if (m_controls.m_txtInput.text.Length > 0)
        {
            string strMsg = m_controls.m_txtInput.text;
            m_controls.m_ifInput.text = string.Empty;

            GS_CHAT_REQ packet = new GS_CHAT_REQ();
            packet.ChatType = 1; // Do not change.
            TKMarshal.StringChar(strMsg, ref packet.szChatStr);

            SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_CHAT_REQ, packet);
        }
    }

    /// <summary>
    /// Allows a new shard request only after more than DONATION_PERIOD_SECONDS have passed since
    /// the stored request time; the same period constant is used as for donations. For example, a
    /// period of 3600 and a request 4000 seconds ago opens the selector, while 600 seconds ago
    /// reports 3000 seconds remaining.
    /// </summary>
    void OnClickShardRequest()
    {
        long curTime = PublicMethod.GetCurTime();
        NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        long lastRequestTime = charInfo.GetCharSubData(eCHAR_SUBDATA.eCHAR_SUBDATA_SHARD_REQ_TIME);
        long timePast = System.Math.Max(0, curTime - lastRequestTime);
        long requestPeriod = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.DONATION_PERIOD_SECONDS);

        if (timePast > requestPeriod)
        {
            ShardSelectorDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHARD_SELECTOR_DLG) as ShardSelectorDlg_UGUI;

            if (dlg != null)
            {
                // The selector calls back into OnCharacterSelected or OnCloseCharacterSelector, so
                // the request packet is only built once a character has been chosen.
                dlg.SetCallbacks(OnCharacterSelected, OnCloseCharacterSelector);
                dlg.SetData(false);
            }
        }
        else
        {
            var timeRemaining = (int)(requestPeriod - timePast);
            string formatStr = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref formatStr, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("204000"), "timeremaining", TextHelper.SecondsToTimeLeft(timeRemaining, false));
            Main_UI_SystemMessage_UGUI.ADDMessage(formatStr, SYSTEM_MESSAGE_TYPE.INFO_MESSAGE);
        } 
    }

    /// <summary>
    /// Close callback handed to the shard selector; it does nothing.
    /// </summary>
    public void OnCloseCharacterSelector()
    {

    }

    /// <summary>
    /// Sends the chosen soldier as a chat packet with ChatType 8 and exactly one soldier ID in slot
    /// 0.
    /// </summary>
    public void OnCharacterSelected(NkSoldierInfo selectedCharacter)
    {
        GS_CHAT_REQ packet = new GS_CHAT_REQ();
        packet.ChatType = 8;
        packet.SolNum = 1;
        packet.SolID[0] = selectedCharacter.GetSolID();

        SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_CHAT_REQ, packet);
    }
}
