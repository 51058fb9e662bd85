/*
 * Shows the promotion success panel, keeps the rank-up acknowledgement handed over by the results
 * form, and closes when its button is pressed.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;

public class PromotionSuccessDlg_UGUI : Form_UGUI 
{
    PromotionSuccessDlg_Controls m_controls;

    GS_SOLDIER_RANKUP_ACK m_ack;

    public override void InitializeComponent()
    {
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel("Mobile/GUI/Survivors/Promotion_success", FormLayer_UGUI.MAIN);

		m_controls = Panel.GetComponent<PromotionSuccessDlg_Controls>();
	}

	public override void SetComponent()
	{
        m_controls.m_btnClose.onClick.AddListener(() => OnClickClose());
    }

    public void SetPromotionACK(GS_SOLDIER_RANKUP_ACK ack)
    {
        m_ack = ack;
    }

	void OnClickClose()
	{
		Close();
	}
}
