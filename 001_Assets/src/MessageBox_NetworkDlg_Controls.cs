/*
 * Holds the inspector-assigned error icon, body text, retry and quit buttons of a network message
 * box.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox_NetworkDlg_Controls : MonoBehaviour
{
    public Image           m_imgErrorIcon;
    public Text            m_txtErrorBody;
    public DalvovioButton    m_btnRetry;
    public DalvovioButton    m_btnQuit;

    private void Start() {}
    private void Update() {}
}
