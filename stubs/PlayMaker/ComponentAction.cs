// Stand-in for PlayMaker (HutongGames.PlayMaker.Actions.ComponentAction<T>): base of stock actions working on one component of a GameObject.
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public abstract class ComponentAction<T> : FsmStateAction where T : Component
    {
        private GameObject m_cachedGameObject;
        private T m_cachedComponent;

        protected Rigidbody rigidbody
        {
            get { return m_cachedComponent as Rigidbody; }
        }

        protected bool UpdateCache(GameObject go)
        {
            if (go == null)
            {
                return false;
            }
            if (m_cachedComponent == null || m_cachedGameObject != go)
            {
                m_cachedComponent = go.GetComponent<T>();
                m_cachedGameObject = go;
                if (m_cachedComponent == null)
                {
                    Debug.LogWarning("Missing component: " + typeof(T).FullName + " on: " + go.name);
                }
            }
            return m_cachedComponent != null;
        }
    }
}
