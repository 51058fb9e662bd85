using System;
using UnityEngine;
using DalvovioUtility;

namespace Dalvovio.Ftue.Actions
{
	using HutongGames.PlayMaker;

	/// <summary>
	/// Fires an event if an external game object exists.
	/// </summary>
	[ActionCategory("Dalvovio")]
	[Tooltip("Fires an event if an external game object extists")]
	public class ExternalGameObjectExists : FsmStateAction
	{
		/// <summary>
		/// The external game object to check.
		/// </summary>
		public ExternalGameObject externalGameObject;

		/// <summary>
		/// Used only when externalGameObject is unset or does not resolve to an object.
		/// </summary>
		public FsmGameObject fsmGameObject;

		/// <summary>
		/// Event to fire if the external game object does exist.
		/// </summary>
		[Tooltip("Event to fire if the external game object does exist")]
		public FsmEvent existsEvent;

		/// <summary>
		/// Event to fire if the external game object does not exist.
		/// </summary>
		[Tooltip("Event to fire if the external game object does not exist")]
		public FsmEvent doesNotExistEvent;

		/// <summary>
		/// Event to fire if the external game object exists but is not active.
		/// </summary>
		[Tooltip("Event to fire if the external game object exists but is not active")]
		public FsmEvent existsButNoActiveEvent;

		/// <summary>
		/// Check every frame for the object
		/// </summary>
		[Tooltip("If an event wasn't fired, should we keep checking?")]
		public bool everyFrame;

		/// <summary>
		/// Whether the external game object should be active
		/// </summary>
		[Tooltip("If checked, then the existsEvent will only fire if the object is active")]
		public bool shouldBeActive = true;


		/// <summary>
		/// Reset this instance.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			externalGameObject = null;
			existsEvent = null;
			doesNotExistEvent = null;
			shouldBeActive = true;
			everyFrame = false;
		}

		/// <summary>
		/// Called when the state starts. Fires the event if gameobject exists.
		/// </summary>
		public override void OnEnter()
		{
			base.OnEnter();
			
			// The check runs once on entry, so an event can fire before any update.
			Exists ();
			
			// Without everyFrame, the action finishes after one check even if no event was set for
			// the outcome.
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
            GameObject go = null != externalGameObject ? externalGameObject.gameObject : null;

            if (null == go)
            {
                go = fsmGameObject.Value;
            }

			bool exists = (null != go);
			
			if(exists)
			{
				// When shouldBeActive is false the roles swap: existsEvent fires for an inactive
				// object and existsButNoActiveEvent for an active one.
				if(shouldBeActive == go.activeInHierarchy)
				{
					if (null != existsEvent)
					{
						Fsm.Event(existsEvent);
						Finish();
					}
				}
				else
				{
					// If the event for the result is unset, nothing fires and, with everyFrame,
					// the check runs again next frame.
					if(null != existsButNoActiveEvent)
					{
						Fsm.Event(existsButNoActiveEvent);
						Finish();
					}
				}
			}
			else if(false == exists && null != doesNotExistEvent)
			{
				Fsm.Event(doesNotExistEvent);
				Finish();
			}
		}

		/// <summary>
		/// Gets the error to explain why the Object might not exist, because I'm not going to check for it every frame.
		/// </summary>
		/// <returns>The error, or empty if none.</returns>
		public override string ErrorCheck()
		{
			// Either source is enough. IsNone means no FSM variable was chosen.
			if(null == externalGameObject && fsmGameObject.IsNone)
			{
				return "Need to set game object!";
			}
			if(FsmEvent.IsNullOrEmpty(existsEvent) && FsmEvent.IsNullOrEmpty(doesNotExistEvent) && FsmEvent.IsNullOrEmpty(existsButNoActiveEvent))
			{
				return "Action sends no events! Send at least one event under a condition.";
			}
			return string.Empty;
		}
	}
}
