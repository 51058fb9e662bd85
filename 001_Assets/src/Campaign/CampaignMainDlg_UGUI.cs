/*
 * Shows the campaign main panel on the main layer and wires its close button, found at
 * body/btn_close, to close the form.
 */
using UnityEngine;
using UnityEngine.UI;

public class CampaignMainDlg_UGUI : Form_UGUI
{
	Button m_btnClose = null;

	public CampaignMainDlg_UGUI() {}

    public override void InitializeComponent() 
	{
		InstantiatePanel("Mobile/GUI/Main/Campaign", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
	}

    public override void SetComponent()
    {
        m_btnClose = Panel.transform.Find("body/btn_close").GetComponent<Button>();
        m_btnClose.onClick.AddListener(Close);
    }
}
