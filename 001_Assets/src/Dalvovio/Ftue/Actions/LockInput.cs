using DalvovioUtility;

namespace Dalvovio.Ftue.Actions
{
	using HutongGames.PlayMaker;

	/// <summary>
	/// Action for the Ftue to use to lock the input to only one game object
	/// </summary>
	[Tooltip("Locks the input to the selected game object(s)")]
	[ActionCategory("Dalvovio")]
	public class LockInput : FsmStateAction 
	{
		/// <summary>
		/// The controls exclusive to certain objects
		/// </summary>
		[Tooltip("Objects to be given exclusive input... If none specified, then all input is blocked")]
		public ExternalGameObject[] exclusiveGameObjects;

		/// <summary>
		/// Objects registered as excluded through ExclusiveObjectManager.AddExcludedObject.
		/// </summary>
		[Tooltip("Objects to be given excluded input... If none specified, then all input is blocked")]
		public ExternalGameObject[] excludedGameObjects;

		[Tooltip("Objects to be given exclusive input... If none specified, then all input is blocked")]
		[HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
		public FsmGameObject[] exclusiveFsmGameObjects;

		[Tooltip("Objects to be given excluded input... If none specified, then all input is blocked")]
		[HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
		public FsmGameObject[] excludedFsmGameObjects;

		/// <summary>
		/// Whether to remove all input blockers when the action triggers
		/// </summary>
		[Tooltip("Should we remove all exclusive and excluded input blockers when this action fires?")]
		public bool unlocksOnEnter = true;

		/// <summary>
		/// Whether to remove all input blockers when we leave the state
		/// </summary>
		[Tooltip("Should we remove all exclusive and excluded input blockers when this state is exited?")]
		public bool unlocksOnExit = true;

		/// <summary>
		/// Reset this instance.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			exclusiveGameObjects = new ExternalGameObject[0];
			excludedGameObjects = new ExternalGameObject[0];
			exclusiveFsmGameObjects = new FsmGameObject[0];
			excludedFsmGameObjects = new FsmGameObject[0];
			unlocksOnEnter = true;
		}

		/// <summary>
		/// Called when enters the state.  Blocks input to game objects that aren't specified
		/// </summary>
		public override void OnEnter()
		{
			base.OnEnter();

			// Clearing first makes this state's lists replace earlier locks instead of adding to
			// them.
			if(unlocksOnEnter)
			{
				ExclusiveObjectManager.ClearObjects();
			}

			// Unresolved external objects are logged and skipped. Unset or null FSM variables
			// further down are skipped silently.
			foreach(var exclusive in exclusiveGameObjects)
			{
				var go = exclusive.gameObject;
				if(null == go)
				{
					UnityEngine.Debug.LogWarning("Dalvovio.Ftue.Actions.LockInput: Failed to find exclusive object for \"" + exclusive.gameObjectPath + '"');
					continue;
				}
				ExclusiveObjectManager.AddExclusiveObject(go);
			}

			foreach(var excluded in excludedGameObjects)
			{
				var go = excluded.gameObject;
				if(null == go)
				{
					UnityEngine.Debug.LogWarning("Dalvovio.Ftue.Actions.LockInput: Failed to find excluded object for \"" + excluded.gameObjectPath + '"');
					continue;
				}
				ExclusiveObjectManager.AddExcludedObject(go);
			}

			foreach(var exclusive in exclusiveFsmGameObjects)
			{
				if(exclusive.IsNone)
				{
					continue;
				}

				var go = exclusive.Value;
				if(null == go)
				{
					continue;
				}
				ExclusiveObjectManager.AddExclusiveObject(go);
			}

			foreach(var excluded in excludedFsmGameObjects)
			{
				if(excluded.IsNone)
				{
					continue;
				}

				var go = excluded.Value;
				if(null == go)
				{
					continue;
				}
				ExclusiveObjectManager.AddExcludedObject(go);
			}

			// If the manager reports no blocked object after registration, all input is blocked,
			// matching the tooltips' case where nothing is specified.
			if(false == ExclusiveObjectManager.HasBlockedObject())
			{
				ExclusiveObjectManager.BlockAll = true;
			}
			
			if(null != Fsm)
			{
				Finish();
			}
		}

		public override void OnExit()
		{
			base.OnExit();
			// With unlocksOnExit false, the lock outlives this state until another LockInput
			// clears it.
			if(unlocksOnExit)
			{
				ExclusiveObjectManager.ClearObjects();
			}
		}
	}
}
