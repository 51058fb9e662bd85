/*
 * Gives a console dialog that sends the input field's text through ChatManager and keeps a history
 * that the arrow keys can recall. It shows the last 12 lines of a log fed by queued chat messages.
 * Each Update call recalls history on Up or Down, drains up to five chat messages and one
 * character chat, and then rebuilds the log text.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

using NewIo;
using GAME;

public class CommandBoxDlg_UGUI : Form_UGUI
{
    private Button m_btn_close;
    private Button m_btnBlackFade;
    private Button m_btn_send;
    private Text m_txt_log;
    private InputField m_field_input;
   
    /// <summary>
    /// Sent commands, oldest first; the index counts back from the newest, with -1 meaning nothing
    /// recalled and 0 the most recent.
    /// </summary>
    private List<string> m_liCommandChain = new List<string>();
    private int m_nCommandChainIndex = -1;

    private List<string> m_liLogEntries = new List<string>();
    private ChatManager m_chatManager = NrTSingleton<ChatManager>.Instance;
    private CHAT_TYPE m_SelectTab;

    public override void InitializeComponent()
    {
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
        InstantiatePanel("Mobile/DLG_UGUI/Main/CommandBox", FormLayer_UGUI.MAIN);
    }

    public override void SetComponent()
    {
        Transform[] childTransforms = Panel.GetComponentsInChildren<Transform>(true);

        foreach( Transform childTR in childTransforms ) 
        {
            switch(childTR.name)
            {
            case "x_button":			m_btn_close = childTR.GetComponent<Button>();		break;
            case "Blackfade":			m_btnBlackFade = childTR.GetComponent<Button>();		    break;
            case "btn_send":			m_btn_send = childTR.GetComponent<Button>();		break;
            case "txt_log":				m_txt_log = childTR.GetComponent<Text>();			break;
            case "Enter_recipient":				m_field_input = childTR.GetComponent<InputField>();			break;
            }
        }

        m_btn_close.onClick.AddListener(Close);
        if (m_btnBlackFade != null)
            m_btnBlackFade.onClick.AddListener(Close);
        m_btn_send.onClick.AddListener(SendCurrentText);

        // Logs the build time as the last write time of the executing assembly's file; this is
        // skipped when the assembly has no file location.
        Assembly myAssembly2 = Assembly.GetExecutingAssembly();
        if (!string.IsNullOrEmpty(myAssembly2.Location))
        {
            FileInfo info = new FileInfo(myAssembly2.Location);
            System.DateTime buildDate = info.LastWriteTime;

            AddLogEntry("Build Date: " + buildDate.ToString());
        }
    }

    public override void  Update () {
        // Retrieve previously sent commands
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            m_field_input.text = GetPrevCommand();
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            m_field_input.text = GetNextCommand();
        }

        // At most five messages are moved per frame, so a large backlog is shown over several
        // frames.
        for (int i = 0; i < 5; ++i)
        {
            if (0 < m_chatManager.GetChatMsgCount())
            {
                MainChatMsg mainMsgChat = m_chatManager.ChatMsgDequeue();
                // A message with an empty color gets the default color for its chat type.
                if (string.Empty == mainMsgChat.color)
                    mainMsgChat.color = ChatManager.GetChatColorKey(mainMsgChat.type);

                AddLogEntry(mainMsgChat.msg);
            }
        }

        CharChat charChat;
        // One character chat per frame; one whose Character is null is still dequeued but not
        // logged.
        if (0 < m_chatManager.GetCharChatCount())
        {
            charChat = m_chatManager.CharChatDequeue();
            if (charChat.Character != null)
            {
                AddLogEntry(charChat.msg);
            }
        }

        UpdateLog();
    }

    private void AddLogEntry(string _msg)
    {
        m_liLogEntries.Add(_msg);

        // Keeps the log to 12 lines by dropping the oldest.
        if (m_liLogEntries.Count > 12)
            m_liLogEntries.RemoveAt(0);
    }

    //	Throw the entries into the text field
    private void UpdateLog() {
        string fullEntry = string.Empty;
        foreach (string logEntry in m_liLogEntries) {
            fullEntry += logEntry + "\n";
        }
        m_txt_log.text = fullEntry;
    }

    public void SendCurrentText() {
        m_liCommandChain.Add (m_field_input.text);

        m_chatManager.SendMessage(m_SelectTab, m_field_input.text);
        m_field_input.text = string.Empty;
        // Resetting the index makes the next Up return the newest command.
        m_nCommandChainIndex = -1;
    }

    private string GetPrevCommand() {
        m_nCommandChainIndex++;
        // With 3 commands, Up moves the index from -1 to 0 and returns item 2, the newest;
        // repeated presses stop at index 2, the oldest. With no history Min gives -1 and an empty
        // string is returned.
        m_nCommandChainIndex = System.Math.Min (m_nCommandChainIndex, m_liCommandChain.Count-1);
        if (m_liCommandChain.Count > 0)
            return m_liCommandChain [(m_liCommandChain.Count - 1) - m_nCommandChainIndex];

        return string.Empty;
    }

    private string GetNextCommand() {
        m_nCommandChainIndex--;
        // Going Down from index 0 reaches -1 and returns an empty string, which clears the field.
        m_nCommandChainIndex = System.Math.Max (m_nCommandChainIndex, -1);
        if (m_liCommandChain.Count > 0 && m_nCommandChainIndex > -1)
            return m_liCommandChain [(m_liCommandChain.Count - 1) - m_nCommandChainIndex];

        return string.Empty;
    }
}
