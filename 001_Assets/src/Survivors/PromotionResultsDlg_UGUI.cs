/*
 * Shows the screen that follows a soldier rank-up, with the soldier's name, the new rank, and two
 * labels fetched from the text manager. SetResults keeps the server acknowledgement, so that
 * closing can open the promotion success form with it and show the character management form
 * again.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;

public class PromotionResultsDlg_UGUI : Form_UGUI 
{
    PromotionResultsDlg_Controls m_controls;

    GS_SOLDIER_RANKUP_ACK m_ack;

	public override void InitializeComponent()
	{
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel("Mobile/GUI/Survivors/Character_Rank_Up", FormLayer_UGUI.MAIN);

		m_controls = Panel.GetComponent<PromotionResultsDlg_Controls>();
	}

	public override void SetComponent()
	{
		m_controls.m_btnClose.onClick.AddListener(() => OnClickClose());

		m_controls.m_lblPromotedTo.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32910");
		m_controls.m_lblRank.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32911");
	}

	public void SetResults(NkSoldierInfo survivorInfo, GS_SOLDIER_RANKUP_ACK ack)
	{
	    m_ack = ack;

		m_controls.m_txtCharacterName.text = survivorInfo.GetName();
        m_controls.m_txtRank.text = TextHelper.Display(survivorInfo.GetRank());
	}


    void OnClickClose()
    {
        // The success form is loaded and handed the stored ack before this form closes. If the
        // load returns null, the ack is not passed on.
        PromotionSuccessDlg_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PROMOTION_SUCCESS_DLG) as PromotionSuccessDlg_UGUI;
        if (form != null)
        {
            form.SetPromotionACK(m_ack);
        }

        // The management form is only shown again if it already exists; GetForm does not create
        // it.
        ManageCharactersDlg_UGUI managerDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
        if (managerDlg != null)
        {
            managerDlg.Show();
        }

        Close();
    }
}
