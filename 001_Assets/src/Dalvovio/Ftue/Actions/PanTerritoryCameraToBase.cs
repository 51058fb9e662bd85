/*
 * Pans the territory view camera to the base at the position held in baseIndex, such as the one
 * FindBuildingInZone writes, then finishes. Without the territory form it only logs a warning.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;
    using HutongGames.PlayMaker;

    [HutongGames.PlayMaker.Tooltip("Pans the camera to a selected base")]
    [HutongGames.PlayMaker.ActionCategory("Dalvovio Functions")]
    public class PanTerritoryCameraToBase : HutongGames.PlayMaker.FsmStateAction
    {
        public FsmInt baseIndex = null;

        public override void OnEnter()
        {
            base.OnEnter();
            PanCamera();
            Finish();
        }

        public void PanCamera()
        {
            TerritoryViewDlg_UGUI territory = FormsManager_UGUI.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
            if (territory == null)
            {
                Debug.LogWarning("Tried panning the territory camera without territory loaded");
                return;
            }

            // A baseIndex of -1 from a failed search is passed on as-is, together with true and
            // two zeros.
            territory.PanToPlayer(baseIndex.Value, true, 0f, 0f);
        }
    }
}
