using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Dalvovio.Ftue.Actions
{
	using HutongGames.PlayMaker;

	/// <summary>
	/// Instatiates the given prefab into the scene
	/// </summary>
	[Tooltip("Instatiates the given prefab into the scene")]
	[ActionCategory("Dalvovio")]
	public class InstantiatePrefab : FsmStateAction
	{
		/// <summary>
		/// The prefab to create in the scene. 
		/// </summary>
		[RequiredField]
		[Tooltip("Which prefab should we instantiate?")]
		public FsmGameObject prefabToCreate;

		/// <summary>
		/// The parent of the newly instantiated prefab
		/// </summary>
		[RequiredField]
		[Tooltip("Where should we put the newly instantiated prefab?")]
		public FsmGameObject newPrefabParent;

		/// <summary>
		/// The prefab that was spawned when this action occured. For removal and checking purposes.
		/// </summary>
		protected GameObject createdPrefab = null;

		/// <summary>
		/// Whether or not to remove the instantiated object when we leave this state
		/// </summary>
		[Tooltip("Should we remove the prefab this created?")]
		public bool removeOnExit = true;

		/// <summary>
		/// Chooses DestroyImmediate over Destroy when this action removes its prefab on exit.
		/// </summary>
		public bool destroyImmediate = true;

		/// <summary>
		/// We'll keep track of the currently instantiated prefabs.
		/// </summary>
		private static Dictionary<GameObject, Stack<GameObject>> instantiatedPrefabs = new Dictionary<GameObject, Stack<GameObject>>();

		/// <summary>
		/// Reset this instance.
		/// </summary>
		public override void Reset()
		{
            base.Reset();

			prefabToCreate = null;
			newPrefabParent = null;
			removeOnExit = true;
			createdPrefab = null;
		}

		public override void OnEnter()
		{
            base.OnEnter();

			createdPrefab = AddInstantiatedPrefab(prefabToCreate.Value);

			// worldPositionStays false keeps the prefab's local position, rotation and scale
			// relative to the new parent.
			createdPrefab.transform.SetParent(newPrefabParent.Value.transform, false);

			if(null != Fsm)
			{
				Finish();
			}
		}

        public override void OnExit()
		{
            base.OnExit();

			if(removeOnExit)
			{
				// Removes the newest tracked instance of this prefab, which is not this action's
				// own object if the same prefab was spawned again afterwards.
				RemoveInstantiatedPrefab(prefabToCreate.Value, destroyImmediate);
			}
		}

		/// <summary>
		/// Add Prefab to the instantiated prefab stack
		/// </summary>
		/// <param name="toInstantiate">Prefab to spawn</param>
		/// <returns>The spawned prefab</returns>
		public static GameObject AddInstantiatedPrefab(GameObject toInstantiate)
		{
			GameObject newObject = GameObject.Instantiate(toInstantiate);
			
			if(false == instantiatedPrefabs.ContainsKey(toInstantiate))
			{
				instantiatedPrefabs.Add(toInstantiate, new Stack<GameObject>());
			}
			
			instantiatedPrefabs[toInstantiate].Push(newObject);

			return newObject;
		}

        public static void RemoveInstantiatedPrefab(GameObject toInstantiate, bool destroyImmediate = true)
		{
			// A prefab that was never spawned, or whose instances are all gone, is ignored.
			if(false == instantiatedPrefabs.ContainsKey(toInstantiate) || 0 == instantiatedPrefabs[toInstantiate].Count)
			{
				return;
			}

			GameObject spawnedObj = instantiatedPrefabs[toInstantiate].Pop();
			// Unity reports a destroyed object as null. The stale entry is still popped so the
			// stack shrinks.
			if(null == spawnedObj)
			{
				if(0 == instantiatedPrefabs[toInstantiate].Count)
				{
					instantiatedPrefabs.Remove(toInstantiate);
				}
				return;
			}

			if(destroyImmediate)
			{
				GameObject.DestroyImmediate(spawnedObj);
			}
			else
			{
				GameObject.Destroy(spawnedObj);
			}
			
			// Empty stacks are dropped, so every key has at least one entry. The removal loop
			// below relies on this to end.
			if(0 == instantiatedPrefabs[toInstantiate].Count)
			{
				instantiatedPrefabs.Remove(toInstantiate);
			}
		}

		/// <summary>
		/// Removals all instantiated prefabs.
		/// </summary>
		public static void RemovalAllInstantiatedPrefabs(bool destroyImmediately = true)
		{
			// Each call pops one entry and removes emptied keys, so both loops end. The inner loop
			// stops once the first key's stack is empty and removed.
			while(0 < instantiatedPrefabs.Count)
			{
				var toRemove = instantiatedPrefabs.First().Value;
				while(0 < toRemove.Count)
				{
                    RemoveInstantiatedPrefab(instantiatedPrefabs.First().Key, destroyImmediately);
				}
			}
		}
		
	}
}
