/*
 * Loads the territory scene and holds the loading screen until the territory is ready.
 * OnPrepareSceneChange clears battle characters, starts the loading screen and registers two
 * loading items. OnEnter clears scenes and bundles, then queues serial tasks in a fixed order: the
 * empty main scene, cleaning, scene switching with server notifications, finalizing, the additive
 * gacha scene, the environment, and a completion step that waits at least two real seconds and for
 * the black market. Each coroutine adds one loading item and raises progress by one when it
 * finishes. OnExit reports average FPS, restores time scale and unloads the territory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Teldetec.Framework.Stage;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using PROTOCOL.GAME.Item;

public class Stage_Territory : AStage
{
    static bool IsPushSent = false;

    /// <summary>
    /// Real-time stamp taken when the completion step first runs; zero means unset. It is reset to
    /// zero after the wait, so a later entry measures again.
    /// </summary>
    private float m_fLoadComplete = 0.0f;



    /// <summary>
    /// Set only when entering from battle, using scaled Time.time.
    /// </summary>
    float m_startTime;

    public override Scene.Type SceneType()
    {
        return Scene.Type.TERRITORY;
    }

    public override void OnPrepareSceneChange()
    {
        NrTSingleton<NkCharManager>.Instance.DeleteBattleChar();

        NrLoadPageScreen.DecideLoadingType(Scene.CurScene, SceneType());
        NrLoadPageScreen.StepUpMain(1);
        NrLoadPageScreen.SetSkipMainStep(1);

        NrLoadPageScreen.CustomLoadingProgress = false;
        NrLoadPageScreen.ShowHideLoadingImg(true, NrLoadPageScreen.eLoadingTextType.MISC, string.Empty);

        TsSceneSwitcher.Instance.DeleteScene(TsSceneSwitcher.ESceneType.TerritoryScene);

        ResetCoTasks();
        // The three coroutines below each add one more item, for five items in all.
        NrLoadPageScreen.AddLoadingItemCnt(2);
        NrLoadPageScreen.SetSecondaryProgressBarLbl("Loading Territory");
    }

    public override void OnEnter()
    {
        Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(System.Reflection.MethodBase.GetCurrentMethod()));
        TsLog.Log("====== {0}.OnEnter", this.GetType().FullName);
        
        // Checked before ChangeSceneType further down, so CurScene still names the scene being
        // left.
        if( Scene.CurScene == Scene.Type.BATTLE ) {
            m_startTime = Time.time;
            NrTSingleton<StateTracker>.Instance.StartTransition(eTransition.eTransition_TO_TERRITORY);
        }
        
        TsSceneSwitcher.Instance.ClearAllScene();
        StageHelper.CommonTasks.ClearAssetBundleResources();
        TsBundle.Holder.ClearStackItem(TsBundle.Option.IndependentFromStageStackName, false);
        TsBundle.Holder.ClearStackItem(NkBundleCallBack.NPCBundleStackName);

        StartTaskSerial(StageHelper.CommonTasks.LoadEmptyMainScene());
        StartTaskSerial(StageHelper.CommonTasks.MemoryCleaning());

        TsPlatform.FileLog("SurvivorPositioning OnEnter Mem=" + NrTSingleton<NrMainSystem>.Instance.AppMemory);
        Scene.ChangeSceneType(SceneType());

        StartTaskSerial(StageHelper.CommonTasks.InitializeChangeScene());
        // Switches to the territory scene and notifies the server before memory is cleaned and the
        // change is finalized.
        StartTaskSerial(_StageProcess());

        StartTaskSerial(StageHelper.CommonTasks.MemoryCleaning());

        StartTaskSerial(StageHelper.CommonTasks.FinalizeChangeScene(false));

        // The gacha scene loads after finalizing, so it is added on top of the territory.
        StartTaskSerial(_LoadGachaScene());

        StartTaskSerial(StageHelper.CommonTasks.LoadEnvironment(true));
        StartTaskSerial(_StageLoadingComplete());
        StartTaskPararell(StageHelper.CommonTasks.WaitGoToBattleWorld());
    }

    public override void OnExit()
    {
        NrTSingleton<Analytics>.Instance.SendFPS("territory", NrTSingleton<StateTracker>.Instance.GetAverageFPS());
        TsLog.Log("====== {0}.OnExit", this.GetType().FullName);
        // Restores normal speed in case the territory changed the time scale.
        Time.timeScale = 1.0f;
        TsSceneSwitcher.Instance.DeleteScene(TsSceneSwitcher.ESceneType.TerritoryScene);
        Resources.UnloadUnusedAssets();
        NrTSingleton<UnityForms.FormsManager>.Instance.ClearShowHideForms();
    }

    protected override void OnUpdateAfterStagePrework()
    {
    }

    IEnumerator _StageProcess()
    {
        NrLoadPageScreen.AddLoadingItemCnt(1);

        NpcCache.Enabled = false;

        // Battle map objects are collected before the switch to the territory.
        TsSceneSwitcher.Instance.CollectAllMapGameObjects(TsSceneSwitcher.ESceneType.BattleScene, false);

        TsSceneSwitcher.Instance.Switch(TsSceneSwitcher.ESceneType.TerritoryScene);

        Load_Completed();

        NrLoadPageScreen.IncreaseProgress(1.0f);
        // A single yield lets the serial runner move on to the next task.
        yield return true;
    }

    void Load_Completed()
    {
        GS_LOAD_COMPLETED_REQ req = new GS_LOAD_COMPLETED_REQ();
        req.Status = 2;
        SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_LOAD_COMPLETED_REQ, req);

        GS_GACHA_INFO_REQ reqGacha = new GS_GACHA_INFO_REQ();
        SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_GACHA_INFO_REQ, reqGacha);
    }

  public IEnumerator _LoadGachaScene()
  {
      NrLoadPageScreen.AddLoadingItemCnt(1);
      // With a path like "maps/mp_gacha_mobile.x", PathIndex is 5 and ExtIndex is 20, so Len is 15
      // and sceneName is "mp_gacha_mobile".
      string mapPath = CDefinePath.BattleMapBundlePath + "mp_gacha_mobile" + TsBundle.Option.extAsset;
            int PathIndex = mapPath.LastIndexOf("/") + 1;
            int ExtIndex = mapPath.LastIndexOf(".");
            int Len = ExtIndex - PathIndex;
            string sceneName = mapPath.Substring(PathIndex, Len);
      // The bundle goes into the stage-independent stack, which OnEnter and the wait stage clear.
      TsBundle.WWWItem wItem = TsBundle.Holder.TryGetOrCreateBundle(mapPath, TsBundle.Option.IndependentFromStageStackName);
            wItem.SetSceneName(sceneName);
            wItem.SetItemType(TsBundle.ItemType.ITEM_SCENE);
            wItem.SetCallback(null, null);
            wItem.unloadImmediate = true;
      TsImmortal.bundleService.RequestDownloadCoroutine(wItem, TsBundle.DownGroup.MAP);
      yield return true;
      // Waits for the bundle's async operation before the level inside it is loaded.
      while (wItem.isCompleteAsyncOp == false) {
        yield return true;
      }

      AsyncOperation asyncOp = Application.LoadLevelAdditiveAsync(wItem.assetName);
      while (asyncOp.isDone == false)
        yield return true;

      // The loaded scene's root is found by the name "Battle" and renamed, so later lookups for
      // "Battle" no longer return it.
      GameObject goGachaScene = GameObject.Find("Battle");
      goGachaScene.name = "gacha_scene";
      GameObject goGachaCrateCamera = goGachaScene.transform.FindChild("Main Camera").gameObject;
      goGachaCrateCamera.name = "gacha_crate_camera";
      // The gacha camera is renamed and disabled so it does not render alongside the territory
      // camera.
      goGachaCrateCamera.SetActive(false);
      Transform xformGachaCrateSlot = goGachaScene.transform.FindChild("gacha_crate_slot");
      // Creates an empty slot at the scene root's origin when the bundle provides none.
      if (xformGachaCrateSlot == null) {
                GameObject goGachaCrateSlot = new GameObject();
                goGachaCrateSlot.name = "gacha_crate_slot";
        goGachaCrateSlot.transform.SetParent(goGachaScene.transform);
        goGachaCrateSlot.transform.localPosition = new Vector3(0, 0, 0);
      }
      Vector3 posBattle = goGachaScene.transform.localPosition;
      // Moves the gacha scene 100 units along negative x, for example from x 0 to -100.
      goGachaScene.transform.localPosition = new Vector3(posBattle.x - 100f, posBattle.y, posBattle.z);
      // The stream is released only after the additive load has finished.
      wItem.ReleaseStream();
      NrLoadPageScreen.IncreaseProgress(1.0f);
      yield return true;
  }

    IEnumerator _StageLoadingComplete()
    {
        NrLoadPageScreen.AddLoadingItemCnt(1);
        // Stamps only when unset, so re-entering the coroutine keeps the first time.
        if( m_fLoadComplete == 0.0f ) {
            m_fLoadComplete = Time.realtimeSinceStartup;

            Debug.Log(m_fLoadComplete);
        }

        // 최소 시간 보장
        while (Time.realtimeSinceStartup - m_fLoadComplete < 2.0f )
        {
            // Real time ignores timeScale; a stamp at 10.0 lets the loop exit once
            // realtimeSinceStartup reaches 12.0.
            yield return true;
        }

        m_fLoadComplete = 0.0f;


        // Each open dialog refreshes its resource display; a dialog that is not loaded, or is of
        // another type, yields null and is skipped.
        Main_HUD_Dlg_UGUI mainHUDDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
        if (null != mainHUDDlg)
        {
            mainHUDDlg.UpdateCurrentResources();
        }

        Battle_SimulationDlg_UGUI battleSimDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG) as Battle_SimulationDlg_UGUI;
        if (null != battleSimDlg)
        {
            battleSimDlg.UpdateResources();
        }

        MissionDlg_UGUI missionDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MISSION_DLG) as MissionDlg_UGUI;
        if (null != missionDlg)
        {
            missionDlg.UpdateResources();
        }

        AchievementsDlg_UGUI achievementDLG = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.ACHIEVEMENT_DLG) as AchievementsDlg_UGUI;
        if (null != achievementDLG)
        {
            achievementDLG.UpdateCurrentResources();
        }

        // The territory view is loaded only after the black market manager reports ready.
        while (NrTSingleton<BlackMarketManager>.Instance.IsReady() == false)
        {
            yield return true;
        }

        NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TERRITORY_VIEW_DLG);

        BaronNode_Challenge_SidepanelDlg_UGUI dlg = (BaronNode_Challenge_SidepanelDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BARONNODE_CHALLENGE_SIDEPANEL_DLG) as BaronNode_Challenge_SidepanelDlg_UGUI;
        // The challenge side panel is shown and brought to front only if it is already loaded.
        if (dlg != null)
        {
            dlg.Show();
            dlg.BringToFront();
        }

        // Lighting is set last, after the territory view has loaded.
        RenderSettings.ambientIntensity = 0.5f;
        LightmapSettings.lightmapsMode = LightmapsMode.SeparateDirectional;

        // One more frame passes before the final progress step closes this item.
        yield return true;

        NrLoadPageScreen.IncreaseProgress(1.0f);
    }

    public void DownloadError(string errorMessage, bool lowMemoryError)
    {
        // Only lowMemoryError reaches the dialogue.
        NmMainFrameWork.m_instance.ShowDisconnectedDialogue(lowMemoryError);
    }
}
