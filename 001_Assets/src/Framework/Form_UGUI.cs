/*
 * Base class for one UGUI window. A subclass builds its panel in InitializeComponent, usually
 * through InstantiatePanel, which parents the panel under a manager layer and caches the root
 * Animator; SetComponent then wires the child widgets. FormsManager_UGUI calls InitializeForm and
 * OnLoad, then Update each frame, and it does the real removal in CloseForm. Close(true) can defer
 * that removal: it plays the pop-out Animator state, and Update calls CloseForm once that state
 * has finished. MoveCamera shrinks the main camera's viewport beside the panel every frame until
 * RestoreCamera, which Hide and OnClose call, writes the saved rect back.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////////// class : Form_UGUI
public abstract class Form_UGUI
{
    GameObject panel = null;
    Animator dlgAnimator = null;
    int showSceneType = UnityForms.FormsManager.FORM_TYPE_POPUP;
    /// <summary>
    /// When true, the manager's CloseForm only hides this form and keeps it loaded, and LoadForm
    /// shows it again instead of creating a new one.
    /// </summary>
    bool bShowHide = false;
    /// <summary>
    /// When false, CloseAll and CloseAllExcept called with isSceneChange leave this form open.
    /// </summary>
    bool changeSceneDestroy = true;

    
    /// <summary>
    /// Animator state hash checked by Close and Update; SetPopoutStateName or SetPopoutStateHash
    /// replace it for one form.
    /// </summary>
    static readonly int defaultPopupOutStateName = Animator.StringToHash("popup_out");

    int windowID;
    G_ID_UGUI originalID;
    /// <summary>
    /// When true, the manager calls Update even while the panel is inactive.
    /// </summary>
    bool alwaysUpdate = false;

    FormLayer_UGUI m_layer = FormLayer_UGUI.MAIN;

    Camera m_camera = null;
    bool m_panelCamera = false;
    bool m_panelCameraLeft = false;
    /// <summary>
    /// Viewport saved by MoveCamera so that RestoreCamera can put it back.
    /// </summary>
    Rect m_originalCameraRect;
    CanvasRenderer m_panelRenderer = null;
    Canvas m_panelCanvas = null;

    int popupOutStateName = defaultPopupOutStateName;

    /// <summary>
    /// Set by Close(true) and cleared once Update sees the pop-out state finish, so CloseForm runs
    /// once per animated close.
    /// </summary>
    protected bool m_animateOut = false;

    public abstract void InitializeComponent();   // 컴포넌트 초기화

    
    public virtual void Show()
    {
        if (null != Panel)
        {
            Panel.SetActive(true);
        }
    }

    public virtual void Hide()
    {
        if (null != Panel)
        {
            Panel.SetActive(false);
        }

        // Puts back the main camera viewport saved by MoveCamera, if MoveCamera was called.
        RestoreCamera();
    }

    public virtual void OnLoad()
    {
    }

    public virtual void OnClose()
    {
        RestoreCamera();
    }

    public virtual void Close()
    {
        Close(true);
    }

    public virtual void Close(bool animateOut)
    {
        m_animateOut = animateOut;
        // The close is animated only when requested, when an Animator was found on the panel root
        // and when layer 0 has the pop-out state. Otherwise the manager closes the form at once;
        // on the animated path, removal is left to Update.
        if (m_animateOut && null != dlgAnimator && dlgAnimator.HasState(0, popupOutStateName))
        {
            dlgAnimator.Play(popupOutStateName);
        }
        else
        {
            NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(WindowID);
        }
    }

    public virtual void OnBackButton()
    {
        Close();
    }

    // 창마다 Update에 해줄 작업들이 있을 때 Overriding한다.
    public virtual void Update()
    {
        AnimateCamera();

        // 닫기 애니메이션이 끝나면 창을 닫는다
        if (null != dlgAnimator)
        {
            AnimatorStateInfo aniState = dlgAnimator.GetCurrentAnimatorStateInfo(0);
            // Closes only when the pop-out state is current, has played to its end (normalizedTime
            // 1 or more) and no transition is running, so a blend does not cut the close short.
            if (m_animateOut && popupOutStateName == aniState.shortNameHash &&
               1.0f <= aniState.normalizedTime && false == dlgAnimator.IsInTransition(0))
            {
                // Cleared before CloseForm so that a later frame cannot close the form a second
                // time.
                m_animateOut = false;
                dlgAnimator.StopPlayback();
                NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(WindowID);
            }
        }
    }

    //=========================================================================
    // Do not modify these. Set/Get functions MUST be the same.

    //-------------------------------------------------------------------------
    public  int WindowID
    {
        get { return this.windowID; }
        set { this.windowID = value; }
    }
    public G_ID_UGUI Original_ID
    {
        get { return originalID; }
        set { originalID = value; }
    }
    public GameObject Panel
    {
        get { return panel; }
        set { panel = value; }
    }

    //-------------------------------------------------------------------------
    public bool AlwaysUpdate
    {
        get { return this.alwaysUpdate; }
        set { this.alwaysUpdate = value; }
    }

    //-------------------------------------------------------------------------
    public int ShowSceneType
    {
        get { return this.showSceneType; }
        set { this.showSceneType = value; }
    }

    //-------------------------------------------------------------------------
    public bool ShowHide
    {
        get { return bShowHide; }
        set { bShowHide = value; }
    }

    //=========================================================================
    // User functions

    // Initialize
    public void InitializeForm()
    {
        // The subclass creates the panel first, so SetComponent overrides can look up its
        // children.
        InitializeComponent();   // 해당 객체에서 구현
        SetComponent();
    }
    public virtual void InitData() {}

    public virtual void ChangedResolution() {}

    // Set Component
    public virtual void SetComponent() {}

    //-------------------------------------------------------------------------
    public bool ChangeSceneDestroy
    {
        get { return this.changeSceneDestroy; }
        set { this.changeSceneDestroy = value; }
    }

    public Vector3 GetEffectUIPos(Vector2 ScreenPos)
    {
        // Converts through GUICamera, negates y and puts the fixed effect depth in z.
        Vector3 v3 = GUICamera.ScreenToGUIPoint(ScreenPos);
        v3.y = -v3.y;
        v3.z = UIPanelManager.EFFECT_UI_DEPTH;
        return v3;
    }

    //==============================================================================
    // 기타
    //==============================================================================

    public void ShowSoldierBG()
    {
        if (TsPlatform.IsMobile == true)
        {
        }
    }



	// a form tests true while it exists, as the packet handlers test it
	public static implicit operator bool(Form_UGUI form)
	{
		return form != null;
	}

	/// <summary>
	/// These forward to UnityEngine.Object; DestroyObject ends in the same Object.Destroy call as
	/// Destroy.
	/// </summary>
	public static T Instantiate<T>(T original) where T : Object
	{
		return Object.Instantiate(original);
	}

	public static void Destroy(Object obj)
	{
		Object.Destroy(obj);
	}

	public static void DestroyObject(Object obj)
	{
		Object.Destroy(obj);
	}

	public void InstantiatePanel(string resourcePath, FormLayer_UGUI layer = FormLayer_UGUI.MAIN)
	{
		// instantiate the panel from the resources folder
		Panel = GameObject.Instantiate(Resources.Load(resourcePath)) as GameObject;
		// An instance that is not a GameObject leaves Panel null; the manager's LoadForm and
		// LoadGroupForm then return null for this form.
		if(Panel == null)
        {
			Debug.LogError("Form_UGUI: Unable to create panel");
			return;
		}
		
		// set panel as child of form layer
		SetLayer(layer);

        // check and get Animator if it exists
        CheckAndGetAnimator();
	}

	public void SetLayer(FormLayer_UGUI layer)
	{
		// Parents the panel under the manager's layer object, created on first use, with
		// worldPositionStays false, so the panel keeps its prefab anchors and offsets relative to
		// the layer.
		Panel.transform.SetParent(NrTSingleton<FormsManager_UGUI>.Instance.GetLayerObj(layer).transform, false);
		m_layer = layer;
	}

	public FormLayer_UGUI GetLayer()
	{
		return m_layer;
	}

    // every time we set the Panel repeat it to set the Animator
    void CheckAndGetAnimator()
    {
        if (null == panel)
        {
            return;
        }

        // Only the panel root is searched, so an Animator on a child is not picked up; without
        // one, Close always closes at once.
        dlgAnimator = panel.GetComponent<Animator>();
    }

    public void PlayDlgAnimator(string name)
    {
        if (null == dlgAnimator)
        {
            return;
        }
        
        dlgAnimator.Play(name);
    }

    public void StopDlgAnimator()
    {
        if (null == dlgAnimator)
        {
            return;
        }
        
        dlgAnimator.StopPlayback();
    }

    public void SetPopoutStateHash(int nameHash)
    {
        popupOutStateName = nameHash;
    }

    public void SetPopoutStateName(string name)
    {
        popupOutStateName = Animator.StringToHash(name);
    }

	public void MoveCamera(GameObject panelObj, bool isLeft = false)
	{
		// Captures Camera.main at call time along with its current rect, which RestoreCamera
		// writes back.
		m_camera = Camera.main;

		m_panelCameraLeft = isLeft;
		m_originalCameraRect = m_camera.rect;

		// The first CanvasRenderer below panelObj gives the rectangle that AnimateCamera tracks;
		// the Canvas above it supplies the camera for the screen conversion.
		m_panelRenderer = panelObj.GetComponentInChildren<CanvasRenderer>();
		m_panelCanvas = panelObj.GetComponentInParent<Canvas>();
		m_panelCamera = true;
	}

	public void AnimateCamera()
	{
		// Called from Update every frame while active, so the viewport follows the panel as it
		// moves or animates.
		if (m_panelCamera)
		{
			RectTransform rt = (RectTransform)m_panelRenderer.transform;

			Vector3[] corners = new Vector3[4];
			Vector3[] pos = new Vector3[2];

			rt.GetWorldCorners(corners);

			// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so pos[0] is
			// the panel's left edge and pos[1] its right edge in screen pixels.
			pos[0] = RectTransformUtility.WorldToScreenPoint(m_panelCanvas.worldCamera, corners[1]);
			pos[1] = RectTransformUtility.WorldToScreenPoint(m_panelCanvas.worldCamera, corners[3]);

			Rect r = m_camera.rect;

			// Left mode sets the viewport width to the panel's left edge as a fraction of the
			// screen: a left edge at 1440 on a 1920-wide screen gives width 0.75. Otherwise the
			// viewport's x starts 5 pixels before the panel's right edge.
			if (m_panelCameraLeft)
			{
				float x = pos[0].x;
				x /= Screen.width;
				r.width = x;
			}
			else
			{
				float x = pos[1].x - 5.0f;
				x /= Screen.width;
				r.x = x;
			}
			
			m_camera.rect = r;
		}
	}

	public void RestoreCamera()
	{
		if (m_panelCamera)
		{
			m_camera.rect = m_originalCameraRect;
		}
	}
}
