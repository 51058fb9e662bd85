/*
 * Declares a PlayMaker action for drawing an object in front of another through a SelectionOverlay
 * and the 2D or 3D overlay camera. As written, entering the state only logs a warning, exit does
 * nothing, and ErrorCheck always returns a message, so the editor flags every use. The helpers
 * show the intended flow: UpdateSelectionOverlay asks the in-front target's SelectionOverlay to
 * bring an object forward and refreshes the matching overlay camera's masks, and
 * RemoveSelectionOverlay undoes the overlay part.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;
    using HutongGames.PlayMaker;
    using DalvovioUtility;
    using FtueSystem;

    [ActionCategory("Dalvovio")]
    [Tooltip("Moves the selected object in from of th another object")]
    public class UIBringInFrontOf : FsmStateAction
    {
        [Tooltip("Game Object to \"move\".")]
        public ExternalGameObject toMove = null;

        [UIHint(UIHint.GameObject)]
        [Tooltip("Fsm Game Object to \"move\".")]
        public FsmGameObject toMoveFsmGO = null;

        [RequiredField]
        [Tooltip("Game Object to be behind the toMove object.")]
        public ExternalGameObject toBeInFrontOf;

        [Tooltip("Shoudl we move the game object back when we exit?")]
        public bool moveBackOnExit = true;

        /// <summary>
        /// Selects the 3D overlay camera over the 2D one when masks are updated.
        /// </summary>
        public bool is3D;

        public SelectionOverlay.MaskOptions maskOptions;

        /// <summary>
        /// Passed to SetToFront; when false, RemoveSelectionOverlay does nothing.
        /// </summary>
        public bool consumesInput = true;

        private bool hadCanvas;
        private int oldSortOrder;
        private int oldLayerNumber;

        // Keeps track of the recent sort order increment value to make sure enough difference from a previous
        // increment so that two overlapping items don't end up getting the same sort order value
        private static int sortOrderInc = 1;


        public override void Reset()
        {
            base.Reset();
            toMove = null;
            toMoveFsmGO = null;
            toBeInFrontOf = null;
            moveBackOnExit = true;
            is3D = false;
        }
        
        

        public override void OnEnter()
        {
            Debug.LogWarning("Trying to use FTUE bring to front but it is currently disabled");
        }

        public override void OnExit()
        {
        }

        /// <summary>
        /// Sets the layer on go and, recursively and depth-first, on every descendant; recursion
        /// depth equals the hierarchy depth below go.
        /// </summary>
        public void SetObjectLayer(GameObject go, int layer)
        {
            go.layer = layer;

            for (int i = 0, length = go.transform.childCount; i < length; i++)
            {
                SetObjectLayer(go.transform.GetChild(i).gameObject, layer);
            }
        }

        public override string ErrorCheck()
        {
            // Because this is never empty, the action is always reported as having a setup
            // problem.
            return "Currently disabled... To reenable, uncomment define in top of file";
        }

        void UpdateSelectionOverlay(GameObject gameobj)
        {
            // With no resolvable in-front target, neither the overlay nor the camera masks are
            // touched.
            if (null == toBeInFrontOf || null == toBeInFrontOf.gameObject)
            {
                return;
            }

            SelectionOverlay selectionOverlay = toBeInFrontOf.gameObject.GetComponent<SelectionOverlay>();

            if (null != selectionOverlay)
            {
                selectionOverlay.SetToFront(gameobj, consumesInput, is3D, maskOptions);
            }

            if (is3D)
            {
                // The 3D camera is only updated when its static instance exists.
                if (null != OverlayCamera3D.s_overlayCamera)
                {
                    OverlayCamera3D.s_overlayCamera.UpdateMasks(gameobj);
                }
            }
            else
            {
                OverlayCamera2D.s_overlayCamera.UpdateMasks(gameobj);
            }
        }

        /// <summary>
        /// Mirrors UpdateSelectionOverlay but only removes the object from the overlay; camera
        /// masks are left as they are.
        /// </summary>
        void RemoveSelectionOverlay(GameObject gameobj)
        {
            if (!consumesInput ||
                null == toBeInFrontOf ||
                null == toBeInFrontOf.gameObject)
            {
                return;
            }

            SelectionOverlay selectionOverlay = toBeInFrontOf.gameObject.GetComponent<SelectionOverlay>();

            if (null != selectionOverlay)
            {
                selectionOverlay.Remove(gameobj);
            }
        }
    }
}
