/*
 * Shows a browsable 3D gallery of gang characters. SetComponent builds the list of available
 * character kinds, instantiates a viewer scene, moves the main camera into it and hides the gangs
 * and HUD dialogs; OnClose undoes each of those changes. Prev, Next and SetSurvivorInfo move an
 * index into that list and call Refresh, which fills the profile texts, starts a camera move and,
 * if the kind has no model root yet, asks SurvivorHelper to load one asynchronously.
 * OnLoadedSurvivor finishes the load by choosing an idle clip, setting layers and locating the
 * model transform, while Update advances the camera move and the shard-progress interpolation
 * every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityForms;

public class IntelSurvivorsDlg_UGUI : Form_UGUI
{
	private IntelSurvivorsDlg_Controls m_controls;
	private List<NrCharKindInfo> m_charKindList = new List<NrCharKindInfo>();
	/// <summary>
	/// Index into m_charKindList for the shown character. Refresh, ResetCamera and
	/// Initialize3dModel all index the list with it, so it must stay within 0..Count-1.
	/// </summary>
	private int m_selectedCharKindIndex;
	/// <summary>
	/// Set by Initialize3dModel to the model transform whose name is the bundle name plus
	/// "(Clone)". If no child matches, it keeps its earlier value.
	/// </summary>
	private Transform m_selectedTransform;

	private GameObject m_goGachaSceneRoot;
	/// <summary>
	/// Local pose and field of view of the main camera, captured before it is reparented and
	/// restored by OnClose.
	/// </summary>
	private Vector3 m_camPrevPos;
	private Quaternion m_camPrevRot;
	private float m_camPrevFov;
	/// <summary>
	/// Ambient intensity of the scene, saved before it is forced to 0.5 and restored by OnClose.
	/// </summary>
	private float m_lightingPrevAmbientIntensity;

	private GameObject m_goMainCamera;
	
	private GameObject m_goSceneRoot;
	private GameObject m_goSoldierBatchCharRoot;
	private GameObject m_goSurvivorSlot;

	/// <summary>
	/// Maps a character kind, passed as a long, to its model root. Entries are only added, so a
	/// root destroyed by MakeCharFromUI stays in the map, and Unity's overloaded == then makes the
	/// stored object compare equal to null.
	/// </summary>
	private Dictionary<long, GameObject> m_dicSolChar = new Dictionary<long, GameObject>();

	/* Data for animations */
	private float m_fAnimStartTime = 0f;
	private const float INNER_CAM_TRANSITION_SECS = 1f;
	/// <summary>
	/// A start time of 0 means no shard animation is running. Otherwise the animation lasts
	/// m_fAnimDuration seconds from that start time.
	/// </summary>
	private float m_fAnimDuration = 0.3f;
	/// <summary>
	/// Shard progress as an owned/required fraction. The previous value is kept so the next
	/// animation starts where the last one ended.
	/// </summary>
	private float m_nShardsPrev = 0.0f;
	private float m_nShards = 0.0f;

	private int m_cameraIndex;

	/// <summary>
	/// While this is true, UpdateCamera moves camera_root from the start pose to the end pose over
	/// INNER_CAM_TRANSITION_SECS.
	/// </summary>
	private bool m_bIsInnerCamTransitionOn;
	private float m_innerCamTransitionStartTime;
	private Vector3 m_innerCamTransitionStartPos;
	private Vector3 m_innerCamTransitionEndPos;
	private Quaternion m_innerCamTransitionStartRot;
	private Quaternion m_innerCamTransitionEndRot;

	/// <summary>
	/// Kind currently shown. It supplies the screen-view key for the StateTracker calls in Refresh
	/// and OnClose.
	/// </summary>
	private int m_currentCharKind;
	private Vector3 MANAGE_SURVIVORS_SCENE_POSITION = new Vector3(220f, -40.0f, 102f);

	/// <summary>
	/// Receives the ids of each loaded survivor in OnLoadedSurvivor.
	/// </summary>
	SurvivorPositioningSetCharInfo m_MakeUpCharInfo = new SurvivorPositioningSetCharInfo();
	public SurvivorPositioningSetCharInfo MakeUpCharInfo
	{
		get { return m_MakeUpCharInfo; }
	}

	public IntelSurvivorsDlg_Input m_input;

	/// <summary>
	/// True from the start of a model load until OnLoadedSurvivor runs. Prev and Next ignore clicks
	/// while it is set.
	/// </summary>
	private bool m_bIsLoadingCharacter;

	public IntelSurvivorsDlg_UGUI()
		: base()
	{

	}

	/// <summary>
	/// simulateMouseWithTouches is switched on here and switched off again in OnClose.
	/// </summary>
	public override void InitializeComponent()
	{
		this.ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		this.InstantiatePanel("Mobile/GUI/Survivors/Intel_Survivors", FormLayer_UGUI.MAIN);
		this.m_controls = this.Panel.GetComponent<IntelSurvivorsDlg_Controls>();
		UnityEngine.Input.simulateMouseWithTouches = true;
	}

	public override void SetComponent()
	{
		this.m_controls.m_btnBack.onClick.AddListener(OnClickBack);
		this.m_controls.m_btnClose.onClick.AddListener(OnClickClose);

		this.m_controls.m_btnPrev.onClick.AddListener(OnClickPrevSurvivor);
		this.m_controls.m_btnNext.onClick.AddListener(OnClickNextSurvivor);

		this.m_controls.m_tglProfile.onValueChanged.AddListener(OnToggleProfile);
		this.m_controls.m_tglSkills.onValueChanged.AddListener(OnToggleSkills);

		m_controls.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32980");
		m_controls.m_lblProfile.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32981");
		m_controls.m_tglProfile.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32981");
		m_controls.m_tglSkills.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32982");

		// Must run before any Refresh, since the navigation and camera code index this list.
		BuildCharKindList();

		m_goMainCamera = GameObject.Find("Main Camera");
		UnityEngine.Object prefab = Resources.Load("Mobile/GUI/Survivors/Manage_Survivors_Scene");
		this.m_goSceneRoot = UnityEngine.Object.Instantiate(prefab) as GameObject;
		this.m_goSceneRoot.transform.localPosition = MANAGE_SURVIVORS_SCENE_POSITION;

		m_goSurvivorSlot = m_goSceneRoot.transform.FindChild("character_slot").gameObject;

		// The pose is captured while the camera still has its original parent, before the
		// reparenting below changes what localPosition refers to.
		m_camPrevPos = m_goMainCamera.transform.localPosition;
		m_camPrevRot = m_goMainCamera.transform.localRotation;
		m_camPrevFov = m_goMainCamera.GetComponent<Camera>().fieldOfView;

		m_goGachaSceneRoot = GameObject.Find("gacha_scene");
		if (m_goGachaSceneRoot != null)
		{
			m_goGachaSceneRoot.SetActive(false);
		}

		// The scene's own camera is turned off. The main camera is placed under camera_root at
		// zero offset instead, so it follows that node as UpdateCamera animates it.
		GameObject camera = m_goSceneRoot.transform.FindChild("camera_root/gacha_character_camera").gameObject;
		camera.SetActive(false);

		m_goMainCamera.transform.parent = m_goSceneRoot.transform.FindChild("camera_root");
		m_goMainCamera.transform.localPosition = Vector3.zero;
		m_goMainCamera.transform.localRotation = Quaternion.identity;
		m_goMainCamera.GetComponent<PerspTouchCamera>().enabled = false;
		m_goMainCamera.GetComponent<Camera>().fieldOfView = 35f;

		m_lightingPrevAmbientIntensity = RenderSettings.ambientIntensity;
		RenderSettings.ambientIntensity = 0.5f;

		IntelGangsDlg_UGUI intelGangsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.INTEL_GANGS_DLG) as IntelGangsDlg_UGUI;
		if (intelGangsDlg != null)
		{
			intelGangsDlg.Hide();
		}

		Main_HUD_Dlg_UGUI mainHUD = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if (mainHUD != null)
		{
			mainHUD.Hide();
		}

		// The input layer is registered here. Hide removes it and Show adds it back, with null in
		// m_input meaning "not registered", so the layer is never added twice.
		m_input = new IntelSurvivorsDlg_Input(this);
		NrTSingleton<NrMainSystem>.Instance.GetInputManager().AddInputCommandLayer(m_input);

		m_controls.m_rectTouchBtn.onClick.AddListener(OnClickSurvivor3DModel);
	}

	public override void Hide()
	{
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
			m_input = new IntelSurvivorsDlg_Input(this);
			NrTSingleton<NrMainSystem>.Instance.GetInputManager().AddInputCommandLayer(m_input);
		}
	}

	public override void OnClose()
	{
		base.OnClose();

		NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_SOLDIER_INTEL, m_currentCharKind.ToString());

		if (m_goGachaSceneRoot != null)
		{
			m_goGachaSceneRoot.SetActive(true);
		}

		IntelGangsDlg_UGUI intelGangsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.INTEL_GANGS_DLG) as IntelGangsDlg_UGUI;
		if (intelGangsDlg != null)
		{
			intelGangsDlg.Show();
		}

		Main_HUD_Dlg_UGUI mainHUD = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if (mainHUD != null)
		{
			mainHUD.Show();
		}

		// The camera is detached before the scene root is destroyed below. Otherwise Destroy would
		// remove the main camera along with it as a child.
		m_goMainCamera.transform.parent = null;
		m_goMainCamera.transform.localPosition = m_camPrevPos;
		m_goMainCamera.transform.localRotation = m_camPrevRot;
		m_goMainCamera.GetComponent<PerspTouchCamera>().enabled = true;
		m_goMainCamera.GetComponent<Camera>().fieldOfView = m_camPrevFov;

		RenderSettings.ambientIntensity = m_lightingPrevAmbientIntensity;

		UnityEngine.Object.Destroy(m_goSceneRoot);

		if (m_input != null)
		{
			NrTSingleton<NrMainSystem>.Instance.GetInputManager().RemoveInputCommandLayer(m_input);
			m_input = null;
		}
		UnityEngine.Input.simulateMouseWithTouches = false;
	}

	public override void Update()
	{
		base.Update();
		UpdateCamera();
		UpdateShardsAnimation();
	}

	private void UpdateShardsAnimation()
	{
		float nShardsNew = 0.0f;
		float fPercent = 0.0f;

		// Example with m_fAnimDuration 0.3: 0.15 s after the start, fPercent is 0.5, so the value
		// lies halfway between m_nShardsPrev and m_nShards. Once more than 0.3 s has passed, the
		// start time goes back to 0.
		if (m_fAnimStartTime != 0f)
		{
			string countText = string.Empty;
			string progressText = string.Empty;

			if (Time.time > m_fAnimStartTime + m_fAnimDuration)
			{
				m_fAnimStartTime = 0f;
			}
			else
			{
				fPercent = (Time.time - m_fAnimStartTime) / m_fAnimDuration;
				nShardsNew = Mathf.Lerp(m_nShardsPrev, m_nShards, fPercent);
			}
		}
	}

	private void StartShardsAnimation()
	{
		m_fAnimStartTime = Time.time;
	}

	private void OnClickBack()
	{
		Close();
	}
	private void OnClickClose()
	{
		// Closes this dialog first, then closes the gangs dialog behind it and returns the HUD, so
		// the close button leaves both screens.
		OnClickBack();

		IntelGangsDlg_UGUI intelGangsDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.INTEL_GANGS_DLG) as IntelGangsDlg_UGUI;
		if (intelGangsDlg != null)
		{
			intelGangsDlg.OnClickClose();
		}

		Main_HUD_Dlg_UGUI mainHUD = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if (mainHUD != null)
		{
			mainHUD.Show();
			mainHUD.ReturnFromDlg();
		}
	}

	private void OnClickPrevSurvivor()
	{
		if (m_bIsLoadingCharacter)
			return;

		// Wraps around: with 5 kinds, Prev from index 0 goes to 4, and Next from 4 goes to 0.
		m_selectedCharKindIndex--;
		if (m_selectedCharKindIndex < 0)
		{
			m_selectedCharKindIndex = m_charKindList.Count - 1;
		}

		Refresh();
	}

	private void OnClickNextSurvivor()
	{
		if (m_bIsLoadingCharacter)
			return;

		m_selectedCharKindIndex++;
		if (m_selectedCharKindIndex >= m_charKindList.Count)
		{
			m_selectedCharKindIndex = 0;
		}

		Refresh();
	}

	private void OnToggleProfile(bool isOn)
	{
		if (isOn)
		{
			m_controls.m_goProfile.SetActive(true);
			m_controls.m_goSkills.SetActive(false);
		}
	}

	private void OnToggleSkills(bool isOn)
	{
		if (isOn)
		{
			m_controls.m_goProfile.SetActive(false);
			m_controls.m_goSkills.SetActive(true);
		}
	}

	private void UpdateCamera()
	{
		if (m_bIsInnerCamTransitionOn)
		{
			// Time is measured from m_innerCamTransitionStartTime, which ResetCamera may backdate
			// to force an immediate finish.
			float elapsedTime = Time.time - m_innerCamTransitionStartTime;
			
			GameObject charProfileCamera = m_goSceneRoot.transform.FindChild("camera_root").gameObject;

			if (elapsedTime <= INNER_CAM_TRANSITION_SECS)
			{
				elapsedTime = elapsedTime / INNER_CAM_TRANSITION_SECS;
				// Smootherstep 6t^5 - 15t^4 + 10t^3 of the normalized time, which eases in and
				// out. t = 0.25 gives about 0.104, t = 0.5 gives 0.5, and t = 1 gives 1.
				elapsedTime = elapsedTime * elapsedTime * elapsedTime * (elapsedTime * (6f * elapsedTime - 15f) + 10f);

				Vector3 vecPos = Vector3.Lerp(m_innerCamTransitionStartPos, m_innerCamTransitionEndPos, elapsedTime / INNER_CAM_TRANSITION_SECS);
				charProfileCamera.transform.localPosition = vecPos;
				Quaternion quatRot = Quaternion.Lerp(m_innerCamTransitionStartRot, m_innerCamTransitionEndRot, elapsedTime / INNER_CAM_TRANSITION_SECS);
				charProfileCamera.transform.localRotation = quatRot;
			}
			else
			{
				// Past the duration, the end pose is applied exactly and the transition stops.
				charProfileCamera.transform.localPosition = m_innerCamTransitionEndPos;
				charProfileCamera.transform.localRotation = m_innerCamTransitionEndRot;
				m_bIsInnerCamTransitionOn = false;
			}
		}
	}

	/// <summary>
	/// Collects kinds grouped by gang, in gang-list order and then in character-array order within
	/// each gang. It skips null entries, kinds with the given attribute flag, names containing
	/// "TBA-" in any letter case, and kinds whose info is missing, unavailable or belongs to
	/// another gang.
	/// </summary>
	void BuildCharKindList()
	{
		List<NrGangInfo> gangList = NrTSingleton<NrGangInfoManager>.Instance.GetGangList();
		for (int i = 0; i < gangList.Count; i++)
		{
			NrGangInfo gangInfo = gangList[i];
			if (gangInfo != null)
			{
				NrCharKindInfo[] infoarray = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfoArray();
				foreach (NrCharKindInfo charKindInfo in infoarray)
				{
					if (charKindInfo != null
						&& !charKindInfo.IsATB(1152921504606846976L)
						&& !charKindInfo.GetName().ToUpper().Contains("TBA-")
						&& charKindInfo.GetCHARKIND_INFO() != null
						&& charKindInfo.GetCHARKIND_INFO().IS_AVAILABLE
						&& charKindInfo.GetCHARKIND_INFO().GANG == gangInfo.GetCode())
					{
						m_charKindList.Add(charKindInfo);
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts a move of camera_root from its current local pose to the profile pose configured for
	/// the selected kind. The target rotation is given as Euler angles.
	/// </summary>
	public void ResetCamera()
	{
		NrCharKindInfo curCharInfo = m_charKindList[m_selectedCharKindIndex];

		Vector3 posCam = NrTSingleton<CameraInfo_Manager>.Instance.GetProfilePos(curCharInfo.GetCharKind());
		Vector3 rotCam = NrTSingleton<CameraInfo_Manager>.Instance.GetProfileRot(curCharInfo.GetCharKind());
		byte byTransitionType = NrTSingleton<CameraInfo_Manager>.Instance.GetProfileTransitionType(curCharInfo.GetCharKind());

		GameObject gangsScreenCamera = m_goSceneRoot.transform.FindChild("camera_root").gameObject;
		m_bIsInnerCamTransitionOn = true;
		m_innerCamTransitionStartTime = Time.time;
		m_innerCamTransitionStartPos = gangsScreenCamera.transform.localPosition;
		m_innerCamTransitionEndPos = posCam;
		m_innerCamTransitionStartRot = gangsScreenCamera.transform.localRotation;
		m_innerCamTransitionEndRot = new Quaternion();
		m_innerCamTransitionEndRot.eulerAngles = new Vector3(rotCam.x, rotCam.y, rotCam.z);

		// Transition type 0 backdates the start by the full duration. The next UpdateCamera then
		// sees at least one second elapsed and snaps to the end pose.
		if (byTransitionType == 0)
		{
			m_innerCamTransitionStartTime -= INNER_CAM_TRANSITION_SECS;
		}
	}
	
	public void SetSurvivorInfo(NrCharKindInfo selectedCharKind)
	{
		// The kind must be in m_charKindList, because IndexOf gives -1 otherwise and Refresh
		// indexes the list with the result.
		m_selectedCharKindIndex = m_charKindList.IndexOf(selectedCharKind);

		int nWeaponUnique = 0;
		CHARKIND_PAIRINGINFO pairingInfo = selectedCharKind.GetCHARKIND_PAIRINGINFO();
		if (pairingInfo != null)
		{
			nWeaponUnique = pairingInfo.WEAPON_UNIQUE;
		}
		
		Refresh();
	}

	/// <summary>
	/// Redraws everything for the selected kind: screen-view tracking, the model load if needed,
	/// name, portrait, gang patch, class, rarity, profile texts, stats, camera, shard progress and
	/// skills.
	/// </summary>
	private void Refresh()
	{
		int nWeaponUnique = 0;
		NrCharKindInfo curCharInfo = m_charKindList[m_selectedCharKindIndex];
		CHARKIND_PAIRINGINFO pairingInfo = curCharInfo.GetCHARKIND_PAIRINGINFO();

		int prevCharKind = m_currentCharKind;
		m_currentCharKind = curCharInfo.GetCharKind();
		NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_SOLDIER_INTEL, "soldier_" + m_currentCharKind.ToString());

		// A model is only requested when no root is stored for this kind. The loading flag blocks
		// navigation until OnLoadedSurvivor runs.
		GameObject goRoot = GetCharFromSolID(curCharInfo.GetCharKind());
		
		if (goRoot == null)
		{
			m_bIsLoadingCharacter = true;

			if (pairingInfo != null)
			{
				nWeaponUnique = pairingInfo.WEAPON_UNIQUE;
			}
			MakeCharFromUI(curCharInfo.GetCharKind(), nWeaponUnique);
		}

		CHARKIND_INFO charKindInfo = curCharInfo.GetCHARKIND_INFO();

		m_controls.m_txtCharacterName.text = curCharInfo.GetName().ToUpper();

		Transform trCharNameOnBoard = m_controls.transform.FindChild("Details/main_info/name_txt");
		if (trCharNameOnBoard != null)
		{
			trCharNameOnBoard.GetComponent<Text>().text = curCharInfo.GetName().ToUpper();
		}

		// ItemTexture_UGUI is added on first use and reused afterward. The gang patch below
		// follows the same pattern.
		ItemTexture_UGUI it = this.m_controls.m_imgCharacterPortrait.gameObject.GetComponent<ItemTexture_UGUI>();
		if (it == null)
		{
			it = this.m_controls.m_imgCharacterPortrait.gameObject.AddComponent<ItemTexture_UGUI>();
		}
		it.SetSolImageTexture(eCharImageType.T1, charKindInfo.CHARKIND, 1);

		m_controls.m_txtGang.text = charKindInfo.GANG.ToUpper();
		ItemTexture_UGUI gangTexture = this.m_controls.m_imgGangPatch.gameObject.GetComponent<ItemTexture_UGUI>();
		if (gangTexture == null)
		{
			gangTexture = this.m_controls.m_imgGangPatch.gameObject.AddComponent<ItemTexture_UGUI>();
		}
		gangTexture.SetGangPatchImageTexture(charKindInfo.GANG);

		string classCode = curCharInfo.GetCHARKIND_CLASSINFO().CLASSCODE;
		m_controls.m_txtProfileClassRole.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromRPS(charKindInfo.nRPSType) + " " + NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(charKindInfo.TEXTKEY_SUBCLASS);
		m_controls.m_txtProfileClassRole.color = SpriteSheetCommon.GetClassColor(classCode);
		m_controls.m_imgClassIcon.GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite(classCode);

		m_controls.m_txtRarity.text = GetRarityString(curCharInfo);

		m_controls.m_txtProfileHeight.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(charKindInfo.TEXTKEY_HEIGHT);
		m_controls.m_txtProfileWeight.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(charKindInfo.TEXTKEY_WEIGHT);
		m_controls.m_txtProfileDateOfBirth.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(charKindInfo.TEXTKEY_DOB);
		m_controls.m_txtProfileBloodType.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(charKindInfo.TEXTKEY_BLOOD);
		m_controls.m_txtProfileDescription.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(curCharInfo.GetCHARKIND_INFO().TEXTKEY_DESC);
		m_controls.m_idpProfileStatsGrid.Setup(curCharInfo);

		ResetCamera();

		NkSoldierInfo soldierInfo = NrTSingleton<NkCharManager>.Instance.GetSolInfoByCharKind(curCharInfo.GetCharKind());

		// A kind with no soldier info counts as locked with zero shards.
		int currentShards = soldierInfo == null ? 0 : soldierInfo.GetShards();

		bool bIsLocked = soldierInfo == null ? true : soldierInfo.IsLocked();

		if (!bIsLocked)
		{
			m_controls.m_goCharacterUnlocksIn.SetActive(false);
			m_nShardsPrev = 0.0f;
			m_nShards = 0.0f;
		}
		else
		{
			// Find the rank which has shard requirement != -1 (unlockable).
			int nCurRank = 1;
			// Scans ranks upward from 1 until one has a shard requirement other than -1, and that
			// requirement becomes the unlock target. Example: 30 shards owned against a
			// requirement of 120 gives m_nShards 0.25.
			BASE_RANKINFO rankInfo = curCharInfo.GetCHARKIND_RANKINFO(nCurRank);
			while (rankInfo.nShardRequirement == -1)
			{
				nCurRank++;
				rankInfo = curCharInfo.GetCHARKIND_RANKINFO(nCurRank);
			}

			m_controls.m_txtShardsOwned.text = TextHelper.Display(currentShards);
			m_controls.m_txtShardsTotal.text = string.Format("/{0}", TextHelper.Display(rankInfo.nShardRequirement)); ;
			m_controls.m_goCharacterUnlocksIn.SetActive(true);

			// The previous fraction is kept so the animation runs from the last shown value to the
			// new one. Unlocked kinds reset both values to 0 and start no animation.
			m_nShardsPrev = m_nShards;
			m_nShards = (float)currentShards / rankInfo.nShardRequirement;

			StartShardsAnimation();
		}

		m_controls.m_idpSkillsControl.Setup(curCharInfo);
	}

	private string GetRarityString(NrCharKindInfo charKindInfo)
	{
		if (charKindInfo == null || charKindInfo.GetCHARKIND_RANKINFO() == null)
		{
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32997");
		}

		// Missing rank info or a minimum rank of 1 or lower picks text 32997, rank 2 picks 32998,
		// and rank 3 or higher picks 32999.
		int minimumRarity = charKindInfo.GetCHARKIND_RANKINFO().GetMinimumRank();
		if (minimumRarity <= 1)
		{
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32997");
		}
		else if (minimumRarity == 2)
		{
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32998");
		}
		else
		{
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32999");
		}
	}

	/// <summary>
	/// Replaces the single displayed model. The previous batch root is destroyed and the last
	/// survivor unloaded; a new root under character_slot then gets a child named after the kind,
	/// which is registered in m_dicSolChar before the asynchronous load is requested.
	/// </summary>
	public void MakeCharFromUI(int nCharKind, int nWeaponItemUnique)
	{
		if (m_goSoldierBatchCharRoot != null)
		{
			UnityEngine.Object.Destroy(m_goSoldierBatchCharRoot);
			SurvivorHelper.UnloadLastSurvivor();
		}
		m_goSoldierBatchCharRoot = new GameObject("SoldierBatchCharRoot");
		m_goSoldierBatchCharRoot.transform.parent = m_goSurvivorSlot.transform;

		GameObject goCheckObj = GetCharFromSolID(nCharKind);
		if (goCheckObj != null)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("511"), SYSTEM_MESSAGE_TYPE.FRIEND_MSG);
			return;
		}

		NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(nCharKind);
		if (charKindInfo != null)
		{
			string charFile = string.Empty;
			// Attribute flag 1 chooses the player folder and any other kind the characters folder.
			// The whole path is lower-cased before the request.
			if (charKindInfo.IsATB(1L))
			{
				charFile = "Char/Player/" + charKindInfo.GetBundlePath();
			}
			else
			{
				charFile = "characters/" + charKindInfo.GetBundlePath();
			}

			float fChildRootScale = 1.0f;
			fChildRootScale *= 1.0f;

			GameObject goRoot = new GameObject(nCharKind.ToString());
			goRoot.transform.parent = m_goSoldierBatchCharRoot.transform;
			goRoot.transform.localScale = new Vector3(fChildRootScale, fChildRootScale, fChildRootScale);

			AddCharFromSolID(nCharKind, goRoot);

			SurvivorPositioningSetCharInfo setCharInfo = new SurvivorPositioningSetCharInfo();
			setCharInfo.m_goCharRoot = goRoot;
			// SolID 0 makes OnLoadedSurvivor build a fresh NkSoldierInfo instead of looking one up
			// among the user's soldiers.
			setCharInfo.m_SolID = 0;
			setCharInfo.m_CharKind = nCharKind;
			setCharInfo.m_SolGrade = 2;
			setCharInfo.m_FriendPersonID = 0;
			setCharInfo.m_FriendCharKind = 0;

			charFile = charFile.ToLower();

			SurvivorHelper.RequestLoadSurvivorByCharKind(charFile, setCharInfo, OnLoadedSurvivor);
		}
	}

	private void OnLoadedSurvivor(GameObject loadedSurvivorObj, SurvivorPositioningSetCharInfo batchSetCharInfo)
	{
		// Cleared before the null check, so a failed load still lets Prev and Next work again.
		m_bIsLoadingCharacter = false;

		if (loadedSurvivorObj == null)
			return;

		MakeUpCharInfo.m_SolID = batchSetCharInfo.m_SolID;
		MakeUpCharInfo.m_FriendPersonID = batchSetCharInfo.m_FriendPersonID;
		MakeUpCharInfo.m_FriendCharKind = batchSetCharInfo.m_FriendCharKind;
		MakeUpCharInfo.m_nObjectid = batchSetCharInfo.m_nObjectid;

		Animation anim = loadedSurvivorObj.GetComponentInChildren<Animation>();
		if (anim != null)
		{
			// Plays the lower-case "bstay1" clip if it exists, otherwise the first clip whose name
			// contains "bstay1".
			if (anim.GetClip("BStay1".ToLower()) != null)
			{
				anim.Play("BStay1".ToLower());
			}
			else
			{
				foreach (AnimationState state in anim)
				{
					if (state.clip.name.Contains("bstay1"))
					{
						anim.Play(state.clip.name);
						break;
					}
				}
			}
		}
		// Init runs only when the left mouse button is not held down.
		if (!Input.GetMouseButton(0))
		{
			MakeUpCharInfo.Init();
		}

		// The root and every child go on the SURVIVOR_VIEWER layer.
		loadedSurvivorObj.layer = LayerMask.NameToLayer("SURVIVOR_VIEWER");
		NkUtil.SetAllChildLayer(loadedSurvivorObj, LayerMask.NameToLayer("SURVIVOR_VIEWER"));

		NkSoldierInfo soldierInfo = null;
		// A positive SolID is looked up among the user's soldiers. If none is found, the method
		// returns before Initialize3dModel runs.
		if (batchSetCharInfo.m_SolID > 0)
		{
			NrPersonInfoUser personInfoUser = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo((int)PersonInfoType.USER);
			soldierInfo = personInfoUser.GetSoldierInfoFromSolID(batchSetCharInfo.m_SolID);
			if (soldierInfo == null)
			{
				return;
			}
		}
		else
		{
			soldierInfo = new NkSoldierInfo(); ;
			soldierInfo.SetCharKind(batchSetCharInfo.m_FriendCharKind);
		}

		int nCharKind = 0;
		nCharKind = soldierInfo.GetCharKind();

		NrCharKindInfo NCharKindInfo = null;
		NCharKindInfo = soldierInfo.GetCharKindInfo();

		Initialize3dModel(loadedSurvivorObj);
	}

	public void AddCharFromSolID(long SolID, GameObject goObject)
	{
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

		return null;
	}

	/// <summary>
	/// Disables any terrain follower under the parent, places the model at the world origin with
	/// the viewer yaw of the selected kind, then finds its instance by name. It uses
	/// m_selectedCharKindIndex, which cannot change during a load because navigation is blocked.
	/// </summary>
	public void Initialize3dModel(GameObject goRoot)
	{
		TsPositionFollowerTerrain mPositionFollower = goRoot.transform.parent.gameObject.GetComponentInChildren<TsPositionFollowerTerrain>();
		if (mPositionFollower != null)
		{
			mPositionFollower.enabled = false;
		}
		// Initialize the gameobject for the base character kind info
		NrCharKindInfo curCharInfo = m_charKindList[m_selectedCharKindIndex];
		goRoot.transform.position = new Vector3(0, 0, 0);
		goRoot.transform.localEulerAngles = new Vector3(0, curCharInfo.GetCHARKIND_INFO().fViewerRotation, 0);
		goRoot.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		m_goSoldierBatchCharRoot.transform.localPosition = new Vector3(0, 0, 0);

		string nameAtPath = string.Empty;
		// Example: bundle path "a/Hero_X_mobile" becomes "hero_x_mobile", is cut at the last "_"
		// to "hero_x", and the name searched for is "hero_x(Clone)". Paths without "_mobile" keep
		// their whole last segment.
		nameAtPath = curCharInfo.GetBundlePath().ToLower();
		nameAtPath = nameAtPath.Substring(nameAtPath.LastIndexOf("/") + 1);
		if (nameAtPath.Contains("_mobile"))
		{
			nameAtPath = nameAtPath.Substring(0, nameAtPath.LastIndexOf("_"));
		}
		nameAtPath += "(Clone)";

		// Passing true includes inactive children in the search.
		Transform[] allChildTransforms = m_goSoldierBatchCharRoot.GetComponentsInChildren<Transform>(true);
		foreach (Transform t in allChildTransforms)
		{
			if (t.name == nameAtPath)
			{
				m_selectedTransform = t;
				break;
			}
		}
	}

	public RectTransform GetRectTouch()
	{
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
