/*
 * Shows a pop-up for attacking another player in a baron node battlefield, with two icons for how
 * many attacks the local player has used, and sends a match request when the attack button is
 * pressed. SetComponent finds the widgets by name and builds the two icon images from hidden
 * templates. SetPlayerInfo needs those widgets and fills in the texts, the icons and the target
 * ID. OnClickAttack then sends a request aimed at that target.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using PROTOCOL.GAME;

public class BaronNode_Battlefield_AttackDlg_UGUI : Form_UGUI {

    private Text m_txtHeader;
    private Text m_txtBody;
    private Text m_lblSubheader;
    private Button m_btnClose; 
    private Button m_btnAttack;
    private GameObject m_goAttackDoneTemplate;
    private GameObject m_goAttackRemainingTemplate;
    private Image m_imgAttack1;
    private Image m_imgAttack2;

    /// <summary>
    /// Target player ID set by SetPlayerInfo and sent by OnClickAttack; it stays 0 if SetPlayerInfo
    /// has not been called.
    /// </summary>
    private long m_personID;

    public override void InitializeComponent()
    {
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
        InstantiatePanel("Mobile/DLG_UGUI_NEW/Territory/Pop Up Baron Player Attack", FormLayer_UGUI.MAIN);
    }

    public override void SetComponent()
    {
        // Passing true includes inactive children, so widgets hidden in the prefab are still
        // found; names not listed are ignored, and a widget that is not found leaves its field
        // null.
        Transform[] Childs = Panel.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in Childs)
        {
            switch (child.name)
            {
                case "txt_header":
                    m_txtHeader = child.GetComponent<Text>();
                    break;

                case "txt_body":
                    m_txtBody = child.GetComponent<Text>();
                    break;

                case "lbl_subheader":
                    m_lblSubheader = child.GetComponent<Text>();
                    break;

                case "BTN Close":
                    m_btnClose = child.GetComponent<Button>();
                    break;

                case "BTN_Attack":
                    m_btnAttack = child.GetComponent<Button>();
                    break;

                case "icon_attack_1":
                    // this gameobject is the template GameObject that we clone later for a completed attack
                    m_goAttackDoneTemplate = child.gameObject;
                    break;

                case "icon_attack_2":
                    // this gameobject is the template GameObject that we clone later for a remaining attack
                    m_goAttackRemainingTemplate = child.gameObject;
                    break;
            }
        }

        // Each clone shares its template's parent but takes the other template's local position,
        // so m_imgAttack1 sits where icon_attack_2 was and m_imgAttack2 where icon_attack_1 was;
        // SetPlayerInfo replaces their sprites.
        GameObject goAttackDone = GameObject.Instantiate(m_goAttackDoneTemplate);
        goAttackDone.transform.parent = m_goAttackDoneTemplate.transform.parent;
        goAttackDone.transform.localPosition = m_goAttackRemainingTemplate.transform.localPosition;
        m_imgAttack1 = goAttackDone.GetComponent<Image>();

        GameObject goAttackRemaining = GameObject.Instantiate(m_goAttackRemainingTemplate);
        goAttackRemaining.transform.parent = m_goAttackRemainingTemplate.transform.parent;
        goAttackRemaining.transform.localPosition = m_goAttackDoneTemplate.transform.localPosition;
        m_imgAttack2 = goAttackRemaining.GetComponent<Image>();

        // hide the template objects
        m_goAttackDoneTemplate.SetActive(false);
        m_goAttackRemainingTemplate.SetActive(false);

        m_btnClose.onClick.AddListener(OnClickClose);
        m_btnAttack.onClick.AddListener(OnClickAttack);
    }

    public void SetPlayerInfo(PROTOCOL.BARONNODE_BATTLEFIELD_PLAYER_INFO playerInfo, PROTOCOL.BARONNODE_BATTLEFIELD_PLAYER_INFO clientPlayerInfo)
    {
        m_personID = playerInfo.i64PersonID;

        // Names arrive as fixed-size char arrays padded with NUL characters; TrimEnd strips that
        // padding so only the name reaches the text templates.
        string playerName = new string(playerInfo.szCharName);
        playerName = playerName.TrimEnd('\0');

        string header = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref header, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32088"), "PlayerName", playerName);
        m_txtHeader.text = header;
        string body = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref body, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32089"), "PlayerName", playerName);
        m_txtBody.text = body;

        m_lblSubheader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32090");

        // The hidden templates remain as sprite sources here: 0 attacks done gives two remaining
        // icons, 1 gives one done then one remaining, and any other count gives two done icons.
        if (clientPlayerInfo.i8NumAttacksDone == 0)
        {
            m_imgAttack1.sprite = m_goAttackRemainingTemplate.GetComponent<Image>().sprite;
            m_imgAttack2.sprite = m_goAttackRemainingTemplate.GetComponent<Image>().sprite;
        }
        else if (clientPlayerInfo.i8NumAttacksDone == 1)
        {
            m_imgAttack1.sprite = m_goAttackDoneTemplate.GetComponent<Image>().sprite;
            m_imgAttack2.sprite = m_goAttackRemainingTemplate.GetComponent<Image>().sprite;
        }
        else
        {
            m_imgAttack1.sprite = m_goAttackDoneTemplate.GetComponent<Image>().sprite;
            m_imgAttack2.sprite = m_goAttackDoneTemplate.GetComponent<Image>().sprite;
        }
    }

    private void OnClickClose()
    {
        Close();
    }

    private void OnClickAttack()
    {
        // Requests a baron node PVP match against the player stored by SetPlayerInfo, marked as
        // not friendly; the dialog is left open.
        GS_INFIBATTLE_MATCH_REQ req = new GS_INFIBATTLE_MATCH_REQ();
        req.i8Mode = (byte)eINFIBATTLE_MODE.en_MODE_BARONNODE_PVP;
        req.i64DesiredTargetPersonID = m_personID;
        req.i8IsFriendlyBattle = 0;
        // The user-level packet ID is cast to the game packet ID type that SendObject takes.
        PROTOCOL.SendPacket.GetInstance().SendObject((PROTOCOL.GAME.ID.eGAME_PACKET_ID)(PROTOCOL.USER.ID.eUSER_PACKET_ID.GS_INFIBATTLE_MATCH_REQ), req);
    }
}
