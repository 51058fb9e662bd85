/*
 * Turns pointer drags that start inside a dialog's touch rect into a spin of the dialog's selected
 * transform around its local y axis, and the spin slows down after the drag ends. Update sorts
 * each input event: a begin inside the rect sets the pressed flag, continue events while pressed
 * mark rotating, and an end clears both flags. While rotating, InputMouse turns the horizontal
 * drag distance into a rotation speed, and Update adds that speed to the transform's y angle on
 * every call. The dialog is held through a weak reference, so each use checks that it is still
 * alive.
 */
using UnityEngine;
using SERVICE;


public class ObjectRotationDlg_Input : InputCommandLayer
{
	/// <summary>
	/// Weak reference to the dialog; CastedTarget is null once the dialog is gone, and the hit test
	/// and rotation are then skipped.
	/// </summary>
	private TsWeakReference<ObjectRotationDlg_Interface> m_objectRotationDlg;
	public bool m_bRotating;
	public bool m_bPressed;
	/// <summary>
	/// Degrees added to the selected transform's local y angle on each Update; it keeps its value
	/// between calls, so the spin carries on after the drag ends.
	/// </summary>
	private float m_fRotationSpeed;

	//-------------------------------------------------------------------------
	public ObjectRotationDlg_Input(ObjectRotationDlg_Interface objectRotationDlg)
	{
		m_dragStart = Vector3.zero;
		m_objectRotationDlg = new TsWeakReference<ObjectRotationDlg_Interface>(objectRotationDlg);
	}

	//-------------------------------------------------------------------------
	private Vector3 m_dragStart = Vector3.zero;

	//-------------------------------------------------------------------------
	public bool IsRotating()
	{
		return m_bRotating;
	}

	//-------------------------------------------------------------------------
	public bool IsPressed()
	{
		return m_bPressed;
	}

	//-------------------------------------------------------------------------
	public override bool Update(INPUT_INFO curInput)
	{
		bool rotating = false;

		if (m_objectRotationDlg.CastedTarget != null)
		{
			RectTransform rectTransform = m_objectRotationDlg.CastedTarget.GetRectTouch();
			if (rectTransform != null)
			{
				// An inactive touch rect resets both flags and returns before the speed is
				// applied, so the transform does not spin while the rect is hidden.
				if (rectTransform.gameObject.activeSelf == false)
				{
					m_bRotating = false;
					m_bPressed = false;
					return false;
				}
			}
		}

		if ( curInput.evt == INPUT_INFO.INPUT_EVENT.BEGIN )
		{
			if ( m_objectRotationDlg.CastedTarget != null )
			{
				RectTransform rectTransform = m_objectRotationDlg.CastedTarget.GetRectTouch();
				if ( rectTransform != null)
				{	
					// The rect's world corners are projected through the UI Camera, and their
					// screen-space bounding box is tested against the pointer, so a begin outside
					// the box never starts a press.
					GameObject go = UnityEngine.GameObject.Find("UI Camera");
					if(null != go)
					{	
						Camera cm =(Camera)go.GetComponent("Camera");
						if(null != cm)
						{	
							
							Vector3[] corners = new Vector3[4];
							rectTransform.GetWorldCorners (corners);
							for(int i=0;i<corners.Length;i++)
								corners[i] = cm.WorldToScreenPoint(corners[i]);
							float scaledMinX = Mathf.Min(Mathf.Min(corners[0].x, corners[1].x), Mathf.Min (corners[2].x, corners[3].x));
							float scaledMaxX = Mathf.Max(Mathf.Max(corners[0].x, corners[1].x), Mathf.Max (corners[2].x, corners[3].x));
							float scaledMinY = Mathf.Min(Mathf.Min(corners[0].y, corners[1].y), Mathf.Min (corners[2].y, corners[3].y));
							float scaledMaxY = Mathf.Max(Mathf.Max(corners[0].y, corners[1].y), Mathf.Max (corners[2].y, corners[3].y));
	
							Rect rect = new Rect(scaledMinX, scaledMinY, scaledMaxX-scaledMinX, scaledMaxY-scaledMinY);
							if ( rect.Contains( NkInputManager.mousePosition ) )
							{
								m_bPressed = true;								
								rotating = true;
							}
						}
					}

				}
			}

		}
		else if (curInput.evt == INPUT_INFO.INPUT_EVENT.END)
		{
			m_bRotating = false;
			m_bPressed = false;
			rotating = false;
		}
			
		else if (m_bPressed && curInput.evt == INPUT_INFO.INPUT_EVENT.CONTINUE)
		{			
			m_bRotating = true;
			
			// On a device outside the editor, only a single-touch continue rotates; with more
			// fingers the speed stops updating and decays.
			if (TsPlatform.IsMobile && !TsPlatform.IsEditor)
			{
				rotating = (curInput.evt == INPUT_INFO.INPUT_EVENT.CONTINUE && Input.touchCount == 1) ?
					true : false;
			}
			else
			{
				rotating = (curInput.evt == INPUT_INFO.INPUT_EVENT.CONTINUE) ? true : false;
			}
		}
		

		if (rotating)
		{
			InputMouse();
		}
		else
		{
			if (m_dragStart != Vector3.zero)
			{
				m_dragStart = Vector3.zero;
			}
			// Slows the spin by 10% per update when not dragging: 10, then 9, then 8.1 degrees.
			m_fRotationSpeed *= 0.9f;
		}
	


		if (m_objectRotationDlg.CastedTarget != null)
		{
			Transform t = m_objectRotationDlg.CastedTarget.GetSelectedTransform();
			if (t != null)
			{
				Vector3 angle = t.localEulerAngles;
				angle.y += m_fRotationSpeed;
				t.localEulerAngles = angle;				
			}
		}
	
		return false;
	}

	//-------------------------------------------------------------------------
	private void InputMouse()
	{

		bool drag = false;
		if(NkInputManager.GetMouseButton(0)|| NkInputManager.GetMouseButton(2))
		{
			drag = true;
		}

		if(NkInputManager.GetMouseButtonUp(0) || NkInputManager.GetMouseButtonUp(2))
		{
			drag = false;
		}

		if ( drag )
		{
			// Vector3.zero means that no drag is in progress; the first dragged update only
			// records the start point.
			if(m_dragStart == Vector3.zero)
			{
				m_dragStart = NkInputManager.mousePosition;
			}
			else
			{
				Vector3 d = m_dragStart -NkInputManager.mousePosition;
				m_dragStart = NkInputManager.mousePosition;
				// Speed is half the horizontal move since the last update: moving from x=300 to
				// x=280 gives d.x=20 and a speed of 10 degrees per update.
				m_fRotationSpeed = d.x/2.0f;
			}
			
		}

		if( !drag)
		{
			m_dragStart = Vector3.zero;
		}
	}
	
	//-------------------------------------------------------------------------
	public void GridInputMouse()
	{
		bool bMouseEnabled = false;
		bool isMouseDown = false;
		
		bMouseEnabled = NkInputManager.GetMouseButtonUp(0);
		isMouseDown = NkInputManager.GetMouseButtonDown(0);
		
		if( isMouseDown && NrTSingleton<UIManager>.Instance.DragUpUI == true )
		{
			return;
		}
	}
}
