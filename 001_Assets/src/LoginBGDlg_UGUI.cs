/*
 * Builds the login background panel on the main layer as a main-scene form.
 */
using UnityEngine;

public class LoginBGDlg_UGUI : Form_UGUI {
  public override void InitializeComponent()
  {
    InstantiatePanel("Mobile/DLG_UGUI/LOGINBG_DLG", FormLayer_UGUI.MAIN);
    ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
  }
}
