/*
 * Loads the survivor background panel on the main layer; its overrides only forward to the base
 * form.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurvivorBgDlg_UGUI : Form_UGUI 
{
    public SurvivorBgDlg_UGUI() : base()
    {
    }

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/DLG_UGUI/Soldier/BG", FormLayer_UGUI.MAIN);
    }

    public override void SetComponent()
    {
    }
    public override void Hide()
    {
        base.Hide();
    }
    public override void Show()
    {
        base.Show();
    }
    public override void Update()
    {
        // Returns early outside the BASE scene, and does nothing further in either case.
        if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.BASE)
            return;
    }

    public override void OnClose()
    {
        base.OnClose();
    }
}
