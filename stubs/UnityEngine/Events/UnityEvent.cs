// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvent listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	// Listeners are called in the order they were added; one added or removed during Invoke takes effect the next time.
	public abstract class UnityEventBase
	{
		/// <summary>
		/// Only listeners added in code are held. Unity also invokes persistent listeners set in
		/// the Inspector.
		/// </summary>
		readonly List<Delegate> m_Calls = new List<Delegate>();

		protected void AddCall(Delegate call)
		{
			if (call != null)
			{
				m_Calls.Add(call);
			}
		}

		protected void RemoveCall(Delegate call)
		{
			// Only the first match is removed, so a listener added twice stays registered once.
			// Unity removes every copy.
			int index = m_Calls.FindIndex(c => c.Equals(call));
			if (index >= 0)
			{
				m_Calls.RemoveAt(index);
			}
		}

		public void RemoveAllListeners()
		{
			m_Calls.Clear();
		}

		protected Delegate[] Calls()
		{
			return m_Calls.ToArray();
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			AddCall(call);
		}

		public void RemoveListener(UnityAction call)
		{
			RemoveCall(call);
		}

		public void Invoke()
		{
			foreach (Delegate call in Calls())
			{
				((UnityAction)call)();
			}
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			AddCall(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			RemoveCall(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in Calls())
			{
				((UnityAction<T0>)call)(arg0);
			}
		}
	}

	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call)
		{
			AddCall(call);
		}

		public void RemoveListener(UnityAction<T0, T1> call)
		{
			RemoveCall(call);
		}

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate call in Calls())
			{
				((UnityAction<T0, T1>)call)(arg0, arg1);
			}
		}
	}

	public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call)
		{
			AddCall(call);
		}

		public void RemoveListener(UnityAction<T0, T1, T2> call)
		{
			RemoveCall(call);
		}

		public void Invoke(T0 arg0, T1 arg1, T2 arg2)
		{
			foreach (Delegate call in Calls())
			{
				((UnityAction<T0, T1, T2>)call)(arg0, arg1, arg2);
			}
		}
	}

	public abstract class UnityEvent<T0, T1, T2, T3> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2, T3> call)
		{
			AddCall(call);
		}

		public void RemoveListener(UnityAction<T0, T1, T2, T3> call)
		{
			RemoveCall(call);
		}

		public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
		{
			foreach (Delegate call in Calls())
			{
				((UnityAction<T0, T1, T2, T3>)call)(arg0, arg1, arg2, arg3);
			}
		}
	}
}
