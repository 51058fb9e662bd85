using UnityEngine;

namespace PlayMakerTests
{
	/// <summary>
	/// Fires an event when the specified external object is pressed.
	/// </summary>
	[HutongGames.PlayMaker.Tooltip("Fires an event when the specified external object is pressed")]
	[HutongGames.PlayMaker.ActionCategory("Dalvovio")]
	public class ColliderTriggerPressed : HutongGames.PlayMaker.FsmStateAction 
    {
		/// <summary>
		/// The game object with the ColliderTriggerContainer.
		/// </summary>
		public DalvovioUtility.ExternalGameObject externalGameObject;
        
        /// <summary>
        /// Similar to ExternalGameObject, it allows you to set the gameobject in the module itself
        /// </summary>
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public HutongGames.PlayMaker.FsmGameObject fsmGameObject;

		/// <summary>
		/// Event to fire when the collider trigger is pressed.
		/// </summary>
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("Event that should be fired when specified collider is triggered.")]
		public HutongGames.PlayMaker.FsmEvent pressedEvent;

		/// <summary>
		/// Where the found container is stored.
		/// </summary>
		private BoxColliderTriggerContainer triggerRef = null;

		/// <summary>
		/// Reset this instance.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			pressedEvent = null;
			externalGameObject = null;
            fsmGameObject = null;
			triggerRef = null;
		}

		/// <summary>
		/// Called when the state starts. Listens to the collider trigger of the game object.
		/// </summary>
		public override void OnEnter()
		{
			base.OnEnter();

            // The external object takes precedence; fsmGameObject is read only when the external
            // object is missing or resolves to nothing.
            GameObject go = null != externalGameObject ? externalGameObject.gameObject : null;
            
            if (null == go)
            {
                go = fsmGameObject.Value;
            }

            // When no object is found, a warning is logged and no listener is added, but the
            // action still finishes.
            if (null == go)
            {
                if (null != externalGameObject)
                {
                    externalGameObject.LogWarning();
                }
                else
                {
                    Debug.LogWarning("Cannot find external object or fsm game object for collider trigger.");
                }
            }
			else
			{

				BoxColliderTriggerContainer btc = go.GetComponent<BoxColliderTriggerContainer>();
				if(null == btc)
				{
					Debug.LogWarning("Cannot find collider trigger on external object of: " + (null != externalGameObject ? externalGameObject.gameObjectPath : go.name));
				}
				else
				{
					// The container is remembered so that OnExit removes the listener from the
					// same trigger it was added to.
					triggerRef = btc;
					btc.colliderTrigger.GetComponent<ColliderTrigger>().onColliderTriggered.AddListener(OnClick);
				}
			}

            // Finish is called at once, but the listener stays attached until OnExit, so the event
            // can still fire while the state is active.
            if (null != Fsm)
            {
			    Finish();
            }
		}

		public override void OnExit()
		{
			base.OnExit();

			// Unsubscribe with the same method group that was added; if it is left attached, a
			// later trigger would send an event into a state that is no longer active.
			if(null != triggerRef)
			{
				triggerRef.colliderTrigger.GetComponent<ColliderTrigger>().onColliderTriggered.RemoveListener(OnClick);
				triggerRef = null;
			}
		}

		private void OnClick(bool b)
		{
			// Only a true trigger value sends the event; a false value is ignored.
			if(b)
			{
				OnClick();
			}
		}

		private void OnClick()
		{
			Fsm.Event(pressedEvent);
		}

		/// <summary>
		/// Gets the error to explain why the Object might not exist, because I'm not going to check for it every frame.
		/// </summary>
		/// <returns>The error, or empty if none.</returns>
		public override string ErrorCheck()
		{
			// Exactly one source must be set. Both unset and both set are reported as errors.
			if(null == externalGameObject && fsmGameObject.IsNone)
			{
				return "Need to set game object with button on it!";
			}
            if(null != externalGameObject && false == fsmGameObject.IsNone)
            {
                return "Cannot set both external and fsm object";
            }
			return string.Empty;
		}
	}
}
