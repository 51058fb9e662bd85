using UnityEngine;
using UnityEngine.Events;

/////////////////////////////////////////////////////////////////////////// class : ColliderTrigger
// Sits on the object a BoxColliderTriggerContainer names: tells its listeners when the collider is tapped.
public class ColliderTrigger : MonoBehaviour
{
    public class ColliderTriggeredEvent : UnityEvent<bool> { }

    public ColliderTriggeredEvent onColliderTriggered = new ColliderTriggeredEvent();

    public void Trigger()
    {
        onColliderTriggered.Invoke(true);
    }
}
