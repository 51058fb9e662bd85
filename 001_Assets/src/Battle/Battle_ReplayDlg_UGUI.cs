/*
 * Replay controls for a battle: close, play/pause, a speed button and a screenshot button.
 * Playback is driven through the global Time.timeScale. The chosen speed index is kept while
 * paused, so resuming returns to the same speed, and closing resets the scale to 1. SetComponent
 * must find all four controls before it adds their listeners, and then it applies the starting
 * speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Battle_ReplayDlg_UGUI : Form_UGUI
{
    private Button m_btnClose;

    private Button m_btnPlaySpeed;

    private Button m_btnScreenshot;

    private Toggle m_tglPlayPause;

    private Text m_txtPlaySpeed;

    private Image m_imgPlay;

    private Image m_imgPause;

    private bool m_bIsPlaying = true;

    private int m_nTimeScaleIndex = 0;

    /// <summary>
    /// This array and m_timeScaleStrings are read with the same index, so they must stay the same
    /// length and in the same order.
    /// </summary>
    private float[] m_fTimeScales = new float[] { 1.0f, 2.0f, 4.0f };

    private string[] m_timeScaleStrings = new string[] { "x1", "x2", "x4" };

    public Battle_ReplayDlg_UGUI() : base()
    {

    }

    public override void InitializeComponent()
    {
        //1. instantiate form uiobject
        InstantiatePanel("Mobile/DLG_UGUI/BATTLE/BATTLE_REPLAY", FormLayer_UGUI.MAIN);
    }

    public override void SetComponent()
    {
        Transform[] kChilds = Panel.GetComponentsInChildren<Transform>(true);
        foreach (Transform kChild in kChilds)
        {
            switch (kChild.name)
            {
                case "x_button":
                    m_btnClose = kChild.GetComponent<Button>();
                    break;

                case "btn_screenshot":
                    m_btnScreenshot = kChild.GetComponent<Button>();
                    break;
                case "btn_play":
                    m_tglPlayPause = kChild.GetComponent<Toggle>();
                    // If the "play" or "pause" child is missing, FindChild gives null and this
                    // line throws.
                    m_imgPlay = kChild.FindChild("play").GetComponent<Image>();
                    m_imgPause = kChild.FindChild("pause").GetComponent<Image>();
                    break;
                    
                case "btn_fw":
                    m_btnPlaySpeed = kChild.GetComponent<Button>();
                    m_txtPlaySpeed = kChild.FindChild("txt_video").GetComponent<Text>();
                    break;
            }
        }

        // These calls run after the search, so a control that was not found leaves a null field
        // and registration throws here.
        m_btnClose.onClick.AddListener(OnClickClose);
        m_tglPlayPause.onValueChanged.AddListener(OnPlayPauseChanged);
        m_btnPlaySpeed.onClick.AddListener(OnClickPlaySpeed);
        m_btnScreenshot.onClick.AddListener(OnClickScreenshot);

        // Applies index 0 at startup: the time scale becomes 1 and the label shows "x1".
        RefreshPlaySpeed();
    }

    public override void OnClose()
    {
        // Time.timeScale affects the whole game, so leaving the replay must undo any pause or
        // speed-up.
        Time.timeScale = 1.0f;        
    }

    private void OnClickClose()
    {
        GameMessage.MsgHandler.Handle("Rcv_BATTLE_RESULT");
    }

    private void RefreshPlaySpeed()
    {
        Time.timeScale = m_fTimeScales[m_nTimeScaleIndex];
        m_txtPlaySpeed.text = m_timeScaleStrings[m_nTimeScaleIndex];

        if (!m_bIsPlaying) // for keeping pause state
        {
            Time.timeScale = 0.0f;
        }
    }

    private void OnPlayPauseChanged(bool bIsPlaying)
    {
        m_bIsPlaying = bIsPlaying;
                
        if(m_bIsPlaying)
        {
            Time.timeScale = m_fTimeScales[m_nTimeScaleIndex];            
        }
        else
        {
            Time.timeScale = 0.0f;
        }
    }

    private void OnClickPlaySpeed()
    {
        // The index wraps around. For example, from index 2 (x4) it goes to 3, which is at least
        // the length of 3, so it resets to 0 (x1). While paused, RefreshPlaySpeed changes only the
        // label and keeps the scale at 0.
        m_nTimeScaleIndex = m_nTimeScaleIndex + 1;

        if(m_nTimeScaleIndex >= m_fTimeScales.Length)
        {
            m_nTimeScaleIndex = 0;
        }

        RefreshPlaySpeed();
    }
    
    private void OnClickScreenshot()
    {
    }
}
