using UnityEngine;

// In-house namespace the battle HUD names in a `using` but takes no type from.
namespace RenroTra.Dalvovio
{
}

// The dialog-open state the server keeps for the player (char subdata CHAR_SUBDATA_DIALOG_OPEN_STATE): one bit per
// state, numbered by this enum.
public enum eALCHEMY_DIALOG_STATE_VALUE
{
	EQUIP_SLOT_2_UNLOCKED = 0,
	EQUIP_SLOT_3_UNLOCKED = 1,
}

public static class AlchemyHelpers
{
	// 1 when the state's bit is set in the subdata, else 0
	public static long GetDialogStateValue(eALCHEMY_DIALOG_STATE_VALUE state, long subData)
	{
		return (subData >> (int)state) & 1L;
	}
}

// The player's taps on the battle field: the hit marker shows where a tap landed.
public class BattleInput
{
	private Battle_HitDetectionDlg_UGUI m_kHitDetection;
	private bool m_bIgnoreInput;

	public void ShowHitDetection()
	{
		if (m_bIgnoreInput)
		{
			return;
		}
		if (m_kHitDetection == null)
		{
			m_kHitDetection = new Battle_HitDetectionDlg_UGUI();
			m_kHitDetection.InitializeForm();
		}
		m_kHitDetection.SetPos(Input.mousePosition);
		m_kHitDetection.PlayAnimation();
	}

	// a popup over the battle (the soldier tooltip) takes the taps while it is open
	public void IgnoreInput(bool ignore)
	{
		m_bIgnoreInput = ignore;
	}

	public void CloseSoldierTooltip()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(G_ID_UGUI.SOLDIER_TOOLTIP_DLG);
	}

	// the character whose model is under the pointer, null when the ray hits none
	public NkBattleChar GetBattleCharFromRaycast()
	{
		Camera camera = Camera.main;
		RaycastHit hit;
		if (camera == null || !Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue))
		{
			return null;
		}
		foreach (NkBattleChar battleChar in NrTSingleton<NkBattleCharManager>.Instance.GetCharArray())
		{
			GameObject root = battleChar.IsReady3DModel() ? battleChar.Get3DChar().GetRootGameObject() : null;
			for (Transform t = hit.transform; root != null && t != null; t = t.parent)
			{
				if (t == root.transform)
				{
					return battleChar;
				}
			}
		}
		return null;
	}
}
