/*
 * Base for PlayMaker actions that look up a scene GameObject through a subclass's FindGameObject
 * and store it in the toSet FSM variable when the state is entered. The action then finishes at
 * once.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace Dalvovio.Ftue.Actions.SoCAccessors
{
	public abstract class FtueObjAccessor : HutongGames.PlayMaker.FsmStateAction
	{		
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
		public HutongGames.PlayMaker.FsmGameObject toSet = null;
		/// <summary>
		/// When false, a failed lookup leaves the previous value of toSet in place instead of
		/// clearing it.
		/// </summary>
		public bool setNullIfMissing = true;
		
		public override void OnEnter ()
		{
			base.OnEnter ();			
			
			GameObject obj = null;
			
			// An exception from FindGameObject is logged and treated like a failed lookup, so the
			// state still finishes.
			try
			{
				obj = this.FindGameObject();	
			}
			catch(System.Exception e)
			{
				Debug.LogError("Error executing ftue accessor: " + e.ToString());
				obj = null;
			}
			
			
			if(null != obj)
			{
				this.toSet.Value = obj;
			}
			else if(this.setNullIfMissing)
			{
				this.toSet.Value = null;
			}
			
			this.Finish();
		}
		
		public override string ErrorCheck ()
		{			
			if(this.toSet.IsNone)
			{
				return "Need to set game object to store object";
			}
			
			return string.Empty;
		}			
		
		protected abstract GameObject FindGameObject();
	}
}
