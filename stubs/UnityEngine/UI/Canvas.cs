// Stand-in for the Unity engine (UnityEngine.Canvas, CanvasGroup, CanvasRenderer): the UI root, group alpha/interaction, and the per-graphic renderer.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

// The player console prints the screen from the canvases.
[assembly: InternalsVisibleTo("Player")]

namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	public sealed class Canvas : Behaviour
	{
		static readonly List<Canvas> s_Canvases = new List<Canvas>();

		public Canvas()
		{
			lock (s_Canvases)
			{
				s_Canvases.Add(this);
			}
		}

		// The canvases that are enabled in the active scene, in the order they were made.
		internal static List<Canvas> ActiveCanvases()
		{
			lock (s_Canvases)
			{
				s_Canvases.RemoveAll(c => c == null);
				return s_Canvases.FindAll(c => c.isActiveAndEnabled);
			}
		}

		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		float m_Alpha = 1f;

		public CanvasGroup()
		{
			interactable = true;
			blocksRaycasts = true;
		}

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Mathf.Clamp01(value); }
		}

		public bool interactable { get; set; }
		public bool blocksRaycasts { get; set; }
		public bool ignoreParentGroups { get; set; }

		// Walks the groups from go upwards as Unity does, stopping at the first group that ignores its parents.
		internal static bool AllGroupsAllow(GameObject go, bool raycasts)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				bool stop = false;
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (!group.enabled)
					{
						continue;
					}
					if (raycasts ? !group.blocksRaycasts : !group.interactable)
					{
						return false;
					}
					stop |= group.ignoreParentGroups;
				}
				if (stop)
				{
					return true;
				}
			}
			return true;
		}
	}

	// Unity adds one next to every Graphic; nothing is drawn here.
	public sealed class CanvasRenderer : Component
	{
	}
}
