/*
 * System notices are shown as short-lived text lines through the static ADDMessage calls. The
 * first call creates one HUD object under the SYSTEMMESSAGE layer and keeps it in a static field,
 * and every later call reuses it. Each message becomes its own Text object stamped with an expiry
 * time. Update destroys the lines that have expired, and a sixth line pushes out the oldest. If
 * the layer is not there yet, the message only goes to the debug log and is not kept.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The kinds of system message; the names are the ones the callers use (several spell the same kind).
public enum SYSTEM_MESSAGE_TYPE
{
	/// <summary>
	/// Values follow position from 0, so a name inserted mid-list renumbers every name after it.
	/// </summary>
	DEFAULT = 0,
	DEFAULT_L,
	DEFAULT_TOP,
	NORMAL,
	NORMAL_MESSAGE,
	NORMAL_SYSTEM,
	NORMAL_SYSTEM_MESSAGE,
	INFORMATION_MSG,
	INFORMATION_MESSAGE,
	INFO_MESSAGE,
	INFO_1,
	INFO_SYSTEM,
	IMPORTANT_MESSAGE,
	IMPORTANT_MSG,
	IMPORTANT_MGR,
	IMPORTANT_SYSTEM_MESSAGE,
	IMPORTANT_SYSTEM_MSG,
	NOTICE_MSG,
	NOTIFY_MSG,
	NOTIFY_1,
	SM_NOTIFY_MSG,
	INGAME_NOTIFY,
	SYSTEM_MSG,
	SYSTEM_ALARM_MESSAGE,
	ALRAM_MSG,
	QUEST_ALARM_MESSAGE,
	TICKER_MESSAGE,
	KEY_BUTTON_INFO,
	CENTER_MESSAGE,
	CENTER_2,
	CENTERLINE_SYSTEM_MSG,
	CENTER_SHORT_SYSTEM_MSG,
	CENTER_LONG_SYSTEM_MSG,
	RIGHT_LONG_SYSTEM_MSG,
	BIG_MIDDLE,
	POPUP_MESSAGE,
	CONFIRM_L,
	CONNECTION_MESSAGE,
	DELAY_MESSAGE,
	SHORT_DELAY,
	QUEUE_MSG,
	EFFECT_SOUND_ONLY,
	EFFECT_SOUND_ONLY_DELAY,
	FAIL,
	ALREADY,
	RESULT,
	ETC,
	EXCLAMATION_1,
	NEGATIVE_MESSAGE,
	RED_SYSTEM_MESSAGE,
	WHITE_SYSTEM_MESSAGE,
	MAGENTA_OUTLINE,
	GUI_DLG2_OUTLINE,
	YELLOW_BAR,
	BALLOON_OUT_BOX,
	SCENE_ALERT,
	SELECT_1_MESSAGE,
	GOODS_MESSAGE,
	CHARACTER_BAD_MSG,
	FRIEND_MSG,
	FRIEND_BAD_MSG,
	GUILD_BAD_MSG,
	GUILD_NOTICE_MESSAGE,
	MISSION_MSG,
	QUEST_INFO,
	QUEST_MESSAGE,
	QUEST_REWARD_INFO,
	BATTLE_0,
	BATTLE_2,
	BATTLE_SYSTEM,
	MAIN_HUD_2,
}

// The system-message HUD: short notices shown above every form (the SYSTEMMESSAGE layer), each for a few seconds.
public class Main_UI_SystemMessage_UGUI : MonoBehaviour
{
	private const float SHOW_TIME = 3f;
	private const float SHOW_TIME_LONG = 6f;
	private const int MAX_LINES = 5;

	/// <summary>
	/// Unity's overloaded null check also treats a destroyed HUD as null, so the next message
	/// builds a new one.
	/// </summary>
	private static Main_UI_SystemMessage_UGUI s_kHUD;

	/// <summary>
	/// Each entry pairs a line's object with the Time.time at which it expires, oldest first.
	/// </summary>
	private List<KeyValuePair<GameObject, float>> m_kLines = new List<KeyValuePair<GameObject, float>>();

	public static void ADDMessage(string strMsg)
	{
		ADDMessage(strMsg, SYSTEM_MESSAGE_TYPE.DEFAULT);
	}

	// strColor is the chat colour key of the notice; the HUD line is drawn in the colour of its kind
	public static void ADDMessage(string strMsg, SYSTEM_MESSAGE_TYPE eType, string strColor)
	{
		ADDMessage(strMsg, eType);
	}

	public static void ADDMessage(string strMsg, SYSTEM_MESSAGE_TYPE eType)
	{
		// Null or empty messages add no line.
		if (string.IsNullOrEmpty(strMsg))
		{
			return;
		}

		if (s_kHUD == null)
		{
			GameObject layer = NrTSingleton<FormsManager_UGUI>.Instance.GetLayerObj(FormLayer_UGUI.SYSTEMMESSAGE);
			// Without the layer, nothing is queued for later: the message is only logged.
			if (layer == null)
			{
				Debug.Log("SystemMessage: " + strMsg);
				return;
			}

			GameObject hud = new GameObject("SystemMessage");
			hud.AddComponent<RectTransform>();
			hud.transform.SetParent(layer.transform, false);
			s_kHUD = hud.AddComponent<Main_UI_SystemMessage_UGUI>();
		}

		s_kHUD.AddLine(strMsg, eType);
	}

	private void AddLine(string strMsg, SYSTEM_MESSAGE_TYPE eType)
	{
		// With 5 lines showing, the oldest is destroyed before the new one is added, even if it
		// has not expired.
		if (m_kLines.Count >= MAX_LINES)
		{
			RemoveLine(0);
		}

		GameObject line = new GameObject("message");
		line.AddComponent<RectTransform>();
		line.transform.SetParent(transform, false);
		Text text = line.AddComponent<Text>();
		text.text = strMsg;
		text.color = GetColor(eType);

		// A TICKER_MESSAGE added at Time.time 10 expires at 16, and a DEFAULT one at 13; Time.time
		// stops while timeScale is 0, so lines stay up during a pause.
		float fShowTime = IsLong(eType) ? SHOW_TIME_LONG : SHOW_TIME;
		m_kLines.Add(new KeyValuePair<GameObject, float>(line, Time.time + fShowTime));
	}

	private void RemoveLine(int index)
	{
		// Destroy takes effect at the end of the frame, but the entry leaves the list at once.
		Destroy(m_kLines[index].Key);
		m_kLines.RemoveAt(index);
	}

	private void Update()
	{
		// Walks backwards so that RemoveAt does not shift a line that has not been checked yet.
		for (int i = m_kLines.Count - 1; i >= 0; i--)
		{
			if (m_kLines[i].Value <= Time.time)
			{
				RemoveLine(i);
			}
		}
	}

	private static bool IsLong(SYSTEM_MESSAGE_TYPE eType)
	{
		return eType == SYSTEM_MESSAGE_TYPE.DEFAULT_L || eType == SYSTEM_MESSAGE_TYPE.CONFIRM_L
			|| eType == SYSTEM_MESSAGE_TYPE.CENTER_LONG_SYSTEM_MSG || eType == SYSTEM_MESSAGE_TYPE.RIGHT_LONG_SYSTEM_MSG
			|| eType == SYSTEM_MESSAGE_TYPE.TICKER_MESSAGE;
	}

	/// <summary>
	/// Kinds not listed here are drawn white.
	/// </summary>
	private static Color GetColor(SYSTEM_MESSAGE_TYPE eType)
	{
		switch (eType)
		{
		case SYSTEM_MESSAGE_TYPE.FAIL:
		case SYSTEM_MESSAGE_TYPE.NEGATIVE_MESSAGE:
		case SYSTEM_MESSAGE_TYPE.RED_SYSTEM_MESSAGE:
		case SYSTEM_MESSAGE_TYPE.CHARACTER_BAD_MSG:
		case SYSTEM_MESSAGE_TYPE.FRIEND_BAD_MSG:
		case SYSTEM_MESSAGE_TYPE.GUILD_BAD_MSG:
			return Color.red;
		case SYSTEM_MESSAGE_TYPE.YELLOW_BAR:
		case SYSTEM_MESSAGE_TYPE.IMPORTANT_MESSAGE:
		case SYSTEM_MESSAGE_TYPE.IMPORTANT_MSG:
		case SYSTEM_MESSAGE_TYPE.IMPORTANT_MGR:
		case SYSTEM_MESSAGE_TYPE.IMPORTANT_SYSTEM_MESSAGE:
		case SYSTEM_MESSAGE_TYPE.IMPORTANT_SYSTEM_MSG:
			return Color.yellow;
		case SYSTEM_MESSAGE_TYPE.MAGENTA_OUTLINE:
			return Color.magenta;
		default:
			return Color.white;
		}
	}
}
