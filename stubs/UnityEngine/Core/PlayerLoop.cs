// Stand-in for the Unity engine's player loop (the host's part): UnityEngine.PlayerLoop runs one frame at a time.
//
//   PlayerLoop.RunFrame()            one frame of PlayerLoop.DefaultDeltaTime seconds (game time, deterministic)
//   PlayerLoop.RunFrame(dt)          one frame of dt seconds (the player console passes the real elapsed time)
//   PlayerLoop.AddFrameHook(action)  a callback run every frame before Start/Update (input feed, FSM runner, ...)
//   PlayerLoop.Reset()               destroys the whole scene, stops coroutines, clears hooks, Time, Input and loaded
//                                    resources, and makes PlayerPrefs load their file again: a fresh start (for tests)
//
// One frame: Time advances; frame hooks; Start of behaviours not yet started; Update; coroutines waiting for
// a frame / seconds / another coroutine / an AsyncOperation; LateUpdate; coroutines waiting for the end of the
// frame; then the Destroy calls that are due.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public const float DefaultDeltaTime = 1f / 30f;

		struct PendingDestroy
		{
			public Object Target;
			public float Time;
		}

		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<PendingDestroy> s_destroys = new List<PendingDestroy>();
		static readonly List<Action> s_hooks = new List<Action>();

		public static void AddFrameHook(Action hook)
		{
			s_hooks.Add(hook);
		}

		public static void RemoveFrameHook(Action hook)
		{
			s_hooks.Remove(hook);
		}

		public static void RunFrame()
		{
			RunFrame(DefaultDeltaTime);
		}

		// True while RunFrame runs.
		public static bool InFrame { get; private set; }

		public static void RunFrame(float deltaTime)
		{
			InFrame = true;
			try
			{
				RunFrameSteps(deltaTime);
			}
			finally
			{
				InFrame = false;
			}
		}

		static void RunFrameSteps(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.BeginFrame();
			foreach (Action hook in s_hooks.ToArray())
			{
				try
				{
					hook();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			// There is no FixedUpdate step: behaviours get only Start, Update and LateUpdate here,
			// unlike Unity, which also sends FixedUpdate at fixed time steps.
			MonoBehaviour[] live = Lifecycle.s_live.ToArray();
			foreach (MonoBehaviour mb in live)
			{
				if (!mb.m_started && mb.m_enableDone && !mb.m_destroyed)
				{
					mb.m_started = true;
					IEnumerator routine = Lifecycle.Send(mb, Lifecycle.Messages(mb.GetType()).Start) as IEnumerator;
					if (routine != null)
					{
						mb.StartCoroutine(routine);
					}
				}
			}
			foreach (MonoBehaviour mb in live)
			{
				if (mb.m_started && mb.m_enableDone && !mb.m_destroyed)
				{
					Lifecycle.Send(mb, Lifecycle.Messages(mb.GetType()).Update);
				}
			}
			ResumeCoroutines(false);
			foreach (MonoBehaviour mb in live)
			{
				if (mb.m_started && mb.m_enableDone && !mb.m_destroyed)
				{
					Lifecycle.Send(mb, Lifecycle.Messages(mb.GetType()).LateUpdate);
				}
			}
			ResumeCoroutines(true);
			RunDestroys();
		}

		public static void Reset()
		{
			foreach (GameObject root in SceneRegistry.Roots())
			{
				Object.DestroyImmediate(root);
			}
			SceneRegistry.Clear();
			Lifecycle.s_live.Clear();
			s_coroutines.Clear();
			s_destroys.Clear();
			s_hooks.Clear();
			Time.ResetTime();
			Input.ResetInput();
			PlayerPrefs.Forget();
			Resources.ClearCache();
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			PendingDestroy d;
			d.Target = obj;
			d.Time = Time.time + delay;
			s_destroys.Add(d);
		}

		static void RunDestroys()
		{
			List<PendingDestroy> due = new List<PendingDestroy>();
			for (int i = 0; i < s_destroys.Count; i++)
			{
				if (s_destroys[i].Time <= Time.time)
				{
					due.Add(s_destroys[i]);
					s_destroys.RemoveAt(i);
					i--;
				}
			}
			foreach (PendingDestroy d in due)
			{
				Object.DestroyNow(d.Target);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		// Stops one coroutine of the owner, or all of them when co is null.
		internal static void StopCoroutine(MonoBehaviour owner, Coroutine co)
		{
			foreach (Coroutine c in s_coroutines)
			{
				if (c.m_owner == owner && (co == null || c == co))
				{
					c.m_done = true;
				}
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done || co.m_endOfFrame != endOfFrame)
				{
					continue;
				}
				if (co.m_owner.m_destroyed || !co.m_owner.gameObject.m_activeCached)
				{
					co.m_done = true;
					continue;
				}
				if (!endOfFrame && Time.frameCount <= co.m_frame && co.m_waitFor == null)
				{
					continue;
				}
				if (co.m_waitFor != null && !co.m_waitFor.m_done)
				{
					continue;
				}
				if (co.m_waitAsync != null && !co.m_waitAsync.isDone)
				{
					continue;
				}
				if (co.m_resumeTime > Time.time)
				{
					continue;
				}
				Step(co);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		static void Step(Coroutine co)
		{
			co.m_waitFor = null;
			co.m_waitAsync = null;
			co.m_endOfFrame = false;
			co.m_resumeTime = 0f;
			co.m_frame = Time.frameCount;
			while (co.m_stack.Count > 0)
			{
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.m_done = true;
					return;
				}
				if (co.m_done)
				{
					return;
				}
				if (!moved)
				{
					co.m_stack.Pop();
					continue;
				}
				object current = top.Current;
				Coroutine other = current as Coroutine;
				if (other != null)
				{
					if (other.m_done)
					{
						continue;
					}
					co.m_waitFor = other;
					return;
				}
				WaitForSeconds seconds = current as WaitForSeconds;
				if (seconds != null)
				{
					co.m_resumeTime = Time.time + seconds.m_Seconds;
					return;
				}
				if (current is WaitForEndOfFrame)
				{
					co.m_endOfFrame = true;
					return;
				}
				AsyncOperation async = current as AsyncOperation;
				if (async != null)
				{
					co.m_waitAsync = async;
					return;
				}
				IEnumerator nested = current as IEnumerator;
				if (nested != null)
				{
					co.m_stack.Push(nested);
					continue;
				}
				// null or any other value: the next frame.
				return;
			}
			co.m_done = true;
		}
	}
}
