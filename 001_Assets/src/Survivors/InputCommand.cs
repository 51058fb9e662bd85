using System;
using System.Collections.Generic;
using UnityEngine;

// One frame of the pointer as the input layers see it.
public class INPUT_INFO
{
	// the names the layers use for the same three moments: pressed this frame, held, released this frame
	public enum INPUT_EVENT
	{
		NONE,
		PRESS,
		DRAG,
		RELEASE,
		BEGIN = PRESS,
		DOWN = PRESS,
		TOUCH = PRESS,
		CONTINUE = DRAG,
		MOVE = DRAG,
		TOUCH_DRAG = DRAG,
		END = RELEASE,
		UP = RELEASE,
		TOUCH_RELEASE = RELEASE,
	}

	public INPUT_EVENT evt;
}

// A layer of the input stack (a 3D viewer's drag-to-rotate, ...): Update returns true when it took the input.
public abstract class InputCommandLayer
{
	public abstract bool Update(INPUT_INFO curInput);
}

// The pointer for the input layers (mouse, or the first touch).
public static class NkInputManager
{
	public static Vector3 mousePosition
	{
		get { return Input.mousePosition; }
	}

	public static bool GetMouseButton(int button)
	{
		return Input.GetMouseButton(button);
	}

	public static bool GetMouseButtonDown(int button)
	{
		return Input.GetMouseButtonDown(button);
	}

	public static bool GetMouseButtonUp(int button)
	{
		return Input.GetMouseButtonUp(button);
	}
}

// The input stack: each frame the pointer event goes to the layers, the last added first, until one takes it.
public class NkInputCommandManager
{
	private List<InputCommandLayer> m_layers = new List<InputCommandLayer>();
	private GameObject m_goDriver = null;
	private INPUT_INFO m_input = new INPUT_INFO();

	private NkInputCommandManager()
	{
	}

	public void AddInputCommandLayer(InputCommandLayer layer)
	{
		if (!m_layers.Contains(layer))
		{
			m_layers.Add(layer);
		}
		if (m_goDriver == null)
		{
			m_goDriver = new GameObject("NkInputCommandManager");
			UnityEngine.Object.DontDestroyOnLoad(m_goDriver);
			m_goDriver.AddComponent<NkInputCommandDriver>();
		}
	}

	public void RemoveInputCommandLayer(InputCommandLayer layer)
	{
		m_layers.Remove(layer);
	}

	public void Update()
	{
		if (NkInputManager.GetMouseButtonDown(0))
		{
			m_input.evt = INPUT_INFO.INPUT_EVENT.PRESS;
		}
		else if (NkInputManager.GetMouseButtonUp(0))
		{
			m_input.evt = INPUT_INFO.INPUT_EVENT.RELEASE;
		}
		else if (NkInputManager.GetMouseButton(0))
		{
			m_input.evt = INPUT_INFO.INPUT_EVENT.DRAG;
		}
		else
		{
			return;
		}
		InputCommandLayer[] layers = m_layers.ToArray();
		for (int i = layers.Length - 1; i >= 0; i--)
		{
			if (layers[i].Update(m_input))
			{
				break;
			}
		}
	}
}

// Runs the input stack once a frame.
public class NkInputCommandDriver : MonoBehaviour
{
	private void Update()
	{
		NrTSingleton<NkInputCommandManager>.Instance.Update();
	}
}

// A reference that does not keep its target alive (a layer must not keep a closed dialog).
public class TsWeakReference<T> where T : class
{
	private WeakReference m_ref;

	public TsWeakReference(T target)
	{
		m_ref = new WeakReference(target);
	}

	public T CastedTarget
	{
		get { return m_ref.Target as T; }
	}

	public static implicit operator TsWeakReference<T>(T target)
	{
		return new TsWeakReference<T>(target);
	}
}

// The UI state the input layers ask about.
public class UIManager
{
	public class UICamera
	{
		public Camera camera;
	}

	// true while the pointer went down over the UI (a layer below must not start a drag then)
	public bool DragUpUI
	{
		get { return UnityEngine.EventSystems.EventSystem.current != null && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(); }
	}

	// the cameras that draw the UI; the first is "UI Camera" (or the main camera when there is none)
	public List<UICamera> uiCameras
	{
		get
		{
			List<UICamera> list = new List<UICamera>();
			GameObject go = GameObject.Find("UI Camera");
			UICamera cam = new UICamera();
			cam.camera = go != null ? go.GetComponent<Camera>() : Camera.main;
			list.Add(cam);
			return list;
		}
	}

	private UIManager()
	{
	}
}
