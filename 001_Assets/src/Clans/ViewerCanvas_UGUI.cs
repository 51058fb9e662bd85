/*
 * Hosts a 3D model preview on a UI canvas and owns the input layer that lets the player spin it.
 * SetViewObject parents the model under an ObjRoot node, which is rotated both by this class's
 * Update (steady spin) and by the input layer (drag spin). Hide, Show and OnDestroy keep the
 * layer's registration with the input manager in step with the canvas.
 */
using Games;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ViewerCanvas_UGUI : MonoBehaviour
{
	private GameObject		m_panelCanvas	= null;

	private GameObject		m_goRoot		= null;
	private ViewerCanvas_Input m_input		= null;

	private string m_currAnim;

	private float m_rotSpeed	= 0f;

	/// <summary>
	/// The input layer is created and registered here, before Awake assigns m_panelCanvas.
	/// </summary>
	public ViewerCanvas_UGUI()
	{

		m_input = new ViewerCanvas_Input();

		NrTSingleton<NrMainSystem>.Instance.GetInputManager().AddInputCommandLayer(m_input);
	}

	private void Awake()
	{
		m_panelCanvas = this.gameObject;
	}

	public static ViewerCanvas_UGUI CreateViewerCanvas(RectTransform touchRect)
	{
		// Reuses an existing object named viewer_canvas, so repeated calls share one canvas and
		// only replace its touch rectangle.
		GameObject viewerCanvasObj = GameObject.Find("viewer_canvas");
		if (viewerCanvasObj == null)
		{
			viewerCanvasObj = GameObject.Instantiate(Resources.Load<GameObject>("Mobile/DLG_UGUI/Soldier/survivor_viewer_canvas"));
			viewerCanvasObj.name = "viewer_canvas";
			viewerCanvasObj.SetActive(true);
		}
		ViewerCanvas_UGUI viewerCanvas = null;
		if ((viewerCanvas = viewerCanvasObj.GetComponent<ViewerCanvas_UGUI>()) == null)
		{
			viewerCanvas = viewerCanvasObj.AddComponent<ViewerCanvas_UGUI>();
		}
		viewerCanvas.SetTouchRect(touchRect);

		return viewerCanvas;
	}

    public void Update()
    {
        if(m_goRoot != null)
        {
            Vector3 vec = m_goRoot.transform.localRotation.eulerAngles;
            // Speed is in degrees per second: 30 at 0.02 s per frame adds 0.6 degrees.
            vec.y += m_rotSpeed * Time.deltaTime;
            m_goRoot.transform.localRotation = Quaternion.Euler(vec);
        }
    }

	public void SetTouchRect(RectTransform touchRect)
	{
		m_input.SetTouchRect(touchRect);
	}

	public void SetRotateSpeed(float degreesPerSec)
	{
		m_rotSpeed = degreesPerSec;
	}


	public void SetViewObject(GameObject viewObject, Vector3 offset, float scale = 1f)
	{
		Transform tr_root = m_panelCanvas.transform.FindChild("ObjRoot");
		GameObject gameObjectRoot;
		// Root scale is 70 times the factor, so scale 1.5 gives 105. It is applied only when the
		// root is first created, so a reused root keeps its earlier scale.
		float oldScaleValue = 70;
		float newScaleValue = oldScaleValue * scale;

		if (tr_root == null)
		{
			gameObjectRoot = new GameObject();
			gameObjectRoot.name = "ObjRoot";
			gameObjectRoot.transform.SetParent(m_panelCanvas.transform, false);
            gameObjectRoot.transform.position = new Vector3(0f, -115f, 400f);
			gameObjectRoot.transform.localScale = new Vector3(newScaleValue, newScaleValue, newScaleValue);

			m_goRoot = gameObjectRoot;
			m_input.SetViewObj(gameObjectRoot);
		}
		else
		{
			gameObjectRoot = tr_root.gameObject;
		}

		// Yaw is reset to 180 on every call, discarding earlier drag or spin rotation.
		gameObjectRoot.transform.localEulerAngles = new Vector3(0, 180, 0);

		viewObject.transform.SetParent(gameObjectRoot.transform, false);
		viewObject.transform.localPosition = offset;

		m_panelCanvas.layer = LayerMask.NameToLayer("SURVIVOR_VIEWER");
		NkUtil.SetAllChildLayer(m_panelCanvas, LayerMask.NameToLayer("SURVIVOR_VIEWER"));
	}

	public void ClearViewObject()
	{
		Transform tr_root = m_panelCanvas.transform.FindChild("ObjRoot");
		if (tr_root != null)
		{
			// Destroyed at once, so a following SetViewObject in the same frame builds a fresh
			// root, which becomes the new target of both rotations.
			GameObject.DestroyImmediate(tr_root.gameObject);
		}
	}

	public void PlayAnimation(string animName)
	{
		m_currAnim = animName;

		Animation anim = m_panelCanvas.GetComponentInChildren<Animation>();

		if (anim != null)
		{
			// Tries the lowercased name first. Failing that, it plays the name as given if any
			// clip's name contains it; this match is case-sensitive.
			if(anim.GetClip(animName.ToLower()) != null)
			{
				anim.Play(animName.ToLower());
			}
			else
			{
				foreach (AnimationState state in anim)
				{
					if (state.clip.name.Contains(animName))
					{
						anim.Play(animName);
						break;
					}
				}
			}
		}
	}

	public bool HasCurrentInput()
	{
		if (m_input == null)
			return false;

		return m_input.HasCurrentInput();
	}

	public void Hide()
	{
		m_panelCanvas.SetActive(false);

		if ( m_input != null )
			NrTSingleton<NrMainSystem>.Instance.GetInputManager().RemoveInputCommandLayer(m_input);
	}

	public void Show()
	{
		m_panelCanvas.SetActive(true);

		if (m_input != null)
			NrTSingleton<NrMainSystem>.Instance.GetInputManager().AddInputCommandLayer(m_input);

		// Lets the model resume the last requested animation once shown again.
		if (m_currAnim != null)
			PlayAnimation(m_currAnim);
	}

	private void OnDestroy()
	{
		if (m_panelCanvas != null)
			GameObject.Destroy(m_panelCanvas);

		if (m_input != null)
		{
			NrTSingleton<NrMainSystem>.Instance.GetInputManager().RemoveInputCommandLayer(m_input);
			m_input = null;
		}
	}
}
