/*
 * Shows a popup about another player's base, with a header and body built from that player's name
 * and a battle button that, when enabled, sends an opponent-info request carrying both person IDs.
 * SetComponent must run before SetInfo. SetComponent binds the buttons and texts by child name and
 * starts the popup hidden. SetInfo fills the texts, picks which battle button is active and then
 * shows the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityForms;

public class PopupPlayerBaseDlg_UGUI : Form_UGUI
{
    private Button m_btn_close = null;
    private Button m_btn_battle = null;
    private Button m_btn_battle_disabled = null;
    private Text m_txt_header = null;
    private Text m_txt_body = null;

    public PopupPlayerBaseDlg_UGUI()
    {
    }
    public override void InitializeComponent()
    {
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
        InstantiatePanel("Mobile/GUI/Main/Popup_Player_Base", FormLayer_UGUI.MAIN);

    }
    public override void SetComponent()
    {
        // Passing true includes inactive children, so a button that starts hidden is still found.
        // If two children share a name, the later one in the array wins, and an absent name leaves
        // its field null.
        Transform[] allChildren = Panel.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in allChildren)
        {
            switch (child.name)
            {
                case "close":
                    m_btn_close = child.GetComponent<Button>();
                    break;
                case "btn_battle":
                    m_btn_battle = child.GetComponent<Button>();
                    break;
                case "btn_battle_disabled":
                    m_btn_battle_disabled = child.GetComponent<Button>();
                    break;
                case "txt_body":
                    m_txt_body = child.GetComponent<Text>();
                    break;
                case "txt_header":
                    m_txt_header = child.GetComponent<Text>();
                    break;
            }
        }
        // The close handler also closes any open tooltip, so none is left showing after the popup
        // goes away.
        m_btn_close.onClick.AddListener(() => { Close(); NrTSingleton<TooltipManager>.Instance.CloseTooltip(); });
        Hide();
    }

    public void SetInfo(GAME.WORLDMAP_TERRITORY_PLAYER_INFO _playerInfo, bool ally)
    {
        string _playerName = new string(_playerInfo.szName);
        m_txt_header.text = string.Format("{0} BASE", _playerName.ToUpper());
        m_txt_body.text = string.Format("THIS IS THE BASE OF {0}.", _playerName.ToUpper());
        // The battle request is wired only for a positive person ID that is not an ally; in every
        // other case the disabled button is shown in place of the live one.
        if(_playerInfo.nPersonID > 0 && !ally)
        {
            m_btn_battle.onClick.AddListener(() =>
            {
                NrCharUser kMyUserChar = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
                PROTOCOL.GAME.GS_INFIBATTLE_OPPONENT_INFO_REQ protocol = new PROTOCOL.GAME.GS_INFIBATTLE_OPPONENT_INFO_REQ();
                protocol.i64PersonID = kMyUserChar.GetPersonID();
                protocol.i64OpponentPersonID = _playerInfo.nPersonID;
                PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_INFIBATTLE_OPPONENT_INFO_REQ, protocol);
            });
        }
        else
        {
            m_btn_battle_disabled.gameObject.SetActive(true);
            m_btn_battle.gameObject.SetActive(false);
        }
        Show();
    }
}
