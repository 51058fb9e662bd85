/*
 * Spins the selected model in the character management dialog around its local Y axis in response
 * to press and drag input. Update cancels everything while the dialog's touch rectangle is hidden.
 * A press starts only when the pointer falls inside that rectangle on screen and the selected
 * survivor is not injured. Drags then go to InputMouse, which sets a speed from horizontal pointer
 * movement. Every Update adds that speed to the pivot from GetSelectedTransform, and while no drag
 * is being handled the speed shrinks by 10% per call, so the model coasts to a stop.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ManageCharactersDlg_Input : InputCommandLayer
{
	/// <summary>
	/// Held weakly, so CastedTarget can become null; each use checks it first.
	/// </summary>
	private TsWeakReference<ManageCharactersDlg_UGUI> m_manageCharactersDlg;

	public bool m_bRotating;
	public bool m_bPressed;

	/// <summary>
	/// Vector3.zero means no drag start is recorded, so a pointer exactly at the screen origin also
	/// reads as unset.
	/// </summary>
	private Vector3 	m_dragStart = Vector3.zero;
	/// <summary>
	/// Degrees added to the pivot's local Y angle on each Update call.
	/// </summary>
	private float		m_fRotationSpeed = 0;

	public ManageCharactersDlg_Input(ManageCharactersDlg_UGUI manageCharactersDlg)
	{
		m_manageCharactersDlg = (TsWeakReference<ManageCharactersDlg_UGUI>)manageCharactersDlg;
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
		bool bUpdateResult = false;

		if (m_manageCharactersDlg.CastedTarget != null)
		{
            RectTransform UIReference = m_manageCharactersDlg.CastedTarget.GetRectTouch();
			
			if (UIReference != null)
			{
				// Returning here also skips applying m_fRotationSpeed, so the model stops turning
				// while hidden but keeps its speed for later.
				if (UIReference.gameObject.activeSelf == false)
				{
					m_bRotating = false;
					m_bPressed = false;
					return false;
				}
			}
		}

		if (curInput.evt == INPUT_INFO.INPUT_EVENT.PRESS)
		{
			if (m_manageCharactersDlg.CastedTarget != null)
			{
	            RectTransform UIReference = m_manageCharactersDlg.CastedTarget.GetRectTouch();
				if (UIReference != null)
	            {
	                GameObject pUICamera = GameObject.Find("UI Camera");
	                if (pUICamera != null)
	                {
	                    Camera cameraUI = (Camera)pUICamera.GetComponent("Camera");
	                    if (cameraUI != null)
	                    {
	                    	// Canvas 미사용시.
		                    Vector3[] arrCorners = new Vector3[4]; 
		                    // Corners are projected through the UI camera, and the min/max below
		                    // build an axis-aligned screen box that contains them even if the
		                    // rectangle is rotated.
		                    UIReference.GetWorldCorners(arrCorners);

		                    for (int i = 0; i < arrCorners.Length; i ++)
		                    {
		                        arrCorners[i] = cameraUI.WorldToScreenPoint(arrCorners[i]);
		                    }

		                    float fMinX = Mathf.Min(Mathf.Min(arrCorners[0].x, arrCorners[1].x), Mathf.Min(arrCorners[2].x, arrCorners[3].x));
		                    float fMaxX = Mathf.Max(Mathf.Max(arrCorners[0].x, arrCorners[1].x), Mathf.Max(arrCorners[2].x, arrCorners[3].x));
		                    float fMinY = Mathf.Min(Mathf.Min(arrCorners[0].y, arrCorners[1].y), Mathf.Min(arrCorners[2].y, arrCorners[3].y));
		                    float fMaxY = Mathf.Max(Mathf.Max(arrCorners[0].y, arrCorners[1].y), Mathf.Max(arrCorners[2].y, arrCorners[3].y));

		                    Rect UIRefRect = new Rect(fMinX, fMinY, fMaxX - fMinX, fMaxY - fMinY);

	                        if (UIRefRect.Contains(NkInputManager.mousePosition))
	                        {
	                        	// 부상이면 몬스터 모델 회전 금지!
	                        	if(m_manageCharactersDlg.CastedTarget.GetSelectedSurvivorInfo() != null &&
									m_manageCharactersDlg.CastedTarget.GetSelectedSurvivorInfo().IsInjuryStatus())
	                        	{
	                        		m_bPressed 		= false;
	                        		bUpdateResult 	= false;
	                        	}
	                        	else
	                        	{
	                        		m_bPressed 		= true;
	                            	bUpdateResult 	= true;
	                        	}
	                        }
	                    }
		            }
	            }
			}
		}
		else if (curInput.evt == INPUT_INFO.INPUT_EVENT.RELEASE)
		{
			m_bRotating = false;
			m_bPressed = false;
			bUpdateResult = false;
		}
		else if (curInput.evt == INPUT_INFO.INPUT_EVENT.DRAG)
		{
			if (m_bPressed == true)
			{
				m_bRotating = true;

				// On a device, only a one-finger drag rotates, so multi-touch gestures leave the
				// speed to decay.
				if (TsPlatform.IsMobile == true && TsPlatform.IsEditor == false)
				{
					if (curInput.evt == INPUT_INFO.INPUT_EVENT.DRAG && Input.touchCount == 1)
					{
						bUpdateResult = true;
					}
					else
					{
						bUpdateResult = false;
					}
				}
				else
				{
					if (curInput.evt == INPUT_INFO.INPUT_EVENT.DRAG)
					{
						bUpdateResult = true;
					}
					else
					{
						bUpdateResult = false;
					}
				}
			}
		}
	
		// bUpdateResult only chooses between reading the pointer and decaying; Update itself
		// returns false in every case.
		if (bUpdateResult == true)
		{
			InputMouse();
		}
		else
		{
			if (m_dragStart != Vector3.zero)
			{
				m_dragStart = Vector3.zero;
			}

			// Example: a speed of 10 becomes 9, then 8.1, approaching zero without reaching it.
			m_fRotationSpeed *= 0.9f;
		}

		if (m_manageCharactersDlg.CastedTarget != null)
		{
			Transform Pivot = m_manageCharactersDlg.CastedTarget.GetSelectedTransform();

			if (Pivot != null)
			{
				Vector3 rot = Pivot.localEulerAngles;
	            rot.y += (m_fRotationSpeed);
	            Pivot.localEulerAngles	= rot;
			}
		}

		return false;
	}

	void InputMouse()
	{
		bool bPressNow = false;
		// Buttons 0 and 2 both count, but a release of either in this frame cancels the press.
		if (NkInputManager.GetMouseButton(0) || NkInputManager.GetMouseButton(2))
		{
			bPressNow = true;
		}
		
		if (NkInputManager.GetMouseButtonUp(0) || NkInputManager.GetMouseButtonUp(2))
		{
			bPressNow = false;
		}
		
		if (bPressNow)
		{
			if (m_dragStart == Vector3.zero)
			{
				m_dragStart = NkInputManager.mousePosition;
			}
			else
			{
				// Example: start x = 300 and current x = 280 give a difference of 20, so the speed
				// is 10; moving right gives a negative speed. Only x is used.
				Vector3 dragPosition = m_dragStart - NkInputManager.mousePosition;
				m_dragStart = NkInputManager.mousePosition;

				m_fRotationSpeed = dragPosition.x / 2.0f;
			}
		}
		
		if (!bPressNow)
		{
			m_dragStart = Vector3.zero;
		}
	}

	public void GridInputMouse()
	{
		bool bPress = false;
		bool bPressNow = false;

		bPress = NkInputManager.GetMouseButtonUp(0);
		bPressNow = NkInputManager.GetMouseButtonDown(0);
		
		if (bPressNow && NrTSingleton<UIManager>.Instance.DragUpUI)
			return;		
	}
}
