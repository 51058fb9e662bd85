/*
 * Shows the reconnecting panel on the main layer; Disable just closes the form, and Update defers
 * to the base form.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReconnectingDlg_UGUI : Form_UGUI
{
    public ReconnectingDlg_UGUI()
    {
    }

    public override void InitializeComponent()
    {
        //prefab load
        InstantiatePanel("Mobile/GUI/Connecting", FormLayer_UGUI.MAIN);
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
    }

    public override void SetComponent()
    {
        
    }

    public override void Update()
    {
        base.Update();
    }

    public void Disable()
    {
        this.Close();
    }
}
