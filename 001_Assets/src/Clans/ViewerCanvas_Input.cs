/*
 * Turns a press-and-drag inside a UI rectangle into yaw rotation of a viewed object. Update sorts
 * each input event and keeps a pressed flag. While a drag is live, InputMouse turns mouse movement
 * between calls into a rotation speed. Update then adds that speed to the object's local Y angle
 * on every call and lets it decay once the drag ends.
 */
using UnityEngine;
using UnityForms;

public class ViewerCanvas_Input : InputCommandLayer
{
	public delegate bool CanDragVerifyFunc();
	/// <summary>
	/// Optional veto checked on press: when it returns true, the press is not taken and no drag
	/// rotation starts.
	/// </summary>
	private CanDragVerifyFunc	m_canDragFunc;

	private RectTransform m_touchRect;
	private GameObject m_goViewObj;
	private float m_fRotationSpeed = 0f;
	private bool m_bRotating = false;
	private bool m_bPressed = false;

	public ViewerCanvas_Input() {}

	public void SetTouchRect(RectTransform touchRect)
	{
		m_touchRect = touchRect;
	}

	public void SetViewObj(GameObject goViewObj)
	{
		m_goViewObj = goViewObj;
	}

	public void SetCanDragFunc(CanDragVerifyFunc canDragFunc)
	{
		m_canDragFunc = canDragFunc;
	}

	/// <summary>
	/// Last sampled mouse position during a drag; Vector3.zero marks "no drag in progress", which
	/// HasCurrentInput reads.
	/// </summary>
	private Vector3 m_dragStart = Vector3.zero;
	public bool HasCurrentInput()
	{
		return m_dragStart != Vector3.zero;
	}

	public override bool Update(INPUT_INFO curInput)
	{
		bool bResult = false;

		RectTransform touchRect = m_touchRect;
		//disable input when ui is disabled
		if (touchRect != null)
		{
			// A hidden touch panel ends the drag and returns before the rotation step, so any
			// remaining spin is frozen, not decayed, while hidden.
			if (!touchRect.gameObject.activeSelf)
			{
				m_bRotating = false;
				m_bPressed = false;
				return false;
			}
		}

		if (curInput.evt == INPUT_INFO.INPUT_EVENT.DOWN)
		{
			if (touchRect != null)
			{
				GameObject uiCamerObj = GameObject.Find("UI Camera");
				if (uiCamerObj != null)
				{
					Camera uiCamera = uiCamerObj.GetComponent("Camera") as Camera;
					if (uiCamera != null)
					{
						// Projects the panel's four world corners through the UI camera and takes
						// their min and max, giving a screen-space box that covers the panel even
						// if it is rotated or scaled.
						Vector3[] v = new Vector3[4];
						touchRect.GetWorldCorners(v);

						for (int i = 0; i < v.Length; i++)
						{
							v[i] = uiCamera.WorldToScreenPoint(v[i]);
						}

						float fMinX = Mathf.Min(Mathf.Min(v[0].x, v[1].x), Mathf.Min(v[2].x, v[3].x));
						float fMaxX = Mathf.Max(Mathf.Max(v[0].x, v[1].x), Mathf.Max(v[2].x, v[3].x));
						float fMinY = Mathf.Min(Mathf.Min(v[0].y, v[1].y), Mathf.Min(v[2].y, v[3].y));
						float fMaxY = Mathf.Max(Mathf.Max(v[0].y, v[1].y), Mathf.Max(v[2].y, v[3].y));

						Rect rect = new Rect(fMinX, fMinY, fMaxX - fMinX, fMaxY - fMinY);

						if (rect.Contains(NkInputManager.mousePosition))
						{
							if (m_canDragFunc != null && m_canDragFunc() == true)
							{
								m_bPressed = false;
								bResult = false;
							}
							else
							{
								m_bPressed = true;
								bResult = true;
							}
						}
					}
				}
			}
		}
		else if (curInput.evt == INPUT_INFO.INPUT_EVENT.UP)
		{
			m_bRotating = false;
			m_bPressed = false;
			bResult = false;
		}
		else if (curInput.evt == INPUT_INFO.INPUT_EVENT.MOVE && m_bPressed == true)
		{
			m_bRotating = true;

			// On a device, only a single-finger move keeps the drag live; in the editor or on
			// desktop, any move while pressed does.
			if (TsPlatform.IsMobile && TsPlatform.IsEditor == false)
			{
				// 유니티 에디터 기준으로 Mouse Fake Touch 처리가 먼저됨.
				// 단말기에선 시스템에서 xy 90도 Back 하였을 때, 터치카운트가 0이 된다.
				// 별장 내부에서 시점 돌린 후 90도 회전 시터치카운트가 0이되어 닫히는 문제 해결 #00012307
				if (curInput.evt == INPUT_INFO.INPUT_EVENT.MOVE && Input.touchCount == 1)
					bResult = true;
				else
					bResult = false;
			}
			else
			{
				if (curInput.evt == INPUT_INFO.INPUT_EVENT.MOVE)
					bResult = true;
				else
					bResult = false;
			}
		}
		{
			if (bResult)
				InputMouse();
			else
			{
				if (m_dragStart != Vector3.zero)
				{
					m_dragStart = Vector3.zero;
				}
				// Coasting decay: a speed of 10 becomes 9, then 8.1, one step per Update call
				// without a live drag.
				m_fRotationSpeed *= 0.9f;
			}
        }

        if (m_goViewObj != null)
        {
            Transform root = m_goViewObj.transform;

            if (root != null)
            {
                Vector3 vec = root.localEulerAngles;
                vec.y += m_fRotationSpeed;
                root.localEulerAngles = vec;
            }
        }

        return false;
	}

	void InputMouse()
	{

		bool bLButton = false;
		if (NkInputManager.GetMouseButton(0) || NkInputManager.GetMouseButton(2))
		{
			bLButton = true;
		}
		if (NkInputManager.GetMouseButtonUp(0) || NkInputManager.GetMouseButtonUp(2))
		{
			bLButton = false;
		}
		if (bLButton)
		{
			if (m_dragStart == Vector3.zero)
			{
				m_dragStart = NkInputManager.mousePosition;
			}
			else
			{
				// Delta is previous minus current, so moving the mouse left from x=300 to x=280
				// gives 20/2 = 10 degrees added per Update; moving right spins the other way.
				Vector3 delta = m_dragStart - NkInputManager.mousePosition;
				m_dragStart = NkInputManager.mousePosition;
				m_fRotationSpeed = delta.x / 2f;
			}
		}

		if (!bLButton)
		{
			m_dragStart = Vector3.zero;
		}
	}
}
