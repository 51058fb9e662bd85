/*
 * Builds a narrator popup by calling the OnEnter and OnExit of sub-actions it holds as fields. It
 * instantiates the root prefab, fills its name, body and action texts, and optionally anchors it.
 * It can also add an input-consuming overlay whose press fires pressedEvent. SetupValues must run
 * before the sub-actions' OnEnter, because it wires their targets and text values from this
 * action's fields. On exit the sub-actions are torn down with the root prefab last.
 */
namespace Dalvovio.Ftue.Actions
{
    using HutongGames.PlayMaker;
    using UnityEngine;
    using DalvovioUtility;
    using PlayMakerTests;

    [HutongGames.PlayMaker.ActionCategory("DalvovioFunctions")]
    [HutongGames.PlayMaker.Tooltip("Convenient action to create a popup with a narrator")]
    public class NarratorPopup : HutongGames.PlayMaker.FsmStateAction
    {
        public FsmEvent pressedEvent;
        /// <summary>
        /// Root of the popup; its direct children are searched by name to find the three text
        /// targets.
        /// </summary>
        public ExternalGameObject rootExternalGameObject;
        public InstantiatePrefab rootPrefab = new InstantiatePrefab();

        public string nameTextStr = string.Empty;
        public string bodyTextStr = string.Empty;
        public string actionTextStr = string.Empty;
        public SetExternalGameObjectText nameText = new SetExternalGameObjectText();
        public SetExternalGameObjectText bodyText = new SetExternalGameObjectText();
        public SetExternalGameObjectText actionText = new SetExternalGameObjectText();

        public bool shouldAnchor;
        public AnchorExternalGameObject anchor = new AnchorExternalGameObject();

        public bool consumesInput;
        public InstantiatePrefab overlay = new InstantiatePrefab();
        public LockInput overlayLock = new LockInput();
        public UiButtonPressed overlayPress = new UiButtonPressed();

        public override void Reset()
        {
            base.Reset();
            nameTextStr = string.Empty;
            bodyTextStr = string.Empty;
            actionTextStr = string.Empty;
            rootPrefab.Reset();
            nameText.Reset();
            bodyText.Reset();
            actionText.Reset();
            shouldAnchor = false;
            anchor.Reset();
            consumesInput = false;
            overlay.Reset();
            overlayLock.Reset();
            overlayPress.Reset();
            pressedEvent = null;
        }

        void SetupValues()
        {
            // Children are tested by substring in a fixed order, so a child whose name contains
            // both NAME and BODY becomes the name text. A text with no matching child keeps
            // whatever target it already had.
            ExternalGameObject root = rootExternalGameObject;            
            
            for (int i = 0; i < root.transform.childCount; ++i)
            {
                Transform child = root.transform.GetChild(i);
                if (child.name.Contains("NAME"))
                {
                    nameText.externalGameObject = child.GetComponent<ExternalGameObject>();
                }
                else if (child.name.Contains("BODY"))
                {
                    bodyText.externalGameObject = child.GetComponent<ExternalGameObject>();
                }
                else if (child.name.Contains("ACTION"))
                {
                    actionText.externalGameObject = child.GetComponent<ExternalGameObject>();
                }
            }

            // New FsmString objects are made on every entry, so the text sub-actions use this
            // action's current strings.
            nameText.text = new HutongGames.PlayMaker.FsmString();
            nameText.text.Value = nameTextStr;
            bodyText.text = new HutongGames.PlayMaker.FsmString();
            bodyText.text.Value = bodyTextStr;
            actionText.text = new HutongGames.PlayMaker.FsmString();
            actionText.text.Value = actionTextStr;

            // The anchor targets the root whether or not shouldAnchor is set; it only runs when
            // that flag is true.
            anchor.externalGameObject = root;

            // The overlay copies the parent and removal setting from the root prefab, so both are
            // placed and cleaned up the same way.
            overlay.newPrefabParent = rootPrefab.newPrefabParent;
            overlay.removeOnExit = rootPrefab.removeOnExit;
            // The lock's exclusive list holds only the overlay's press target.
            overlayLock.exclusiveGameObjects = new ExternalGameObject[] { overlayPress.externalGameObject };
            overlayPress.pressedEvent = pressedEvent;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            
            SetupValues();
            rootPrefab.OnEnter();

            nameText.OnEnter();
            bodyText.OnEnter();
            actionText.OnEnter();
            
            if(shouldAnchor)
            {
                anchor.OnEnter();
            }

            // The overlay, the lock and the press handler are started together, and OnExit stops
            // all three under the same flag.
            if(consumesInput)
            {
                overlay.OnEnter();
                overlayLock.OnEnter();
                overlayPress.OnEnter();
                overlayPress.Fsm = this.Fsm;
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            nameText.OnExit();
            bodyText.OnExit();
            actionText.OnExit();
            if (shouldAnchor)
            {
                anchor.OnExit();
            }

            if (consumesInput)
            {
                overlay.OnExit();
                overlayLock.OnExit();
                overlayPress.OnExit();
            }
            // The root goes last, after every sub-action that targets its children has exited.
            rootPrefab.OnExit();
        }

        public override string ErrorCheck()
        {
            // Checks run in order and return the first message found; an empty string means the
            // setup passes.
            string str = rootPrefab.ErrorCheck();
            if (0 < str.Length) { return str; }

            if (shouldAnchor)
            {
                str = anchor.ErrorCheck();
                if (0 < str.Length) { return str; }
            }

            if(consumesInput)
            {
                if(null == overlay.prefabToCreate.Value)
                {
                    return "Set the prefab for the overlay";
                }
                if(null == overlayPress.externalGameObject)
                {
                    return "Set the external g.o. for the overlay";
                }
                if (FsmEvent.IsNullOrEmpty(pressedEvent))
                {
                    return "Set the pressed Event";
                }
            }

            return string.Empty;
        }
    }
}
