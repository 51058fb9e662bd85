using UnityEngine;

namespace Dalvovio.Ftue.Actions
{
	using HutongGames.PlayMaker;

	/// <summary>
	/// Destroys the last instantiated object for the given prefab
	/// </summary>
	[Tooltip("Destroys the last instantiated object for the given prefab in the scene")]
	[ActionCategory("Dalvovio")]
	public class DestroyPrefab : FsmStateAction
	{
		/// <summary>
		/// The prefab whose last instance is destroyed. 
		/// </summary>
		[RequiredField]
		[Tooltip("Which prefab should we destroy?")]
		public FsmGameObject prefabToDestroy;

		/// <summary>
		/// Reset this instance.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			prefabToDestroy = null;
		}

		public override void OnEnter()
		{
			base.OnEnter();

			// Pops the newest instance tracked for this prefab by InstantiatePrefab and destroys
			// it immediately. Does nothing when no instance is tracked.
			InstantiatePrefab.RemoveInstantiatedPrefab(prefabToDestroy.Value);
			
			Finish();
		}
		
	}
}
