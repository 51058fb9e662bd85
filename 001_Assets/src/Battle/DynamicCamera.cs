using System.Collections.Generic;
using UnityEngine;

// Camera moves of the battle: framing the winners, a wave, and the saved position the skill camera returns to.
public static class DynamicCamera
{
	// a framing move is running (the HUD waits for it)
	public static bool IsActive;

	// the main camera looks at the centre of the winners from the given offset (relative to that centre)
	public static void FrameCameraForVictory(List<NkBattleChar> chars, Transform focus, float angle, float panTime, float zoomTime, float zoomInTime, Vector3 vFinalPosRel, Vector3 vFinalTarRel)
	{
		Camera camera = Camera.main;
		if (camera == null || chars.Count == 0)
		{
			return;
		}
		Vector3 centre = Vector3.zero;
		foreach (NkBattleChar battleChar in chars)
		{
			centre += battleChar.Get3DChar().GetRootGameObject().transform.position;
		}
		centre /= chars.Count;
		if (focus != null)
		{
			centre = focus.position;
		}
		camera.transform.position = centre + vFinalPosRel;
		Vector3 dir = (centre + vFinalTarRel - camera.transform.position).normalized;
		camera.transform.rotation = Quaternion.Euler(-Mathf.Asin(dir.y) * Mathf.Rad2Deg, Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg, 0f);
	}

	public static void FrameCameraToBattleScene(int wave)
	{
		Battle.BATTLE.BattleCamera.FrameBattleWave();
	}

	// the camera's position now, to return to after a skill
	public static void SetCurrentPosition(ref Vector3 position)
	{
		if (Camera.main != null)
		{
			position = Camera.main.transform.position;
		}
	}
}
