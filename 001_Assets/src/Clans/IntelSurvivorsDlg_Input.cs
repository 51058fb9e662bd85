/*
 * An input layer that lets the player spin a model on the survivor intel dialog by dragging. It
 * holds the dialog through a weak reference and, on each Update, reads the touch rect and the
 * selected transform from it. A touch inside the rect sets pressed, a drag while pressed sets
 * rotating and lets InputMouse turn horizontal pointer movement into a rotation speed, and a
 * release clears both flags. The speed is added to the selected transform's local Y angle on every
 * update and decays while input is not consumed, so the model coasts to a stop.
 */
using System;
using UnityEngine;
using UnityForms;

public class IntelSurvivorsDlg_Input : InputCommandLayer
{
	TsWeakReference<IntelSurvivorsDlg_UGUI> m_intelSurvivorsDlg;

    /// <summary>
    /// Public flags, also exposed through IsRotating and IsPressed.
    /// </summary>
    public bool m_bRotating = false;
    public bool m_bPressed = false;
    /// <summary>
    /// Degrees added to the local Y angle on each update. It is set from drag movement and
    /// multiplied by 0.9 on each update with no consumed input.
    /// </summary>
    private float m_fRotationSpeed = 0.0f;
    /// <summary>
    /// Last pointer position during a drag; Vector3.zero means no start position has been recorded.
    /// </summary>
    private Vector3 m_dragStart = Vector3.zero;
	
	public IntelSurvivorsDlg_Input(IntelSurvivorsDlg_UGUI intelSurvivorsDlg)
	{
        m_intelSurvivorsDlg = intelSurvivorsDlg;
	}

    public bool IsRotating()
    {
        return m_bRotating;
    }

    public bool IsPressed()
    {
        return m_bPressed;
    }

	public override bool Update(INPUT_INFO curInput)
	{
        bool bConsumeInput = false;

        if (m_intelSurvivorsDlg.CastedTarget != null)
        {
            RectTransform rectTouch = m_intelSurvivorsDlg.CastedTarget.GetRectTouch();

            // While the touch rect is hidden, the flags are cleared and the method returns before
            // rotating. The speed then neither decays nor is applied.
            if (rectTouch != null && rectTouch.gameObject.activeSelf == false)
            {
                m_bRotating = false;
                m_bPressed = false;

                return false;
            }
        }

		if(curInput.evt == INPUT_INFO.INPUT_EVENT.TOUCH)
		{
            if (m_intelSurvivorsDlg.CastedTarget != null)
            {
                RectTransform rectTouch = m_intelSurvivorsDlg.CastedTarget.GetRectTouch();

                if (rectTouch != null)
                {
                    {
                        GameObject uiUICamera = GameObject.Find("UI Camera");
                        if (uiUICamera != null)
                        {
                            Camera camera = uiUICamera.GetComponent("Camera") as Camera;
                            if (camera != null)
                            {
                                // The world corners are projected to screen space to build an
                                // axis-aligned rect that can be compared with the pointer
                                // position. Taking the min and max works for any corner order.
                                Vector3[] corners = new Vector3[4];
                                rectTouch.GetWorldCorners(corners);

                                for (int i = 0; i < corners.Length; ++i)
                                {
                                    corners[i] = camera.WorldToScreenPoint(corners[i]);
                                }

                                float minX = Mathf.Min(Mathf.Min(corners[0].x, corners[1].x), Mathf.Min(corners[2].x, corners[3].x));
                                float maxX = Mathf.Max(Mathf.Max(corners[0].x, corners[1].x), Mathf.Max(corners[2].x, corners[3].x));
                                float minY = Mathf.Min(Mathf.Min(corners[0].y, corners[1].y), Mathf.Min(corners[2].y, corners[3].y));
                                float maxY = Mathf.Max(Mathf.Max(corners[0].y, corners[1].y), Mathf.Max(corners[2].y, corners[3].y));
                                Rect rect = new Rect(minX, minY, maxX - minX, maxY - minY);

                                if (rect.Contains(NkInputManager.mousePosition))
                                {
                                    m_bPressed = true;
                                    bConsumeInput = true;
                                }
                            }
                        }
                    }
                }
            }
		}
		else if(curInput.evt == INPUT_INFO.INPUT_EVENT.TOUCH_RELEASE)
		{
            m_bRotating = false;
            m_bPressed = false;
            bConsumeInput = false;
		}
		else if(curInput.evt == INPUT_INFO.INPUT_EVENT.TOUCH_DRAG)
        {
            if (m_bPressed == true)
            {
                m_bRotating = true;

                // On devices outside the editor, a drag counts only when a single finger is down.
                if (TsPlatform.IsMobile && !TsPlatform.IsEditor)
                {
                    bConsumeInput = curInput.evt == INPUT_INFO.INPUT_EVENT.TOUCH_DRAG && Input.touchCount == 1 ? true : false;
                }
                else
                {
                    bConsumeInput = curInput.evt == INPUT_INFO.INPUT_EVENT.TOUCH_DRAG ? true : false;
                }
            }
		}

        if (bConsumeInput)
        {
            InputMouse();
        }
        else
        {
            // Without consumed input the speed decays, for example 10, then 9, then 8.1 over
            // successive updates.
            if (m_dragStart != Vector3.zero)
            {
                m_dragStart = Vector3.zero;
            }
            m_fRotationSpeed *= 0.9f;
        }

        if (m_intelSurvivorsDlg.CastedTarget != null)
        {
            Transform selectedTransform = m_intelSurvivorsDlg.CastedTarget.GetSelectedTransform();
            if (selectedTransform != null)
            {
                Vector3 eulerAngles = selectedTransform.localEulerAngles;
                eulerAngles.y += m_fRotationSpeed;
                selectedTransform.localEulerAngles = eulerAngles;
            }
        }

		// Returns false in every case, even when bConsumeInput is true.
		return false;
	}

    /// <summary>
    /// Button 0 or 2 held means dragging, unless one of them was released this frame. The first
    /// dragging call only records the position; later calls set the speed from the horizontal
    /// movement. For example, start x 300 and current x 280 give delta 20 and a speed of 10.
    /// Dragging right gives a negative speed.
    /// </summary>
    private void InputMouse()
    {
        bool bDragging = false;

        if (NkInputManager.GetMouseButton(0) || NkInputManager.GetMouseButton(2))
        {
            bDragging = true;
        }
        if (NkInputManager.GetMouseButtonUp(0) || NkInputManager.GetMouseButtonUp(2))
        {
            bDragging = false;
        }

        if (bDragging)
        {
            if (m_dragStart == Vector3.zero)
            {
                m_dragStart = NkInputManager.mousePosition;
            }
            else
            {
                Vector3 delta = m_dragStart - NkInputManager.mousePosition;
                m_dragStart = NkInputManager.mousePosition;
                m_fRotationSpeed = delta.x / 2.0f;
            }
        }
        if (!bDragging)
        {
            m_dragStart = Vector3.zero;
        }
    }

    public void GridInputMouse()
    {
        bool mouseUpL = false;
        bool mouseDownL = false;

        mouseUpL = NkInputManager.GetMouseButtonUp(0);
        mouseDownL = NkInputManager.GetMouseButtonDown(0);

        if (mouseDownL)
        {
            if (NrTSingleton<UIManager>.Instance.DragUpUI)
            {
                return;
            }
        }

    }
}
