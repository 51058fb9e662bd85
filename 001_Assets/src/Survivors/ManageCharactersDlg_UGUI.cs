/*
 * Runs the survivor management screen. It builds a sorted list of portraits from owned and ready
 * soldiers, shows the selected one as a 3D model in a separately instantiated scene, and switches
 * between four detail panels (profile, serum, skills, enhance) through toggles. SetComponent
 * borrows the main camera and the ambient lighting, and OnClose puts them back, so the two must
 * stay paired. Selecting a portrait goes through OnClickCharacter into RefreshSelectedSurvivor,
 * which updates labels, lights, patch slots and the camera, and starts an asynchronous model load;
 * while a load is running, only the latest request is queued. Server replies for level-up,
 * enhance, rank-up and unlock arrive through the public Process methods, which settle pending
 * purchase analytics and then rebuild or re-sort the list.
 */
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using eCharImageType = UnityForms.eCharImageType;

/// <summary>
/// The form runs InitializeComponent, then SetComponent, then Update every frame, with Hide and
/// Show possible in between, and OnClose last. Most fields are valid only after SetComponent has
/// run.
/// </summary>
public class ManageCharactersDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Serialized references of the panel prefab, fetched in InitializeComponent and read
	/// throughout, so nothing here works before that call.
	/// </summary>
	private ManageCharactersDlg_Controls m_controls = null;
	/// <summary>
	/// Squad filter. In this class only RESOURCE_NODE changes behaviour, by selecting the
	/// resource-node comparator in SortSolList; every other value falls through to
	/// m_currentSortType.
	/// </summary>
	private enum eSQUAD_TYPE
	{
		eSQUAD_TYPE_ALL = 0,
		eSQUAD_TYPE_CITY = 1,
		eSQUAD_TYPE_ATTACK = 2,
		eSQUAD_TYPE_DEFENSE = 3,
		eSQUAD_TYPE_RESOURCE_NODE = 4,
		eSQUAD_TYPE_QUEST = 5, // For Quest
		eSQUAD_TYPE_MAX = 6
	};

	/// <summary>
	/// Sort order for the portrait list. It starts at BEST_UX, which OnClickCycleSortType neither
	/// enters nor leaves because its switch has no case for it.
	/// </summary>
	private eSORT_TYPE m_currentSortType = eSORT_TYPE.eSORT_TYPE_BEST_UX;
	/// <summary>
	/// Read by SortSolList to choose between the resource-node order and the user sort order.
	/// </summary>
	private eSQUAD_TYPE m_selectedSquadType;
	/// <summary>
	/// Transform of the instantiated model clone, found by name in Initialize3dModel.
	/// GetSelectedTransform returns it, and it is also passed to an open character-obtained dialog.
	/// </summary>
	private Transform m_selectedTransform;
	/// <summary>
	/// Current selection, null until a portrait is first selected. ResetCamera, RefreshPatchSlots
	/// and the bundle-name step of Initialize3dModel read it directly, so they rely on a selection
	/// existing.
	/// </summary>
	private NkSoldierInfo m_selectedSurvivorInfo = null;
	private long m_selectedSurvivorId = 0;
	/// <summary>
	/// The detail panel currently shown, or null. The toggle handlers set it, HideAllMsdExcept and
	/// HidePanelCleanup clear it, and it is refreshed whenever the selection or a server reply
	/// changes the soldier.
	/// </summary>
	private MSDlg_Panel_Base_Control m_pActiveMSD = null;
	/// <summary>
	/// Existing scene object that is deactivated while this screen is open and reactivated in
	/// OnClose, if it was found.
	/// </summary>
	private GameObject m_goGachaSceneRoot = null;
	/// <summary>
	/// Main camera pose and field of view, captured in SetComponent before the camera is reparented
	/// and written back in OnClose.
	/// </summary>
	private Vector3 m_camPrevPos;
	private Quaternion m_camPrevRot;
	private float m_camPrevFov;
	/// <summary>
	/// Ambient intensity saved before SetComponent overrides it and restored in OnClose.
	/// </summary>
	private float m_lightingPrevAmbientIntensity;
	private GameObject m_goMainCamera;
	private GameObject m_goSceneRoot = null;
	/// <summary>
	/// Notification badge inside the portrait that is currently toggled on. Update mirrors its
	/// visibility onto the enhance button's notification object.
	/// </summary>
	private DashboardNotifBadge m_activeSoldierPortraitBadge = null;

	/// <summary>
	/// Soldiers shown in the list. GenerateSurvivorList fills it and SortSolList reorders it in
	/// place; its order sets the portrait order.
	/// </summary>
	private List<NkSoldierInfo> m_survivorList = new List<NkSoldierInfo>();
	/// <summary>
	/// Portrait objects keyed by char kind, not by sol ID, for every non-shard card.
	/// GetSoldierGameObject and GetSoldierIDFromGameObject read this key.
	/// </summary>
	private Dictionary<long, GameObject> m_survivorGameObjects = new Dictionary<long, GameObject>();
	/// <summary>
	/// Portrait objects keyed by sol ID for every card, shard-only ones included. It is used to
	/// reorder siblings and to update a level label without a rebuild.
	/// </summary>
	private Dictionary<long, GameObject> m_dicSolIDToPortraitGO = new Dictionary<long, GameObject>();

	/// <summary>
	/// Local position given to the instantiated scene root in SetComponent.
	/// </summary>
	private Vector3 MANAGE_SURVIVORS_SCENE_POSITION = new Vector3( 220f, -40f, 102f );
	/// <summary>
	/// Chooses the camera pose used by ResetCamera. Only FUSE has its own pose; every other value
	/// uses the profile pose.
	/// </summary>
	private eVIEW_TYPE m_selectedViewType = eVIEW_TYPE.eVIEW_TYPE_SKILLS;
	enum eVIEW_TYPE
	{
		eVIEW_TYPE_DEFAULT = 0,
		eVIEW_TYPE_SKILLS = 1,
		eVIEW_TYPE_FUSE = 2,
		eVIEW_TYPE_PROMOTE = 3,
		eVIEW_TYPE_MAX = 4,
	};

	/// <summary>
	/// Panel slots. The values double as indices into m_vMSDlg and m_vToggle, and COUNT sizes both
	/// arrays.
	/// </summary>
	enum ePANEL_TYPE
	{
		ePANEL_TYPE_PROFILE = 0,
		ePANEL_TYPE_SERUM = 1,
		ePANEL_TYPE_SKILLS = 2,
		ePANEL_TYPE_ENHANCE = 3,
		ePANEL_TYPE_COUNT = 4
	};

	/// <summary>
	/// Detail panels indexed by ePANEL_TYPE. SetComponent fills this array in the same order as
	/// m_vToggle, so the same index names a panel and its matching toggle.
	/// </summary>
	private MSDlg_Panel_Base_Control[] m_vMSDlg = new MSDlg_Panel_Base_Control[(int)ePANEL_TYPE.ePANEL_TYPE_COUNT];

	private Toggle[] m_vToggle = new Toggle[(int)ePANEL_TYPE.ePANEL_TYPE_COUNT];

	/// <summary>
	/// Keys for SubSortSolList. Each value except MAX selects one comparator.
	/// </summary>
	private enum eSORT_TYPE
	{
		eSORT_TYPE_RANK,
		eSORT_TYPE_CLASS,
		eSORT_TYPE_LEVEL,
		eSORT_TYPE_NAME,
		eSORT_TYPE_BEST_UX,
		eSORT_TYPE_MAX
	}

	/// <summary>
	/// 3D character root per sol ID. MakeCharFromUI adds entries and nothing here removes them. An
	/// entry whose object has been destroyed compares equal to null under Unity's overloaded
	/// operator, which is how RefreshSelectedSurvivor decides that a reload is needed.
	/// </summary>
	private Dictionary<long, GameObject> m_dicSolChar = new Dictionary<long, GameObject>();

	/// <summary>
	/// Duration, in seconds, of the camera-root move started by ResetCamera and advanced by
	/// UpdateCamera.
	/// </summary>
	const float INNER_CAM_TRANSITION_SECS = 1.0f;
	/// <summary>
	/// Yaw given to the survivor slot while the recruit camera is shown.
	/// </summary>
	const float RECRUIT_CHARACTER_ANGLE_Y = 210f;

	private int m_cameraIndex = 0;
	/// <summary>
	/// Transition state written by ResetCamera and consumed by UpdateCamera. Start values come from
	/// camera_root's current local pose, so a new transition begins wherever the previous one
	/// stopped.
	/// </summary>
	private bool m_bIsInnerCamTransitionOn = false;
	private float m_innerCamTransitionStartTime = 0;
	private Vector3 m_innerCamTransitionStartPos = new Vector3();
	private Vector3 m_innerCamTransitionEndPos = new Vector3();
	private Quaternion m_innerCamTransitionStartRot = new Quaternion();
	private Quaternion m_innerCamTransitionEndRot = new Quaternion();

	/// <summary>
	/// Parent of the currently loaded 3D character. It is destroyed and recreated on every
	/// MakeCharFromUI call.
	/// </summary>
	private GameObject m_goSoldierBatchCharRoot = null;
	/// <summary>
	/// The scene's character_slot. Its rotation is changed for the recruit view and restored
	/// afterwards.
	/// </summary>
	private GameObject m_goSurvivorSlot = null;

	/// <summary>
	/// Receives the IDs of the most recently loaded character in OnLoadedSurvivor; the
	/// MakeUpCharInfo property exposes it read-only.
	/// </summary>
	SurvivorPositioningSetCharInfo m_MakeUpCharInfo = new SurvivorPositioningSetCharInfo();
	public SurvivorPositioningSetCharInfo MakeUpCharInfo
	{
		get { return m_MakeUpCharInfo; }
	}

	/// <summary>
	/// Both point into the instantiated scene. Between OnScreenWipe and OnCharacterObtainedClosed
	/// the recruit camera replaces the main camera.
	/// </summary>
	private GameObject m_goRecruitCharacterSlot = null;
	private GameObject m_goRecruitCharacterCamera = null;

	// For input
	public ManageCharactersDlg_Input	m_input;
	/// <summary>
	/// Callbacks added to each portrait Toggle in RefreshList, stored per toggle and cleared with
	/// the portraits on every rebuild.
	/// </summary>
	private Dictionary<Toggle, UnityEngine.Events.UnityAction<bool>> m_dicSoldierToggleToCallback = new Dictionary<Toggle, UnityEngine.Events.UnityAction<bool>>();

	/// <summary>
	/// True from the moment MakeCharFromUI requests a load until the load callback finishes. While
	/// it is set, new model requests go to m_queuedSurvivorInfo instead of starting a second load.
	/// </summary>
	private bool m_isLoadingCharacter = false;
	/// <summary>
	/// Latest survivor requested during a load. Each new request overwrites it, so only the last
	/// one is loaded when the current load ends.
	/// </summary>
	private NkSoldierInfo m_queuedSurvivorInfo = null;
	/// <summary>
	/// Slot rotation saved before turning to the recruit angle; OnCharacterObtainedClosed restores
	/// it.
	/// </summary>
	private Vector3 m_eulerAnglesBeforeRecruit;
	/// <summary>
	/// Set when OnScreenWipe happens during a load, so that Initialize3dModel applies the recruit
	/// angle once the model exists.
	/// </summary>
	private bool m_bWantsRecruitAngleAfterLoad = false;

	/// <summary>
	/// Char kind last reported as a screen view. The value -1 means none yet, so the first
	/// selection always pushes a view.
	/// </summary>
	private int m_currentCharKind = -1;

	public RectTransform GetRectTouch()
	{
		return m_controls.m_rectTouch;
	}

	/// <summary>
	/// Loads the panel prefab into the main layer and caches its controls, which SetComponent
	/// depends on. It also turns on touch-to-mouse simulation, which OnClose turns off.
	/// </summary>
	public override void	InitializeComponent()
	{
		ShowSceneType	= UnityForms.FormsManager.FORM_TYPE_MAIN;

		InstantiatePanel( "Mobile/GUI/Survivors/Manage_Survivors_NEW" , FormLayer_UGUI.MAIN );

		m_controls = Panel.GetComponent< ManageCharactersDlg_Controls >();

		Input.simulateMouseWithTouches	= true;
	}

	/// <summary>
	/// Wires the UI and builds the 3D viewing setup. The order matters: the original camera and
	/// lighting settings must be saved before they are changed, and the survivor list must be
	/// generated before RefreshList builds portraits and selects one.
	/// </summary>
	public override void	SetComponent()
	{
		PlayerWalletDlg_UGUI.ShowWallet();

		// Paired with the RemoveListener in OnClose. A new shard rebuilds the list and refreshes
		// the selection.
		SoldierEvents.s_soldierShardObtainedEvent.AddListener ( OnSoldierShardObtained );

		m_vMSDlg[0] = m_controls.m_msdProfile;
		m_vMSDlg[1] = m_controls.m_msdSerum;
		m_vMSDlg[2] = m_controls.m_msdSkills;
		m_vMSDlg[3] = m_controls.m_msdEnhance;

		m_vToggle[0] = m_controls.m_tglProfile;
		m_vToggle[1] = m_controls.m_tglSerum;
		m_vToggle[2] = m_controls.m_tglSkills;
		m_vToggle[3] = m_controls.m_tglEnhance;

		// Every panel gets HidePanelCleanup as its hide callback, so the toggle and camera can
		// follow when the active panel hides.
		for (int i = 0; i < m_vMSDlg.Length; i++)
		{
			m_vMSDlg[i].m_hideCallback = HidePanelCleanup;
		}

		m_controls.m_btnClose.onClick.AddListener( OnClickClose );

		m_controls.m_tglProfile.onValueChanged.AddListener( OnToggleProfile );
		m_controls.m_tglSerum.onValueChanged.AddListener( OnToggleSerum );
		m_controls.m_tglSkills.onValueChanged.AddListener( OnToggleSkills );
		m_controls.m_tglEnhance.onValueChanged.AddListener( OnToggleEnhance );

		m_controls.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32810");

		m_controls.m_btnHardCurrency.onClick.AddListener( OnClickHardCurrency );
		m_controls.m_btnSoftCurrency.onClick.AddListener( OnClickSoftCurrency );

		// Templates stay hidden and only their clones are shown. RefreshList and RefreshPatchSlots
		// skip the templates by reference when clearing.
		m_controls.m_goCharacterTemplate.SetActive( false );
		m_controls.m_goShardTemplate.SetActive( false );
		m_controls.m_goReadyTemplate.SetActive( false );

		m_controls.m_objPatchLocked.SetActive( false );
		m_controls.m_objPatchEmpty.SetActive( false );
		m_controls.m_objPatchAllocated.SetActive( false );

		// Found by name, and later steps use it directly, so the scene must contain an object
		// named Main Camera.
		m_goMainCamera = GameObject.Find("Main Camera");

		UnityEngine.Object  prefab = Resources.Load("Mobile/GUI/Survivors/Manage_Survivors_Scene");

		// The scene root belongs to this dialog and is destroyed in OnClose.
		m_goSceneRoot = UnityEngine.Object.Instantiate(prefab) as GameObject;

		m_goSceneRoot.transform.localPosition = MANAGE_SURVIVORS_SCENE_POSITION;

		m_goSurvivorSlot = m_goSceneRoot.transform.FindChild("character_slot").gameObject;

		// save the original main camera settings.
		m_camPrevPos = m_goMainCamera.transform.localPosition;
		m_camPrevRot = m_goMainCamera.transform.localRotation;
		m_camPrevFov = m_goMainCamera.GetComponent<Camera>().fieldOfView;
		m_goGachaSceneRoot = GameObject.Find("gacha_scene");
		// Hidden only if present; OnClose makes the same null check before reactivating it.
		if (m_goGachaSceneRoot != null) {
			m_goGachaSceneRoot.SetActive(false);
		}

		// Same object that is later stored in m_goRecruitCharacterCamera; it starts disabled.
		var renderTextureGO = m_goSceneRoot.transform.FindChild("camera_root/gacha_character_camera").gameObject;
		renderTextureGO.SetActive(false);

		// The main camera is moved under camera_root with a zero local pose, so from here on
		// ResetCamera and UpdateCamera steer it by moving camera_root. Its touch camera component
		// is disabled meanwhile and re-enabled in OnClose.
		m_goMainCamera.transform.parent = m_goSceneRoot.transform.FindChild("camera_root");
		m_goMainCamera.transform.localPosition = Vector3.zero;
		m_goMainCamera.transform.localRotation = Quaternion.identity;
		m_goMainCamera.GetComponent<PerspTouchCamera>().enabled = false;
		// The field of view is fixed at 35 for the viewer; the saved value is restored in OnClose.
		m_goMainCamera.GetComponent<Camera>().fieldOfView = 35f;

		// save the original lighting settings
		m_lightingPrevAmbientIntensity = RenderSettings.ambientIntensity;

		// change the lighting setting
		RenderSettings.ambientIntensity = 0.5f;

		// The recruit slot and recruit camera start hidden. Only the recruit flow in OnScreenWipe
		// enables the camera.
		m_goRecruitCharacterSlot = m_goSceneRoot.transform.FindChild("gacha_character_slot").gameObject;
		m_goRecruitCharacterSlot.SetActive(false);
		m_goRecruitCharacterCamera = m_goSceneRoot.transform.FindChild("camera_root/gacha_character_camera").gameObject;
		m_goRecruitCharacterCamera.SetActive(false);

		// Reset so the first selection after opening always pushes a screen view.
		m_currentCharKind = -1;

		// Order matters. The list must be filled before RefreshList sorts it, builds portraits and
		// auto-selects one, and that selection starts the first model load.
		GenerateSurvivorList();
		RefreshList();

	    // The main HUD is hidden while this screen is open and shown again in OnClose.
	    Main_HUD_Dlg_UGUI mainHUD = NrTSingleton<FormsManager_UGUI>.Instance.GetForm ( G_ID_UGUI.MAIN_HUD_DLG ) as Main_HUD_Dlg_UGUI;

	    if ( mainHUD != null )
	    {
	        mainHUD.Hide();
	    }

		// This input layer is removed in Hide or OnClose and added again in Show. A null m_input
		// means no layer is registered.
		m_input = new ManageCharactersDlg_Input(this);
		NrTSingleton<NrMainSystem>.Instance.GetInputManager().AddInputCommandLayer(m_input);

		m_controls.m_rectTouchBtn.onClick.AddListener( this.OnClickSurvivor3DModel );

		// Requests scavenge-city data flagged for this screen, then the player's patch data.
		// Replies arrive asynchronously.
		GS_SCAVENGE_CITY_GET_REQ sendPacket = new GS_SCAVENGE_CITY_GET_REQ();
		sendPacket.i8IsManageCharacters = 1;
		SendPacket.GetInstance().SendObject(ID.eGAME_PACKET_ID.GS_SCAVENGE_CITY_GET_REQ, sendPacket);

		GS_PLAYER_PATCH_GET_REQ sendPatchGetPacket = new GS_PLAYER_PATCH_GET_REQ();
		SendPacket.GetInstance().SendObject((int)ID.eGAME_PACKET_ID.GS_PLAYER_PATCH_GET_REQ, sendPatchGetPacket);

		// Paired with PopActivityInstanceID in OnClose.
		NrTSingleton<StateTracker>.Instance.PushActivityInstanceID();
	}

	/// <summary>
	/// Hides the form and unregisters its input layer, so a hidden screen gets no input commands.
	/// Show reverses this.
	/// </summary>
	public override void Hide()
	{
		base.Hide();

		if (m_input != null)
		{
			NrTSingleton<NrMainSystem>.Instance.GetInputManager().RemoveInputCommandLayer(m_input);
			m_input = null;
		}
	}

	/// <summary>
	/// The null check stops a repeated Show from registering a second layer.
	/// </summary>
	public override void Show()
	{
		base.Show();

		if (m_input == null)
		{
			m_input = new ManageCharactersDlg_Input(this);
			NrTSingleton<NrMainSystem>.Instance.GetInputManager().AddInputCommandLayer(m_input);
		}
	}

	/// <summary>
	/// Undoes SetComponent. It pops tracking state, restores the HUD and the gacha scene, restores
	/// the main camera's parent, pose, component and field of view, restores the ambient intensity
	/// and touch simulation, destroys the scene root, and finally frees caches and unused assets.
	/// The camera is unparented before the root is destroyed; otherwise it would be destroyed along
	/// with the root as a child.
	/// </summary>
	public override void OnClose()
	{
		base.OnClose();

		NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_SOLDIER_MANAGER, m_currentCharKind.ToString());
		NrTSingleton<StateTracker>.Instance.PopActivityInstanceID();

		PlayerWalletDlg_UGUI.HideWallet();

	    SoldierEvents.s_soldierShardObtainedEvent.RemoveListener ( OnSoldierShardObtained );

	    Main_HUD_Dlg_UGUI mainHUD = NrTSingleton<FormsManager_UGUI>.Instance.GetForm ( G_ID_UGUI.MAIN_HUD_DLG ) as Main_HUD_Dlg_UGUI;

	    if ( mainHUD != null )
	    {
	        mainHUD.Show();
	        mainHUD.ReturnFromDlg();
	    }

		if (m_goGachaSceneRoot != null) {
			m_goGachaSceneRoot.SetActive(true);
		}

		m_goMainCamera.transform.parent = null;
		m_goMainCamera.transform.localPosition = m_camPrevPos;
		m_goMainCamera.transform.localRotation = m_camPrevRot;
		m_goMainCamera.GetComponent<PerspTouchCamera>().enabled = true;
		m_goMainCamera.GetComponent<Camera>().fieldOfView = m_camPrevFov;

	    // Destroying the scene root also destroys the loaded 3D characters parented under its
	    // survivor slot.
	    UnityEngine.Object.Destroy(m_goSceneRoot);

		if (m_input!=null)
		{
			NrTSingleton<NrMainSystem>.Instance.GetInputManager().RemoveInputCommandLayer(m_input);
			m_input = null;
		}

		Input.simulateMouseWithTouches	= false;

		RenderSettings.ambientIntensity = m_lightingPrevAmbientIntensity;

	    // Hides all four panels and clears m_pActiveMSD.
	    HideAllMsdExcept(null);

		// Frees the effect cache, the NPC bundle stack and unused assets, in the same way
		// MakeCharFromUI does between models.
		NrTSingleton<NkEffectManager>.Instance.ClearEffectCache();
		TsBundle.Holder.ClearStackItem(NkBundleCallBack.NPCBundleStackName, true);
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Runs every frame: refreshes the currency header, ticks every panel, advances the camera
	/// transition and syncs the enhance notification.
	/// </summary>
	public override void Update()
	{
		UpdateHeader();

		for (int i = 0; i < m_vMSDlg.Length; i++)
		{
			m_vMSDlg[i].Update();
		}

		UpdateCamera();

		// The (bool) cast uses Unity's object test, which is false for a destroyed badge, so a
		// badge whose portrait was destroyed by a rebuild counts as inactive.
		bool newState = (null != m_activeSoldierPortraitBadge) &&
						(bool)m_activeSoldierPortraitBadge &&
						(null != m_activeSoldierPortraitBadge.m_toSetActive) &&
						m_activeSoldierPortraitBadge.m_toSetActive.activeInHierarchy;

		// Writes only when the state differs, which avoids a SetActive call every frame.
		if (newState != m_controls.m_enhanceButtonNotifObj.activeSelf) {
			m_controls.m_enhanceButtonNotifObj.SetActive(newState);
		}

		base.Update();
	}

	/// <summary>
	/// Reads the level of base entity 2 to look up the vault info and its soft-currency capacity.
	/// It then shows both currency counts and fills the slider with count over capacity, scaled by
	/// the slider's range. Example: 250 out of a capacity of 1000 on a 0-to-1 slider gives 0.25.
	/// </summary>
	private void UpdateHeader()
	{
		NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		NkBaseEntityList baseEntityList = kMyCharInfo.GetBaseEntityList();
		NkBaseEntityInfo vaultInfo = baseEntityList.GetEntityInfo(2L);
		int userLevel = vaultInfo.m_kBase.nLevel;
		VAULT_INFO finalizedVaultInfo = NrTSingleton<NrBaseTableManager>.Instance.GetVaultInfo(userLevel);

		int currencyAmount = NkUserInventory.GetInstance().Get_First_ItemCnt(70000);
		m_controls.m_txtHardCurrency.text = TextHelper.Display(currencyAmount);

		int softCurrencyMax = finalizedVaultInfo.GetCapacitySoftCurrency();

		currencyAmount = NkUserInventory.GetInstance().Get_First_ItemCnt(78007);
		m_controls.m_txtSoftCurrency.text = TextHelper.Display(currencyAmount);

		m_controls.m_sldSoftCurrency.value = (float)currencyAmount/(float)softCurrencyMax
			* (m_controls.m_sldSoftCurrency.maxValue - m_controls.m_sldSoftCurrency.minValue);
	}

	/// <summary>
	/// Eases camera_root from the start pose to the end pose over INNER_CAM_TRANSITION_SECS using
	/// the smootherstep curve 6t^5 - 15t^4 + 10t^3. Once the time is up it snaps to the end pose
	/// and stops.
	/// </summary>
	private void UpdateCamera()
	{
		if (m_bIsInnerCamTransitionOn)
		{
			float elapsedTime = Time.time - m_innerCamTransitionStartTime;

			var goCameraRoot = m_goSceneRoot.transform.FindChild("camera_root").gameObject;

			if (elapsedTime <= INNER_CAM_TRANSITION_SECS)
			{
				float normalizedTime = elapsedTime / INNER_CAM_TRANSITION_SECS;
				// Example: t = 0.5 stays 0.5 and t = 0.25 becomes about 0.104, so the move starts
				// and ends slowly. The later division by the one-second duration leaves the value
				// unchanged.
				normalizedTime = normalizedTime * normalizedTime * normalizedTime * (normalizedTime * ((6f * normalizedTime) - 15f) + 10f);

				Vector3 interpolatedPos = Vector3.Lerp(m_innerCamTransitionStartPos, m_innerCamTransitionEndPos, normalizedTime / INNER_CAM_TRANSITION_SECS);
				goCameraRoot.transform.localPosition = interpolatedPos;

				Quaternion interpolatedRot = Quaternion.Lerp(m_innerCamTransitionStartRot, m_innerCamTransitionEndRot, normalizedTime / INNER_CAM_TRANSITION_SECS);
				goCameraRoot.transform.localRotation = interpolatedRot;
			} else {
				// Past the duration the end pose is set exactly. This also covers the instant case
				// that ResetCamera creates by moving the start time back one second.
				goCameraRoot.transform.localPosition = m_innerCamTransitionEndPos;
				goCameraRoot.transform.localRotation = m_innerCamTransitionEndRot;
				m_bIsInnerCamTransitionOn = false;
			}
		}
	}

	private void OnClickClose()
	{
		base.Close();
	}

	/// <summary>
	/// Hides every panel except panelToKeep (pass null to hide all). It sets m_pActiveMSD to null
	/// whenever that field was any of the panels, the kept one included, so callers set it again
	/// afterwards, as the toggle handlers do.
	/// </summary>
	private void HideAllMsdExcept(MSDlg_Panel_Base_Control panelToKeep)
	{
		for (int i = 0; i < m_vMSDlg.Length; i++)
		{
			if (m_vMSDlg[i] != panelToKeep)
			{
				m_vMSDlg[i].Hide();
			}

			if (m_pActiveMSD == m_vMSDlg[i])
			{
				m_pActiveMSD = null;
			}
		}
	}

	/// <summary>
	/// Hide callback of every panel. It acts only when the hidden panel is the active one: it
	/// re-enables the touch region, returns the camera to the default profile pose, and switches
	/// the matching toggle off using the shared index of m_vMSDlg and m_vToggle.
	/// </summary>
	private void HidePanelCleanup(MSDlg_Panel_Base_Control panel)
	{
		if (m_pActiveMSD == panel)
		{
			m_controls.m_objTouchRegion.SetActive(true);


			m_selectedViewType = eVIEW_TYPE.eVIEW_TYPE_DEFAULT;		// Reset Default Camera Zoom.
			ResetCamera();

			for (int i = 0; i < m_vMSDlg.Length; i++)
			{
				if (m_vMSDlg[i] == m_pActiveMSD)
				{
					// Setting isOn to false raises that toggle's value-changed handler with false,
					// which calls Hide on the panel.
					m_vToggle[i].isOn = false;
				}
			}

			m_pActiveMSD = null;
		}
	}

	/// <summary>
	/// All four toggle handlers follow the same order: hide the other panels, disable the touch
	/// region, set the panel up for the current selection, show it, mark it active and record the
	/// camera view. Switching the toggle off only hides the panel and leaves the rest to
	/// HidePanelCleanup.
	/// </summary>
	private void OnToggleProfile(bool isOn)
	{
		if (isOn)
		{
			HideAllMsdExcept(m_controls.m_msdProfile);
			m_controls.m_objTouchRegion.SetActive(false);
			m_controls.m_msdProfile.Setup(m_selectedSurvivorInfo);
			m_controls.m_msdProfile.Show();
			m_pActiveMSD = m_controls.m_msdProfile;
			// The view type takes effect only at the next ResetCamera call, which
			// RefreshSelectedSurvivor and HidePanelCleanup make.
			m_selectedViewType = eVIEW_TYPE.eVIEW_TYPE_DEFAULT;
		}
		else
		{
			m_controls.m_msdProfile.Hide();

		}
	}

	private void OnToggleSerum(bool isOn)
	{
		if (isOn)
		{
			HideAllMsdExcept(m_controls.m_msdSerum);
			m_controls.m_objTouchRegion.SetActive(false);
			m_controls.m_msdSerum.Setup(m_selectedSurvivorInfo);
			// The serum panel is opened with its level-up flag set to false.
			m_controls.m_msdSerum.SetIsLevelUp(false);
			m_controls.m_msdSerum.Show();
			m_pActiveMSD = m_controls.m_msdSerum;
			// FUSE is the only view with its own camera pose in ResetCamera.
			m_selectedViewType = eVIEW_TYPE.eVIEW_TYPE_FUSE;
		}
		else
		{
			m_controls.m_msdSerum.Hide();
		}
	}

	private void OnToggleSkills(bool isOn)
	{
		if (isOn)
		{
			HideAllMsdExcept(m_controls.m_msdSkills);
			m_controls.m_objTouchRegion.SetActive(false);
			m_controls.m_msdSkills.Setup(m_selectedSurvivorInfo);
			m_controls.m_msdSkills.Show();
			m_pActiveMSD = m_controls.m_msdSkills;
			// SKILLS falls under the default branch of ResetCamera, so it uses the profile pose.
			m_selectedViewType = eVIEW_TYPE.eVIEW_TYPE_SKILLS;
		}
		else
		{
			m_controls.m_msdSkills.Hide();
		}
	}

	private void OnToggleEnhance(bool isOn)
	{
		if (isOn)
		{
			HideAllMsdExcept(m_controls.m_msdEnhance);
			m_controls.m_objTouchRegion.SetActive(false);
			m_controls.m_msdEnhance.Setup(m_selectedSurvivorInfo);
			m_controls.m_msdEnhance.Show();
			m_pActiveMSD = m_controls.m_msdEnhance;

			// Zoom up to show patch feature.
			m_selectedViewType = eVIEW_TYPE.eVIEW_TYPE_PROMOTE;

		}
		else
		{
			m_controls.m_msdEnhance.Hide();
		}
	}

	/// <summary>
	/// Switches to the recruit view. It hides this form and the wallet, swaps the main camera for
	/// the recruit camera, and turns the character slot to RECRUIT_CHARACTER_ANGLE_Y while keeping
	/// its x and z angles. If a model is still loading, the turn is postponed to Initialize3dModel
	/// through m_bWantsRecruitAngleAfterLoad.
	/// </summary>
	public void OnScreenWipe()
	{
		this.Hide();
		PlayerWalletDlg_UGUI.HideWallet();
		m_goMainCamera.SetActive(false);
		m_goRecruitCharacterCamera.SetActive(true);

		if (m_isLoadingCharacter)
		{
			m_bWantsRecruitAngleAfterLoad = true;
		}
		else
		{
			// The pre-recruit angles are saved so that OnCharacterObtainedClosed can put them
			// back.
			m_eulerAnglesBeforeRecruit		= m_goSurvivorSlot.transform.localRotation.eulerAngles;
			m_goSurvivorSlot.transform.localRotation = Quaternion.Euler(new Vector3(m_eulerAnglesBeforeRecruit.x, RECRUIT_CHARACTER_ANGLE_Y, m_eulerAnglesBeforeRecruit.z));
		}
	}

	/// <summary>
	/// Reverses OnScreenWipe. It restores the slot rotation and the cameras, refreshes the
	/// selection (which an unlock reply may have changed), then shows the wallet and the form
	/// again.
	/// </summary>
	public void OnCharacterObtainedClosed()
	{
		m_goSurvivorSlot.transform.localRotation = Quaternion.Euler(new Vector3(m_eulerAnglesBeforeRecruit.x, m_eulerAnglesBeforeRecruit.y, m_eulerAnglesBeforeRecruit.z));
		m_goRecruitCharacterCamera.SetActive(false);
		m_goMainCamera.SetActive(true);
		RefreshSelectedSurvivor();
		PlayerWalletDlg_UGUI.ShowWallet();
		this.Show();
	}

	private void RefreshViewingText()
	{
		switch(m_selectedSquadType)
		{
		case eSQUAD_TYPE.eSQUAD_TYPE_ALL:
			break;
		case eSQUAD_TYPE.eSQUAD_TYPE_CITY:
			break;
		case eSQUAD_TYPE.eSQUAD_TYPE_ATTACK:
			break;
		case eSQUAD_TYPE.eSQUAD_TYPE_DEFENSE:
			break;
		case eSQUAD_TYPE.eSQUAD_TYPE_RESOURCE_NODE:
			break;
		case eSQUAD_TYPE.eSQUAD_TYPE_QUEST:
			break;
		}
	}

	/// <summary>
	/// Re-sorts without rebuilding. Each existing portrait moves to the sibling index of its
	/// survivor in the new order, and survivors without a portrait are skipped. ProcessLevelUpAck
	/// uses this, since after a level-up only the order and one label change.
	/// </summary>
	private void RefreshListSortOnly()
	{
		SortSolList();

		for (int i = 0; i < m_survivorList.Count; ++i)
		{
			NkSoldierInfo pkSolinfo = m_survivorList[i];

			long solID = pkSolinfo.GetSolID();

			if (m_dicSolIDToPortraitGO.ContainsKey(solID))
			{
				GameObject go = m_dicSolIDToPortraitGO[solID];

				go.transform.SetSiblingIndex(i);
			}
		}
	}

	/// <summary>
	/// Rebuilds every portrait from m_survivorList after sorting it. Each survivor falls into one
	/// of four cases. Unlocked and not ready to rank up: a selectable toggle card. Unlocked and
	/// ready to rank up: a button that selects it and sends a rank-up request. Locked and not
	/// unlockable: a shard card that opens the mission finder. Locked and unlockable: a button that
	/// selects it and sends an unlock request. Afterwards the method restores the previous
	/// selection, or else focuses the first toggle card or rank-up entry.
	/// </summary>
	private void RefreshList()
	{
		SortSolList();

		// Removes clones of the three templates. The templates share the same parent and are
		// skipped by reference.
		foreach (Transform tr in m_controls.m_goCharacterTemplate.transform.parent)
		{
			if (tr.gameObject != m_controls.m_goCharacterTemplate
				&& tr.gameObject != m_controls.m_goShardTemplate
				&& tr.gameObject != m_controls.m_goReadyTemplate)
			{
				UnityEngine.Object.Destroy(tr.gameObject);
			}
		}

		m_survivorGameObjects.Clear();
		m_dicSolIDToPortraitGO.Clear();
		m_dicSoldierToggleToCallback.Clear();

		GameObject toFocusCharacter = null;

		GameObject goSelected				= null;
		NkSoldierInfo pkFirstReadyToLLock	= null;

		int totalSoldiers = 0;
		int totalCP = 0;

		for (int i = 0; i < m_survivorList.Count; ++i)
		{
			NkSoldierInfo survivorInfo = m_survivorList[i];
			++totalSoldiers;
			totalCP += survivorInfo.ComputeCombatPower();

			// Case one: an owned, unlocked survivor that cannot rank up yet.
			if (!survivorInfo.IsLocked() && !survivorInfo.CanRankUp())
			{
				GameObject goNew = GameObject.Instantiate(m_controls.m_goCharacterTemplate) as GameObject;

				goNew.transform.SetParent(m_controls.m_goCharacterTemplate.transform.parent);
				goNew.transform.localScale = new Vector3(1f, 1f, 1f);
				goNew.SetActive(true);

				// The first card created in list order becomes the fallback focus.
				if (toFocusCharacter == null)
				{
					toFocusCharacter = goNew;
				}

				Toggle btnCharacter = goNew.GetComponent<Toggle>();

				// The lambda captures this iteration's survivorInfo, declared inside the loop
				// body, so each card selects its own survivor. OnClickCharacter ignores the isOn
				// false events.
				UnityEngine.Events.UnityAction<bool> dlgt = (bool isOn) =>
				{
					OnClickCharacter(isOn, survivorInfo);
				};
				btnCharacter.onValueChanged.AddListener(dlgt);
				m_dicSoldierToggleToCallback.Add(btnCharacter, dlgt);

				Text txtCharacterName = goNew.transform.FindChild("character_txt").GetComponent<Text>();
				txtCharacterName.text = survivorInfo.GetName().ToUpper();

				string classCode = survivorInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;

				Image imgCharacterClassImage = goNew.transform.FindChild("class_img").GetComponent<Image>();
				imgCharacterClassImage.sprite = SpriteSheetCommon.GetClassSprite(classCode);

				Color classColor = SpriteSheetCommon.GetClassColor(classCode);

				// Stars 1 through the rank use the class colour and the rest use the off colour. A
				// rank outside 1 to 5 matches no case and leaves the template colours unchanged.
				byte rank = survivorInfo.GetRank();
				switch(rank)
				{
				case 1:
					goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
					goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
					goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
					goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
					goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
					break;
				case 2:
					goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
					goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
					goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
					goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
					goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
					break;
				case 3:
					goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
					goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
					goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = classColor;
					goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
					goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
					break;
				case 4:
					goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
					goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
					goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = classColor;
					goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = classColor;
					goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
					break;
				case 5:
					goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
					goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
					goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = classColor;
					goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = classColor;
					goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = classColor;
					break;
				}

				Text txtLevelCurrent = goNew.transform.FindChild("level_current").GetComponent<Text>();
				txtLevelCurrent.text = TextHelper.Display(survivorInfo.GetLevel());



				ItemTexture_UGUI itPortraitTexture = goNew.transform.FindChild("profile").GetComponent<ItemTexture_UGUI>();

				if (null == itPortraitTexture)
				{
					itPortraitTexture = goNew.transform.FindChild("profile").gameObject.AddComponent<ItemTexture_UGUI>();
				}

				itPortraitTexture.SetSolImageTexture(eCharImageType.PROFILE, survivorInfo.GetCharKind(), survivorInfo.GetRank(), false);


				
				eCharRPSType rps = (eCharRPSType)survivorInfo.GetRPS();

				Image imgCharacterRPS = goNew.transform.FindChild("rps_img").GetComponent<Image>();
				imgCharacterRPS.sprite = SpriteSheetCommon.GetRPSSprite(rps);

				long expSearchBar		= NrTSingleton<NkLevelManager>.Instance.GetExpSoldier("PLAYER", survivorInfo.GetLevel());
				long nextExpSearchBar	= NrTSingleton<NkLevelManager>.Instance.GetNextExpSoldier("PLAYER", survivorInfo.GetLevel());
				goNew.transform.FindChild("notif").gameObject.SetActive(false);

				// For a max-rank survivor, the shard label shows the max rank's requirement over
				// itself, so it reads as full. Otherwise it shows current shards over the next
				// rank's requirement. Example: rank 2 with 15 shards and a rank-3 requirement of
				// 40 shows 15 and /40.
				bool rankIsMaxxed = survivorInfo.IsMaxRank();
				int nextRank = (rankIsMaxxed ? survivorInfo.GetSolMaxRank() : survivorInfo.GetRank() + 1);
				BASE_RANKINFO rankInfo = survivorInfo.GetCharKindInfo().GetCHARKIND_RANKINFO(nextRank);
				int currentTotalShards = rankIsMaxxed ?
					rankInfo.nShardRequirement : survivorInfo.GetShards();

				goNew.transform.FindChild("shard/shard_current").GetComponent<Text>().text = currentTotalShards.ToString();
				goNew.transform.FindChild("shard/shard_total").GetComponent<Text>().text = string.Format("/{0}", rankInfo.nShardRequirement.ToString());

				if (m_selectedSurvivorInfo != null && survivorInfo.GetSolID() == m_selectedSurvivorInfo.GetSolID())
				{
					goSelected = goNew;
				}

				// m_survivorGameObjects is keyed by char kind and m_dicSolIDToPortraitGO by sol
				// ID.
				m_survivorGameObjects[survivorInfo.GetCharKind()] = goNew;
				m_dicSolIDToPortraitGO[survivorInfo.GetSolID()] = goNew;
			}
			else
			{
				// Case two: unlocked and ready to rank up. It uses the ready template, which has a
				// Button instead of a Toggle.
				if (!survivorInfo.IsLocked() && survivorInfo.CanRankUp())
				{
					GameObject goNew = GameObject.Instantiate(m_controls.m_goReadyTemplate) as GameObject;

					goNew.transform.SetParent(m_controls.m_goCharacterTemplate.transform.parent);
					goNew.transform.localScale = new Vector3(1f, 1f, 1f);
					goNew.SetActive(true);

					// If this is the first card, it is recorded so RefreshList can select it by
					// calling OnClickCharacter directly, because the card has no Toggle to switch
					// on.
					if (toFocusCharacter == null)
					{
						toFocusCharacter = goNew;
						pkFirstReadyToLLock = survivorInfo;
					}

					long SolID = survivorInfo.GetSolID();

					// claim button
					goNew.GetComponent<Button>().onClick.AddListener(() =>
					{
						// During a model load the click starts no rank-up. Instead it switches the
						// toggle of the currently selected survivor back on, so the visible
						// selection stays with the model being loaded.
						if (!m_isLoadingCharacter)
						{
							OnClickCharacter(true, survivorInfo);

							byte currentRank = survivorInfo.GetRank();
							BASE_RANKINFO nextRankInfo = survivorInfo.GetCharKindInfo().GetCHARKIND_RANKINFO(currentRank + 1);
							int currentShards = survivorInfo.GetShards();
							int shardNeeded = nextRankInfo.nShardRequirement;
							// The purchase request records the shards held and needed for the next
							// rank. ProcessRankUpAck pops it and reports it when the reply
							// arrives.
							NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_SOLDIER_RANK_UP, 
								currentShards, shardNeeded, survivorInfo.GetCharKind(), "soldier_" + survivorInfo.GetCharKind(), true, false, false);

							GS_SOLDIER_RANKUP_REQ packet = new GS_SOLDIER_RANKUP_REQ();
							packet.i64SolID = SolID;
		
							SendPacket.GetInstance().SendObject((int)ID.eGAME_PACKET_ID.GS_SOLDIER_RANKUP_REQ, packet);
						}
						else
						{
							// NOTICE: If currently animating a selected survivor, then honor that original selection
							if (m_selectedSurvivorInfo != null)
							{
								GameObject goCurrent = GetSoldierGameObject(m_selectedSurvivorInfo.GetCharKind());

		            			if (goCurrent != null)
								{
									Toggle btnEquip = goCurrent.GetComponent<Toggle>();

									if (btnEquip != null)
									{
										btnEquip.isOn = true;
									}
								}
							}
						}
					});

					Text txtReady	= goNew.transform.FindChild("ready_lbl").GetComponent<Text>();
					txtReady.text	= NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32966");

					ItemTexture_UGUI itPortraitTexture = goNew.transform.FindChild("profile").GetComponent<ItemTexture_UGUI>();

					if (null == itPortraitTexture)
					{
						itPortraitTexture = goNew.transform.FindChild("profile").gameObject.AddComponent<ItemTexture_UGUI>();
					}

					itPortraitTexture.SetSolImageTexture(eCharImageType.PROFILE, survivorInfo.GetCharKind(), survivorInfo.GetRank(), false);


					eCharRPSType rps = (eCharRPSType)survivorInfo.GetRPS();

					Image imgCharacterRPS = goNew.transform.FindChild("rps_img").GetComponent<Image>();
					imgCharacterRPS.sprite = SpriteSheetCommon.GetRPSSprite(rps);

					string classCode = survivorInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;

					Image imgCharacterClassImage = goNew.transform.FindChild("class_img").GetComponent<Image>();
					imgCharacterClassImage.sprite = SpriteSheetCommon.GetClassSprite(classCode);

					Color classColor = SpriteSheetCommon.GetClassColor(classCode);

					int rank = (int)survivorInfo.GetRank();
					switch(rank)
					{
					case 1:
						goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						break;
					case 2:
						goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						break;
					case 3:
						goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						break;
					case 4:
						goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						break;
					case 5:
						goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = classColor;
						break;
					}

					int nextRank = survivorInfo.GetRank() +1;
					BASE_RANKINFO rankInfo = survivorInfo.GetCharKindInfo().GetCHARKIND_RANKINFO(nextRank);
					goNew.transform.FindChild("shard/shard_current").GetComponent<Text>().text = survivorInfo.GetShards().ToString();
					goNew.transform.FindChild("shard/shard_total").GetComponent<Text>().text = string.Format("/{0}", rankInfo.nShardRequirement.ToString());

					if (m_selectedSurvivorInfo != null && survivorInfo.GetSolID() == m_selectedSurvivorInfo.GetSolID())
					{
						goSelected = goNew;
					}

					m_survivorGameObjects[survivorInfo.GetCharKind()] = goNew;
					m_dicSolIDToPortraitGO[survivorInfo.GetSolID()] = goNew;
				}
				else if (!survivorInfo.CanUnlock())
				{
					GameObject goNew = GameObject.Instantiate(m_controls.m_goShardTemplate) as GameObject;

					goNew.transform.SetParent(m_controls.m_goCharacterTemplate.transform.parent);
					goNew.transform.localScale = new Vector3(1f, 1f, 1f);
					goNew.SetActive(true);
					goNew.GetComponent<Button>().onClick.AddListener(() =>
					{
						this.OnClickShard(survivorInfo);
					});

					Text txtCharacterName = goNew.transform.FindChild("character_txt").GetComponent<Text>();
					txtCharacterName.text = survivorInfo.GetName().ToUpper();

					// Shard cards show the kind's minimum rank in the shard star colours, along
					// with the shard requirement for that rank.
					int rank = (int)survivorInfo.GetCharKindInfo().GetCHARKIND_RANKINFO().GetMinimumRank();

					switch(rank)
					{
					case 1:
						goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = m_controls.m_clrShardStarOn;
						goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrShardStarOff;
						goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrShardStarOff;
						goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrShardStarOff;
						goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrShardStarOff;
						break;
					case 2:
						goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = m_controls.m_clrShardStarOn;
						goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrShardStarOn;
						goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrShardStarOff;
						goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrShardStarOff;
						goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrShardStarOff;
						break;
					case 3:
						goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = m_controls.m_clrShardStarOn;
						goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrShardStarOn;
						goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrShardStarOn;
						goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrShardStarOff;
						goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrShardStarOff;
						break;
					case 4:
						goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = m_controls.m_clrShardStarOn;
						goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrShardStarOn;
						goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrShardStarOn;
						goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrShardStarOn;
						goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrShardStarOff;
						break;
					case 5:
						goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = m_controls.m_clrShardStarOn;
						goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrShardStarOn;
						goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrShardStarOn;
						goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrShardStarOn;
						goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrShardStarOn;
						break;
					}

					ItemTexture_UGUI itPortraitTexture = goNew.transform.FindChild("profile").GetComponent<ItemTexture_UGUI>();

					if (null == itPortraitTexture)
					{
						itPortraitTexture = goNew.transform.FindChild("profile").gameObject.AddComponent<ItemTexture_UGUI>();
					}

					// Locked entries pass true as the last argument, where owned cards pass false.
					itPortraitTexture.SetSolImageTexture(eCharImageType.PROFILE, survivorInfo.GetCharKind(), survivorInfo.GetRank(), true);

					eCharRPSType rps = (eCharRPSType)survivorInfo.GetRPS();

					Image imgCharacterRPS = goNew.transform.FindChild("rps_img").GetComponent<Image>();
					imgCharacterRPS.sprite = SpriteSheetCommon.GetRPSSprite(rps);

					string classCode = survivorInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;

					Image imgCharacterClassImage = goNew.transform.FindChild("class_img").GetComponent<Image>();
					imgCharacterClassImage.sprite = SpriteSheetCommon.GetClassSprite(classCode);

					BASE_RANKINFO rankInfo = survivorInfo.GetCharKindInfo().GetCHARKIND_RANKINFO(rank);
					goNew.transform.FindChild("shard/shard_current").GetComponent<Text>().text = survivorInfo.GetShards().ToString();
					goNew.transform.FindChild("shard/shard_total").GetComponent<Text>().text = string.Format("/{0}", rankInfo.nShardRequirement.ToString());

					m_dicSolIDToPortraitGO[survivorInfo.GetSolID()] = goNew;

				}
				else
				{
					// Case four: locked but unlockable. Clicking selects the survivor and sends an
					// unlock request, which ProcessSoldierUnlockAck answers. This card never
					// becomes the fallback focus.
					GameObject goNew = UnityEngine.Object.Instantiate(m_controls.m_goReadyTemplate) as GameObject;

					goNew.transform.SetParent(m_controls.m_goCharacterTemplate.transform.parent);
					goNew.transform.localScale = new Vector3(1f, 1f, 1f);
					goNew.SetActive(true);

					long solID = survivorInfo.GetSolID();

					// claim button
					goNew.GetComponent<Button>().onClick.AddListener(() =>
					{
						if (!m_isLoadingCharacter)
						{
							OnClickCharacter(true, survivorInfo);
							OnClaimCharacter(solID);
						}
						else
						{
							// NOTICE: If currently animating a selected survivor, then honor that original selection
				            if (null != m_selectedSurvivorInfo)
							{
								GameObject goCurrent = GetSoldierGameObject(m_selectedSurvivorInfo.GetCharKind());

				            	if (goCurrent != null)
								{
									Toggle btnEquip = goCurrent.GetComponent<Toggle>();

								    if (null != btnEquip)
								    {
							            btnEquip.isOn = true;
							        }
						        }
							}
						}
					});

					Text txtReady = goNew.transform.FindChild("ready_lbl").GetComponent<Text>() as Text;
					txtReady.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32965");

					ItemTexture_UGUI itPortraitTexture = goNew.transform.FindChild("profile").GetComponent<ItemTexture_UGUI>();

					if (null == itPortraitTexture)
					{
						itPortraitTexture = goNew.transform.FindChild("profile").gameObject.AddComponent<ItemTexture_UGUI>();
					}

					itPortraitTexture.SetSolImageTexture(eCharImageType.PROFILE, survivorInfo.GetCharKind(), survivorInfo.GetRank(), true);

					eCharRPSType rps = (eCharRPSType)survivorInfo.GetRPS();

					Image imgCharacterRPS = goNew.transform.FindChild("rps_img").GetComponent<Image>();
					imgCharacterRPS.sprite = SpriteSheetCommon.GetRPSSprite(rps);

					string classCode = survivorInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;

					Image imgCharacterClassImage = goNew.transform.FindChild("class_img").GetComponent<Image>();
					imgCharacterClassImage.sprite = SpriteSheetCommon.GetClassSprite(classCode);

					Color classColor = SpriteSheetCommon.GetClassColor(classCode);

					int rank = (int)survivorInfo.GetCharKindInfo().GetCHARKIND_RANKINFO().GetMinimumRank();

					switch(rank)
					{
					case 1:
						goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						break;
					case 2:
						goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						break;
					case 3:
						goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						break;
					case 4:
						goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
						break;
					case 5:
						goNew.transform.FindChild("Rank/star_1").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_2").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_3").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_4").GetComponent<Image>().color = classColor;
						goNew.transform.FindChild("Rank/star_5").GetComponent<Image>().color = classColor;
						break;
					}

					BASE_RANKINFO rankInfo = survivorInfo.GetCharKindInfo().GetCHARKIND_RANKINFO(rank);
					goNew.transform.FindChild("shard/shard_current").GetComponent<Text>().text = survivorInfo.GetShards().ToString();
					goNew.transform.FindChild("shard/shard_total").GetComponent<Text>().text = string.Format("/{0}", rankInfo.nShardRequirement.ToString());

					if (m_selectedSurvivorInfo != null && survivorInfo.GetSolID() == m_selectedSurvivorInfo.GetSolID())
					{
						goSelected = goNew;
					}

					m_survivorGameObjects[survivorInfo.GetCharKind()] = goNew;
					m_dicSolIDToPortraitGO[survivorInfo.GetSolID()] = goNew;
				}
			}
		}

		// attempt to reset our selection to honor what we last viewed
		if (goSelected != null)
		{
			// Switching the toggle on runs its OnClickCharacter callback, which refreshes the
			// selection. A selected rank-up or claim card has no Toggle, so in that case nothing
			// is re-selected and the fallback below is not reached.
			if (goSelected.GetComponent<Toggle>() != null)
			{
				goSelected.GetComponent<Toggle>().isOn = true;
			}
		}
		else if (toFocusCharacter != null)
		{
			// A rank-up entry at the front is selected directly because its card is a Button.
			if (pkFirstReadyToLLock != null)
			{
				OnClickCharacter(true, pkFirstReadyToLLock);
			}
			else
			{
				// Otherwise the first card is a character toggle. It cannot be a claim or shard
				// card, because those never set toFocusCharacter.
				toFocusCharacter.GetComponent<Toggle>().isOn = true;
			}
		}
	}

	/// <summary>
	/// The resource-node squad type has its own order; every other squad type uses the user's sort
	/// type.
	/// </summary>
	private void SortSolList()
	{
		switch (m_selectedSquadType)
		{
			case eSQUAD_TYPE.eSQUAD_TYPE_RESOURCE_NODE:
				m_survivorList.Sort(CompareByResourceNodeDESC);
				break;
			default:
				SubSortSolList();
				break;
		}
	}

	private void SubSortSolList()
	{
		switch (m_currentSortType)
		{
		case eSORT_TYPE.eSORT_TYPE_RANK:
			m_survivorList.Sort(CompareByRankDESC);
			break;
		case eSORT_TYPE.eSORT_TYPE_CLASS:
			m_survivorList.Sort(CompareByClassDESC);
			break;
		case eSORT_TYPE.eSORT_TYPE_LEVEL:
			m_survivorList.Sort(CompareByLevelDESC);
			break;
		case eSORT_TYPE.eSORT_TYPE_NAME:
			m_survivorList.Sort(CompareByNameASC);
			break;
		case eSORT_TYPE.eSORT_TYPE_BEST_UX:
			m_survivorList.Sort(CompareByBestUX);
			break;
		}
	}

	/// <summary>
	/// Orders by nResourceNodePositionIndex ascending and breaks ties with the rank order. The
	/// locked-state grouping applies only through that tie-break.
	/// </summary>
	private int CompareByResourceNodeDESC(NkSoldierInfo a, NkSoldierInfo b)
	{
		if (a.m_kBase.nResourceNodePositionIndex == b.m_kBase.nResourceNodePositionIndex)
		{
			return CompareByRankDESC(a, b);
		}
		else
		{
			return a.m_kBase.nResourceNodePositionIndex.CompareTo(b.m_kBase.nResourceNodePositionIndex);
		}
	}

	/// <summary>
	/// Unlocked survivors come before locked ones (see CompareByLockedState), then higher SolRank,
	/// then higher level, then name ascending. Example: two unlocked rank-3 soldiers at levels 12
	/// and 20 put the level-20 one first, because bLevel.CompareTo(aLevel) is positive when a has
	/// the lower level.
	/// </summary>
	private int CompareByRankDESC(NkSoldierInfo a, NkSoldierInfo b)
	{
		int lockedStateSort = CompareByLockedState(a, b);

		if (lockedStateSort != 0)
		{
			return lockedStateSort;
		}
		else
		{
			int aRank = a.GetListSolInfo().SolRank;
			int bRank = b.GetListSolInfo().SolRank;

			if (aRank == bRank)
			{
				short aLevel = a.GetLevel();
				short bLevel = b.GetLevel();

				if (aLevel == bLevel)
				{
					string aName = a.GetName();
					string bName = b.GetName();

					return	aName.CompareTo(bName);
				}
				else
				{
					return bLevel.CompareTo(aLevel);
				}
			}
			else
			{
				return bRank.CompareTo(aRank);
			}
		}
	}

	/// <summary>
	/// Groups by class in descending GetOrderByClassCode order: fighter, tank, specialist, support,
	/// then unknown codes. Ties use the rank order.
	/// </summary>
	private int CompareByClassDESC(NkSoldierInfo a, NkSoldierInfo b)
	{
		int lockedStateSort = CompareByLockedState(a, b);

		if (lockedStateSort != 0)
		{
			return lockedStateSort;
		}
		else
		{
			string aClass = a.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
			string bClass = b.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;

			int aOrder = GetOrderByClassCode(aClass);
			int bOrder = GetOrderByClassCode(bClass);

			if (aOrder == bOrder)
			{
				return CompareByRankDESC(a, b);
			}
			else
			{
				return bOrder.CompareTo(aOrder);
			}
		}
	}

	/// <summary>
	/// Unrecognised codes fall through to 0 and so sort after the four known classes.
	/// </summary>
	private int GetOrderByClassCode(string classCode)
	{
		switch (classCode)
		{
		case "CLS_GZ_FIGHTER":		return 4;
		case "CLS_GZ_TANK":			return 3;
		case "CLS_GZ_SPECIALIST":	return 2;
		case "CLS_GZ_SUPPORT":		return 1;
		}

		return 0;
	}

	/// <summary>
	/// Higher level first, with the rank order deciding equal levels.
	/// </summary>
	private int CompareByLevelDESC(NkSoldierInfo a, NkSoldierInfo b)
	{
		int lockedStateSort = CompareByLockedState(a, b);

		if (lockedStateSort != 0)
		{
			return lockedStateSort;
		}
		else
		{
			short aLevel = a.GetLevel();
			short bLevel = b.GetLevel();

			if (aLevel == bLevel)
			{
				return CompareByRankDESC(a, b);
			}
			else
			{
				return bLevel.CompareTo(aLevel);
			}
		}
	}

	/// <summary>
	/// Name ascending, with the rank order deciding equal names.
	/// </summary>
	private int CompareByNameASC(NkSoldierInfo a, NkSoldierInfo b)
	{
		int lockedStateSort = CompareByLockedState(a, b);

		if (lockedStateSort != 0)
		{
			return lockedStateSort;
		}
		else
		{
			string aName = a.GetName();
			string bName = b.GetName();

			if (aName.Equals(bName))
			{
				return CompareByRankDESC(a, b);
			}
			else
			{
				return aName.CompareTo(bName);
			}
		}
	}

	/// <summary>
	/// Default order: unlocked first, then level, enhance level and SolRank all descending, then
	/// name ascending.
	/// </summary>
	private int CompareByBestUX(NkSoldierInfo a, NkSoldierInfo b)
	{
		int lockedStateSort = CompareByLockedState(a, b);

		if (lockedStateSort != 0)
		{
			return lockedStateSort;
		}
		else
		{
			short aLevel = a.GetLevel();
			short bLevel = b.GetLevel();

			if (aLevel == bLevel)
			{
				byte aEnhance = a.GetEnhanceLevel();
				byte bEnhance = b.GetEnhanceLevel();

				if (aEnhance == bEnhance)
				{
					int aRank = a.GetListSolInfo().SolRank;
					int bRank = b.GetListSolInfo().SolRank;

					if (aRank == bRank)
					{
						string aName = a.GetName();
						string bName = b.GetName();

						return	aName.CompareTo(bName);
					}
					else
					{
						return bRank.CompareTo(aRank);
					}
				}
				else
				{
					return bEnhance.CompareTo(aEnhance);
				}
			}
			else
			{
				return bLevel.CompareTo(aLevel);
			}
		}
	}

	/// <summary>
	/// Shared first key of the comparators. It returns -1 when only b is locked, 1 when only a is
	/// locked, and 0 when both are unlocked, so the caller's own keys decide. Two locked survivors
	/// are settled here: more shards first, then name. Example: locked a with 30 shards and locked
	/// b with 12 gives 12.CompareTo(30), which is negative, so a comes first.
	/// </summary>
	private int CompareByLockedState (NkSoldierInfo a, NkSoldierInfo b)
	{
		bool aIsLocked = a.IsLocked();
		bool bIsLocked = b.IsLocked();

		if (aIsLocked && !bIsLocked)
		{
			return 1;
		}
		else if (!aIsLocked && bIsLocked)
		{
			return -1;
		}
		else if (aIsLocked && bIsLocked)
		{
			int aShards = a.GetShards();
			int bShards = b.GetShards();

			if (aShards == bShards)
			{
				string aName = a.GetName();
				string bName = b.GetName();
				return aName.CompareTo(bName);
			}
			else
			{
				return b.GetShards().CompareTo(a.GetShards());
			}
		}

		return 0;
	}

	/// <summary>
	/// Skips null and invalid entries, so the list never holds either.
	/// </summary>
	private void AddToSurvivorList(NkSoldierInfo pkSolinfo)
	{
		if (pkSolinfo == null || !pkSolinfo.IsValid())
		{
			return;
		}

		m_survivorList.Add(pkSolinfo);
	}

	/// <summary>
	/// Collects owned soldiers from the base person info, then ready-list soldiers whose kind info
	/// exists and lacks the attribute tested below. Entries are not checked against each other for
	/// duplicates across the two sources.
	/// </summary>
	private void GenerateSurvivorList()
	{
		m_survivorList.Clear();

		NrPersonInfoUser kinfoUser = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo( CHAR_INFO_TYPE.BASE );
		NrSoldierList solList = kinfoUser.GetSoldierList();

		bool autoSelect = true;

		// push all owned soldiers into survivor list
		foreach (NkSoldierInfo solinfo in solList.m_kSolInfo)
		{
			AddToSurvivorList(solinfo);
		}

		NkReadySolList readySoldiers = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();

		foreach (NkSoldierInfo readySoldier in readySoldiers.GetList().Values)
		{
			NrCharKindInfo charKindInfo = readySoldier.GetCharKindInfo();
			if (null != charKindInfo && !charKindInfo.IsATB(576460752303423488L))
			{
				AddToSurvivorList(readySoldier);
			}
		}
	}

	/// <summary>
	/// Brings the right-hand side of the screen in line with m_selectedSurvivorInfo. It returns at
	/// once when nothing is selected.
	/// </summary>
	private void RefreshSelectedSurvivor()
	{
		if (m_selectedSurvivorInfo == null)
		{
			return;
		}

		int prevCharKind = m_currentCharKind;
		m_currentCharKind = m_selectedSurvivorInfo.GetCharKind();

		// A screen view is pushed only when the char kind changes, so re-selecting the same
		// soldier pushes nothing.
		if (prevCharKind != m_currentCharKind)
		{
			NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_SOLDIER_MANAGER, "soldier_" + m_currentCharKind.ToString());
		}

		if (m_pActiveMSD != null)
		{
			m_pActiveMSD.Refresh(m_selectedSurvivorInfo);
		}

		m_controls.m_txtCharacterOVR.text = TextHelper.Display(m_selectedSurvivorInfo.ComputeCombatPower());

		// shards detail button
		m_controls.m_btnShards.onClick.RemoveAllListeners();

		// Copied to a local before capture, so the shards button keeps this survivor even after
		// the selection changes. RemoveAllListeners above leaves the button with a single
		// listener.
		NkSoldierInfo survivorInfo = m_selectedSurvivorInfo;

		m_controls.m_btnShards.onClick.AddListener (() =>
		{
			this.OnClickShard(survivorInfo);
		});

		byte characterRank = m_selectedSurvivorInfo.GetRank();

		// Ranks below 5 show shards toward the next rank; for example, 40 shards against a rank-4
		// requirement of 80 reads 40 and /80. Rank 5 or above shows MAX alone.
		if (characterRank < 5)
		{
			m_controls.m_txtLevelCurrent.gameObject.SetActive(true);
			m_controls.m_txtLevelTotal.gameObject.SetActive(true);

			BASE_RANKINFO nextRank = m_selectedSurvivorInfo.GetCharKindInfo().GetCHARKIND_RANKINFO(characterRank + 1);

			m_controls.m_txtLevelCurrent.text = m_selectedSurvivorInfo.GetShards().ToString();
			m_controls.m_txtLevelTotal.text = string.Format("/{0}", nextRank.nShardRequirement.ToString());
		}
		else
		{
			m_controls.m_txtLevelCurrent.gameObject.SetActive(true);
			m_controls.m_txtLevelTotal.gameObject.SetActive(false);
			m_controls.m_txtLevelCurrent.text = "MAX";
		}

		// A missing entry, or one whose root has been destroyed, means the model must be loaded.
		// While another load is running, only the newest request is kept.
		if (GetCharFromSolID(survivorInfo.GetSolID()) == null)
		{
			int weaponItemId = 0;
			ITEM weapInfo = survivorInfo.GetEquipItem(0); // 0 should be weapon
			if (weapInfo != null)
			{
				weaponItemId = weapInfo.m_nItemUnique;
			}

			if (! m_isLoadingCharacter)
			{
				MakeCharFromUI(survivorInfo.GetSolID(), survivorInfo.GetCharKind(), weaponItemId, false);
			}
			else
			{
				// NOTICE: If an asynchroneous load triggered is in progress, store the new character being requested
				// so that we may rapid-fire toon selections without redundantly loading the same toon
				m_queuedSurvivorInfo = survivorInfo;
			}
		}

		// set labels
		m_controls.m_txtCharacterName.text = m_selectedSurvivorInfo.GetName().ToUpper();

		string classCode = survivorInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
		m_controls.m_txtCharacterClass.text = m_selectedSurvivorInfo.GetClassWithRPS();
		m_controls.m_txtCharacterClass.color = SpriteSheetCommon.GetClassColor(classCode);
		m_controls.m_imgCharacterClassImage.sprite = SpriteSheetCommon.GetClassSprite(classCode);

		eCharRPSType eRPS = (eCharRPSType)m_selectedSurvivorInfo.GetRPS();
		m_controls.m_imgCharacterRPS.sprite = SpriteSheetCommon.GetRPSSprite(eRPS);

		// All four class light rigs are switched off first, so at most one stays on. An
		// unrecognised class leaves none on.
		m_goSceneRoot.transform.FindChild("ch_tk_lights").gameObject.SetActive(false);
		m_goSceneRoot.transform.FindChild("ch_ft_lights").gameObject.SetActive(false);
		m_goSceneRoot.transform.FindChild("ch_sl_lights").gameObject.SetActive(false);
		m_goSceneRoot.transform.FindChild("ch_su_lights").gameObject.SetActive(false);

		if (classCode.Equals("CLS_GZ_FIGHTER"))
		{
			m_goSceneRoot.transform.FindChild("ch_ft_lights").gameObject.SetActive(true);
		}
		else if (classCode.Equals("CLS_GZ_SPECIALIST"))
		{
			m_goSceneRoot.transform.FindChild("ch_sl_lights").gameObject.SetActive(true);
		}
		else if (classCode.Equals("CLS_GZ_SUPPORT"))
		{
			m_goSceneRoot.transform.FindChild("ch_su_lights").gameObject.SetActive(true);
		}
		else if (classCode.Equals("CLS_GZ_TANK"))
		{
			m_goSceneRoot.transform.FindChild("ch_tk_lights").gameObject.SetActive(true);
		}

		// 패치 스롯 재배치
		RefreshPatchSlots();

		// Starts the camera move toward the pose for m_selectedViewType.
		ResetCamera();

		// Remove notification on toon refresh
		m_controls.m_enhanceButtonNotifObj.SetActive(false);

		// Finds the toggled-on portrait so its badge can be tracked. If no portrait is on, the
		// previous badge reference is kept.
		foreach (Transform tr in m_controls.m_goCharacterTemplate.transform.parent)
		{
			if (tr.gameObject != m_controls.m_goCharacterTemplate
				&& tr.gameObject != m_controls.m_goShardTemplate
				&& tr.gameObject != m_controls.m_goReadyTemplate)
			{
				var t = tr.gameObject.GetComponent<Toggle>();
				if ((null != t) && (t.isOn))
				{
					m_activeSoldierPortraitBadge = t.GetComponentInChildren<DashboardNotifBadge>();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Toggle callback and direct selection entry point. Off events are ignored, so only switching
	/// a card on changes the selection.
	/// </summary>
	private void OnClickCharacter(bool isOn, NkSoldierInfo survivorInfo)
	{
		if (isOn == false)
		{
			return;
		}

		m_selectedSurvivorInfo = survivorInfo;
		RefreshSelectedSurvivor();
	}

	/// <summary>
	/// Opens the mission finder with the missions that the campaign manager lists for this kind's
	/// shards.
	/// </summary>
	private void OnClickShard(NkSoldierInfo solInfo)
	{
		List<int> shardMissionIdList = NrTSingleton<CampaignManager>.Instance.GetShardMissions(solInfo.GetCharKind());

		MissionFindDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MISSION_FIND_DLG) as MissionFindDlg_UGUI;
		dlg.SetSoldierData(solInfo, shardMissionIdList);
	}

	/// <summary>
	/// Replaces the displayed model. It destroys the previous batch root and frees its assets,
	/// creates a new root under the survivor slot, registers a child root for the ID in
	/// m_dicSolChar, and asks SurvivorHelper to load the bundle asynchronously with
	/// OnLoadedSurvivor as the callback. m_isLoadingCharacter is set only when a load was actually
	/// requested; with no kind info, nothing loads and the flag keeps its value.
	/// </summary>
	public void MakeCharFromUI(long nID, int nCharKind, int nWeaponItemUnique, bool bDonation)
	{
		if (m_goSoldierBatchCharRoot != null)
		{
			// The previous model and its cached assets are released before the new one is
			// requested.
			UnityEngine.Object.Destroy(m_goSoldierBatchCharRoot);

			SurvivorHelper.UnloadLastSurvivor();

			NrTSingleton<NkEffectManager>.Instance.ClearEffectCache();
			TsBundle.Holder.ClearStackItem(NkBundleCallBack.NPCBundleStackName, true);
			Resources.UnloadUnusedAssets();
		}

		m_goSoldierBatchCharRoot = new GameObject("SoldierBatchCharRoot");
		m_goSoldierBatchCharRoot.transform.parent = m_goSurvivorSlot.transform;

		// If the ID still maps to a live object, a notice is shown and no load starts; the new,
		// empty batch root stays in place.
		GameObject loadChar = GetCharFromSolID(nID);
		if (loadChar != null)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("511"), SYSTEM_MESSAGE_TYPE.SCENE_ALERT);
			return;
		}

		NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(nCharKind);
		if (charKindInfo != null)
		{
			string strBundlePath = string.Empty;

			// Player soldiers and other characters come from different bundle folders. The path is
			// lowercased before the request; for example, a player bundle path of a/b becomes
			// char/player/a/b.
			if ( charKindInfo.IsATB(1L)) // player soldier
			{
				strBundlePath = "Char/Player/" + charKindInfo.GetBundlePath();
			}
			else
			{
				strBundlePath = "characters/" + charKindInfo.GetBundlePath();
			}

			float fScaleValue = 1.0f;
			fScaleValue *= (1f);

			GameObject goCharRoot = new GameObject(nID.ToString());
			goCharRoot.transform.parent = m_goSoldierBatchCharRoot.transform;
			goCharRoot.transform.localScale = new Vector3(fScaleValue, fScaleValue, fScaleValue);

			AddCharFromSolID(nID, goCharRoot);

			SurvivorPositioningSetCharInfo posSetCharInfo = new SurvivorPositioningSetCharInfo();
			posSetCharInfo.m_goCharRoot = goCharRoot;

			// A donation load stores the ID as a friend person ID together with the kind and
			// leaves m_SolID at 0. OnLoadedSurvivor uses m_SolID > 0 to tell the two cases apart.
			if (!bDonation)
			{
				posSetCharInfo.m_FriendPersonID = 0;
				posSetCharInfo.m_FriendCharKind = 0;
				posSetCharInfo.m_SolID = nID;
			}
			else
			{
				posSetCharInfo.m_FriendPersonID = nID;
				posSetCharInfo.m_FriendCharKind = nCharKind;
				posSetCharInfo.m_SolID = 0;
				posSetCharInfo.m_CharKind = nCharKind;
			}

			strBundlePath = strBundlePath.ToLower();

			SurvivorHelper.RequestLoadSurvivor( strBundlePath, posSetCharInfo, OnLoadedSurvivor );

			m_isLoadingCharacter = true;
		}
	}

	/// <summary>
	/// Load callback. On a failed load (null object) it clears the loading flag and starts any
	/// queued request. On success it records the loaded IDs, starts the idle clip, moves the model
	/// to the SURVIVOR_VIEWER layer and hands it to Initialize3dModel, which clears the loading
	/// flag and starts the queued request.
	/// </summary>
	private void OnLoadedSurvivor(GameObject loadedSurvivorObj, SurvivorPositioningSetCharInfo batchSetCharInfo)
	{
		if (loadedSurvivorObj == null)
		{
			m_isLoadingCharacter = false;

			if (m_queuedSurvivorInfo != null)
			{
				NkSoldierInfo queuedInfo = m_queuedSurvivorInfo;
				m_queuedSurvivorInfo = null;
				ITEM queuedWeapInfo = queuedInfo.GetEquipItem(0); // 0 should be weapon
				MakeCharFromUI(queuedInfo.GetSolID(), queuedInfo.GetCharKind(), queuedWeapInfo != null ? queuedWeapInfo.m_nItemUnique : 0, false);
			}
			return;
		}

		MakeUpCharInfo.m_SolID = batchSetCharInfo.m_SolID;
		MakeUpCharInfo.m_FriendPersonID = batchSetCharInfo.m_FriendPersonID;
		MakeUpCharInfo.m_FriendCharKind = batchSetCharInfo.m_FriendCharKind;

		MakeUpCharInfo.m_nObjectid = batchSetCharInfo.m_nObjectid;
		PlayDesiredCharacterAnim(loadedSurvivorObj);

		// MakeUpCharInfo is reinitialised only when the primary mouse button, or a touch simulated
		// as one, is not held.
		if (!UnityEngine.Input.GetMouseButton(0))
		{
			MakeUpCharInfo.Init();
		}
		else
		{

		}

		// Both the root and every child are set, because setting a GameObject's layer does not
		// change its children.
		loadedSurvivorObj.layer = LayerMask.NameToLayer("SURVIVOR_VIEWER");
		NkUtil.SetAllChildLayer(loadedSurvivorObj, LayerMask.NameToLayer("SURVIVOR_VIEWER"));

	    // retrieve from selected entity, not the load target
		NkSoldierInfo selectedSolInfo = null;
		// A positive sol ID means an owned soldier; if that soldier cannot be found, the method
		// returns before Initialize3dModel. Otherwise a temporary info holding only the friend
		// char kind is built.
		if (batchSetCharInfo.m_SolID > 0)
		{
			NrPersonInfoUser personInfoUser = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(CHAR_INFO_TYPE.BASE);
			selectedSolInfo = personInfoUser.GetSoldierInfoFromSolID(batchSetCharInfo.m_SolID);

			if (selectedSolInfo == null)
			{
				return;
			}
		}
		else
		{
			selectedSolInfo = new NkSoldierInfo();
			selectedSolInfo.SetCharKind(batchSetCharInfo.m_FriendCharKind);
		}

		int selectedSoldierCharKind = 0;
		selectedSoldierCharKind = selectedSolInfo.GetCharKind();

		NrCharKindInfo charKindForSelectedSol = null;
		charKindForSelectedSol = selectedSolInfo.GetCharKindInfo();

		// 3d 모델링도 잡아주자(모바일 좌표계로 세팅)
		Initialize3dModel(loadedSurvivorObj);
	}

	/// <summary>
	/// Plays the clip named bstay1 if it exists. Otherwise it plays the first clip whose name
	/// contains bstay1. It does nothing if the model has no Animation component or no matching
	/// clip.
	/// </summary>
	private void PlayDesiredCharacterAnim(GameObject loadedSurvivorObj)
	{
		Animation anim = loadedSurvivorObj.GetComponentInChildren< Animation >();
		if (anim != null)
		{
			if (anim.GetClip("BStay1".ToLower()) != null)
			{
				anim.Play("BStay1".ToLower());
			}
			else
			{
				// search animation name ( remove number )
				foreach (AnimationState animState in anim)
				{
					if (animState.clip.name.Contains("bstay1"))
					{
						anim.Play(animState.clip.name);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds or overwrites, so the latest root wins for a repeated ID.
	/// </summary>
	public void AddCharFromSolID(long SolID, GameObject goObject)
	{
		if (!m_dicSolChar.ContainsKey(SolID))
		{
			m_dicSolChar.Add(SolID, goObject);
		}
		else
		{
			m_dicSolChar[SolID] = goObject;
		}
	}

	/// <summary>
	/// Returns null for unknown IDs.
	/// </summary>
	public GameObject GetCharFromSolID(long SolID)
	{
		if (m_dicSolChar.ContainsKey(SolID))
		{
			return m_dicSolChar[SolID];
		}

		return null;
	}

	/// <summary>
	/// Places the loaded model in the viewer. It disables any terrain follower under the model's
	/// parent, resets position and scale, applies the kind's viewer yaw, and finds the instantiated
	/// bundle object by name to record as m_selectedTransform. It then finishes the load cycle: it
	/// applies a postponed recruit angle, clears m_isLoadingCharacter and starts the queued
	/// request, if any.
	/// </summary>
	public void Initialize3dModel(GameObject goRoot)
	{
        TsPositionFollowerTerrain terrainFollower = goRoot.transform.parent.gameObject.GetComponentInChildren<TsPositionFollowerTerrain>();
        if (terrainFollower != null)
        {
            terrainFollower.enabled = false;
        }

		// 3d 모델링도 잡아주자(모바일 좌표계로 세팅)
		if (m_selectedSurvivorInfo != null)
		{
			// Position is set in world space; rotation and scale are set in local space.
			goRoot.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
			goRoot.transform.localEulerAngles = new Vector3(0.0f, m_selectedSurvivorInfo.GetCharKindInfo().GetCHARKIND_INFO().fViewerRotation, 0.0f);

			goRoot.transform.localScale = new Vector3(1f, 1f, 1f);
		}

		m_goSoldierBatchCharRoot.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

		// Derives the clone's name from the bundle path. It keeps the part after the last slash,
		// cuts at the last underscore when that part contains _mobile, and appends (Clone), the
		// suffix Unity gives instantiated objects. Example: x/hero_mobile becomes hero_mobile,
		// then hero, then hero(Clone).
		string bundleName = string.Empty;
		bundleName = m_selectedSurvivorInfo.GetCharKindInfo().GetBundlePath().ToLower();
		bundleName = bundleName.Substring(bundleName.LastIndexOf("/") + 1);

		if (bundleName.Contains("_mobile"))
		{
			bundleName = bundleName.Substring(0, bundleName.LastIndexOf("_"));
		}

		bundleName += "(Clone)";

		// Includes inactive children. The first match wins and is also passed to an open
		// character-obtained dialog.
		Transform[] arrNewTransform = m_goSoldierBatchCharRoot.GetComponentsInChildren< Transform >(true);

		foreach (Transform pkNewTransform in arrNewTransform)
		{
			if (pkNewTransform.name == bundleName)
			{
				m_selectedTransform = pkNewTransform;

				CharacterObtainedDlg_UGUI dlgCharacterObtained = NrTSingleton<FormsManager_UGUI>.Instance.GetForm (G_ID_UGUI.CHARACTER_OBTAINED_DLG ) as CharacterObtainedDlg_UGUI;

				if (dlgCharacterObtained != null)
				{
					dlgCharacterObtained.SetSelectedTransform(m_selectedTransform);
				}

				break;
			}
		}

		// Applies the recruit angle that OnScreenWipe postponed because a load was running.
		if (m_bWantsRecruitAngleAfterLoad)
		{
			m_bWantsRecruitAngleAfterLoad		= false;
			m_eulerAnglesBeforeRecruit			= m_goSurvivorSlot.transform.localRotation.eulerAngles;
			m_goSurvivorSlot.transform.localRotation = Quaternion.Euler(new Vector3(m_eulerAnglesBeforeRecruit.x, RECRUIT_CHARACTER_ANGLE_Y, m_eulerAnglesBeforeRecruit.z));
		}

		// Cleared before the queued load starts, because MakeCharFromUI sets it again; the queue
		// is emptied right after that call.
		m_isLoadingCharacter = false;

		if (m_queuedSurvivorInfo != null)
		{
			int weaponItemId = 0;
			ITEM weapInfo = m_queuedSurvivorInfo.GetEquipItem(0); // 0 should be weapon
			if (weapInfo != null)
			{
				weaponItemId = weapInfo.m_nItemUnique;
			}

			MakeCharFromUI(m_queuedSurvivorInfo.GetSolID(), m_queuedSurvivorInfo.GetCharKind(), weaponItemId, false);
			m_queuedSurvivorInfo = null;
		}
	}

	/// <summary>
	/// Looks up the target camera pose for the selected kind from CameraInfo_Manager (the fusion
	/// pose for FUSE, the profile pose otherwise) and starts a transition from camera_root's
	/// current pose. A transition type of 0 moves the start time back by one second, the full
	/// duration, so UpdateCamera snaps straight to the end pose on its next run.
	/// </summary>
	public void ResetCamera()
	{
		Vector3 destPos = Vector3.zero;
		Vector3 destRot = Vector3.zero;

		byte transitionType = 0;

		switch (m_selectedViewType)
		{
		case eVIEW_TYPE.eVIEW_TYPE_FUSE:
			destPos = NrTSingleton<CameraInfo_Manager>.Instance.GetFusionPos(m_selectedSurvivorInfo.GetCharKind());
			destRot = NrTSingleton<CameraInfo_Manager>.Instance.GetFusionRot(m_selectedSurvivorInfo.GetCharKind());
			transitionType = NrTSingleton<CameraInfo_Manager>.Instance.GetFusionTransitionType(m_selectedSurvivorInfo.GetCharKind());
			break;
		default:
			destPos = NrTSingleton<CameraInfo_Manager>.Instance.GetProfilePos(m_selectedSurvivorInfo.GetCharKind());
			destRot = NrTSingleton<CameraInfo_Manager>.Instance.GetProfileRot(m_selectedSurvivorInfo.GetCharKind());
			transitionType = NrTSingleton<CameraInfo_Manager>.Instance.GetProfileTransitionType(m_selectedSurvivorInfo.GetCharKind());
			break;
		}

		GameObject goCameraRoot = m_goSceneRoot.transform.FindChild("camera_root").gameObject;

		m_bIsInnerCamTransitionOn = true;
		m_innerCamTransitionStartTime = Time.time;
		m_innerCamTransitionStartPos = goCameraRoot.transform.localPosition;
		m_innerCamTransitionEndPos = destPos;
		m_innerCamTransitionStartRot = goCameraRoot.transform.localRotation;

		Vector3 euler = destRot;
		m_innerCamTransitionEndRot = new Quaternion();
		// The destination comes as Euler angles and is converted to a quaternion for the
		// interpolation.
		m_innerCamTransitionEndRot.eulerAngles = new Vector3(euler.x, euler.y, euler.z);

		if (transitionType == 0)
		{
			m_innerCamTransitionStartTime--;
		}
	}

	public NkSoldierInfo GetSelectedSurvivorInfo()
	{
		return m_selectedSurvivorInfo;
	}

	public Transform GetSelectedTransform()
	{
		return m_selectedTransform;
	}

	public void OnClickSurvivor3DModel()
	{
	}

	/// <summary>
	/// Cycles rank, class, level, name and back to rank, then rebuilds the list. From BEST_UX no
	/// case matches, so the order stays the same and only the rebuild happens.
	/// </summary>
	private void OnClickCycleSortType()
	{
		switch (m_currentSortType)
		{
		case eSORT_TYPE.eSORT_TYPE_RANK:
			m_currentSortType = eSORT_TYPE.eSORT_TYPE_CLASS;
			break;
		case eSORT_TYPE.eSORT_TYPE_CLASS:
			m_currentSortType = eSORT_TYPE.eSORT_TYPE_LEVEL;
			break;
		case eSORT_TYPE.eSORT_TYPE_LEVEL:
			m_currentSortType = eSORT_TYPE.eSORT_TYPE_NAME;
			break;
		case eSORT_TYPE.eSORT_TYPE_NAME:
			m_currentSortType = eSORT_TYPE.eSORT_TYPE_RANK;
			break;
		}

		RefreshList();
	}

	/// <summary>
	/// Label for the current sort. BEST_UX has no text entry and returns the literal Sort.
	/// </summary>
	private string GetSortTypeString()
	{
		switch (m_currentSortType)
		{
		case eSORT_TYPE.eSORT_TYPE_RANK:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32952");
		case eSORT_TYPE.eSORT_TYPE_CLASS:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32953");
		case eSORT_TYPE.eSORT_TYPE_LEVEL:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32954");
		case eSORT_TYPE.eSORT_TYPE_NAME:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32955");
		}

		return "Sort";
	}

	/// <summary>
	/// Opens the low-currency shop for the item counted in the hard-currency label, passing its
	/// current count.
	/// </summary>
	private void OnClickHardCurrency()
	{
		Shop_LowCurrency_UGUI dlgMiniShop = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm (G_ID_UGUI.SHOP_LOWCURRENCY_DLG ) as Shop_LowCurrency_UGUI;

		dlgMiniShop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_HC,
            70000, NkUserInventory.GetInstance().Get_First_ItemCnt(70000), 0);
	}

	/// <summary>
	/// Same as the hard-currency handler, but for the item counted in the soft-currency label.
	/// </summary>
	private void OnClickSoftCurrency()
	{
		Shop_LowCurrency_UGUI dlgMiniShop = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm (G_ID_UGUI.SHOP_LOWCURRENCY_DLG ) as Shop_LowCurrency_UGUI;

		dlgMiniShop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC,
            78007, NkUserInventory.GetInstance().Get_First_ItemCnt(78007), 0);
	}

	public void ProcessScavengeCityAck(GS_SCAVENGE_CITY_GET_ACK ack, List<SCAVENGE_MISSION_INFO> infoList, List<LOOT_TABLE_INFO> lootTableInfoList, List<List<LOOT_REWARD_INFO>> potentialSpoils)
	{

	}

	/// <summary>
	/// Handles a level-up reply. It updates the level label on the portrait without a rebuild,
	/// re-sorts the portraits, lets the serum panel process the reply and refreshes the active
	/// panel. A pending level-up purchase request is popped in either case, but the economy event
	/// and activity message are sent only when the level actually changed.
	/// </summary>
	public void ProcessLevelUpAck(GS_SOLDIERS_LEVELUP_ACK ack)
	{
		if (m_dicSolIDToPortraitGO.ContainsKey(ack.i64BaseSolID))
		{
			GameObject goPortrait = m_dicSolIDToPortraitGO[ack.i64BaseSolID];

			Text txtLevelCurrent = goPortrait.transform.FindChild("level_current").GetComponent<Text>();
			txtLevelCurrent.text = TextHelper.Display(ack.i16NewLevel);
		}

		// Only the sibling order changes; portraits are not recreated.
		RefreshListSortOnly();

		m_controls.m_msdSerum.ProcessLevelUpAck(ack);

		if (m_pActiveMSD != null)
		{
			m_pActiveMSD.Refresh(m_selectedSurvivorInfo);
		}

		if (ack.i16CurrLevel != ack.i16NewLevel)
		{
			// 캐릭터 육성 액티비티 메세지
			NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_CHARACTER_PROGRESSION);

			PurchaseRequest pr = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
			if (pr != null && pr.m_purchaseType == ePurchaseType.ePurchaseType_SOLDIER_LEVEL_UP)
			{
				NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();

				NrTSingleton<Analytics>.Instance.SendSoldierLevelUpEconSinkEvent(pr);
			}
		}
		else
		{
			PurchaseRequest pr = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
			if (pr != null && pr.m_purchaseType == ePurchaseType.ePurchaseType_SOLDIER_LEVEL_UP)
			{
				NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
			}
		}
	}

	/// <summary>
	/// Reports and pops each enhancement purchase request in turn until the current request has
	/// another type or none remains. It then advances the enhance panel and re-selects the current
	/// survivor to refresh the view.
	/// </summary>
	public void ProcessEnhanceAck()
	{
		// 캐릭터 육성 액티비티 메세지
		NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_CHARACTER_PROGRESSION);

		PurchaseRequest pr = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
		while (pr != null && pr.m_purchaseType == ePurchaseType.ePurchaseType_SOLDIER_ENHANCEMENT)
		{
			NrTSingleton<Analytics>.Instance.SendSoldierEnhancementEconSinkEvent(pr);
			NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
			pr = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
		}

		m_controls.m_msdEnhance.LevelUp();
		// Refresh the active PURCHASE ENHANCE tab
		OnClickCharacter(true, m_selectedSurvivorInfo);
	}

	/// <summary>
	/// Handles a rank-up reply. It pops and reports a pending rank-up request, selects the soldier
	/// named in the reply, shows the rank-up dialog and rebuilds the list; the rebuild's selection
	/// restore switches that soldier's card on if the card is a toggle.
	/// </summary>
	public void ProcessRankUpAck(GS_SOLDIER_RANKUP_ACK ack)
	{
		NrPersonInfoUser kinfoUser = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo( CHAR_INFO_TYPE.BASE );
		NkSoldierInfo soldierInfo = kinfoUser.GetSoldierInfoFromSolID( ack.i64SolID );

		NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_CHARACTER_PROGRESSION);

		PurchaseRequest pr = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
		if (pr != null && pr.m_purchaseType == ePurchaseType.ePurchaseType_SOLDIER_RANK_UP)
		{
			NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();

			NrTSingleton<Analytics>.Instance.SendSoldierRankUpEconSinkEvent(pr);
		}

		// If the ID is not found, the selection becomes null and the rebuild focuses the first
		// card instead.
		m_selectedSurvivorInfo = soldierInfo;

		SoldierRankUpDlg_UGUI rankupDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm (G_ID_UGUI.SOLDIER_RANKUP_DLG ) as SoldierRankUpDlg_UGUI;

		if ( rankupDlg != null )
		{
			rankupDlg.ProcessRankUpAck( ack, soldierInfo );
		}

		RefreshList();
	}

	public void ProcessTrainUpAck(GS_SOLDIER_TRAINUP_ACK ack)
	{
	}

	/// <summary>
	/// Looks up the unlocked soldier by ID in the owned list, then in the ready list; a later match
	/// overwrites an earlier one. It makes that soldier the selection, shows the character-obtained
	/// dialog with the rank from the reply and rebuilds the list. If neither list has the ID, the
	/// previous selection stays.
	/// </summary>
	public void ProcessSoldierUnlockAck(GS_SOLDIER_UNLOCK_ACK ack)
	{
		NrSoldierList solList = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo( CHAR_INFO_TYPE.BASE ).GetSoldierList();

		foreach(NkSoldierInfo soldierInfo in solList.m_kSolInfo)
		{
			if (soldierInfo.GetSolID() == ack.i64SolID)
			{
				m_selectedSurvivorInfo = soldierInfo;
			}
		}

		NkReadySolList readySoldiers = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();

		foreach (NkSoldierInfo pkSol in readySoldiers.GetList().Values)
		{
			if (pkSol.GetSolID() == ack.i64SolID)
			{
				m_selectedSurvivorInfo = pkSol;
			}
		}

		CharacterObtainedDlg_UGUI dlgObtained = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm (G_ID_UGUI.CHARACTER_OBTAINED_DLG ) as CharacterObtainedDlg_UGUI;

		if ( null != dlgObtained )
		{
			dlgObtained.SetCharacterInfo(m_selectedSurvivorInfo.GetCharKind(), (byte)ack.i32Rank );
		}

		RefreshList();
	}

	/// <summary>
	/// Looks up by char kind, matching how RefreshList keys m_survivorGameObjects, so shard-only
	/// cards are never found.
	/// </summary>
	public GameObject GetSoldierGameObject(long charKind)
	{
		if (m_survivorGameObjects.ContainsKey(charKind))
		{
			return m_survivorGameObjects[charKind];
		}

		return null;
	}

	/// <summary>
	/// Returns the card of the first survivor, in the current sort order, that can be enhanced, or
	/// null if none can.
	/// </summary>
	public GameObject GetSoldierGameObjectToEnhance()
	{
		foreach (NkSoldierInfo survivorInfo in m_survivorList)
		{
			if (survivorInfo.CanEnhance())
			{
				return GetSoldierGameObject(survivorInfo.GetCharKind());
			}
		}

		return null;
	}

	/// <summary>
	/// Sends the unlock request for a claim card. ProcessSoldierUnlockAck handles the reply.
	/// </summary>
	private void OnClaimCharacter(long solID)
	{
		GS_SOLDIER_UNLOCK_REQ packet = new GS_SOLDIER_UNLOCK_REQ();
		packet.i64SolID = solID;

		SendPacket.GetInstance().SendObject((int)ID.eGAME_PACKET_ID.GS_SOLDIER_UNLOCK_REQ, packet);
	}

	public GameObject GetSoldierSkillButton(int index)
	{
		if (m_pActiveMSD != m_controls.m_msdSkills)
		{
			return null;
		}

		return null;
	}

	/// <summary>
	/// Reverse lookup over m_survivorGameObjects. The key returned is the char kind that
	/// RefreshList used, or -1 when the object is not a tracked card.
	/// </summary>
	public long GetSoldierIDFromGameObject(GameObject soldierObject)
	{
		if (!m_survivorGameObjects.ContainsValue(soldierObject))
		{
			return -1;
		}

		return m_survivorGameObjects.FirstOrDefault(x => x.Value == soldierObject).Key;
	}

	// 패치 슬롯 리프레시
	public void RefreshPatchSlots()
	{
		foreach (Transform tr in m_controls.m_objPatchParent.transform)
		{
			if (tr.gameObject != m_controls.m_objPatchLocked && tr.gameObject != m_controls.m_objPatchEmpty && tr.gameObject != m_controls.m_objPatchAllocated)
			{
			    UnityEngine.Object.Destroy(tr.gameObject);
			}
		}

		// 슬롯 정보 루프
		for (int i = 0; i < 3; i++)
		{
            var patchData = m_selectedSurvivorInfo.GetPatchSkillData(i);

            if (patchData == null)
            {
                continue;
            }

            // Null for an unknown patch ID, which then falls to the empty-slot case unless the
            // slot is locked.
            PATCH_INFO patchInfo = NrTSingleton<PatchManager>.Instance.GetPatchInfo(patchData.PatchID);

            // 슬롯이 잠기면
            if (patchData.PatchSkillUse == (short)0)
			{
				GameObject goNew = UnityEngine.Object.Instantiate(m_controls.m_objPatchLocked) as GameObject;

				goNew.transform.SetParent(m_controls.m_objPatchParent.transform);
				goNew.transform.localScale = new Vector3(1f, 1f, 1f);
				goNew.SetActive(true);

				// slot and solId are copied inside the loop body because a for loop's i is one
				// variable shared by every iteration; capturing i directly would give every button
				// the value 3.
				int slot = i;
				long solId = m_selectedSurvivorInfo.GetSolID();
				goNew.GetComponent<Button>().onClick.AddListener(() =>
				{
				    OnClickLockedSlot(slot, solId);
				});
            }
            // 장착된 슬룻이면
            else if (patchData.PatchID > 0 && patchInfo != null)
            {
				GameObject goNew = UnityEngine.Object.Instantiate(m_controls.m_objPatchAllocated) as GameObject;

				goNew.transform.SetParent(m_controls.m_objPatchParent.transform);
				goNew.transform.localScale = new Vector3(1f, 1f, 1f);
				goNew.SetActive(true);

				ItemTexture_UGUI itPortraitTexture = goNew.transform.FindChild("patch_img").GetComponent<ItemTexture_UGUI>();

				if (null == itPortraitTexture)
				{
					itPortraitTexture = goNew.transform.FindChild("patch_img").gameObject.AddComponent<ItemTexture_UGUI>();
				}

				itPortraitTexture.SetPatchImageTexture(eCharImageType.PROFILE, patchInfo.ASSET_PATH, false);

                int slot = i;
                long solId = m_selectedSurvivorInfo.GetSolID();
                int skillUnique = patchData.PatchID;

				goNew.GetComponent<Button>().onClick.AddListener(() =>
				{
				    OnClickEquippedSlot(slot, solId, skillUnique);
				});
			}
            // 비어있으면
            else
			{
				GameObject goNew = UnityEngine.Object.Instantiate(m_controls.m_objPatchEmpty) as GameObject;

				goNew.transform.SetParent(m_controls.m_objPatchParent.transform);
				goNew.transform.localScale = new Vector3(1f, 1f, 1f);
				goNew.SetActive(true);

				int slot = i;
				long solId = m_selectedSurvivorInfo.GetSolID();
				goNew.GetComponent<Button>().onClick.AddListener(() =>
				{
				    OnClickEmptySlot(slot, solId);
				});
			}
		}
	}

	/// <summary>
	/// Tells the player when a locked slot opens. Starting at the entry for the soldier's current
	/// enhance level (index level - 1), it finds the first enhance entry that offers more patch
	/// slots than this slot's index and reports that entry's index as an ordinal. Example: enhance
	/// level 2 and slot 1, with entries at indices 1 and 2 offering 1 and 2 slots, gives index 2.
	/// If no entry qualifies, 0 is reported.
	/// </summary>
	public void OnClickLockedSlot(int slot, long solID)
    {
        NrPersonInfoUser personInfoUser = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(CHAR_INFO_TYPE.BASE);
        NkSoldierInfo soldierInfo = personInfoUser.GetSoldierInfoFromSolID(solID);
		List<CHARKIND_ENHANCE_BASE> enhanceInfos = soldierInfo.GetCharKindInfo().GetCHARKIND_ENHANCE().m_vBaseInfo;

		int targetEnhance = 0;
		for (int i = (soldierInfo.GetEnhanceLevel()-1); i < enhanceInfos.Count; ++i)
		{
			CHARKIND_ENHANCE_BASE enhanceInfo = enhanceInfos[i];

			if (enhanceInfo.nPatchSlots > slot)
			{
				targetEnhance = i;
				break;
			}
		}

		string text = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam (ref text, new object[] { NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify ("6007"),
			"level", TextHelper.ToOrdinal(targetEnhance)});

		Main_UI_SystemMessage_UGUI.ADDMessage(text, SYSTEM_MESSAGE_TYPE.SCENE_ALERT);
    }

    /// <summary>
    /// Opens the patch equip dialog for this slot, passing 0 where OnClickEquippedSlot passes the
    /// equipped patch ID.
    /// </summary>
    public void OnClickEmptySlot(int slot, long solId)
    {
        PatchEquipDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PATCH_EQUIP_DLG) as PatchEquipDlg_UGUI;

        dlg.SetData(solId, slot, 0);
    }

    public void OnClickEquippedSlot(int slot, long solId, int skillUnique)
    {
        PatchEquipDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PATCH_EQUIP_DLG) as PatchEquipDlg_UGUI;
        dlg.SetData(solId, slot, skillUnique);
    }

	/// <summary>
	/// Re-runs the enhance panel setup, but only while that panel is active and a survivor is
	/// selected.
	/// </summary>
	public void SetupEnhanceTab()
	{
		if (m_selectedSurvivorInfo != null && m_pActiveMSD == m_controls.m_msdEnhance)
		{
			m_controls.m_msdEnhance.Setup(m_selectedSurvivorInfo);
		}
	}

	/// <summary>
	/// Shard listener registered in SetComponent. It rebuilds the list, since a new shard can move
	/// a card between cases, then refreshes the selected survivor.
	/// </summary>
	private void OnSoldierShardObtained (NkSoldierInfo sol)
	{
		RefreshList ();
		RefreshSelectedSurvivor ();
	}
}
