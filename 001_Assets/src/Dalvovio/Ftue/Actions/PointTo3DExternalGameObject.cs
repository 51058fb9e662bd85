/*
 * Keeps a UI arrow pointed at an object in 3D space by projecting a point on that object's
 * collider bounds through the main camera into the arrow's parent rect. The base class creates and
 * parents the arrow and then calls this MoveArrow override on entering the state, and again each
 * frame while everyFrame keeps the action running. The target is the external object when it
 * resolves, and otherwise the FSM game object. Rotation comes from the base GetRotation, so the
 * side chosen in fromSide sets both the anchor point and the arrow's angle.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;
    using UnityEngine.UI;
    using HutongGames.PlayMaker;
    using DalvovioUtility;


    /// <summary>
    /// Points to an object in 3d space... will auto scale and rotate to the object in question
    /// </summary>
    [ActionCategory("Dalvovio")]
    [Tooltip("Points to an object in 3d space... will auto scale and rotate to the object in question")]
    public class PointTo3DExternalGameObject : PointToExternalGameObject
    {
        public PointTo3DExternalGameObject()
            : base()
        {
        }

        protected override void MoveArrow()
        {
            // The external object wins; the FSM variable is only read when the external object is
            // unset or fails to resolve.
            GameObject go = null != toPointTo ? toPointTo.gameObject : null;

            if (null == go)
            {
                go = toPointToFsmGameObject.Value;
            }

            if (null == go)
            {
                // With no target, the arrow is hidden and no placement happens for this call.
                createdPrefab.SetActive(false);
                return;
            }

            GameObject pointToGo = go;

            RectTransform myRect = createdPrefab.transform as RectTransform;

            // The pivot is set to don't block the object
            myRect.pivot = new Vector2(1, 0.5f);

            // A pivot of (1, 0.5) puts the arrow's right-middle edge on the point, so it ends at
            // the object instead of covering it; Center instead centers the arrow on the point.
            if (fromSide == FromSide.Center)
            {
                myRect.pivot = new Vector2(0.5f, 0.5f);
            }

            // This is the same parent choice the base OnEnter made, so the rect used for mapping
            // below is the one the arrow is parented to.
            GameObject parentObject = null == newPrefabExternalParent
                                    ? newPrefabParent.Value
                                    : newPrefabExternalParent.gameObject;

            RectTransform parentRect = parentObject.GetComponent<RectTransform>();

            // Calculate the bound on which we attach 
            Vector3 worldPos = pointToGo.transform.position;

            // Without a collider, worldPos stays at the transform's position for every side.
            var pointToCollider = pointToGo.GetComponent<Collider>();
            if(null != pointToCollider)
            {
                switch (fromSide)
                {
                    case FromSide.Left:
                        {
                            // Collider bounds are a world-space axis-aligned box, so Left means
                            // the smallest world x, whatever the object's rotation; z keeps the
                            // transform's value.
                            worldPos.x = pointToCollider.bounds.min.x;
                            // This is the vertical middle of the box; for example, min.y 2 and
                            // max.y 6 give 2 + 4 * 0.5 = 4.
                            worldPos.y = pointToCollider.bounds.min.y + (pointToCollider.bounds.max.y - pointToCollider.bounds.min.y) * 0.5f;
                            break;
                        }
                    case FromSide.Right:
                        {
                            worldPos.x = pointToCollider.bounds.max.x;
                            worldPos.y = pointToCollider.bounds.min.y + (pointToCollider.bounds.max.y - pointToCollider.bounds.min.y) * 0.5f;
                            break;
                        }

                    case FromSide.Up:
                        {
                            worldPos.x = pointToCollider.bounds.min.x + (pointToCollider.bounds.max.x - pointToCollider.bounds.min.x) * 0.5f;
                            worldPos.y = pointToCollider.bounds.max.y;
                            break;
                        }

                    case FromSide.Down:
                        {
                            worldPos.x = pointToCollider.bounds.min.x + (pointToCollider.bounds.max.x - pointToCollider.bounds.min.x) * 0.5f;
                            worldPos.y = pointToCollider.bounds.min.y;
                            break;
                        }

                    case FromSide.Center:
                        {
                            worldPos.x = pointToCollider.bounds.min.x + (pointToCollider.bounds.max.x - pointToCollider.bounds.min.x) * 0.5f;
                            worldPos.y = pointToCollider.bounds.min.y + (pointToCollider.bounds.max.y - pointToCollider.bounds.min.y) * 0.5f;
                            break;
                        }
                }
            }


            // Viewport coordinates run from 0 to 1 across the camera view, and assigning the
            // result to a Vector2 drops the depth component.
            Vector2 vectorDestination = Camera.main.WorldToViewportPoint(worldPos);

            // Maps the 0..1 viewport value to an offset from the parent's center; for example,
            // width 800 and x 0.75 give 600 - 400 = 200. This matches anchoredPosition only when
            // the arrow is anchored at the parent's center.
            var destination = new Vector2((vectorDestination.x) * parentRect.sizeDelta.x - parentRect.sizeDelta.x * 0.5f,
                                        (vectorDestination.y) * parentRect.sizeDelta.y - parentRect.sizeDelta.y * 0.5f);

            myRect.eulerAngles = GetRotation();
            myRect.anchoredPosition = destination;
        }

        /// <summary>
        /// Projects the object's local RectTransform rect, treated as points at z 0, through the
        /// main camera, and returns a rect whose y is measured down from the top of the screen. For
        /// example, projected points (100, 500) and (300, 400) on a 600-pixel-high screen give
        /// Rect(100, 100, 200, 100).
        /// </summary>
        public Rect BoundsToScreenRect(GameObject go)
        {
            Renderer renderer = go.GetComponent<Renderer>();
            Camera cam = Camera.main;

            RectTransform rt = go.GetComponent<RectTransform>();

            Rect rect = rt.rect;

            Vector3 rightTop = cam.WorldToScreenPoint(new Vector3(rect.min.x, rect.max.y, 0));
            Vector3 leftBottom = cam.WorldToScreenPoint(new Vector3(rect.max.x, rect.min.y, 0));

            Rect r = new Rect(rightTop.x, Screen.height - rightTop.y, leftBottom.x - rightTop.x, rightTop.y - leftBottom.y);

            return r;
        }

        /// <summary>
        /// Requires exactly one of the two target sources; an empty string means the setup is
        /// valid.
        /// </summary>
        public override string ErrorCheck()
        {
            if (null == toPointTo && toPointToFsmGameObject.IsNone)
            {
                return "Need to set game object to point to!";
            }
            else if (null != toPointTo && !toPointToFsmGameObject.IsNone)
            {
                return "Cannot set both external and fsm object";
            }
            return string.Empty;
        }
    }
}
