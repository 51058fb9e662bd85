/*
 * Shows a pop-up loading panel whose first Text child gets its message from the text manager, with
 * AlwaysUpdate turned on.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupLoadingDlg_UGUI : Form_UGUI {

	public PopupLoadingDlg_UGUI()
    {
    }

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/DLG_UGUI_NEW/Messages/Pop Up Loading", FormLayer_UGUI.MAIN);
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_POPUP;
		AlwaysUpdate = true;
    }

    public override void SetComponent()
    {
        Panel.GetComponentInChildren<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("2017");
    }
}
