/*
 * Runs a boss-intel dialog that swaps the main scene camera for a separate 3D viewer scene, steps
 * through a list of boss character kinds, and shows each one's model, name, role and gang patch.
 * SetComponent builds the list, sets up the viewer scene, hides the gang and HUD dialogs and
 * registers a rotation input layer, and OnClose undoes each of those steps. A selection goes from
 * SetBossInfo or the prev/next buttons to Refresh and then MakeCharFromUI, which requests an
 * asynchronous bundle load. That load's callback, OnLoadedSurvivor, positions the model, and
 * Initialize3dModel finds the transform handed to the input layer. ResetCamera starts an eased
 * camera move that Update advances each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class IntelBossesDlg_UGUI : Form_UGUI, ObjectRotationDlg_Interface
{
	IntelBossesDlg_Controls m_controls;

	/// <summary>
	/// Index into m_charKindList of the boss on display; Refresh, ResetCamera and Initialize3dModel
	/// all index the list with it, so it has to be in range whenever they run.
	/// </summary>
	int m_selectedCharKindIndex = 0;
	/// <summary>
	/// Filled by BuildCharKindList, ordered by gang first and then by the order of the char kind
	/// table.
	/// </summary>
	List<NrCharKindInfo> m_charKindList = new List<NrCharKindInfo>();
	Vector3 MANAGE_SURVIVORS_SCENE_POSITION = new Vector3(220.0f, -40.0f, 102.0f);
	/// <summary>
	/// Transform of the loaded model that Initialize3dModel matched by name; the rotation input
	/// gets it through GetSelectedTransform.
	/// </summary>
	Transform m_selectedTransform = null;
	/// <summary>
	/// Cache of created model roots keyed by char kind, passed as a long; AddCharFromSolID keeps
	/// the first object stored for a key.
	/// </summary>
	Dictionary<long, GameObject> m_dicSolChar = new Dictionary<long, GameObject>();
	/// <summary>
	/// Receives the ids copied in OnLoadedSurvivor and is exposed through MakeUpCharInfo.
	/// </summary>
	SurvivorPositioningSetCharInfo m_MakeUpCharInfo = new SurvivorPositioningSetCharInfo();

	float m_fAnimDuration = 0.3f;
	float m_fAnimStartTime;
	float m_nShardsPrev;
	float m_nShards;

	// Etc	
	GameObject m_goMainCamera;
	GameObject m_goSceneRoot;
	GameObject m_goSoldierBatchCharRoot;
	GameObject m_goSurvivorSlot;

	int m_cameraIndex;

	// Camera Transition
	private const float INNER_CAM_TRANSITION_SECS = 1.0f;
	/// <summary>
	/// True while UpdateCamera is moving the camera toward the end pose that ResetCamera set.
	/// </summary>
	bool m_bIsInnerCamTransitionOn;
	float m_innerCamTransitionStartTime;
	Vector3 m_innerCamTransitionStartPos;
	Vector3 m_innerCamTransitionEndPos;
	Quaternion m_innerCamTransitionStartRot;
	Quaternion m_innerCamTransitionEndRot;

	Vector3 m_camPrevPos;
	Quaternion m_camPrevRot;
	float m_camPrevFov;

	/// <summary>
	/// Ambient intensity saved in SetComponent and written back in OnClose.
	/// </summary>
	float m_lightingPrevAmbientIntensity;

	/// <summary>
	/// Input layer registered with the input manager while the dialog is shown; null means no layer
	/// is registered, which Show and Hide check so the layer is never added or removed twice.
	/// </summary>
	public ObjectRotationDlg_Input m_input;

	public SurvivorPositioningSetCharInfo MakeUpCharInfo
	{
		get { return m_MakeUpCharInfo; }
	}

	public override void InitializeComponent ()
	{
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel("Mobile/GUI/Survivors/Intel_Bosses", FormLayer_UGUI.MAIN);
		m_controls = Panel.GetComponent<IntelBossesDlg_Controls>();

        // Touch input also drives the mouse API, which the mouse button check in OnLoadedSurvivor
        // reads; OnClose turns this off again.
        Input.simulateMouseWithTouches = true;
	}

	public override void SetComponent ()
	{
		m_controls.m_btnBack.onClick.AddListener (() => OnClickBack ());
		m_controls.m_btnClose.onClick.AddListener (() => OnClickClose ());
		
		m_controls.m_btnPrev.onClick.AddListener (() => OnClickPrevSurvivor ());
		m_controls.m_btnNext.onClick.AddListener (() => OnClickNextSurvivor ());

		// Built before anything else so the prev/next buttons and SetBossInfo have kinds to index.
		BuildCharKindList ();

		// 기존 씬 뷰어의 카메라 끈다.
		m_goMainCamera = GameObject.Find ("Main Camera");
		// The viewer scene's own camera renders instead; OnClose reactivates this one.
		m_goMainCamera.SetActive (false);

		UnityEngine.Object goResource = UnityEngine.Resources.Load ("Mobile/GUI/Survivors/Intel_Boss_Scene");
		m_goSceneRoot = UnityEngine.Object.Instantiate (goResource) as GameObject;
		m_goSceneRoot.transform.localPosition = MANAGE_SURVIVORS_SCENE_POSITION;
		
		m_goSurvivorSlot = m_goSceneRoot.transform.FindChild ("bv_character_slot").gameObject;

		GameObject innerCamera = m_goSceneRoot.transform.FindChild ("bv_camera_root/Camera").gameObject;
		innerCamera.SetActive (true);
		
		m_lightingPrevAmbientIntensity = RenderSettings.ambientIntensity;
		// The value saved just above is restored in OnClose.
		RenderSettings.ambientIntensity = 0.5f;
		
		IntelGangsDlg_UGUI IntelGangdlg = NrTSingleton<FormsManager_UGUI> .Instance.GetForm (G_ID_UGUI .INTEL_GANGS_DLG ) as IntelGangsDlg_UGUI;
		if (IntelGangdlg != null) {
			// The gang dialog and HUD stay hidden while the boss view is up; OnClose shows both
			// again.
			IntelGangdlg.Hide ();
		}

		Main_HUD_Dlg_UGUI main_HudDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if (main_HudDlg != null)
		{
			main_HudDlg.Hide();
		}

		// Input
		m_input = new ObjectRotationDlg_Input (this);
		// Through this layer ObjectRotationDlg_Input reaches GetRectTouch and
		// GetSelectedTransform.
		NrTSingleton<NrMainSystem>.Instance.GetInputManager().AddInputCommandLayer(m_input);

        m_controls.m_rectTouchBtn.onClick.AddListener(() => OnClickSurvivor3DModel());
    }

    public override void Hide()
    {
        // Hide and Show only drop and re-add the input layer; the viewer scene, cameras and
        // lighting stay as they are until OnClose.
        base.Hide();

        if (m_input != null)
        {
            NrTSingleton<NrMainSystem>.Instance.GetInputManager().RemoveInputCommandLayer(m_input);
            m_input = null;
        }
    }

    public override void Show()
    {
        base.Show();

        if (m_input == null)
        {
            m_input = new ObjectRotationDlg_Input(this);
            NrTSingleton<NrMainSystem>.Instance.GetInputManager().AddInputCommandLayer(m_input);
        }
    }

	public override void OnClose ()
	{
		// Teardown mirrors SetComponent: dialogs shown again, main camera back, inner camera off,
		// ambient restored, viewer scene destroyed, input layer removed.
		base.OnClose ();
		
		IntelGangsDlg_UGUI IntelGangdlg = NrTSingleton<FormsManager_UGUI> .Instance.GetForm (G_ID_UGUI.INTEL_GANGS_DLG ) as IntelGangsDlg_UGUI;
		if (IntelGangdlg != null) {
			IntelGangdlg.Show ();
		}

		Main_HUD_Dlg_UGUI main_HudDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if (main_HudDlg != null)
		{
			main_HudDlg.Show();
		}

		m_goMainCamera.SetActive (true);

		GameObject innerCamera = m_goSceneRoot.transform.FindChild ("bv_camera_root/Camera").gameObject;
		innerCamera.SetActive (false);
		
		RenderSettings.ambientIntensity = m_lightingPrevAmbientIntensity;
		
		// Destroying the scene root also removes the model roots, which hang under its character
		// slot.
		UnityEngine.Object.Destroy (m_goSceneRoot);

		// Input
		if (m_input != null)
		{
			NrTSingleton<NrMainSystem>.Instance.GetInputManager().RemoveInputCommandLayer(m_input);
			m_input = null;
		}

        Input.simulateMouseWithTouches = false;
    }

	public override void Update ()
	{
		base.Update ();
		
		UpdateCamera ();
	}

	void OnClickBack ()
	{
		// Closing only this dialog lets OnClose bring the gang dialog back.
		Close ();
	}

	void OnClickClose ()
	{
		// This dialog closes first, and its OnClose shows the gang dialog; that dialog is then
		// closed as well, so both go away.
		Close ();
		
		IntelGangsDlg_UGUI IntelGangdlg = NrTSingleton<FormsManager_UGUI> .Instance.GetForm (G_ID_UGUI.INTEL_GANGS_DLG ) as IntelGangsDlg_UGUI;
		if (IntelGangdlg != null) {
			IntelGangdlg.Close ();
		}
	}

	void OnClickPrevSurvivor ()
	{
		// Wraps around: with 4 bosses, index 0 drops to -1 and becomes 3.
		m_selectedCharKindIndex--;
		if (m_selectedCharKindIndex < 0) {
			m_selectedCharKindIndex = m_charKindList.Count - 1;
		}
		Refresh();
	}

	void OnClickNextSurvivor ()
	{
		// Wraps from the last index back to 0.
		m_selectedCharKindIndex++;
		if (m_selectedCharKindIndex >= m_charKindList.Count) {
			m_selectedCharKindIndex = 0;
		}
		Refresh();
	}

	void UpdateCamera ()
	{
		if (m_bIsInnerCamTransitionOn) {
			
			// Seconds elapsed since ResetCamera started the move.
			float deltaTime = Time.time - m_innerCamTransitionStartTime;
			
			GameObject innerCamera = m_goSceneRoot.transform.FindChild ("camera_root").gameObject;
			
			if (deltaTime <= INNER_CAM_TRANSITION_SECS) {
				
				deltaTime = deltaTime / INNER_CAM_TRANSITION_SECS;
				// Smootherstep 6t^5 - 15t^4 + 10t^3 eases in and out: t = 0.25 gives about 0.104,
				// t = 0.5 gives 0.5, t = 1 gives 1.
				deltaTime = deltaTime * deltaTime * deltaTime * ( deltaTime * ( 6.0f * deltaTime - 15.0f ) + 10.0f);
								
				// With INNER_CAM_TRANSITION_SECS at 1.0, this second division leaves the eased
				// value unchanged.
				Vector3 lerpPos = Vector3.Lerp (m_innerCamTransitionStartPos, m_innerCamTransitionEndPos, deltaTime / INNER_CAM_TRANSITION_SECS);
				innerCamera.transform.localPosition = lerpPos;
				
				Quaternion lerpRot = Quaternion.Lerp (m_innerCamTransitionStartRot, m_innerCamTransitionEndRot, deltaTime / INNER_CAM_TRANSITION_SECS);
				innerCamera.transform.localRotation = lerpRot;
				
			} else {
				
				// Once the duration has passed, the camera snaps to the exact end pose and the
				// transition stops.
				innerCamera.transform.localPosition = m_innerCamTransitionEndPos;
				innerCamera.transform.localRotation = m_innerCamTransitionEndRot;
				
				// 카메라 모션 끝.
				m_bIsInnerCamTransitionOn = false;
			}
		}
	}

	public void ResetCamera()
	{
		// The target camera pose and transition type come from per-kind profile data.
		NrCharKindInfo CHARKIND = m_charKindList[m_selectedCharKindIndex];
		
		//프로필 뷰 기준
		Vector3 camPos = NrTSingleton<CameraInfo_Manager> .Instance.GetProfilePos (CHARKIND.GetCharKind());
		
		Vector3 camRot = NrTSingleton<CameraInfo_Manager> .Instance.GetProfileRot (CHARKIND.GetCharKind());
		
		byte moveType = NrTSingleton<CameraInfo_Manager> .Instance.GetProfileTransitionType (CHARKIND.GetCharKind());

		GameObject innerCamera = m_goSceneRoot.transform.FindChild ("camera_root").gameObject;

		// The start pose is wherever the camera is now, so a call made during a running transition
		// continues from that point.
		m_bIsInnerCamTransitionOn = true;
		m_innerCamTransitionStartTime = Time.time;
		m_innerCamTransitionStartPos = innerCamera.transform.localPosition;
		m_innerCamTransitionEndPos = camPos;
		m_innerCamTransitionStartRot = innerCamera.transform.localRotation;
		m_innerCamTransitionEndRot.eulerAngles = new Vector3 (camRot.x, camRot.y, camRot.z);
		// 인터폴레이션이 진행되지 않도록, 타입이 0이면 즉시 끝나도록 한다.
		if (moveType == 0) {
			// Moving the start time back by one second, the full duration, makes UpdateCamera
			// treat the move as complete and place the camera at the end pose at once.
			m_innerCamTransitionStartTime--;
		}
	}

	/// <summary>
	/// Goes gang by gang, appending every char kind that has a fixed attribute flag, whose
	/// upper-cased name lacks "TBA-", and whose info's GANG equals that gang's code; the list is
	/// not cleared first, so each call appends again.
	/// </summary>
	void BuildCharKindList ()
	{
		List<NrGangInfo> gangInfoList = NrTSingleton<NrGangInfoManager> .Instance.GetGangList ();
		for (int i = 0; i < gangInfoList.Count; ++i) {
			NrGangInfo gangInfo = gangInfoList [i];
			if (gangInfo != null) {
				NrCharKindInfo[] charKindInfoArray = NrTSingleton<NrCharKindInfoManager> .Instance.GetCharKindInfoArray ();
				foreach (NrCharKindInfo charKindInfo in charKindInfoArray) {
					// The null checks on the kind and its info come before GetName and the GANG
					// read, so such kinds are skipped rather than dereferenced.
					if (charKindInfo != null && charKindInfo.IsATB (1152921504606846976) == true && 
						!charKindInfo.GetName ().ToUpper().Contains ("TBA-") && charKindInfo.GetCHARKIND_INFO () != null && 
						charKindInfo.GetCHARKIND_INFO().GANG == gangInfo.GetCode ()) {
						m_charKindList.Add (charKindInfo);
					}
				}
			}
		}
	}

	public void SetBossInfo (NrCharKindInfo selectedCharKind)
	{
		// The given kind's position in the list becomes the selection before Refresh reads it.
		m_selectedCharKindIndex = m_charKindList.IndexOf (selectedCharKind);

		int equipWeapon = 0;
		CHARKIND_PAIRINGINFO charKindPairInfo = selectedCharKind.GetCHARKIND_PAIRINGINFO ();
		if (charKindPairInfo != null) {
			equipWeapon = charKindPairInfo.WEAPON_UNIQUE;
		}

		Refresh ();
	}

	void Refresh ()
	{
		int nWeaponItemUnique = 0;

		// A model is built only when none is cached for this char kind; the labels and gang patch
		// are updated either way.
		NrCharKindInfo CHARKIND = m_charKindList [m_selectedCharKindIndex];
		CHARKIND_PAIRINGINFO charKindPairInfo = CHARKIND.GetCHARKIND_PAIRINGINFO ();
		if (GetCharFromSolID (CHARKIND.GetCharKind()) == null) {
			if (charKindPairInfo != null) {
				// The weapon unique comes from the pairing info and stays 0 when there is none.
				nWeaponItemUnique = charKindPairInfo.WEAPON_UNIQUE;
			}
			MakeCharFromUI (CHARKIND.GetCharKind(), nWeaponItemUnique);
		} 

		m_controls.m_txtBossName.text = CHARKIND.GetName();
		m_controls.m_txtBossDescription.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(CHARKIND.GetCHARKIND_INFO().TEXTKEY_DESC);

		string colorCode = CHARKIND.GetCHARKIND_CLASSINFO().CLASSCODE;
		// The role text is the RPS type text, a space, then the subclass text, coloured by the
		// class code.
		m_controls.m_txtBossRole.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromRPS(CHARKIND.GetCHARKIND_INFO().nRPSType) + " " + NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(CHARKIND.GetCHARKIND_INFO().TEXTKEY_SUBCLASS);
		m_controls.m_txtBossRole.color = SpriteSheetCommon.GetClassColor(colorCode);

		ItemTexture_UGUI gangPatchTexture = m_controls.m_goBossGangPatch.GetComponent<ItemTexture_UGUI>();
		if(gangPatchTexture == null)
		{
			// The patch component is added on first use and reused afterwards.
			gangPatchTexture = m_controls.m_goBossGangPatch.AddComponent<ItemTexture_UGUI>();
		}
		string gangAbbrev = CHARKIND.GetCHARKIND_INFO().GANG;
		gangPatchTexture.SetGangPatchImageTexture(gangAbbrev);
	}

	/// <summary>
	/// Replaces the displayed model: the previous batch root is destroyed and the last survivor
	/// unloaded before a fresh root goes under the slot.
	/// </summary>
	public void MakeCharFromUI (int nCharKind, int nWeaponItemUnique)
	{
		if (m_goSoldierBatchCharRoot != null) {
			UnityEngine.Object.Destroy (m_goSoldierBatchCharRoot);

			SurvivorHelper.UnloadLastSurvivor();
		}

		m_goSoldierBatchCharRoot = new GameObject ("SoldierBatchCharRoot");
		m_goSoldierBatchCharRoot.transform.parent = m_goSurvivorSlot.transform;

		// When a model is already cached for the kind, a notify text is posted and the method
		// returns, leaving the new root empty.
		GameObject charRoot = GetCharFromSolID (nCharKind);
		if( charRoot != null)
		{
			string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("511");
			Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.INFO_1);

			return;
		}

		NrCharKindInfo kindInfo = NrTSingleton<NrCharKindInfoManager> .Instance.GetCharKindInfo (nCharKind);
		if (kindInfo != null) {

			string stBundlePath = string.Empty;
			// Attribute flag 1 picks the "Char/Player/" bundle folder; otherwise "characters/" is
			// used.
			if (kindInfo.IsATB (1)) {
				stBundlePath = "Char/Player/" + kindInfo.GetBundlePath ();
			} else {
				stBundlePath = "characters/" + kindInfo.GetBundlePath ();
			}

			// Stored scale is in tenths: a value of 12 gives 1.2 on every axis.
			float fScale = ((float)kindInfo.GetScale () / 10.0f);
			fScale *= 1.0f;

			GameObject goCharRoot = new GameObject (nCharKind.ToString());
			goCharRoot.transform.parent = m_goSoldierBatchCharRoot.transform;
			goCharRoot.transform.localScale = new Vector3 (fScale, fScale, fScale);

			// Registered before the load so Refresh sees the kind as built while the load is still
			// pending.
			AddCharFromSolID(nCharKind, goCharRoot);

			SurvivorPositioningSetCharInfo batchSetCharInfo = new SurvivorPositioningSetCharInfo ();
			batchSetCharInfo.m_goCharRoot = goCharRoot;
			// SolID 0 sends OnLoadedSurvivor down its branch that builds a temporary soldier info.
			batchSetCharInfo.m_SolID = 0;
			batchSetCharInfo.m_CharKind = nCharKind;
			batchSetCharInfo.m_SolGrade = 1;
			batchSetCharInfo.m_FriendPersonID = 0;
			batchSetCharInfo.m_FriendCharKind = 0;

			// The whole path, prefix included, is lower-cased before the request.
			stBundlePath = stBundlePath.ToLower ();
			SurvivorHelper.RequestLoadSurvivorByCharKind (stBundlePath, batchSetCharInfo, OnLoadedSurvivor);
		}
	}

	/// <summary>
	/// Bundle-load callback; a null object ends it with nothing changed.
	/// </summary>
	void OnLoadedSurvivor (GameObject loadedSurvivorObj, SurvivorPositioningSetCharInfo batchSetCharInfo)
	{
		if (loadedSurvivorObj == null)
			return;

		MakeUpCharInfo.m_SolID = batchSetCharInfo.m_SolID;
		MakeUpCharInfo.m_FriendPersonID = batchSetCharInfo.m_FriendPersonID;
		MakeUpCharInfo.m_FriendCharKind = batchSetCharInfo.m_FriendCharKind;
		MakeUpCharInfo.m_nObjectid = batchSetCharInfo.m_nObjectid;

		// Animation 이 Playing 되는 데 Animation Culling 처리
		Animator animator = loadedSurvivorObj.GetComponentInChildren<Animator> ();
		// Only the first Animator found in the loaded hierarchy is switched off.
		if (animator != null) {
			animator.enabled = false;
		}

		// Init runs only while the primary mouse button, or a touch through
		// simulateMouseWithTouches, is not held.
		if (Input.GetMouseButton (0) == false) {			
			MakeUpCharInfo.Init ();
		}
		
		loadedSurvivorObj.layer = LayerMask.NameToLayer ("SURVIVOR_VIEWER");
		NkUtil.SetAllChildLayer (loadedSurvivorObj, LayerMask.NameToLayer ("SURVIVOR_VIEWER"));
		
		NkSoldierInfo sinfo = null;
		// A positive SolID looks up the player's soldier and returns before Initialize3dModel if
		// it is missing; otherwise a temporary soldier info gets the friend char kind.
		if (batchSetCharInfo.m_SolID > 0) {
			NrPersonInfoUser userInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo (1) as NrPersonInfoUser;
			sinfo = userInfo.GetSoldierInfoFromSolID (batchSetCharInfo.m_SolID);
			if (sinfo == null) {
				return;
			}
		} else {
			sinfo = new NkSoldierInfo ();
			sinfo.SetCharKind (batchSetCharInfo.m_FriendCharKind);
		}
		
		int nCharKind = 0;
		nCharKind = sinfo.GetCharKind ();
		NrCharKindInfo kindInfo = null;
		kindInfo = sinfo.GetCharKindInfo ();

		Initialize3dModel (loadedSurvivorObj);
	}

	public void AddCharFromSolID(long SolID, GameObject goObject)
	{
		// An existing key keeps its first object; later adds for the same key are ignored.
		if (!m_dicSolChar.ContainsKey(SolID))
		{
			m_dicSolChar.Add(SolID, goObject);
		}
	}
	
	public GameObject GetCharFromSolID(long SolID)
	{
		if (m_dicSolChar.ContainsKey(SolID))
		{
			return m_dicSolChar[SolID];
		}
		// Unknown keys give null, which Refresh takes to mean the model still has to be built.
		return null;
	}

	public void Initialize3dModel (GameObject goRoot)
	{		
		// GetComponentInChildren on the parent also checks the parent itself; the first terrain
		// follower found is disabled before the transforms are reset.
		TsPositionFollowerTerrain aposTerrain = goRoot.transform.parent.gameObject.GetComponentInChildren<TsPositionFollowerTerrain > ();
		if (aposTerrain != null) {
			aposTerrain.enabled = false;
		}

		// The model, its "master" child and the batch root are all reset to the slot's origin.
		goRoot.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
		goRoot.transform.localEulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);
		goRoot.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		
		Transform trans = goRoot.transform.FindChild ("master");
		if (trans != null) {
			trans.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
		}
		
		m_goSoldierBatchCharRoot.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);

		NrCharKindInfo charInfo = m_charKindList [m_selectedCharKindIndex];
		string name = string.Empty;
		// Expected clone name: from "characters/abc_mobile" the last segment "abc_mobile" is cut
		// at its last underscore, giving "abc(Clone)"; a segment without "_mobile" is kept whole.
		name = charInfo.GetBundlePath ().ToLower ();
		name = name.Substring (name.LastIndexOf ("/") + 1);
		if( name.Contains("_mobile") )
		{
			name = name.Substring(0,name.LastIndexOf ("_"));
		}
		name += "(Clone)";
		
		// The search includes inactive children and the first match wins; with no match,
		// m_selectedTransform keeps its earlier value.
		Transform[] childList = m_goSoldierBatchCharRoot.GetComponentsInChildren<Transform> (true);
		for (int i = 0; i < childList.Length; ++i) {
			Transform obj = childList [i];
			if( obj.name == name ) 
			{
				m_selectedTransform = obj;
				break;
			}
		}
	}

    public RectTransform GetRectTouch()
    {
        // Screen area the rotation input uses for touches.
        return m_controls.m_rectTouch;
    }

    public Transform GetSelectedTransform()
    {
        return m_selectedTransform;
    }

    public void OnClickSurvivor3DModel()
    {
       
    }
}
