/*
 * Shows a popup listing the players of one territory, each as a toggleable row, and a shared
 * options panel for the selected row with message, add-friend, visit and profile buttons. The code
 * expects callers to run SetTerritoryID, ClearPlayers, AddPlayer for each player, then Refresh.
 * Refresh clones a hidden row template for each queued player and shows the form. Toggling a row
 * calls SelectPlayer, which clears the other rows, moves the options panel under the chosen row
 * and rebinds its buttons to that player.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PROTOCOL.GAME;
using StageHelper;

public class TerritoryPlayerListDlg_UGUI : Form_UGUI
{
    /// <summary>
    /// Set in InitializeComponent from the loaded panel; SetComponent and every later method read
    /// it, so InitializeComponent must run first.
    /// </summary>
    private TerritoryPlayerListDlg_Controls m_controls = null;
    /// <summary>
    /// Target of the visit button; stays 0 until SetTerritoryID is called.
    /// </summary>
    private long m_lTerritoryID = 0;

    /// <summary>
    /// Player data queued by AddPlayer; rows exist only after Refresh reads it.
    /// </summary>
    private List<GAME.WORLDMAP_TERRITORY_PLAYER_INFO> m_liPlayers = 
        new List<GAME.WORLDMAP_TERRITORY_PLAYER_INFO>();

    /// <summary>
    /// Clones made by Refresh, kept so ClearPlayers can destroy them and the toggle handlers can
    /// scan every row.
    /// </summary>
    private List<GameObject> m_playerGameObjects = 
        new List<GameObject>();


    public TerritoryPlayerListDlg_UGUI()
	{
	}


	public override void InitializeComponent()
	{
        InstantiatePanel("Mobile/GUI/Social/Player_List", FormLayer_UGUI.MAIN);
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_POPUP;

        m_controls = this.Panel.GetComponent<TerritoryPlayerListDlg_Controls>();
    }

	/// <summary>
	/// Hiding the template and options panel means only clones appear, and options appear only once
	/// a row is selected.
	/// </summary>
	public override void SetComponent()
	{
        m_controls.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32700");
        m_controls.m_lblLevel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32701");
        m_controls.m_lblName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32702");
        m_controls.m_lblClan.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32703");

        m_controls.m_btnClose.onClick.AddListener(() => { this.Close(); });

        m_controls.m_goPlayerTemplate.SetActive(false);
        m_controls.m_goOptions.SetActive(false);
    }

    public void SetTerritoryID(long territoryID)
    {
        m_lTerritoryID = territoryID;
    }

    /// <summary>
    /// Clears both lists so the next Refresh does not repeat players; the destroyed rows are
    /// removed by Unity at the end of the frame.
    /// </summary>
    public void ClearPlayers()
    {
        m_liPlayers.Clear();
        for (int i = 0; i < m_playerGameObjects.Count; ++i)
            GameObject.Destroy(m_playerGameObjects[i]);
        m_playerGameObjects.Clear();
    }

    /// <summary>
    /// Only queues the entry; nothing is drawn until Refresh.
    /// </summary>
    public void AddPlayer(GAME.WORLDMAP_TERRITORY_PLAYER_INFO _info)
    {
        m_liPlayers.Add(_info);
    }

    public void Refresh()
    {
        // With no players, the empty-list label is filled and shown and the loop below makes no
        // rows.
        if (m_liPlayers.Count == 0)
        {
            GameObject go = this.Panel.transform.FindChild("ScrollView/empty_lbl").gameObject;
            go.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32704");
            go.SetActive(true);
        }

        for (int i = 0; i < m_liPlayers.Count; ++i)
        {
            GAME.WORLDMAP_TERRITORY_PLAYER_INFO playerInfo = m_liPlayers[i];
            GameObject goPlayer = null;

            // The clone copies the template's inactive state, so it stays hidden until activated
            // below.
            goPlayer = GameObject.Instantiate(m_controls.m_goPlayerTemplate) as GameObject;

            this.m_playerGameObjects.Add(goPlayer);

            // A row is placed and shown only when the template has a parent; otherwise the clone
            // stays inactive but is still tracked for ClearPlayers.
            if (m_controls.m_goPlayerTemplate.transform.parent != null)
            {
                goPlayer.transform.SetParent(m_controls.m_goPlayerTemplate.transform.parent);
                // SetParent keeps world-space transform by default, which can change local scale,
                // so scale is reset to 1.
                goPlayer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                goPlayer.SetActive(true);

                goPlayer.transform.FindChild("content/lvl_txt").GetComponent<Text>().text = TextHelper.Display(playerInfo.nLevel);
                goPlayer.transform.FindChild("content/name_txt").GetComponent<Text>().text = new string(playerInfo.szName);
                goPlayer.transform.FindChild("content/clan_txt").GetComponent<Text>().text = new string(playerInfo.szGuildName);

                Toggle tgl = goPlayer.GetComponent<Toggle>();
                // playerInfo and goPlayer are declared inside the loop, so each row's handler
                // captures its own player.
                tgl.onValueChanged.AddListener((isOn) =>
                {
                    if (isOn)
                        SelectPlayer(playerInfo, goPlayer); 

                    // SelectPlayer switching other rows off fires their handlers while the chosen
                    // row is still on, so the panel stays; only when the user turns off the
                    // selected row is none on and the panel hidden.
                    bool any = false;
                    for (int j = 0; j < m_playerGameObjects.Count; ++j)
                    {
                        GameObject go = m_playerGameObjects[j];
                        if (go.GetComponent<Toggle>().isOn == true)
                        {
                            any = true;
                            break;
                        }
                    }

                    if (any == false)
                        m_controls.m_goOptions.SetActive(false);
                });
            }
        }

        Show();
    }

    void SelectPlayer(GAME.WORLDMAP_TERRITORY_PLAYER_INFO playerInfo, GameObject goPlayer)
    {
        for (int i = 0; i < m_playerGameObjects.Count; ++i)
        {
            GameObject go = m_playerGameObjects[i];
            if (go == goPlayer)
                continue;

            go.GetComponent<Toggle>().isOn = false;
        }

        m_controls.m_goOptions.SetActive(true);

        // Places the options panel right after the row. Row at 5, panel at 2: moving the panel out
        // shifts the row to 4, so index 5 follows it. Row at 1, panel at 3: the panel goes to 2.
        if (goPlayer.transform.GetSiblingIndex() >= m_controls.m_goOptions.transform.GetSiblingIndex())
            m_controls.m_goOptions.transform.SetSiblingIndex(goPlayer.transform.GetSiblingIndex());
        else
            m_controls.m_goOptions.transform.SetSiblingIndex(goPlayer.transform.GetSiblingIndex() + 1);

        // The options panel is shared by all rows, so old handlers are removed before binding this
        // player.
        m_controls.m_goOptions.transform.FindChild("buttons/btn_message").GetComponent<Button>().onClick.RemoveAllListeners();
        m_controls.m_goOptions.transform.FindChild("buttons/btn_add_friend").GetComponent<Button>().onClick.RemoveAllListeners();
        m_controls.m_goOptions.transform.FindChild("buttons/btn_visit").GetComponent<Button>().onClick.RemoveAllListeners();
        m_controls.m_goOptions.transform.FindChild("buttons/btn_profile").GetComponent<Button>().onClick.RemoveAllListeners();

        m_controls.m_goOptions.transform.FindChild("buttons/btn_message").GetComponent<Button>().onClick.AddListener(
            () => { SendMail(new string(playerInfo.szName)); });

        m_controls.m_goOptions.transform.FindChild("buttons/btn_add_friend").GetComponent<Button>().onClick.AddListener(
            () => { AddFriend(new string(playerInfo.szName)); });

        m_controls.m_goOptions.transform.FindChild("buttons/btn_visit").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                // Saves the chosen player's position index for the territory view to read after it
                // loads.
                PlayerPrefs.SetInt("district_visit_goto_player", playerInfo.nPosIndex);

                // Travel animation plays only when the listed territory differs from the player's
                // own.
                bool bTravelAnimation = m_lTerritoryID != NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().m_nTerritoryID;
                StageHelper.CommonTasks.GoToTerritoryView(m_lTerritoryID, bTravelAnimation);
            });

        m_controls.m_goOptions.transform.FindChild("buttons/btn_profile").GetComponent<Button>().onClick.AddListener(
            () => { OpenProfile(playerInfo.nPersonID); });
    }

    void OpenProfile(long personID)
    {
    }

    void SendMail(string playerName)
    {
        // Opens the mail form in reply mode addressed to this player.
        MailSendDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MAIL_SEND_DLG) as MailSendDlg_UGUI;
        if (dlg != null)
        {
            dlg.SetMode(MailSendDlg_UGUI.eMAILSEND_MODE.REPLY);
            dlg.SetRecipient(playerName);
        }
    }

    void OnAddFriendConfirmation(object obj)
    {
        // Callback for the confirmation box; it receives the packet passed to SetMsg and sends it.
        PROTOCOL.GAME.GS_FRIEND_APPLY_REQ pkPacket = obj as PROTOCOL.GAME.GS_FRIEND_APPLY_REQ;
        PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_FRIEND_APPLY_REQ, pkPacket);
    }

    void AddFriend(string playerName)
    {
        MsgBox_MailConfirmationDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_MAIL_CONFIRMATION) as MsgBox_MailConfirmationDlg_UGUI;
        // The friend request is built now but sent only if the user confirms in the dialog.
        PROTOCOL.GAME.GS_FRIEND_APPLY_REQ pkPacket = new PROTOCOL.GAME.GS_FRIEND_APPLY_REQ();
        pkPacket.i32WorldID = 0;
        TKString.StringChar(playerName, ref pkPacket.name);

        string text = string.Empty;
        // Fills the charname parameter of the confirmation text with the player's name.
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, 
            NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19960"), 
            "charname", 
            playerName);

        dlg.SetMsg(OnAddFriendConfirmation, pkPacket, null, null, text);		
    }
}
