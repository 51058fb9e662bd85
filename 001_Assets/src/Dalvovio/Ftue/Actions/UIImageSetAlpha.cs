/*
 * Sets the alpha of the Image on an external object while keeping its RGB. It does this once on
 * entering the state or, with everyFrame, again on each update, so a changing alpha variable is
 * followed.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;
    using UnityEngine.UI;
    using HutongGames.PlayMaker;
    using DalvovioUtility;

    /// <summary>
    /// Sets the alpha of an image on an external object
    /// </summary>
    [ActionCategory("Dalvovio")]
    [Tooltip("Sets the alpha of an image")]
    public class UIImageSetAlpha : FsmStateAction
    {
        public ExternalGameObject externalGameObject;

        public bool everyFrame = false;

        /// <summary>
        /// The float is converted to an FsmFloat, so the default is a literal 1.0 rather than a
        /// shared variable.
        /// </summary>
        public FsmFloat alpha = 1.0f;

        public override void Reset()
        {
            base.Reset();
            this.externalGameObject = null;
            this.everyFrame = false;
            this.alpha = 1.0f;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            
            SetAlpha();

            if(false == this.everyFrame)
                this.Finish();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            SetAlpha();
        }

        void SetAlpha()
        {
            // externalGameObject itself must be non-null; a missing object or Image is silently
            // skipped.
            if(null != externalGameObject.gameObject)
            {
                Image image = externalGameObject.gameObject.GetComponent<Image>();
                if(null != image)
                {
                    // Color is a struct returned by value, so the whole color is rebuilt rather
                    // than setting only its alpha.
                    image.color = new Color(image.color.r, image.color.g, image.color.b, alpha.Value);
                }
            }
        }

        public override string ErrorCheck()
        {
            if (null == this.externalGameObject)
            {
                return "Need to set external game object with image on it!";
            }
            return string.Empty;
        }
    }
}
