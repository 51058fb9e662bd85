/*
 * Moves a perspective camera over a flat tile map from mouse or touch input. One pointer drags the
 * ground under it, while the scroll wheel or a two-finger pinch changes height and keeps the
 * touched ground point under the pointer; released motion coasts with friction. Each Update first
 * lets a GUI-requested pan move the camera, then skips input while an idle pointer is over UI,
 * otherwise runs TouchUpdate or MouseUpdate, and ends in ForceCameraInBounds. Pan, zoom and bounds
 * share the pixel-to-world ratios that UpdateScrollRatio refreshes when the height changes. A
 * press that stays within a pixel fires a tagged building's trigger or raises PokeEvent, and
 * LateUpdate reports position, ratios and drag state to the territory GUI.
 */
using UnityEngine;
using DalvovioUtility;
using OutputWindow;
using System.Collections.Generic;

public class PerspTouchCamera : MonoBehaviour
{

    /// <summary>
    /// Remaining distance in world units under which a GUI pan snaps to its target and ends.
    /// </summary>
    const float EPSILON = 0.01f;
    /// <summary>
    /// Shader color property that ForceCameraInBounds writes on each collected LOD material.
    /// </summary>
    const string AmbientColor = "_AmbientColor";
    public bool m_zoomTwist;
    public GameObject m_background;
    /// <summary>
    /// Pan tuning in units per 60-fps frame: acceleration is added to speed each frame, and speed
    /// is capped at remaining distance divided by the ease-in value and at the max velocity.
    /// </summary>
    public float m_TerritoryPanAcceleration = .015f;
    public float m_TerritoryPanEaseIn = 10f;
    public float m_TerritoryPanMaxVelocity = .75f;
    /// <summary>
    /// Position tracked by TerritoryPan apart from the transform, so the bounds clamp applied after
    /// each pan step does not feed back into the next step.
    /// </summary>
    private Vector3 m_cameraPanPosition = new Vector3();
    public bool m_debugRender =true;
    /// <summary>
    /// Map extent per axis is tiles times tile size, e.g. 9 × 10.24 = 92.16 world units, used by
    /// UpdateMapBounds.
    /// </summary>
    public Vector2 mapTiles = new Vector2(9, 9);
    public float tileSize = 10.24f;
    /// <summary>
    /// Ground world units per screen pixel, horizontally and vertically, valid for the height held
    /// in cached_zoom.
    /// </summary>
    private float x_ratio;
    private float y_ratio;
    /// <summary>
    /// Height the ratios were last computed for; -1 makes the next UpdateScrollRatio call
    /// recompute.
    /// </summary>
    private float cached_zoom = -1f;
    /// <summary>
    /// Limits rebuilt on each ratio refresh, with y holding the zoom limits; ForceCameraInBounds
    /// pulls the camera back toward them.
    /// </summary>
    public Vector3 min_world_camera_pos = new Vector3();
    public Vector3 max_world_camera_pos = new Vector3();
    private Camera _camera;
    /// <summary>
    /// Drag anchor captured when a press begins or the finger count changes; each drag frame
    /// rebuilds the camera from m_anchorCamera plus the scaled screen offset, so per-frame errors
    /// do not accumulate.
    /// </summary>
    private Vector3 m_anchorGround = new Vector3();
    private Vector3 m_anchorScreen = new Vector3();
    private Ray m_anchor = new Ray();
    private Vector3 m_anchorCamera = new Vector3();
    /// <summary>
    /// Ground is the y = 0 plane facing up, and every screen-to-ground ray is cast against it.
    /// </summary>
    private Plane m_groundPlane = new Plane(Vector3.up, Vector3.zero);
    /// <summary>
    /// A change between this frame's and last frame's finger count re-plants the drag anchor, so
    /// adding or lifting a finger does not make the camera jump.
    /// </summary>
    private int m_touchCount;
    private bool m_mouseDown;
    private int m_lastTouchCount;
    public float minZoom = 5;
    public float maxZoom = 50;
    public float twistZoom = 5;
    public float defaultZoom = 8;
    /// <summary>
    /// Finger spacing and camera height when a pinch began; the pinch height is the start height
    /// scaled by start spacing over current spacing.
    /// </summary>
    private float m_anchorMag;
    private float m_anchorCamY;
    /// <summary>
    /// Last drag frame's displacement; after release it is added each frame and multiplied by 0.9,
    /// so a 1-unit flick coasts about 10 units in total.
    /// </summary>
    public Vector3 cameraVelocity = new Vector3(0, 0, 0);
    private float m_friction = .9f;
    /// <summary>
    /// Static, so listeners outlive one camera instance; Start clears them.
    /// </summary>
    public static PerspTouchCameraEvent PokeEvent = new PerspTouchCameraEvent();
    
    private Quaternion m_anchorRotation;
    private Vector2 m_anchorTwist = new Vector2();
    public TerritoryViewDlg_UGUI TerritoryGUI;
    
    /// <summary>
    /// Building under the press, the touch start position, and the farthest distance in pixels the
    /// finger moved from it; a touch fires the building only under 20 pixels.
    /// </summary>
    private GameObject selectedBuilding;
    private Vector2 bldgInitPos = Vector2.zero;
    private float bldgDistance = 0;

    /// <summary>
    /// Default Touch assigned to info and info2 when fewer fingers are down.
    /// </summary>
    private Touch dummyTouch = new Touch();
    /// <summary>
    /// Pixels a press may move from its anchor before it stops counting as a tap and drops the
    /// pressed building.
    /// </summary>
    private float m_noTriggerThreshold = 1;
    /// <summary>
    /// True while no press is active and the camera coasts; only then does UI under the pointer
    /// block camera input, so a drag started on the map keeps working over UI.
    /// </summary>
    private bool m_idle = true;
    private bool m_enableInputOutsideGUI = true;
    private RaycastHit m_hit = new RaycastHit();
    private List<Material> m_materials;
    /// <summary>
    /// Cleared by movement past the threshold or by a building trigger; decides whether a release
    /// pokes and is reported in LateUpdate.
    /// </summary>
    private bool m_isTap = false;

    /// <summary>
    /// Renderer.material returns each renderer's own material instance, so the later tint touches
    /// only these objects; every call replaces the list, and each tagged object is expected to
    /// carry a MeshRenderer.
    /// </summary>
    public void AddLODShaders(string tagName) 
    {
        m_materials = new List<Material>();
        GameObject[] objs = GameObject.FindGameObjectsWithTag(tagName);
        foreach (GameObject obj in objs) 
        {
            MeshRenderer mr = obj.GetComponent<MeshRenderer>();
            Material mat = mr.material;
            m_materials.Add(mat);
        }
    }


	void Awake()
	{
		// Touches are not reported as mouse input, so on touch devices only TouchUpdate sees them.
		Input.simulateMouseWithTouches = false;
		m_idle = true;
	}

    void Start()
    {
        // Drops listeners left on the static event, including any added before this Start ran.
        PokeEvent.RemoveAllListeners();
		_camera = Camera.main;
	    // UpdateScrollRatio also rebuilds the bounds, so it must run before the clamp; cached_zoom
	    // starting at -1 makes this first call compute.
	    UpdateScrollRatio();
        ForceCameraInBounds();
        m_idle = true;
    }
    
    void Update()
    {
        // A running GUI pan overrides pointer input and coasting for the frame.
        if(TerritoryPan())
        {
            ForceCameraInBounds();
            return;
        }
        if (m_idle)
        {
            bool found = false;
            // On touch devices any active finger over UI counts; ended or cancelled fingers no
            // longer press anything and are skipped.
            if (Input.touchSupported)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.touches[i];

                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        continue;
                    }

                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touches[i].fingerId))
                    {
                        found = true;
                        break;
                    }
                }
            }
            else
            {
                found = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
            }

            if (found == true)
            {
                _camera.transform.position += cameraVelocity;
                cameraVelocity *= m_friction;
                ForceCameraInBounds();
                return;
            }
        }
        // With outside input disabled, no drag, zoom or coasting from these branches happens.
        if (m_enableInputOutsideGUI)
        {
            if (Input.touchSupported)
            {
                TouchUpdate();
            }
            else
            {
                MouseUpdate();
            }
        }
        ForceCameraInBounds();
    }

    /// <summary>
    /// Builds a pan target in the pan point's units, which TerritoryPan divides by 100 and offsets
    /// by 81.92, so the screen-based shifts here are multiplied by 100; height starts at
    /// defaultZoom.
    /// </summary>
    Vector3 FixPanPoint(Vector2 panPoint)
    {
        float defaultZoom = this.defaultZoom;
        float zoomOut = TerritoryGUI.m_pan_zoomOut;
        Vector3 newPoint = new Vector3(panPoint.x, defaultZoom, panPoint.y);
        float align = TerritoryGUI.m_pan_offset;
        // Zero means no offset; otherwise it is recentred on 0.5, e.g. 0.75 shifts x by minus a
        // quarter screen width in world units times 100, and 0.5 also yields no shift.
        if (align != 0)
        {
            align -= .5f;
            newPoint.x -= _camera.pixelWidth * align * x_ratio*100f;
        }
        // A negative zoom-out keeps the camera's current normalized height.
        if (zoomOut < 0)
        {
            zoomOut = GetZoomOut();
        }
        // Zoom-out is clamped to 0..1 and mapped linearly onto the height range, e.g. 0.5 with
        // 5..50 gives 27.5; below 1, z moves negative by the remaining fraction of half a screen
        // height.
        if (zoomOut != 0)
        {
            if (zoomOut < 0)
            {
                zoomOut = 0;
            }
            if (zoomOut > 1)
            {
                zoomOut = 1.0f;
            }
            newPoint.y = minZoom + (maxZoom - minZoom) * zoomOut;
            if (zoomOut < 1)
            {
                newPoint.z -=  (1f-zoomOut) *( (_camera.pixelHeight) / 2f) * y_ratio*100f;
            }
            return newPoint;
        }
        // With twist on, z shifts by 400 × (maxZoom − defaultZoom)/range, e.g. 42/45 ≈ 0.933 gives
        // about 373 units, 3.7 world units.
        if (m_zoomTwist)
        {
            float twistRange = (maxZoom - minZoom);
            float twistDone = (maxZoom - defaultZoom) / twistRange;
            newPoint.z -= 400 * twistDone;
        }
        return newPoint;
    }

    /// <summary>
    /// minZoom maps to 0 and maxZoom to 1; heights outside the range fall outside 0..1.
    /// </summary>
    public float GetZoomOut()
    {
        float y = _camera.transform.position.y;
        float zoomOut = (y - minZoom) / (maxZoom - minZoom);
        return zoomOut;
    }

    /// <summary>
    /// Velocity lives in TerritoryGUI.m_pan_velocity so it persists across frames, and zero marks a
    /// first frame, which records the start position.
    /// </summary>
    private bool TerritoryPan()
    {
        if (TerritoryGUI != null && TerritoryGUI.m_pan_enabled)
        {
            // Invalidating the cache makes each pan frame recompute ratios and bounds; coasting
            // momentum is dropped.
            cached_zoom = -1;
            cameraVelocity = Vector3.zero;
            float velocity = TerritoryGUI.m_pan_velocity;
            if(velocity == 0)
            {
                m_cameraPanPosition = _camera.transform.position;
            }
            Vector3 target = FixPanPoint(TerritoryGUI.m_pan_point);
            target.x = target.x/100 + 81.92f;
            target.z = target.z/100 +81.92f;
            Vector3 cameraPosition = m_cameraPanPosition;
            Vector3 delta = target - cameraPosition;
            // Arriving within EPSILON, or an immediate pan request, snaps to the target and ends
            // the pan.
            if (delta.magnitude < EPSILON || TerritoryGUI.m_pan_now)
            {
                _camera.transform.position = target;
                TerritoryGUI.m_pan_enabled = false;
                UpdateScrollRatio();
                return true;
            }
            Vector3 dir = delta.normalized;
            // dt is 1 at 60 fps.
            float dt = 60 * Time.deltaTime;
            // e.g. 5 units away caps speed at 0.5, 20 away hits the 0.75 max; the distance cap
            // slows the approach until EPSILON is reached.
            velocity += m_TerritoryPanAcceleration * dt;
            float tempMax = delta.magnitude/m_TerritoryPanEaseIn;
            if(tempMax > m_TerritoryPanMaxVelocity)
            {
                tempMax = m_TerritoryPanMaxVelocity;
            }
            if (velocity > tempMax)
            {
                velocity = tempMax;
            }
            TerritoryGUI.m_pan_velocity = velocity;
            cameraPosition += velocity * dt * dir;
            _camera.transform.position = cameraPosition;
            m_cameraPanPosition = cameraPosition;
            UpdateScrollRatio();
            return true;
        }
        return false;
    }

    void MouseUpdate()
	{
        bool mouseDown_current = false;
        if (Input.GetMouseButton(0))
        {
            mouseDown_current = true;
		}

		bool wasChange = m_mouseDown != mouseDown_current;
		m_mouseDown = mouseDown_current;

		if (wasChange)
		{
			// Any press or release ends idle, so UI no longer blocks input until coasting resumes.
			m_idle = false;
		}

		if (mouseDown_current)
		{
			Vector3 screenPos = Input.mousePosition;

			Ray ray = _camera.ScreenPointToRay(screenPos);
			float distance = 0f;
            // Press edge: plant the anchor and remember a Building-tagged collider under the
            // cursor; if the ground ray misses, m_anchorCamera keeps its previous value.
            if (wasChange)
            {
                m_isTap = true;
                m_anchor = ray;
                m_anchorScreen = screenPos;

                if (m_groundPlane.Raycast(ray, out distance))
                {
                    m_anchorGround = ray.GetPoint(distance);
                    m_anchorCamera = _camera.transform.position;
                }
                
                RaycastHit hit = m_hit;
                if (ExclusivePhysics.Raycast(ray.origin, ray.direction * 1000f, ref hit)
                    && hit.collider.tag == "Building")
                {
                    selectedBuilding = hit.collider.gameObject;
                    
                }
            }
            else if (ExclusiveObjectManager.HasBlockedObject() == false)
            {
                if (m_groundPlane.Raycast(ray, out distance))
                {
                    var oldCameraPosition = _camera.transform.position;
                    var groundPoint = ray.GetPoint(distance);
                    Debug.DrawLine(ray.origin, groundPoint, Color.red);
                    // Offset is anchor minus cursor, so moving the cursor right moves the camera
                    // left and the ground follows the cursor.
                    var screenDelta = m_anchorScreen - screenPos;
                    if (screenDelta.magnitude > m_noTriggerThreshold)
                    {
                        selectedBuilding = null;
                        m_isTap = false;
                    }

                    Vector3 cameraDelta = new Vector3(0, 0, 0);
                    cameraDelta.x = screenDelta.x * x_ratio;
                    cameraDelta.z = screenDelta.y * y_ratio;
                    // Resetting to the anchor camera makes the pan absolute, e.g. 100 pixels at
                    // x_ratio 0.02 is 2 world units from the anchor however many frames it took.
                    _camera.transform.position = m_anchorCamera;
                    _camera.transform.Translate(cameraDelta, Space.World);
                    cameraVelocity = _camera.transform.position - oldCameraPosition;
                }
            }
			Debug.DrawLine(m_anchor.origin, m_anchorGround, Color.green);
		}
		else
		{
            // The pressed building fires only if the cursor is still over that collider and a
            // trigger container is present; firing cancels the tap so no poke follows.
            if (wasChange)
            {
                if (null != selectedBuilding)
                {
                    Vector3 screenPos = Input.mousePosition;
                    Ray ray = _camera.ScreenPointToRay(screenPos);
                    RaycastHit hit = m_hit;
                    if (ExclusivePhysics.Raycast(ray.origin, ray.direction * 1000f, ref hit)
                        && hit.collider.tag == "Building" && hit.collider.gameObject == selectedBuilding)
                    {
                        var trigger = hit.collider.GetComponent<BoxColliderTriggerContainer>();
                        if (trigger != null)
                        {
                            var clickWatcher = trigger.colliderTrigger.GetComponent<ColliderTrigger>();
                            clickWatcher.Trigger();
                            m_isTap = false;

                        }
                        
                    }
                }
                selectedBuilding = null;
                if (m_isTap)
                {
                    SendPoke(m_anchorScreen);
                }
            }
			// With the button up, the wheel zooms around the cursor; otherwise the camera coasts
			// and returns to idle.
			Vector2 scrollDelta = Input.mouseScrollDelta;
			if (scrollDelta != Vector2.zero)
			{
				MouseZoomUpdate(Input.mousePosition, scrollDelta.y);
                selectedBuilding = null;
			}
			else
			{
				// coast
				_camera.transform.position += cameraVelocity;
				cameraVelocity *= m_friction;
                m_idle = true;
			}
		}
    }

	/// <summary>
	/// Shared by one-finger drag and the pinch midpoint; plantAnchor, true on finger-count changes,
	/// only records the anchor and moves nothing.
	/// </summary>
	void DragUpdate(Vector3 dragPosition, bool plantAnchor)
	{
		if (ExclusiveObjectManager.HasBlockedObject())
		{
			return;
		}

		Ray ray = _camera.ScreenPointToRay(dragPosition);
		float distance = 0f;

		if (plantAnchor)
		{
            m_isTap = true;
			m_anchor = ray;
			m_anchorScreen = dragPosition;

			if (m_groundPlane.Raycast(ray, out distance))
			{
				m_anchorGround = ray.GetPoint(distance);
                m_anchorCamera = _camera.transform.position;
			}
		}
		else if (m_groundPlane.Raycast(ray, out distance))
		{
			var oldCameraPosition = _camera.transform.position;
			var groundPoint = ray.GetPoint(distance);
			var screenDelta = m_anchorScreen - dragPosition;
            if (screenDelta.magnitude > m_noTriggerThreshold)
            {
                selectedBuilding = null;
                m_isTap = false;
            }

			Vector3 cameraDelta = new Vector3(0, 0, 0);
			cameraDelta.x = screenDelta.x * x_ratio;
			cameraDelta.z = screenDelta.y * y_ratio;
			_camera.transform.position = m_anchorCamera;
			_camera.transform.Translate(cameraDelta, Space.World);
            cameraVelocity = _camera.transform.position - oldCameraPosition;
        }
	}

	/// <summary>
	/// The ground point under the cursor becomes the anchor, height changes, then the camera slides
	/// until that point is back under the cursor.
	/// </summary>
	void MouseZoomUpdate(Vector2 screenPosition, float zoomDelta)
	{
		if (ExclusiveObjectManager.HasBlockedObject())
		{
			return;
		}

		Vector3 screenPos = screenPosition;
		Ray ray = _camera.ScreenPointToRay(screenPos);
		float distance = 0f;

		m_anchor = ray;
		m_anchorScreen = screenPos;

		if (m_groundPlane.Raycast(ray, out distance))
		{
			m_anchorGround = ray.GetPoint(distance);
		}

		// Forward scroll lowers the camera; e.g. 1080 pixels gives 45, and at y_ratio 0.01 one
		// notch moves down 0.45 before clamping.
		float scalar = _camera.pixelHeight / 24f;
		zoomDelta *= -scalar * y_ratio;

		// adjust focal point
		Vector3 pos = _camera.transform.position;
		pos.y += zoomDelta;
		pos.y = Mathf.Clamp(pos.y, minZoom, maxZoom);
		_camera.transform.position = pos;
		ForceCameraInBounds();

		UpdateScrollRatio();

		Vector3 cameraDelta = new Vector3(0, 0, 0);

		// adjust cameraposition
		int faults = 0;
		bool loopit = true;
		// Up to ten passes turn the anchor's pixel error into a world move with the new ratios,
		// stopping within one pixel on both axes; the ratios come from a straight-down view, so
		// one pass need not land on a tilted camera.
		while (loopit)
		{
			screenPos = _camera.WorldToScreenPoint(m_anchorGround);
			float screenX = screenPos.x - screenPosition.x;
			float screenY = screenPos.y - screenPosition.y;

			faults++;
			if ((faults > 10)
			    || ((Mathf.Abs(screenX) < 1f)
			    && (Mathf.Abs(screenY) < 1f)))
			{
				loopit = false;
				break;
			}

			screenX *= x_ratio;
			screenY *= y_ratio;
			cameraDelta.x = screenX;
			cameraDelta.y = 0;
			cameraDelta.z = screenY;
			_camera.transform.Translate(cameraDelta, Space.World);
		}
	}

	/// <summary>
	/// Sets height to camera_y, then keeps m_anchorGround, planted when the finger count last
	/// changed, under the finger midpoint.
	/// </summary>
	void TouchZoomUpdate(Vector2 screenPosition, float camera_y)
	{
		if (ExclusiveObjectManager.HasBlockedObject())
		{
			return;
		}

		Vector3 screenPos = screenPosition;
		Ray ray = _camera.ScreenPointToRay(screenPos);
		float distance = 0f;
		Vector3 cameraDelta = new Vector3(0, 0, 0);

		if (m_groundPlane.Raycast(ray, out distance))
		{
			cameraDelta = ray.GetPoint(distance);
		}

		// adjust focal point
		Vector3 pos = _camera.transform.position;
		pos.y = camera_y;
		pos.y = Mathf.Clamp(pos.y, minZoom, maxZoom);
		_camera.transform.position = pos;
		ForceCameraInBounds();
		UpdateScrollRatio();

		cameraDelta.x = 0;
		cameraDelta.z = 0;
		cameraDelta.y = 0;

		// adjust cameraposition
		int faults = 0;
		bool loopit = true;
		while (loopit)
		{
			screenPos = _camera.WorldToScreenPoint(m_anchorGround);
			float screenX = screenPos.x - screenPosition.x;
			float screenY = screenPos.y - screenPosition.y;

			faults++;
			if ((faults > 10)
			    || ((Mathf.Abs(screenX) < 1f)
			    && (Mathf.Abs(screenY) < 1f)))
			{
				loopit = false;
				break;
			}

			screenX *= x_ratio;
			screenY *= y_ratio;
			cameraDelta.x = screenX;
			cameraDelta.y = 0;
			cameraDelta.z = screenY;
			_camera.transform.Translate(cameraDelta, Space.World);
		}
		// Re-anchoring at the post-zoom camera lets the next DragUpdate pan from here instead of
		// undoing the correction; m_anchorGround stays from the pinch start.
		m_anchor = ray;
		m_anchorScreen = screenPosition;
		m_anchorCamera = _camera.transform.position;
	}
	
	/// <summary>
	/// Only the first two touches count, the second only while the first is active; the count picks
	/// drag, pinch or coast.
	/// </summary>
	void TouchUpdate()
	{
		bool t0 = false;
		bool t1 = false;
		Touch info = dummyTouch;
		Touch info2 = dummyTouch;
		
		m_touchCount = Input.touchCount;
		if (m_touchCount > 0)
		{
			info = Input.GetTouch(0);
			t0 = true;
		}
		if (m_touchCount > 1)
		{
			info2 = Input.GetTouch(1);
			t1 = true;
		}

		m_touchCount = 0;
		if (t0
			&& (info.phase != TouchPhase.Ended)
			&& (info.phase != TouchPhase.Canceled))
		{
			m_touchCount = 1;
			if (t1
				&& (info2.phase != TouchPhase.Ended)
				&& (info2.phase != TouchPhase.Canceled))
			{
				m_touchCount = 2;
			}
		}

		bool wasChange = m_touchCount != m_lastTouchCount;
		m_lastTouchCount = m_touchCount;
		if (wasChange)
		{
			m_idle = false;
		}

		if (m_touchCount == 1)
		{
            if (info.phase == TouchPhase.Began)
            {
                RaycastHit hit = m_hit;
                Ray ray = _camera.ScreenPointToRay(info.position);
                if (ExclusivePhysics.Raycast(ray.origin, ray.direction * 1000f, ref hit)
                    && hit.collider.tag == "Building")
                {
                    selectedBuilding = hit.collider.gameObject;
                    bldgInitPos = info.position;
                    bldgDistance = 0;
                }
            }
            else if (info.phase == TouchPhase.Moved && selectedBuilding != null)
            {
                float newDist = Vector2.Distance(bldgInitPos, info.position);
                bldgDistance = Mathf.Max(bldgDistance, newDist);
            }

            // On a count change this only plants the anchor, so the first frame of a touch does
            // not move the camera.
            DragUpdate(info.position, wasChange);
		}
		else if (2 <= m_touchCount)
		{
			Vector3 screenPos = (info.position + info2.position) / 2;
			DragUpdate(screenPos, wasChange);

			float reading = (info.position - info2.position).magnitude;

			if (wasChange)
			{
				m_anchorMag = reading;
				m_anchorCamY = _camera.transform.position.y;
			}

			// e.g. fingers 200 pixels apart at height 20 spreading to 400 give height 10;
			// coincident fingers give infinity, which the clamp turns into maxZoom.
			float scalar = m_anchorMag/reading;
			float camera_y = m_anchorCamY * scalar;
			TouchZoomUpdate(screenPos, camera_y);
            selectedBuilding = null;
        }
        else
        {
            // coast
            _camera.transform.position += cameraVelocity;
            cameraVelocity *= m_friction;
			m_idle = true;
		}

        // On the first touch's Ended frame a pressed building fires if the finger stayed under 20
        // pixels and still hits it; otherwise a tap whose count just changed raises a poke.
        if (info.phase == TouchPhase.Ended)
        {
            if(null != selectedBuilding)
            {
                RaycastHit hit = m_hit;
                Ray ray = _camera.ScreenPointToRay(info.position);
                if (ExclusivePhysics.Raycast(ray.origin, ray.direction * 1000f, ref hit)
                    && hit.collider.tag == "Building"
                    && hit.collider.gameObject == selectedBuilding && bldgDistance < 20)
                {
                    var trigger = hit.collider.GetComponent<BoxColliderTriggerContainer>();
                    if (trigger != null)
                    {
                        var clickWatcher = trigger.colliderTrigger.GetComponent<ColliderTrigger>();
                        clickWatcher.Trigger();
                        m_isTap = false;
                    }
                }
            }
            selectedBuilding = null;
            if (wasChange && m_isTap)
            {
                SendPoke(info.position);
            }
        }
        
    }
    
    /// <summary>
    /// The flag is true only for a real drag: not idle, not a tap, no building pressed.
    /// </summary>
    void LateUpdate()
    {
        if(TerritoryGUI != null)
        {
            TerritoryGUI.CameraUpdate(_camera.transform.position, x_ratio, y_ratio,!m_isTap && ( !m_idle && null == selectedBuilding ));
        }
    }

	// cache the mathmatical ratio of screen to world coordinates
	void UpdateScrollRatio()
	{
		// The camera is briefly placed at (0, y, 0) looking straight down, and the top-right
		// viewport ray hits the ground at half the visible width and depth; doubled and divided by
		// screen pixels, e.g. 11.5 units over 1080 pixels gives y_ratio ≈ 0.0107.
		if (_camera.transform.position.y != cached_zoom)
		{
            Vector3 screenEdge = new Vector3(1f, 1f, 0f); 
            Vector3 screenSpaceEdge = _camera.ViewportToScreenPoint(screenEdge);

            Quaternion oldRotate = _camera.transform.rotation;
            Vector3 oldPosition = _camera.transform.position;
            Vector3 newPositionZ0 = new Vector3(0, oldPosition.y, 0);
            _camera.transform.position = newPositionZ0;
            _camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            
            Ray ray;
            ray = _camera.ViewportPointToRay(screenEdge);
            float distance;
			if (m_groundPlane.Raycast(ray, out distance))
			{
				Vector3 groundEdge = ray.GetPoint(distance) * 2f;
                x_ratio = groundEdge.x / screenSpaceEdge.x;
                y_ratio = groundEdge.z / screenSpaceEdge.y;
			}
            // Pose is restored before returning; if the ray missed, previous ratios are kept.
            _camera.transform.position = oldPosition;

            _camera.transform.rotation = oldRotate;
            cached_zoom = oldPosition.y;
            UpdateMapBounds();
		}
    }

    /// <summary>
    /// Limits keep half a screen of ground between centre and map edge, e.g. a half width of 10
    /// units gives x 10..82.16, both then shifted by half a tile to 4.88..77.04.
    /// </summary>
    void UpdateMapBounds()
    {
        min_world_camera_pos.y = minZoom;
        max_world_camera_pos.y = maxZoom;

        min_world_camera_pos.x = (_camera.pixelWidth / 2f) * x_ratio;
        max_world_camera_pos.x = (mapTiles.x * tileSize) - min_world_camera_pos.x;

        min_world_camera_pos.z = (_camera.pixelHeight / 2f) * y_ratio;
        max_world_camera_pos.z = (mapTiles.y * tileSize) - min_world_camera_pos.z;

        float scalar = tileSize / 2;
        min_world_camera_pos.z -= scalar;
        max_world_camera_pos.z -= scalar;

        min_world_camera_pos.x -= scalar;
        max_world_camera_pos.x -= scalar;

        // Twist tightens limits more the lower the camera, e.g. height 27.5 gives (22.5/45) × 1.5
        // = 0.75, pulling max z in 7.5, each x limit 3.75, and lowering min z 1.875.
        if (m_zoomTwist)
        {
            float twistRange = (maxZoom - minZoom);
            float twistDone = (maxZoom - _camera.transform.position.y) / twistRange;
            twistDone *= 1.5f;
            if (twistDone > 1) { twistDone = 1; }
            float scalarX = 10;

            max_world_camera_pos.z -= (scalarX * twistDone);
            max_world_camera_pos.x -= scalarX * .5f * twistDone;
            min_world_camera_pos.x += scalarX * .5f * twistDone;
            min_world_camera_pos.z -= 2.5f * twistDone;
        }
    }


    /// <summary>
    /// Each axis above max moves halfway back per call, so an excess of 4 becomes 2, then 1, easing
    /// instead of snapping.
    /// </summary>
    private Vector3 SoftMin(Vector3 pos, Vector3 max) {
        if (pos.x > max.x) { pos.x = (max.x + pos.x) * .5f; }
        if (pos.y > max.y) { pos.y = (max.y + pos.y) * .5f; }
        if (pos.z > max.z) { pos.z = (max.z + pos.z) * .5f; }
        return pos;
    }

    private Vector3 SoftMax(Vector3 pos, Vector3 min) {
        if (pos.x < min.x) { pos.x = (min.x + pos.x) * .5f; }
        if (pos.y < min.y) { pos.y = (min.y + pos.y) * .5f; }
        if (pos.z < min.z) { pos.z = (min.z + pos.z) * .5f; }
        return pos;
    }

    /// <summary>
    /// Runs at the end of every Update and after zooms, each call halving any overshoot, including
    /// height against the zoom limits.
    /// </summary>
    void ForceCameraInBounds()
    {
        Vector3 pos = _camera.transform.position;
        if (m_enableInputOutsideGUI)
        {
            pos = SoftMin(pos, max_world_camera_pos);
            pos = SoftMax(pos, min_world_camera_pos);
        }
        _camera.transform.position = pos;
        // Pitch comes from height alone and replaces any yaw or roll: 55 degrees at minZoom, 90,
        // straight down, at maxZoom.
        if (m_zoomTwist)
        {
            float maxTwistRot = 35;
            float minTwistRot = 55;
            float twistRange = (maxZoom - minZoom);
            float twistDone = (_camera.transform.position.y - minZoom) / twistRange;
            float twistRot = minTwistRot + twistDone * maxTwistRot;
            var rotTest = Vector3.zero;
            rotTest.x = twistRot;
            _camera.transform.rotation = Quaternion.Euler(rotTest);
            if (TerritoryGUI != null)
            {
                TerritoryGUI.UpdateTags(twistRot, twistDone);
            }
        }

        // Tint factor runs from 0.25 at maxZoom to 1 at minZoom, e.g. 27.5 gives 0.625;
        // Color.white times it scales alpha as well.
        if (m_materials != null) 
        {
            float zoomRange = (maxZoom - minZoom);
            float zoomDone = (maxZoom - _camera.transform.position.y) / zoomRange;
            zoomDone = 0.25f + (0.75f * zoomDone);
            Color newColor = Color.white * zoomDone;
            for (int i = 0; i < m_materials.Count; i++) 
            {
                Material mat = m_materials[i];
                mat.SetColor(AmbientColor, newColor);
            }
        }

	}

    /// <summary>
    /// PokeEvent listeners run synchronously; one that sets a callback has it run with its obj,
    /// followed by a vehicle pop notification built from its vehicle type and reward value.
    /// </summary>
    private void SendPoke(Vector3 position)
    {
        if (ExclusiveObjectManager.HasBlockedObject())
        {
            return;
        }

        PerspTouch perspTouch = new PerspTouch();
        perspTouch.position = position;
        perspTouch.position.z = 0f;

        PokeEvent.Invoke(perspTouch);
        if (perspTouch.callback != null)
        {
            perspTouch.callback(perspTouch.obj);
      
			PROTOCOL.GAME.GS_VEHICLE_POP_NFY kMSG = new PROTOCOL.GAME.GS_VEHICLE_POP_NFY();
					
			kMSG.i16VehicleType = (System.Int16)perspTouch.vehicleType;
			kMSG.i8IsRewardType = System.Convert.ToByte(perspTouch.sendReward);
			
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.PACKET_ID.GS_VEHICLE_POP_NFY, kMSG);
        }       
    }
    /// <summary>
    /// Off stops TouchUpdate, MouseUpdate and bounds clamping, while GUI pans, twist and tint
    /// continue.
    /// </summary>
    public void EnableInputOutsideGUI(bool enable)
    {
        m_enableInputOutsideGUI = enable;
    }
    public bool AllowsInputOutsideGUI()
    {
        return m_enableInputOutsideGUI;
    }
    
}
