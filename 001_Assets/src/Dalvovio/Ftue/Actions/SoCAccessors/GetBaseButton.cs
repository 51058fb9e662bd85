/*
 * Finds a clickable Button for a base building shown in the territory view, chosen by baseIndex.
 * It yields null when the territory form, the building UI or any usable button is missing.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace Dalvovio.Ftue.Actions.SoCAccessors
{
	[HutongGames.PlayMaker.ActionCategory("Dalvovio SoC Accessors")]
	[HutongGames.PlayMaker.Tooltip("Gets a base button")]
	public class GetBaseButton : FtueObjAccessor
	{		
		/// <summary>
		/// The FSM integer passed to GetBaseBuildingUI to pick which base's UI object is searched.
		/// </summary>
		public FsmInt baseIndex = null;		
		
		protected override GameObject FindGameObject ()
		{
			TerritoryViewDlg_UGUI territoryView = (TerritoryViewDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
			if(territoryView == null)
			{
				return null;
			}
			
			GameObject uiObj = territoryView.GetBaseBuildingUI(this.baseIndex.Value);
			if(null == uiObj)
			{
				return null;
			}
			
			UnityEngine.UI.Button btn = uiObj.GetComponent<UnityEngine.UI.Button>();
			// If the building UI object itself has no Button, the first active child whose subtree
			// holds one wins, in child order. Inactive children are skipped, and null is returned
			// when none match.
			if(null == btn)
			{
				for(int i = 0, iMax = uiObj.transform.childCount; i < iMax; ++i)
				{
					GameObject childObj = uiObj.transform.GetChild(i).gameObject;
					if(null == childObj || !childObj.activeInHierarchy)
					{
						continue;
					}
					
					btn = childObj.GetComponentInChildren<UnityEngine.UI.Button>();
					if(null == btn || null == btn.gameObject)
					{
						continue;
					}
					
					return btn.gameObject;
				}
				
				return null;
			}
			else
			{
				return btn.gameObject;
			}
		}
	}
}
