using Teldetec.Framework.Stage;
using UnityEngine;

// The loading page of a scene change: shown or hidden by the stages, with a progress made of loading items that the
// stage and the map loader count up as they finish.
public static class NrLoadPageScreen
{
	public enum eLoadingTextType
	{
		MISC,
		BATTLE_WIN,
		BATTLE_LOSS,
	}

	public static bool CustomLoadingProgress = false;

	private static bool s_bShow = false;
	private static eLoadingTextType s_textType = eLoadingTextType.MISC;
	private static Scene.Type s_fromScene;
	private static Scene.Type s_toScene;
	private static int s_mainStep = 0;
	private static int s_skipMainStep = 0;
	private static float s_itemCount = 0.0f;
	private static float s_itemDone = 0.0f;
	private static string s_secondaryLabel = string.Empty;

	// 0..1 over the loading items added since the page was shown
	public static float Progress
	{
		get { return (s_itemCount <= 0.0f) ? 0.0f : Mathf.Clamp01(s_itemDone / s_itemCount); }
	}

	public static void DecideLoadingType(Scene.Type fromScene, Scene.Type toScene)
	{
		s_fromScene = fromScene;
		s_toScene = toScene;
	}

	public static void StepUpMain(int step)
	{
		s_mainStep += step;
	}

	public static void SetSkipMainStep(int step)
	{
		s_skipMainStep = step;
	}

	public static void ShowHideLoadingImg(bool show, eLoadingTextType textType, string text = "")
	{
		s_bShow = show;
		s_textType = textType;
		if (show)
		{
			s_itemCount = 0.0f;
			s_itemDone = 0.0f;
		}
		else
		{
			s_secondaryLabel = string.Empty;
		}
		TsLog.Log("NrLoadPageScreen: " + (show ? "show " : "hide ") + s_fromScene + " -> " + s_toScene + " " + text);
	}

	public static void AddLoadingItemCnt(int count)
	{
		s_itemCount += count;
	}

	public static void IncreaseProgress(float amount)
	{
		s_itemDone += amount;
	}

	public static void SetSecondaryProgressBarLbl(string label)
	{
		s_secondaryLabel = label;
	}
}
