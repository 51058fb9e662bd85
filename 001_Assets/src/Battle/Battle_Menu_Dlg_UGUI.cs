/*
 * Builds the in-battle menu popup from a prefab on the main form layer and binds its close, back,
 * retreat, end-turn and sound controls by matching child object names. The panel stays hidden
 * after setup until Activate shows it, and Deactivate hides it again. The two toggle handlers pass
 * the opposite of the toggle value to the audio settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class Battle_Menu_Dlg_UGUI : Form_UGUI
{
    public Button m_btnClose;
    public Button m_btnBackToBattle;
    public Button m_btnRetreat;
    public Button m_btnEndTurn;
    public Button m_btnEndTurnDisabled;
    public Toggle m_togMusic;
    public Toggle m_togSfx;

    public Battle_Menu_Dlg_UGUI()
        : base()
    {
    }

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Battle/Battle_Menu", FormLayer_UGUI.MAIN);
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_POPUP;
    }

    public override void SetComponent()
    {
        // Passing true also returns inactive children, so controls under hidden objects are still
        // bound. A control whose name never appears leaves its field null, and if two children
        // share a name, the last one found wins.
        Transform[] kChilds = Panel.GetComponentsInChildren<Transform>(true);
        foreach (Transform kChild in kChilds)
        {
            switch (kChild.name)
            {
                case "btn_close":
                    m_btnClose = kChild.GetComponent<Button>();
                    break;

                case "btn_back":
                    m_btnBackToBattle = kChild.GetComponent<Button>();
                    break;

                case "btn_retreat":
                    m_btnRetreat = kChild.GetComponent<Button>();
                    break;

                case "btn_end":
                    m_btnEndTurn = kChild.GetComponent<Button>();
                    break;

                case "btn_end_disabled":
                    m_btnEndTurnDisabled = kChild.GetComponent<Button>();
                    break;

                case "btn_bgm":
                    m_togMusic = kChild.GetComponent<Toggle>();
                    break;

                case "btn_sfx":
                    m_togSfx = kChild.GetComponent<Toggle>();
                    break;
            }
        }

        // The menu starts hidden and only appears once Activate is called.
        Panel.SetActive(false);
    }

    public void Activate()
    {
        Panel.SetActive(true);
    }

    public void Deactivate()
    {
        Panel.SetActive(false);
    }

    public override void Update()
    {
        base.Update();
    }

    public void OnToggleMusicPlaying(bool value)
    {
        // A checked toggle (true) turns music off, because the value is inverted before it is
        // applied.
        TsAudio.SetMusicEnabled(!value);
    }

    public void OnToggleSFXPlaying(bool value)
    {
        TsAudio.SetSFXEnabled(!value);
    }
}
