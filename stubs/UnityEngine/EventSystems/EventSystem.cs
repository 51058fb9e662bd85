// Stand-in for the Unity engine (UnityEngine.EventSystems.EventSystem, BaseRaycaster): the current event system and UI raycasts.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

		GameObject m_CurrentSelected;

		public static EventSystem current
		{
			get
			{
				s_EventSystems.RemoveAll(es => es == null);
				return s_EventSystems.Count > 0 ? s_EventSystems[0] : null;
			}
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		/// <summary>
		/// Only the field changes. Unity also sends deselect to the old object and select to the
		/// new one.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected)
		{
			m_CurrentSelected = selected;
		}

		// All hits of the enabled raycasters at the pointer's position, topmost first.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			List<BaseRaycaster> modules = BaseRaycaster.s_Raycasters;
			for (int i = 0; i < modules.Count; i++)
			{
				BaseRaycaster module = modules[i];
				if (module == null || !module.IsActive())
				{
					continue;
				}
				module.Raycast(eventData, raycastResults);
			}
			// Results are ordered by sortingOrder, then depth, highest first, then index. Unity's
			// comparer also weighs the raycasters' cameras, the sorting layer and the distance.
			raycastResults.Sort(CompareResults);
		}

		static int CompareResults(RaycastResult lhs, RaycastResult rhs)
		{
			if (lhs.sortingOrder != rhs.sortingOrder)
			{
				return rhs.sortingOrder.CompareTo(lhs.sortingOrder);
			}
			if (lhs.depth != rhs.depth)
			{
				return rhs.depth.CompareTo(lhs.depth);
			}
			return lhs.index.CompareTo(rhs.index);
		}

		public bool IsPointerOverGameObject()
		{
			return IsPointerOverGameObject(-1);
		}

		// True if the pointer (mouse -1, or a touch's fingerId) is over a UI object this frame.
		public bool IsPointerOverGameObject(int pointerId)
		{
			StandaloneInputModule module = GetComponent<StandaloneInputModule>();
			return module != null && module.IsPointerOverGameObject(pointerId);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			s_EventSystems.Add(this);
		}

		protected override void OnDisable()
		{
			s_EventSystems.Remove(this);
			base.OnDisable();
		}

		protected virtual void Update()
		{
			if (current != this)
			{
				return;
			}
			StandaloneInputModule module = GetComponent<StandaloneInputModule>();
			if (module != null && module.IsActive())
			{
				module.Process();
			}
		}
	}

	public abstract class BaseRaycaster : UIBehaviour
	{
		internal static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

		protected override void OnEnable()
		{
			base.OnEnable();
			s_Raycasters.Add(this);
		}

		protected override void OnDisable()
		{
			s_Raycasters.Remove(this);
			base.OnDisable();
		}
	}
}
