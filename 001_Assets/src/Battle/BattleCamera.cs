using UnityEngine;

// The battle's camera: frames the current wave, shakes on hits and shows a boss's entrance.
public class BattleCamera
{
	private CameraShakeType m_eShake;
	private bool m_bShaking;
	private Vector3 m_vBeforeIntro;

	// the wave's framing ends any shake
	public void FrameBattleWave()
	{
		m_bShaking = false;
	}

	public void Shake(CameraShakeType type)
	{
		m_eShake = type;
		m_bShaking = true;
	}

	// the main camera moves in front of the boss for its entrance (start), and back after it
	public void SetIntroCamera(NkBattleChar boss, bool start)
	{
		Camera camera = Camera.main;
		if (camera == null)
		{
			return;
		}
		if (start)
		{
			m_vBeforeIntro = camera.transform.position;
			camera.transform.position = boss.Get3DChar().GetRootGameObject().transform.position + INTRO_OFFSET;
		}
		else
		{
			camera.transform.position = m_vBeforeIntro;
		}
	}

	private static readonly Vector3 INTRO_OFFSET = new Vector3(0f, 2f, -5f);
}

// The player's choice of battle view (PlayerPrefs "CameraMode"): the cinematic camera follows the action, the
// tactical one stays over the grid.
public class maxCamera : MonoBehaviour
{
	public bool m_bCinematic = true;

	public void SetCinematicCamera()
	{
		m_bCinematic = true;
	}

	public void SetTacticalCamera()
	{
		m_bCinematic = false;
	}
}
