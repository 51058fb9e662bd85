/*
 * Recipient picker popup. SetComponent clones a friend row for each entry in the local character's
 * friend list, caches each friend's details by person ID, and wires each row's button. Clicking a
 * row opens the mail compose dialog with that friend's name and a default message in REQUEST mode,
 * then closes this list. The close button closes the popup, and the add-friends button does too
 * after opening the friend dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Scene references assigned on the panel prefab. The friend and member widgets are templates that
/// stay hidden while their clones are shown.
/// </summary>
public class RecipientListDlg_Controls : MonoBehaviour
{
    public Button m_btnClose = null;
    public GameObject m_goScrollView = null;
    public GameObject m_goControlPanel = null;
    public GameObject m_goFriendsDivider = null;
    public GameObject m_goFriendWidget = null;
    public GameObject m_goMembersDivider = null;
    public GameObject m_goMemberWidget = null;
    public GameObject m_goNoRecipient = null;
    public Button m_btnAddFriends = null;
    public Button m_btnJoinClan = null;

    void Start()
    {

    }

    void Update()
    {

    }
}

public class RecipientListDlg_UGUI : Form_UGUI
{
    private RecipientListDlg_Controls m_controls;

    private G_ID_UGUI m_showOnClose = G_ID_UGUI.INVALID;

    /// <summary>
    /// Friend details keyed by person ID; row click handlers look up names here, so each shown row
    /// has an entry.
    /// </summary>
    private Dictionary<long, GenericPlayerInfo> m_playerInfoDic = new Dictionary<long, GenericPlayerInfo>();

    public RecipientListDlg_UGUI() : base()
	{
	}

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Social/Recipient_List", FormLayer_UGUI.MAIN);
        
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_POPUP;

        m_controls = Panel.GetComponent<RecipientListDlg_Controls>();

        Hide( );
    }

    public override void SetComponent()
    {
        Show();
        // Templates and dividers start hidden. The friend divider is turned on again only when at
        // least one friend exists.
        m_controls.m_goFriendsDivider.SetActive(false);
        m_controls.m_goFriendWidget.SetActive(false);
        m_controls.m_goMembersDivider.SetActive(false);
        m_controls.m_goMemberWidget.SetActive(false);
        m_controls.m_btnClose.onClick.AddListener(OnClose);
        m_controls.m_btnAddFriends.onClick.AddListener(() => { NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.FRIEND_DLG); Close(); });

        // With no friends this loop never runs, so the scroll view, control panel and no-recipient
        // object keep their prefab state.
        foreach(GAME.USER_FRIEND_INFO cInfo in NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.GetFriendInfoValues())
        {
            m_controls.m_goScrollView.SetActive(true);
            m_controls.m_goControlPanel.SetActive(true);
            m_controls.m_goFriendsDivider.SetActive(true);
            m_controls.m_goNoRecipient.SetActive(false);

            GameObject goWidget = (GameObject)GameObject.Instantiate(m_controls.m_goFriendWidget);
            goWidget.SetActive(true);
            goWidget.transform.SetSiblingIndex(m_controls.m_goMembersDivider.transform.GetSiblingIndex() - 1);

            GenericPlayerInfo cPlayerInfo = new GenericPlayerInfo();
            cPlayerInfo.i64PersonID = cInfo.nPersonID;
            cPlayerInfo.i32CharLevel = cInfo.i16Level;
            cPlayerInfo.sCharName = TKString.NEWString(cInfo.szName);
            cPlayerInfo.sClanName = TKString.NEWString(cInfo.szGuildName);
            cPlayerInfo.ui8ClanRank = 0;
            cPlayerInfo.ui8ClanFrameID = cInfo.ui8GuildFrameID;
            cPlayerInfo.ui8ClanFrameColorID = cInfo.ui8GuildFrameColorID;
            cPlayerInfo.ui8ClanBackgroundID = cInfo.ui8GuildBackgroundID;
            cPlayerInfo.ui8ClanBackgroundPriColorID = cInfo.ui8GuildBackgroundPrimaryColorID;
            cPlayerInfo.ui8ClanBackgroundSecColorID = cInfo.ui8GuildBackgroundSecondaryColorID;
            cPlayerInfo.ui8ClanDecalID = cInfo.ui8GuildDecalID;
            cPlayerInfo.ui8ClanDecalColorID = cInfo.ui8GuildDecalColorID;
            // Dictionary.Add throws on a person ID that is already present, so a repeated ID in
            // the friend list would stop the loop at that entry.
            m_playerInfoDic.Add(cInfo.nPersonID, cPlayerInfo);

            // Each child lookup is guarded, so a row prefab missing one of these paths just skips
            // that label.
            Transform lvlLabel = goWidget.transform.Find("exp/lvl");
            if(lvlLabel)
            {
                lvlLabel.gameObject.GetComponent<Text>().text = cPlayerInfo.i32CharLevel.ToString();
            }

            Transform sentTxt = goWidget.transform.Find("sent_txt");
            if(sentTxt)
            {
                sentTxt.gameObject.SetActive(false);
            }

            Transform playerName = goWidget.transform.Find("content/player_txt");
            if(playerName)
            {
                playerName.gameObject.GetComponent<Text>().text = cPlayerInfo.sCharName;
            }
            
            Transform clanName = goWidget.transform.Find("content/clan_txt");
            if(clanName)
            {
                clanName.gameObject.GetComponent<Text>().text = cPlayerInfo.sClanName;
            }

            // SetParent keeps world scale by default, so the clone's local scale is reset to 1
            // after it moves under the control panel.
            if (m_controls.m_goControlPanel != null)
            {
                goWidget.transform.SetParent(m_controls.m_goControlPanel.transform);
                goWidget.transform.localScale = new Vector3(1f, 1f, 1f);
            }

            // Copied into a local so each row's click handler keeps its own friend's ID.
            long pid = cInfo.nPersonID;
            Button btn = goWidget.GetComponent<Button>();
            btn.onClick.AddListener(() => { OnClickRecipient(pid); });
        }

        if(m_playerInfoDic.Count > 0)
        {
            m_controls.m_goNoRecipient.SetActive(false);
        }
    }

    public override void OnClose()
    {
        if (m_showOnClose != G_ID_UGUI.INVALID)
        {
            NrTSingleton<FormsManager_UGUI>.Instance.Show(m_showOnClose);
        }

        base.OnClose();

        Close();
    }

    public void ShowOnClose(G_ID_UGUI id)
    {
        m_showOnClose = id;
    }

    void OnClickRecipient(long id)
    {
        MailSendDlg_UGUI dlg = (MailSendDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MAIL_SEND_DLG);
        if (dlg != null)
        {
            // Closing the compose dialog reopens the mail message form. The mode is set last;
            // SetData adds nothing in REQUEST mode, so the name and message filled here are left
            // as they are.
            dlg.ShowOnClose(G_ID_UGUI.MAIL_MESSAGE_DLG);
            dlg.SetRecipient(m_playerInfoDic[id].sCharName);
            dlg.SetDefaultMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20200"));
            dlg.SetMode(MailSendDlg_UGUI.eMAILSEND_MODE.REQUEST);
        }

        Close();
    }
}
