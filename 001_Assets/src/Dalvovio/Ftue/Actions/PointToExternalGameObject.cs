/*
 * Shows an arrow prefab pointing at a UI object from a chosen side, as a PlayMaker state action.
 * OnEnter instantiates the arrow, parents it, and places it once through MoveArrow. If everyFrame
 * is false, it finishes right away; otherwise OnUpdate keeps placing the arrow so it follows a
 * moving target. OnExit removes the instance again. createdPrefab is the state shared by these
 * steps, and subclasses override MoveArrow to place the arrow some other way.
 */
namespace Dalvovio.Ftue.Actions
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using HutongGames.PlayMaker;
    using DalvovioUtility;

    /// <summary>
    /// Points an arrow at a UI object, rotated to the chosen side
    /// </summary>
    [ActionCategory("Dalvovio")]
    [Tooltip("Unlocks the input, allowing anyhting to happen")]
    public class PointToExternalGameObject : FsmStateAction
    {
        /// <summary>
        /// The prefab value is used both to create the arrow and, in OnExit, to remove it.
        /// </summary>
        [RequiredField]
        [Tooltip("Prefab to be used for the arrow.")]
        public FsmGameObject arrowPrefab;

        [Tooltip("Object to attach the new prefab to.")]
        public FsmGameObject newPrefabParent;

        /// <summary>
        /// When set, this takes precedence over newPrefabParent.
        /// </summary>
        [Tooltip("Object to attach the new prefab to.")]
        public DalvovioUtility.ExternalGameObject newPrefabExternalParent;

        [Tooltip("Which object are we trying to point to?")]
        public DalvovioUtility.ExternalGameObject toPointTo;

        /// <summary>
        /// Read only when toPointTo is unset or does not resolve; ErrorCheck requires exactly one
        /// of the two.
        /// </summary>
        [Tooltip("Which game object are we trying to point to?")]
        [UIHint(UIHint.GameObject)]
        public FsmGameObject toPointToFsmGameObject;

        /// <summary>
        /// Chooses both the edge point the arrow attaches to and the rotation returned by
        /// GetRotation.
        /// </summary>
        [Tooltip("Which side should we be pointing from?")]
        public FromSide fromSide;

        [Tooltip("Should this animate?")]
        public bool everyFrame = true;

        /// <summary>
        /// This is the runtime instance and is not serialized; it is set in OnEnter and read by
        /// MoveArrow and OnExit.
        /// </summary>
        [NonSerialized]
        protected GameObject createdPrefab;

        public enum FromSide
        {
            Left,
            Right,
            Up,
            Down,
            Center
        }

        public override void Reset()
        {
            base.Reset();
            arrowPrefab = null;
            newPrefabParent = null;
            toPointTo = null;
            createdPrefab = null;
            this.everyFrame = true;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // Removal in OnExit passes arrowPrefab.Value rather than this instance, so the prefab
            // variable should not change while the state is active.
            createdPrefab = InstantiatePrefab.AddInstantiatedPrefab(arrowPrefab.Value);

            GameObject parentObject = null == newPrefabExternalParent
                                    ? newPrefabParent.Value
                                    : newPrefabExternalParent.gameObject;

            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            createdPrefab.transform.SetParent(parentObject.transform, false);

            // The first placement happens here, so the arrow is correct on the first frame before
            // any OnUpdate.
            this.MoveArrow();

            if (false == this.everyFrame)
            {
                // Once the action has finished, OnUpdate is no longer called, so the arrow stays
                // where it was first placed.
                this.Finish();
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            // Removal is only requested when OnEnter actually created an instance.
            if (null != this.createdPrefab)
            {
                InstantiatePrefab.RemoveInstantiatedPrefab(this.arrowPrefab.Value, true);
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            this.MoveArrow();
        }

        protected virtual void MoveArrow()
        {
            GameObject go = null != toPointTo ? toPointTo.gameObject : null;

            if(null == go)
            {
                go = toPointToFsmGameObject.Value;
            }

            if (null == go)
            {
                createdPrefab.SetActive(false);
                return;
            }


            // The target must have a RectTransform; its world corners come back as bottom-left,
            // top-left, top-right and bottom-right.
            RectTransform pointToRect = go.GetComponent<RectTransform>();

            RectTransform myRect = createdPrefab.GetComponent<RectTransform>();

            // the pivot is set to don't block the object
            myRect.pivot = new Vector2(1, 0.5f);

            if (fromSide == FromSide.Center)
            {
                myRect.pivot = new Vector2(0.5f, 0.5f);
            }


            // Calculate the pivot
            float pivotRatio = myRect.rect.width * 0.5f;
            // z is taken from the target, so the arrow sits at the target's depth.
            Vector3 worldPos = new Vector3(0,0,pointToRect.position.z);
            Vector3[] worldCorners = new Vector3[4];
            pointToRect.GetWorldCorners(worldCorners);
            switch (fromSide)
            {
                case FromSide.Left: 
                    {
                        // This is the middle of the left edge; for example, corner y values 100
                        // and 140 give 100 + 40 * 0.5 = 120.
                        worldPos.x = worldCorners[0].x;
                        worldPos.y = worldCorners[0].y + (worldCorners[1].y - worldCorners[0].y) * 0.5f;
                        break;
                    }
                case FromSide.Right: 
                    {
                        // Index 2 is top-right, so x is the right edge, and y uses the same
                        // vertical midpoint as Left.
                        worldPos.x = worldCorners[2].x;
                        worldPos.y = worldCorners[0].y + (worldCorners[1].y - worldCorners[0].y) * 0.5f;
                        break;
                    }
                    
                case FromSide.Up: 
                    {
                        // This is the midpoint of the top edge, between top-left and top-right.
                        worldPos.x = worldCorners[1].x + (worldCorners[2].x - worldCorners[1].x) * 0.5f;
                        worldPos.y = worldCorners[1].y;
                        break;
                    }
                    
                case FromSide.Down: 
                    {
                        // Down reuses the top edge's horizontal midpoint with the bottom-left y.
                        worldPos.x = worldCorners[1].x + (worldCorners[2].x - worldCorners[1].x) * 0.5f;
                        worldPos.y = worldCorners[0].y ;
                        break;
                    }

                case FromSide.Center:
                    {
                        // This is the midpoint of the bottom-left to top-right diagonal.
                        worldPos.x = worldCorners[0].x + (worldCorners[2].x - worldCorners[0].x) * 0.5f ;
                        worldPos.y = worldCorners[0].y + (worldCorners[2].y - worldCorners[0].y) * 0.5f;
                        break;
                    }
            }

            myRect.eulerAngles = GetRotation();
            // The corners are in world space, so the world position is set directly, unlike the 3D
            // subclass, which sets anchoredPosition.
            myRect.position = worldPos;
        }



        /// <summary>
        /// Returns the z rotation that turns the arrow to come in from fromSide; it rotates around
        /// the pivot set in MoveArrow, so the pivot end stays on the attach point. Left, Center and
        /// any other value get no rotation.
        /// </summary>
        public Vector3 GetRotation()
        {


            switch (fromSide)
            {
                case FromSide.Left: 
                case FromSide.Center:
                default:
                    {
                        return new Vector3(0, 0, 0);
                    }

                case FromSide.Right:
                    {
                        return new Vector3(0, 0, 180);
                    }

                case FromSide.Up:
                    {
                        return new Vector3(0, 0, 270);
                    }

                case FromSide.Down:
                    {
                        return new Vector3(0, 0, 90);
                    }
            }
        }

        /// <summary>
        /// If both sources were set, MoveArrow would silently use toPointTo, so both being set is
        /// reported alongside neither being set.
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
