using System;
using UnityEngine;
using DalvovioUtility;

namespace Dalvovio.Ftue.Actions
{
	using HutongGames.PlayMaker;

	/// <summary>
	/// Fires an event if an external game object is active
	/// </summary>
	[ActionCategory("Dalvovio")]
	[Tooltip("Fires an event if an external game object is active")]
	public class ExternalGameObjectActive : FsmStateAction
	{
		[RequiredField]
		public ExternalGameObject externalGameObject;

		/// <summary>
		/// Event to fire if the external game object is active
		/// </summary>
		[Tooltip("Event to fire if the external game object is active")]
		public FsmEvent activeEvent;

		/// <summary>
		/// Event to fire if the external game object is not active
		/// </summary>
		[Tooltip("Event to fire if the external game object is not active")]
		public FsmEvent notActiveEvent;

		/// <summary>
		/// Check every frame for the object
		/// </summary>
		[Tooltip("If an event wasn't fired, should we keep checking?")]
		public bool everyFrame;

		/// <summary>
		/// Reset this instance.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			externalGameObject = null;
			activeEvent = null;
			notActiveEvent = null;
			everyFrame = false;
		}

		/// <summary>
		/// Called when the state starts. Fires the event if gameobject exists.
		/// </summary>
		public override void OnEnter()
		{
			base.OnEnter();
			
			// The object is checked once on entry, so an event can fire before any update.
			Exists ();
			
			// Without everyFrame, the action finishes after this single check even when no event
			// fired.
			if(false == everyFrame)
			{
				Finish();
			}
		}
		
		/// <summary>
		/// Raises the Frame event.
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();
			
			Exists ();
		}

		/// <summary>
		/// Checks for the external object's existence, then shoots events where appropriate
		/// </summary>
		private void Exists()
		{
			// A missing object fires neither event. With everyFrame set, the check simply repeats
			// next frame.
			bool exists = (null != externalGameObject && null != externalGameObject.gameObject);

			if(false == exists)
			{
				return;
			}

			// activeInHierarchy is false when any parent is inactive, even if the object itself is
			// active.
			bool isActive = externalGameObject.gameObject.activeInHierarchy;

			// If the event for the current state is unset, nothing fires and polling continues.
			if(isActive && null != activeEvent)
			{
				Fsm.Event(activeEvent);
				Finish();
			}
			else if(false == isActive && null != notActiveEvent)
			{
				Fsm.Event(notActiveEvent);
				Finish();
			}
		}

		/// <summary>
		/// Gets the error to explain why the Object might not exist, because I'm not going to check for it every frame.
		/// </summary>
		/// <returns>The error, or empty if none.</returns>
		public override string ErrorCheck()
		{
			if(null == externalGameObject)
			{
				return "Need to set external game object!";
			}
			if(FsmEvent.IsNullOrEmpty(activeEvent) && FsmEvent.IsNullOrEmpty(notActiveEvent))
			{
				return "Action sends no events! Send at least one event under a condition.";
			}
			return string.Empty;
		}
	}
}
