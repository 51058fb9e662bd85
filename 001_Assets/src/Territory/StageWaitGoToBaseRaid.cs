/*
 * Moves the game into the wait-for-base-raid scene type. Before the scene changes, it removes
 * battle characters, sets up the loading screen and resets queued tasks. On entry, it switches the
 * scene type and frees asset bundles and the territory, battle and survivor-positioning scenes. It
 * then queues loading and cleanup tasks with StartTaskSerial in the order written, adds the raid
 * wait with StartTaskPararell, and starts infinity battle. On exit, it turns off custom loading
 * progress, and download errors open the disconnected dialogue.
 */
using System;
using UnityEngine;
using Teldetec.Framework.Stage;
using PROTOCOL;
using PROTOCOL.GAME;

public class StageWaitGoToBaseRaid : AStage
{
    public override Scene.Type SceneType()
    {
        return Scene.Type.WAIT_TO_BASERAID;
    }

    public override void OnPrepareSceneChange()
    {
        NrTSingleton<NkCharManager>.Instance.DeleteBattleChar();

        NrLoadPageScreen.DecideLoadingType(Scene.CurScene, SceneType());
        NrLoadPageScreen.StepUpMain(1);
        NrLoadPageScreen.SetSkipMainStep(1);

        NrLoadPageScreen.ShowHideLoadingImg(true, NrLoadPageScreen.eLoadingTextType.MISC, string.Empty);

        // Runs after the loading screen is set up, so OnEnter starts from an empty task list when
        // it queues this stage's work.
        ResetCoTasks();
    }

    public override void OnEnter()
    {
        Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(System.Reflection.MethodBase.GetCurrentMethod()));
        TsLog.Log("--- {0}.OnEnter", this.GetType().FullName);

        // The scene type changes before any cleanup, so the tasks queued below run under
        // WAIT_TO_BASERAID.
        Scene.ChangeSceneType(SceneType());

        StageHelper.CommonTasks.ClearAssetBundleResources(false);
        TsSceneSwitcher.Instance.DeleteScene(TsSceneSwitcher.ESceneType.TerritoryScene);
        TsSceneSwitcher.Instance.DeleteScene(TsSceneSwitcher.ESceneType.BattleScene);
        TsSceneSwitcher.Instance.DeleteScene(TsSceneSwitcher.ESceneType.SurvivorPositioningScene);

        TsBundle.Holder.ClearStackItem(TsBundle.Option.IndependentFromStageStackName, false);
        TsBundle.Holder.ClearStackItem(NkBundleCallBack.NPCBundleStackName);

        StartTaskSerial(StageHelper.CommonTasks.LoadEmptyMainScene());
        StartTaskSerial(StageHelper.CommonTasks.MemoryCleaning());

        StartTaskSerial(StageHelper.CommonTasks.InitializeChangeScene());
        StartTaskSerial(StageHelper.CommonTasks.FinalizeChangeScene(false));

        // Queued as a parallel task rather than after the serial chain.
        StartTaskPararell(StageHelper.CommonTasks.WaitGoToBaseRaid());

        SurvivorPositioningHelper.StartInfinityBattle();
    }

    public override void OnExit()
    {
        TsLog.Log("--- {0}.OnExit", this.GetType().FullName);
        // Clears the flag on the way out, so the next stage starts with default loading progress.
        NrLoadPageScreen.CustomLoadingProgress = false;
    }

    protected override void OnUpdateAfterStagePrework()
    {
    }

    public void DownloadError(string errorMessage, bool lowMemoryError)
    {
        // Only lowMemoryError is passed on; the message text is not shown.
        NmMainFrameWork.m_instance.ShowDisconnectedDialogue(lowMemoryError);
    }
}
