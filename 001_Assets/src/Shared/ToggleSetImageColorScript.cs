/*
 * Mirrors a Toggle's on/off state onto an Image color, a Text color and a looked-up Text string.
 * Start subscribes SetState to the toggle's value changes, then calls it once so the visuals match
 * the initial isOn value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSetImageColorScript : MonoBehaviour
{

    public Toggle m_Toggle;

    public UnityEngine.UI.Image m_Image;
    public Color m_ImageColorOff;
    public Color m_ImageColorOn;

    public Text m_Text;
    public Color m_TextColorOff;
    public Color m_TextColorOn;

	public Animator m_Animator;
	public RuntimeAnimatorController m_AmimatorController;

    public NrTextMgr.eTEXTMGR textManagerFile;
    public string m_textKeyOff;
    public string m_textKeyOn;

    // Use this for initialization
    void Start()
    {
        // Falls back to a Toggle on the same GameObject; if there is none, no listener is added
        // and nothing is ever recolored.
        if (null == m_Toggle)
        {
            m_Toggle = gameObject.GetComponent<Toggle>();
        }
        if (m_Toggle != null)
        {
            m_Toggle.onValueChanged.AddListener(SetState);
            if (m_Animator)
            {
                // The controller is assigned before the first SetState call.
                m_Animator.runtimeAnimatorController = m_AmimatorController;
            }
            SetState(m_Toggle.isOn);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Receives the new isOn value; both branches do the same work with the On or Off colors and
    /// key.
    /// </summary>
    void SetState(bool bValue)
    {
        if(bValue == true)
        {
            // Image ON
            if (m_Image != null)
            {
                m_Image.color = m_ImageColorOn;
            }

            string strTh = NrTSingleton<NrTextMgr>.Instance.GetTextFrom(textManagerFile, m_textKeyOn);
            if (m_Text != null)
            {
                // A null or empty lookup keeps the current label text but still applies the color.
                if(!string.IsNullOrEmpty(strTh))
                {
                    m_Text.text = strTh;
                }
                m_Text.color = m_TextColorOn;
            }
        }
        else
        {
            // Image OFF
            if (m_Image != null)
            {
                m_Image.color = m_ImageColorOff;
            }

            string strTh = NrTSingleton<NrTextMgr>.Instance.GetTextFrom(textManagerFile, m_textKeyOff);
            if (m_Text != null)
            {
                if (!string.IsNullOrEmpty(strTh))
                {
                    m_Text.text = strTh;
                }
                m_Text.color = m_TextColorOff;
            }
        }
    }
}
