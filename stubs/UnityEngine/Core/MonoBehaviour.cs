// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): script component with messages and coroutines run by the PlayerLoop.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Lifecycle state kept by Lifecycle / PlayerLoop.
		internal bool m_awoken;
		internal bool m_started;
		internal bool m_enableDone;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			if (m_gameObject == null || !m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return PlayerLoop.StartCoroutine(this, routine);
		}
	}
}
