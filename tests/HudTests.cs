/*
 * Drives the Main HUD's tips-and-tricks dialog through the player console. It resets the forms and
 * the player loop, builds the start scene and the bootstrap, opens the dialog by its id, and then
 * reads the screen text after each click on next and close.
 */
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The Main HUD's own dialogs, opened as its buttons open them.
    [Collection("Engine")]
    public class HudTests
    {
        [Fact]
        public void TipsAndTricks_ShowsTheTableTipsOneAtATime_AndGoesRound()
        {
            // Clears the forms, player loop and scene left behind by earlier tests in the Engine
            // collection before the start scene is built again.
            NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
            PlayerLoop.Reset();
            PlayerConsole.BuildStartScene();
            PlayerConsole.AddBootstrap();
            PlayerConsole console = new PlayerConsole(1, false);
            console.RunFrames(2);

            NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TIPS_TRICKS_DLG);
            string dlg = "UGUI Canvas/MAIN2/Tips_Tricks(Clone)";
            string screen = console.Execute("show");
            Assert.Contains(dlg + "/txt_category \"Basics\"", screen);
            Assert.Contains(dlg + "/txt_title \"Energy\"", screen);

            // The two next clicks go from Energy to Squads and then back to Energy, so Basics
            // shows two tips and the last tip wraps round to the first.
            console.Execute("click " + dlg + "/btn_next");
            Assert.Contains(dlg + "/txt_title \"Squads\"", console.Execute("show"));
            console.Execute("click " + dlg + "/btn_next");
            Assert.Contains(dlg + "/txt_title \"Energy\"", console.Execute("show"));

            console.Execute("click " + dlg + "/btn_close");
            Assert.Null(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TIPS_TRICKS_DLG));
        }
    }
}
