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

	private GameObject m_goTarget;

	// the point the camera looks at; the main camera moves with it
	public GameObject GetTarget()
	{
		if (m_goTarget == null)
		{
			m_goTarget = new GameObject("BattleCameraTarget");
			m_goTarget.AddComponent<BattleCameraTriggerAction>();
		}
		return m_goTarget;
	}

	// the look-at point travels to the target in an arc, heightMagnitude high at its peak after timeToPeak
	public void SetTriggerAction(Vector3 target, float timeToPeak, float heightMagnitude, bool bInstant)
	{
		GetTarget().GetComponent<BattleCameraTriggerAction>().Begin(target, timeToPeak, heightMagnitude, bInstant);
	}
}

// Moves the battle camera's look-at point (and the main camera with it) along the arc of a trigger action.
public class BattleCameraTriggerAction : MonoBehaviour
{
	private Vector3 m_vStart;
	private Vector3 m_vEnd;
	private float m_fTimeToPeak;
	private float m_fHeight;
	private float m_fTime = -1f;

	public void Begin(Vector3 target, float timeToPeak, float heightMagnitude, bool bInstant)
	{
		m_vStart = transform.position;
		m_vEnd = target;
		m_fTimeToPeak = timeToPeak;
		m_fHeight = heightMagnitude;
		m_fTime = 0f;
		if (bInstant || timeToPeak <= 0f)
		{
			MoveTo(target);
			m_fTime = -1f;
		}
	}

	private void Update()
	{
		if (m_fTime < 0f)
		{
			return;
		}
		m_fTime += Time.deltaTime;
		float t = Mathf.Clamp01(m_fTime / (2f * m_fTimeToPeak));
		Vector3 pos = Vector3.Lerp(m_vStart, m_vEnd, t);
		pos.y += m_fHeight * 4f * t * (1f - t);
		MoveTo(pos);
		if (t >= 1f)
		{
			m_fTime = -1f;
		}
	}

	private void MoveTo(Vector3 pos)
	{
		Camera camera = Camera.main;
		if (camera != null)
		{
			camera.transform.position += pos - transform.position;
		}
		transform.position = pos;
	}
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
