/*
 * Plays a copy of an effect on the ground plane where the user right-clicks or puts down a third
 * finger. Start clones EffectObject once, hidden, under the same parent. Update checks input every
 * frame, but only if that clone exists. The chosen screen point is cast through the main camera
 * onto the plane y = 0, and the clone is moved there.
 */
using UnityEngine;

public class RightClickPlayEffect : MonoBehaviour 
{
    private bool m_init = false;

    public GameObject EffectObject = null;
    private GameObject ClonedInstance = null;
    
    private Plane m_groundPlane = new Plane(Vector3.up, Vector3.zero);
	private Camera _camera = null;

	void Start() 
	{
        _camera = Camera.main;
        
        if ( null != EffectObject )
        {
            GameObject clone = GameObject.Instantiate( EffectObject ) as GameObject;
            clone.transform.SetParent( EffectObject.transform.parent );
            clone.SetActiveRecursively(false);
            ClonedInstance = clone;
        }
	}
	
	void Update()
	{
        if ( null != ClonedInstance )
        {
            CheckInput();
        }
	}
	
	private void CheckInput()
	{
        Vector3 hitLoc; hitLoc = new Vector3();
        bool gotTouch = false;

        // A right click takes priority; touches are checked only when no right click began this
        // frame.
        if ( Input.GetMouseButtonDown(1) ) // right-mouse click
        {
            
            gotTouch = true;
            hitLoc = Input.mousePosition;
        }
        else if ( Input.touchCount > 2 )
        {
            // touchCount > 2 means at least three touches, and only the third touch starting this
            // frame counts.
            var touch = Input.GetTouch(2);
            
            if ( TouchPhase.Began == touch.phase )
            {
            	hitLoc = touch.position;
            	gotTouch = true;
            }
        }
        
        if ( gotTouch )
        {
            // light ray could come from the actual camera position
            // not from the gameobect with a mouse-clickable collider
            // so check our camera
            Ray ray = _camera.ScreenPointToRay(hitLoc);
            float dist = 0f;
            
            // A ray parallel to the ground plane or pointing away from it misses, and the input is
            // ignored.
            if (m_groundPlane.Raycast(ray, out dist))
            {
                // find out where the mouse touched the plane
                Vector3 planeContactPoint = ray.GetPoint(dist);
                
                ClonedInstance.transform.position = planeContactPoint;
                // Switching the clone off and on again re-runs its enable logic, so a click while
                // the effect is still playing restarts it at the new spot.
                ClonedInstance.SetActiveRecursively(false);
                ClonedInstance.SetActiveRecursively(true);
            }
        }
	}	
}
