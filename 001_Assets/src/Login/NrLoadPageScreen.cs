using System;
using System.Collections.Generic;
using UnityEngine;
using Teldetec.Framework.Stage;

/////////////////////////////////////////////////////////////////////////// class : NrLoadPageScreen
// The loading screens of a stage change: the initializing page on the way from the login into the game (main steps
// on its primary bar, the loading items of the step on the secondary bar), the loading page between stages after that.
// The screen goes once every loading item of the stage is done.
public static class NrLoadPageScreen
{
    public enum eLoadingTextType
    {
        MISC,
        BATTLE_WIN,
        BATTLE_LOSS,
    }

    // the tips of each loading text type: "TYPE<tab>text" lines
    public const string TIPS_PATH = "Text/LOADING_TIPS";

    // the progress is set by the stage itself, the screen does not close on its own
    public static bool CustomLoadingProgress = false;

    static bool s_bInitializing = false;
    static float s_fLoadingItemCnt = 0f;
    static float s_fLoadingItemDone = 0f;
    static int s_nMainStep = 0;
    static int s_nMainStepMax = 1;

    static Dictionary<eLoadingTextType, List<string>> s_tips = null;

    // 0..1 over the loading items added since the page was shown
    public static float Progress
    {
        get { return s_fLoadingItemCnt > 0f ? Mathf.Clamp01(s_fLoadingItemDone / s_fLoadingItemCnt) : 0f; }
    }
    static System.Random s_random = new System.Random();

    // from the login scenes the initializing page shows, otherwise the loading page
    public static void DecideLoadingType(Scene.Type curScene, Scene.Type nextScene)
    {
        s_bInitializing = curScene == Scene.Type.LOGIN || curScene == Scene.Type.WORLD_SELECT || curScene == Scene.Type.PREPARE_GAME;
    }

    public static void ShowHideLoadingImg(bool bShow, eLoadingTextType eTextType, string strText = "")
    {
        FormsManager_UGUI forms = NrTSingleton<FormsManager_UGUI>.Instance;
        if (!bShow)
        {
            forms.CloseForm(G_ID_UGUI.DLG_INITIALIZING_PAGE);
            forms.CloseForm(G_ID_UGUI.DLG_LOADINGPAGE);
            return;
        }

        s_fLoadingItemCnt = 0f;
        s_fLoadingItemDone = 0f;
        if (s_bInitializing)
        {
            forms.CloseForm(G_ID_UGUI.DLG_LOADINGPAGE);
            InitializingDlg_UGUI dlg = forms.LoadForm(G_ID_UGUI.DLG_INITIALIZING_PAGE) as InitializingDlg_UGUI;
            if (null != dlg)
            {
                dlg.SetShowHide(true);
            }
        }
        else
        {
            forms.CloseForm(G_ID_UGUI.DLG_INITIALIZING_PAGE);
            s_nMainStep = 0;
            LoadingDlg_UGUI dlg = forms.LoadForm(G_ID_UGUI.DLG_LOADINGPAGE) as LoadingDlg_UGUI;
            if (null != dlg)
            {
                dlg.SetShowHide(true, GetRandomLoadingTextTip(eTextType, strText));
                dlg.ResetProgress(1f);
            }
        }
    }

    public static void AddLoadingItemCnt(int nCount)
    {
        s_fLoadingItemCnt += nCount;
        UpdateProgress();
    }

    public static void IncreaseProgress(float fValue)
    {
        s_fLoadingItemDone += fValue;
        UpdateProgress();
        if (!CustomLoadingProgress && s_fLoadingItemCnt > 0f && s_fLoadingItemDone >= s_fLoadingItemCnt)
        {
            ShowHideLoadingImg(false, eLoadingTextType.MISC);
        }
    }

    // the main steps still to come after this one
    public static void SetSkipMainStep(int nSteps)
    {
        s_nMainStepMax = s_nMainStep + nSteps;
    }

    public static void StepUpMain(int nSteps)
    {
        s_nMainStep += nSteps;
        if (s_nMainStep > s_nMainStepMax)
        {
            s_nMainStepMax = s_nMainStep;
        }
        s_fLoadingItemCnt = 0f;
        s_fLoadingItemDone = 0f;

        InitializingDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.DLG_INITIALIZING_PAGE) as InitializingDlg_UGUI;
        if (null != dlg)
        {
            dlg.ResetProgressBars();
            dlg.SetPrimaryProgressValue((float)s_nMainStep / s_nMainStepMax);
        }
    }

    public static void SetSecondaryProgressBarLbl(string strLabel)
    {
        InitializingDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.DLG_INITIALIZING_PAGE) as InitializingDlg_UGUI;
        if (null != dlg)
        {
            dlg.SetSecondaryProgressBarLbl(strLabel);
        }
    }

    static void UpdateProgress()
    {
        float fProgress = Progress;
        FormsManager_UGUI forms = NrTSingleton<FormsManager_UGUI>.Instance;
        InitializingDlg_UGUI initDlg = forms.GetForm(G_ID_UGUI.DLG_INITIALIZING_PAGE) as InitializingDlg_UGUI;
        if (null != initDlg)
        {
            initDlg.SetSecondaryProgressValue(fProgress);
        }
        LoadingDlg_UGUI loadingDlg = forms.GetForm(G_ID_UGUI.DLG_LOADINGPAGE) as LoadingDlg_UGUI;
        if (null != loadingDlg)
        {
            loadingDlg.SetProgressValue(fProgress);
        }
    }

    // a random tip of the type; the given text when there is none
    public static string GetRandomLoadingTextTip(eLoadingTextType eTextType, string strDefault)
    {
        if (null == s_tips)
        {
            s_tips = new Dictionary<eLoadingTextType, List<string>>();
            TextAsset tips = Resources.Load(TIPS_PATH) as TextAsset;
            if (null != tips)
            {
                foreach (string line in tips.text.Split('\n'))
                {
                    string[] fields = line.TrimEnd('\r').Split('\t');
                    eLoadingTextType eType;
                    if (fields.Length == 2 && Enum.TryParse(fields[0], out eType))
                    {
                        if (!s_tips.ContainsKey(eType))
                        {
                            s_tips[eType] = new List<string>();
                        }
                        s_tips[eType].Add(fields[1]);
                    }
                }
            }
        }

        List<string> list;
        if (!string.IsNullOrEmpty(strDefault) || !s_tips.TryGetValue(eTextType, out list))
        {
            return strDefault;
        }
        return list[s_random.Next(list.Count)];
    }
}
