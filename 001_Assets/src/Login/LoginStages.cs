using System.Collections;
using UnityEngine;
using Teldetec.Framework.Stage;
using GameMessage.Private;

/////////////////////////////////////////////////////////////////////////// class : StageWorldSelect
// The character is chosen: the login form goes, the loading screen shows while the game server opens the session.
public class StageWorldSelect : AStage
{
    public override Scene.Type SceneType()
    {
        return Scene.Type.WORLD_SELECT;
    }

    public override void OnPrepareSceneChange()
    {
        NrLoadPageScreen.DecideLoadingType(Scene.CurScene, SceneType());
        NrLoadPageScreen.ShowHideLoadingImg(true, NrLoadPageScreen.eLoadingTextType.MISC, string.Empty);
        NrLoadPageScreen.SetSkipMainStep(2);
        NrLoadPageScreen.StepUpMain(1);
    }

    public override void OnEnter()
    {
        Scene.ChangeSceneType(SceneType());
        NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(G_ID_UGUI.MOBILE_LOGIN_DLG);
    }
}

/////////////////////////////////////////////////////////////////////////// class : StagePrepareGame
// The game session is open: waits for the player's character (GS_LOAD_CHAR_NFY), opens the Main HUD with its wallet
// (hidden until a screen shows it), asks for the daily login reward and goes to the territory.
public class StagePrepareGame : AStage
{
    public override Scene.Type SceneType()
    {
        return Scene.Type.PREPARE_GAME;
    }

    public override void OnPrepareSceneChange()
    {
        NrLoadPageScreen.DecideLoadingType(Scene.CurScene, SceneType());
        NrLoadPageScreen.ShowHideLoadingImg(true, NrLoadPageScreen.eLoadingTextType.MISC, string.Empty);
        NrLoadPageScreen.SetSkipMainStep(1);
        NrLoadPageScreen.StepUpMain(1);
        NrLoadPageScreen.SetSecondaryProgressBarLbl("Loading Character");
        NrLoadPageScreen.AddLoadingItemCnt(2);
    }

    public override void OnEnter()
    {
        Scene.ChangeSceneType(SceneType());
        NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(G_ID_UGUI.MOBILE_LOGIN_DLG);
        StartTaskSerial(WaitCharacter());
        StartTaskSerial(OpenMainHUD());
    }

    IEnumerator WaitCharacter()
    {
        while (!NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_bGameConnected)
        {
            yield return true;
        }
        NrLoadPageScreen.IncreaseProgress(1.0f);
    }

    IEnumerator OpenMainHUD()
    {
        NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MAIN_HUD_DLG);
        NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PLAYER_WALLET_DLG);
        PlayerWalletDlg_UGUI.HideWallet();
        Daily_Login_Reward_Dlg_UGUI.ValidateDailyLogin();
        NrLoadPageScreen.IncreaseProgress(1.0f);
        FacadeHandler.MoveStage(Scene.Type.TERRITORY);
        yield break;
    }
}
