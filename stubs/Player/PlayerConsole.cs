// Stand-in for the Unity player (the host's part): builds the start scene, runs frames, turns typed commands into the
// player's input and prints the screen (the active UI objects and their texts).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
	public class PlayerConsole
	{
		public const string CanvasName = "UGUI Canvas";
		public const string BootstrapTypeName = "GameMain";

		readonly int m_framesPerCommand;
		readonly bool m_realTime;

		public PlayerConsole(int framesPerCommand, bool realTime)
		{
			m_framesPerCommand = Math.Max(0, framesPerCommand);
			m_realTime = realTime;
		}

		// The objects the game's start scene holds: the cameras the game looks up by name, the event system and the UI
		// canvas the forms are put under. The UI camera sees the canvas as the screen: one world unit per pixel.
		public static void BuildStartScene()
		{
			GameObject mainCamera = new GameObject("Main Camera");
			mainCamera.tag = "MainCamera";
			mainCamera.AddComponent<Camera>();

			GameObject uiCamera = new GameObject("UI Camera");
			Camera ui = uiCamera.AddComponent<Camera>();
			ui.orthographic = true;
			ui.orthographicSize = Screen.height * 0.5f;
			uiCamera.transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, -100f);

			GameObject eventSystem = new GameObject("EventSystem");
			eventSystem.AddComponent<EventSystem>();
			eventSystem.AddComponent<StandaloneInputModule>();

			GameObject canvasObj = new GameObject(CanvasName);
			RectTransform rect = canvasObj.AddComponent<RectTransform>();
			rect.sizeDelta = new Vector2(Screen.width, Screen.height);
			rect.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
			canvasObj.layer = LayerMask.NameToLayer("UI");
			Canvas canvas = canvasObj.AddComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceOverlay;
			canvasObj.AddComponent<GraphicRaycaster>();
		}

		// Adds the game's own start component, found by name in the client assembly; returns what it did.
		public static string AddBootstrap()
		{
			Type type = null;
			try
			{
				type = Assembly.Load(new AssemblyName("Client")).GetType(BootstrapTypeName);
			}
			catch (Exception e)
			{
				return "client assembly not loaded: " + e.Message;
			}
			if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type))
			{
				return "no bootstrap component '" + BootstrapTypeName + "' in the client; running the empty scene";
			}
			GameObject go = new GameObject(BootstrapTypeName);
			go.AddComponent(type);
			return "started " + BootstrapTypeName;
		}

		public void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				if (m_realTime)
				{
					System.Threading.Thread.Sleep((int)(PlayerLoop.DefaultDeltaTime * 1000f));
				}
				PlayerLoop.RunFrame();
			}
		}

		// Runs one command line and returns what it prints. "quit" returns null.
		public string Execute(string line)
		{
			line = (line ?? "").Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				return "";
			}
			int space = line.IndexOf(' ');
			string verb = space < 0 ? line : line.Substring(0, space);
			string args = space < 0 ? "" : line.Substring(space + 1).Trim();
			switch (verb)
			{
				case "quit":
					return null;
				case "show":
					return Show();
				case "frames":
					int n;
					if (!int.TryParse(args, out n) || n < 0)
					{
						return "usage: frames <n>";
					}
					RunFrames(n);
					return "ran " + n + " frames";
				case "click":
					return AfterInput(Click(args));
				case "type":
					return AfterInput(Type(args));
				case "tap":
					return Tap(args);
				case "drag":
					return Drag(args);
				case "slide":
					return AfterInput(Slide(args));
				case "hold":
					return Hold(args);
				default:
					return "commands: click <path> | hold <path> <frames> | type <path> <text> | slide <path> <value> | tap <x> <y> | drag <x1> <y1> <x2> <y2> | frames <n> | show | quit";
			}
		}

		string AfterInput(string result)
		{
			RunFrames(m_framesPerCommand);
			return result;
		}

		// ---- click / type / tap ----

		string Click(string path)
		{
			GameObject go = FindByPath(path);
			if (go == null)
			{
				return "no active object at '" + path + "'";
			}
			GameObject handler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
			if (handler == null)
			{
				return "'" + path + "' does not take clicks";
			}
			PointerEventData pointer = PointerAt(go);
			if (pointer == null)
			{
				return "'" + path + "' is not reached by the pointer (no raycast hit on it)";
			}
			Selectable selectable = handler.GetComponent<Selectable>();
			bool interactable = selectable == null || selectable.IsInteractable();
			GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, pointer, ExecuteEvents.pointerDownHandler);
			pointer.pointerPress = pressed != null ? pressed : handler;
			ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerUpHandler);
			ExecuteEvents.Execute(handler, pointer, ExecuteEvents.pointerClickHandler);
			if (!interactable)
			{
				return "clicked " + PathOf(handler) + " (not interactable)";
			}
			return "clicked " + PathOf(handler);
		}

		// A left-button pointer at the object's centre, or null where the event system's raycast does not reach the object.
		PointerEventData PointerAt(GameObject go)
		{
			PointerEventData pointer = new PointerEventData(EventSystem.current);
			pointer.button = PointerEventData.InputButton.Left;
			pointer.position = ScreenCenter(go);
			return RaycastReaches(go, pointer) ? pointer : null;
		}

		// A long press: the pointer is kept down on the object for n frames, in real time (the game times a held press by
		// the real clock); prints the screen as it is while held, then releases (up, and a click, as Unity does).
		string Hold(string args)
		{
			int space = args.LastIndexOf(' ');
			int n;
			if (space < 0 || !int.TryParse(args.Substring(space + 1), out n) || n < 0)
			{
				return "usage: hold <path> <frames>";
			}
			string path = args.Substring(0, space).Trim();
			GameObject go = FindByPath(path);
			if (go == null)
			{
				return "no active object at '" + path + "'";
			}
			PointerEventData pointer = PointerAt(go);
			if (pointer == null)
			{
				return "'" + path + "' is not reached by the pointer (no raycast hit on it)";
			}
			GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, pointer, ExecuteEvents.pointerDownHandler);
			for (int i = 0; i < n; i++)
			{
				System.Threading.Thread.Sleep((int)(PlayerLoop.DefaultDeltaTime * 1000f));
				PlayerLoop.RunFrame();
			}
			string screen = Show();
			pointer.pointerPress = pressed != null ? pressed : go;
			ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerUpHandler);
			ExecuteEvents.ExecuteHierarchy(go, pointer, ExecuteEvents.pointerClickHandler);
			return AfterInput("held " + PathOf(go) + " for " + n + " frames; the screen while held:\n" + screen);
		}

		string Type(string args)
		{
			// The path may hold spaces: take the longest leading part that names an input field.
			string[] words = args.Split(' ');
			for (int n = words.Length; n >= 1; n--)
			{
				string path = string.Join(" ", words, 0, n);
				GameObject go = FindByPath(path);
				InputField field = go != null ? go.GetComponent<InputField>() : null;
				if (field == null)
				{
					continue;
				}
				if (!field.IsActive() || !field.IsInteractable())
				{
					return "'" + path + "' is not interactable";
				}
				if (PointerAt(go) == null)
				{
					return "'" + path + "' is not reached by the pointer (no raycast hit on it)";
				}
				field.text = n < words.Length ? string.Join(" ", words, n, words.Length - n) : "";
				field.onEndEdit.Invoke(field.text);
				return "typed into " + PathOf(go) + ": \"" + field.text + "\"";
			}
			return "no active input field in '" + args + "'";
		}

		// Drags a slider to a value (the path may hold spaces: the value is the last word).
		string Slide(string args)
		{
			int space = args.LastIndexOf(' ');
			float value;
			if (space < 0 || !float.TryParse(args.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				return "usage: slide <path> <value>";
			}
			GameObject go = FindByPath(args.Substring(0, space));
			Slider slider = go != null ? go.GetComponent<Slider>() : null;
			if (slider == null || !slider.IsActive() || !slider.IsInteractable())
			{
				return "no active slider at '" + args.Substring(0, space) + "'";
			}
			if (PointerAt(go) == null)
			{
				return "'" + args.Substring(0, space) + "' is not reached by the pointer (no raycast hit on it)";
			}
			slider.value = value;
			return "slid " + PathOf(go) + " to " + slider.value.ToString(CultureInfo.InvariantCulture);
		}

		string Tap(string args)
		{
			string[] xy = args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			float x, y;
			if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
			{
				return "usage: tap <x> <y>";
			}
			Input.TapAt(new Vector2(x, y));
			RunFrames(Math.Max(2, m_framesPerCommand));
			return "tapped " + x.ToString(CultureInfo.InvariantCulture) + " " + y.ToString(CultureInfo.InvariantCulture);
		}

		// A drag of the pointer: the left button goes down at the first point, the pointer moves to the second in steps, a
		// frame each, rests there a frame (the map stops with it, no fling) and the button goes up (a moved press is no tap).
		string Drag(string args)
		{
			string[] p = args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			float[] v = new float[4];
			for (int i = 0; i < 4; i++)
			{
				if (p.Length != 4 || !float.TryParse(p[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]))
				{
					return "usage: drag <x1> <y1> <x2> <y2>";
				}
			}
			Vector3 from = new Vector3(v[0], v[1], 0f);
			Vector3 to = new Vector3(v[2], v[3], 0f);
			Input.SetMousePosition(from);
			Input.SetMouseButton(0, true);
			RunFrames(1);
			const int steps = 5;
			for (int i = 1; i <= steps; i++)
			{
				Input.SetMousePosition(Vector3.Lerp(from, to, (float)i / steps));
				RunFrames(1);
			}
			RunFrames(1);
			Input.SetMouseButton(0, false);
			RunFrames(Math.Max(2, m_framesPerCommand));
			return "dragged " + from.x.ToString(CultureInfo.InvariantCulture) + " " + from.y.ToString(CultureInfo.InvariantCulture) + " to " + to.x.ToString(CultureInfo.InvariantCulture) + " " + to.y.ToString(CultureInfo.InvariantCulture);
		}

		// The event system's raycast at the pointer (the raycasters and their filters, as for the mouse): the console has no
		// layout to aim by, the objects' rects overlap, so the press reaches the object if any hit is on it or under it.
		static bool RaycastReaches(GameObject go, PointerEventData pointer)
		{
			List<RaycastResult> hits = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointer, hits);
			foreach (RaycastResult hit in hits)
			{
				for (Transform t = hit.gameObject.transform; t != null; t = t.parent)
				{
					if (t == go.transform)
					{
						return true;
					}
				}
			}
			return false;
		}

		static Vector2 ScreenCenter(GameObject go)
		{
			RectTransform rt = go.transform as RectTransform;
			if (rt == null)
			{
				return Vector2.zero;
			}
			Vector3[] corners = new Vector3[4];
			rt.GetWorldCorners(corners);
			Vector3 c = (corners[0] + corners[2]) * 0.5f;
			return new Vector2(c.x, c.y);
		}

		// ---- paths ----

		// Root canvases (the active UI), in scene order.
		static List<GameObject> UiRoots()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (Canvas canvas in Canvas.ActiveCanvases())
			{
				if (IsUiRoot(canvas.transform))
				{
					roots.Add(canvas.gameObject);
				}
			}
			return roots;
		}

		// Active children of t, each with its name as shown: "name", or "name#k" for the k-th of active siblings of the same name.
		static List<KeyValuePair<string, Transform>> ActiveChildren(Transform t)
		{
			List<KeyValuePair<string, Transform>> result = new List<KeyValuePair<string, Transform>>();
			Dictionary<string, int> total = new Dictionary<string, int>();
			for (int i = 0; i < t.childCount; i++)
			{
				Transform c = t.GetChild(i);
				if (c.gameObject.activeSelf)
				{
					int count;
					total.TryGetValue(c.name, out count);
					total[c.name] = count + 1;
				}
			}
			Dictionary<string, int> seen = new Dictionary<string, int>();
			for (int i = 0; i < t.childCount; i++)
			{
				Transform c = t.GetChild(i);
				if (!c.gameObject.activeSelf)
				{
					continue;
				}
				int k;
				seen.TryGetValue(c.name, out k);
				seen[c.name] = ++k;
				string shown = total[c.name] > 1 ? c.name + "#" + k : c.name;
				result.Add(new KeyValuePair<string, Transform>(shown, c));
			}
			return result;
		}

		public static GameObject FindByPath(string path)
		{
			string[] parts = path.Trim().Trim('/').Split('/');
			foreach (GameObject root in UiRoots())
			{
				Transform t = root.name == parts[0] ? root.transform : null;
				for (int i = 1; i < parts.Length && t != null; i++)
				{
					t = FindChild(t, parts[i]);
				}
				if (t != null)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		// "name#k" picks the k-th active child of that name; a plain name the first one.
		static Transform FindChild(Transform t, string part)
		{
			Transform first = null;
			foreach (KeyValuePair<string, Transform> child in ActiveChildren(t))
			{
				if (child.Key == part)
				{
					return child.Value;
				}
				if (first == null && child.Value.name == part)
				{
					first = child.Value;
				}
			}
			return first;
		}

		static bool IsUiRoot(Transform t)
		{
			return t.GetComponent<Canvas>() != null && (t.parent == null || t.parent.GetComponentInParent<Canvas>() == null);
		}

		static string PathOf(GameObject go)
		{
			List<string> parts = new List<string>();
			Transform t = go.transform;
			while (t.parent != null && !IsUiRoot(t))
			{
				string shown = t.name;
				foreach (KeyValuePair<string, Transform> child in ActiveChildren(t.parent))
				{
					if (child.Value == t)
					{
						shown = child.Key;
					}
				}
				parts.Insert(0, shown);
				t = t.parent;
			}
			parts.Insert(0, t.name);
			return string.Join("/", parts.ToArray());
		}

		// ---- screen ----

		public static string Show()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in UiRoots())
			{
				ShowNode(sb, root.transform, root.name, 0, true);
			}
			return sb.ToString().TrimEnd('\n');
		}

		// Prints the node if it shows something or has a child that does; returns whether it printed.
		static bool ShowNode(StringBuilder sb, Transform t, string path, int depth, bool always)
		{
			StringBuilder children = new StringBuilder();
			foreach (KeyValuePair<string, Transform> child in ActiveChildren(t))
			{
				ShowNode(children, child.Value, path + "/" + child.Key, depth + 1, false);
			}
			string what = Describe(t.gameObject);
			if (!always && what.Length == 0 && children.Length == 0)
			{
				return false;
			}
			sb.Append(' ', depth * 2).Append(path).Append(what).Append('\n');
			sb.Append(children.ToString());
			return true;
		}

		static string Describe(GameObject go)
		{
			StringBuilder sb = new StringBuilder();
			foreach (Text text in go.GetComponents<Text>())
			{
				if (text.enabled)
				{
					sb.Append(" \"").Append(Escape(text.text)).Append('"');
				}
			}
			foreach (Selectable s in go.GetComponents<Selectable>())
			{
				if (!s.enabled)
				{
					continue;
				}
				string state = s.IsInteractable() ? "" : ", not interactable";
				InputField field = s as InputField;
				Toggle toggle = s as Toggle;
				Slider slider = s as Slider;
				if (field != null)
				{
					sb.Append(" [input \"").Append(Escape(field.text)).Append('"').Append(state).Append(']');
				}
				else if (toggle != null)
				{
					sb.Append(" [toggle ").Append(toggle.isOn ? "on" : "off").Append(state).Append(']');
				}
				else if (slider != null)
				{
					sb.Append(" [slider ").Append(slider.value.ToString(CultureInfo.InvariantCulture)).Append(state).Append(']');
				}
				else if (s is Button)
				{
					sb.Append(" [button").Append(state).Append(']');
				}
			}
			return sb.ToString();
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "").Replace("\"", "\\\"");
		}
	}
}
