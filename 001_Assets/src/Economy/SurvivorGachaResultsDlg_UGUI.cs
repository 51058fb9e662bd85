/*
 * Shows the outcome of a gacha pull as a 3D reveal in the base camp scene, with a result panel on
 * top. SetComponent binds the prefab's named children and wires the buttons. A caller then passes
 * the new ID to SetGachaResultSolID or SetGachaResultWpnID, which clear earlier models, store the
 * ID and the mode, and build the result. For survivors, SetGachaResultSurvivor requests an async
 * model load into a hidden root, fills in the name, class and rank, and calls Setup to find the
 * scene's camera, gate, weapon and effect objects and start their idle animations. One tap on the
 * reveal button shows the model and the panel, and the back, buy and collection buttons return to
 * other dialogs.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SurvivorGachaResultsDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Returns the single instance held in m_MakeUpCharInfo, which OnLoadedSurvivor fills with the
	/// loaded character's IDs. Until a load finishes, its fields keep their defaults.
	/// </summary>
	public SurvivorPositioningSetCharInfo MakeUpCharInfo
	{
		get
		{
			return this.m_MakeUpCharInfo;
		}
	}

	public override void InitializeComponent()
	{
		base.InstantiatePanel("Mobile/DLG_UGUI/Gacha/Gacha", FormLayer_UGUI.MAIN);
	}

	public override void SetComponent()
	{
		// Passing true includes inactive children, so hidden parts of the prefab are bound too.
		// Names must match exactly, so a renamed child leaves its field null.
		Transform[] componentsInChildren = this.Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			if (transform.name != null)
			{
				if (transform.name == "Gacha")
				{
					this.m_Gacha = transform.gameObject;
				}
				else if (transform.name == "btn_info")
				{
					transform.gameObject.SetActive(false);
				}
				else if (transform.name == "btn_back")
				{
					this.btnBack = transform.GetComponent<Button>();
					transform.Find("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20358");
				}
				else if (transform.name == "btn_buy")
				{
					this.btnBuy = transform.GetComponent<Button>();
					transform.Find("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20359");
				}
				else if (transform.name == "btn_back2")
				{
					// This button's label is left empty here, because SetGachaResultSolID and
					// SetGachaResultWpnID write a different text for each mode.
					this.btnCheckOut = transform.GetComponent<Button>();
					this.m_txtCollection = transform.Find("btn_txt").GetComponent<Text>();
				}
				else if (transform.name == "Tap to Reveal")
				{
					this.btnTap = transform.GetComponent<Button>();
				}
				else if (transform.name == "txt_reveal")
				{
					transform.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20362");
				}
				else if (transform.name == "label_knock_1")
				{
					transform.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20363");
				}
				else if (transform.name == "label_knock_2")
				{
					transform.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20363");
				}
				else if (transform.name == "txt_name")
				{
					this.txtName = transform.GetComponent<Text>();
				}
				else if (transform.name == "txt_title")
				{
					this.txtTitle = transform.GetComponent<Text>();
				}
				else if (transform.name == "img_powerQuality")
				{
					this.imgQuality = transform.GetComponent<Image>();
				}
				else if (transform.name == "img_class")
				{
					this.imgClass = transform.GetComponent<Image>();
				}
				else if (transform.name == "img_rank")
				{
					this.imgRank = transform.GetComponent<Image>();
				}
			}
		}
		// The result panel stays hidden until OnRevealGacha turns it on.
		this.m_Gacha.SetActive(false);
		if (this.btnBack != null)
		{
			this.btnBack.onClick.AddListener(new UnityAction(this.OnClickSatelliteTruck));
		}
		if (this.btnBuy != null)
		{
			this.btnBuy.onClick.AddListener(new UnityAction(this.OnBuyAnother));
		}
		if (this.btnCheckOut != null)
		{
			this.btnCheckOut.onClick.AddListener(new UnityAction(this.OnViewCollection));
		}
		if (this.btnTap != null)
		{
			this.btnTap.onClick.AddListener(new UnityAction(this.OnRevealGacha));
		}
	}

	public void SetGachaResultWeapon()
	{
		// A resultID of 0 means there is no result to show.
		if (this.resultID == 0L)
		{
			return;
		}
	}

	public void SetGachaResultSurvivor()
	{
		if (this.resultID == 0L)
		{
			return;
		}
		// The owner is looked up with ID 1, and the soldier is then found by resultID. If either
		// is missing, the method returns before any model or text is set.
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		if (charPersonInfo == null)
		{
			return;
		}
		NkSoldierInfo soldierInfoFromSolID = charPersonInfo.GetSoldierInfoFromSolID(this.resultID);
		if (soldierInfoFromSolID == null)
		{
			return;
		}
		NrCharKindInfo charKindInfo = soldierInfoFromSolID.GetCharKindInfo();
		if (charKindInfo != null)
		{
			string text = string.Empty;
			// The bundle folder depends on attribute flag 1, and the full path is lowercased
			// before the load request.
			if (charKindInfo.IsATB(1L))
			{
				text = "Char/Player/" + charKindInfo.GetBundlePath();
			}
			else
			{
				text = "characters/" + charKindInfo.GetBundlePath();
			}
			// The kind's scale is divided by 8 and multiplied by the class factor. For example, a
			// scale of 8 with CLS_GZ_SUPPORT gives 8 / 8 * 1.2 = 1.2 on every axis of the root.
			float num = charKindInfo.GetScale() / 8f * this.AdjustSurvivorScale(charKindInfo.GetCHARKIND_CLASSINFO().CLASSCODE);
			num *= 1f;
			// The root is named after resultID and placed at the local origin under the scene
			// object "dm_survivor_placement". It stays inactive until the reveal tap.
			this.goCharRoot = new GameObject(this.resultID.ToString());
			GameObject gameObject = GameObject.Find("dm_survivor_placement");
			this.goCharRoot.transform.parent = gameObject.transform;
			this.goCharRoot.transform.localPosition = new Vector3(0f, 0f, 0f);
			this.goCharRoot.transform.localScale = new Vector3(num, num, num);
			this.goCharRoot.SetActive(false);
			SurvivorPositioningSetCharInfo survivorPositioningSetCharInfo = new SurvivorPositioningSetCharInfo();
			survivorPositioningSetCharInfo.m_goCharRoot = this.goCharRoot;
			survivorPositioningSetCharInfo.m_FriendPersonID = 0L;
			survivorPositioningSetCharInfo.m_FriendCharKind = 0;
			survivorPositioningSetCharInfo.m_SolID = this.resultID;
			text = text.ToLower();
			// Loading is asynchronous, so OnLoadedSurvivor finishes the setup later, while the
			// text and icons below are filled in at once.
			SurvivorHelper.RequestLoadSurvivor(text, survivorPositioningSetCharInfo, new SurvivorHelper.funcLoadSurvivorCallBack(this.OnLoadedSurvivor));
		}
		if (this.txtName != null)
		{
			this.txtName.text = charKindInfo.GetName();
		}
		this.imgClass.sprite = SpriteSheetCommon.GetClassSprite(charKindInfo.GetCHARKIND_CLASSINFO().CLASSCODE);
		// The rank is used as a 1-based index, so rank 1 reads rankIconNames[0].
		string spriteName = SpriteSheetCommon.rankIconNames[soldierInfoFromSolID.GetRank() - 1];
		this.imgRank.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(spriteName, SpriteSheetManager.SourceFile.GZ_Texture01_2048_mobile);
		this.Setup(soldierInfoFromSolID.GetRank());
	}

	private void OnLoadedSurvivor(GameObject loadedSurvivorObj, SurvivorPositioningSetCharInfo batchSetCharInfo)
	{
		// If the load fails, the root stays empty and MakeUpCharInfo keeps its previous values.
		if (loadedSurvivorObj == null)
		{
			return;
		}
		Vector3 eulers = new Vector3(0f, 180f, 0f);
		// The 180-degree turn about Y is applied to the shared root, not to the loaded object
		// itself.
		this.goCharRoot.transform.Rotate(eulers);
		this.MakeUpCharInfo.m_SolID = batchSetCharInfo.m_SolID;
		this.MakeUpCharInfo.m_FriendPersonID = batchSetCharInfo.m_FriendPersonID;
		this.MakeUpCharInfo.m_FriendCharKind = batchSetCharInfo.m_FriendCharKind;
		this.MakeUpCharInfo.m_nObjectid = batchSetCharInfo.m_nObjectid;
		Animation componentInChildren = loadedSurvivorObj.GetComponentInChildren<Animation>();
		if (componentInChildren != null)
		{
			// The exact lowercase clip "bstay1" is tried first. Otherwise the first state whose
			// clip name contains "bstay1" is played, and if none matches, nothing plays.
			if (componentInChildren.GetClip("BStay1".ToLower()) != null)
			{
				componentInChildren.Play("BStay1".ToLower());
			}
			else
			{
				foreach (AnimationState animationState in componentInChildren)
				{
					if (animationState.clip.name.Contains("bstay1"))
					{
						componentInChildren.Play(animationState.clip.name);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Gives a per-class size factor: 0.9 for tank, 1.2 for support, and 1 for fighter, specialist,
	/// null or any other code.
	/// </summary>
	private float AdjustSurvivorScale(string classType)
	{
		if (classType != null)
		{
			if (classType == "CLS_GZ_TANK")
			{
				return 0.9f;
			}
			if (classType == "CLS_GZ_FIGHTER")
			{
				return 1f;
			}
			if (classType == "CLS_GZ_SUPPORT")
			{
				return 1.2f;
			}
			if (classType == "CLS_GZ_SPECIALIST")
			{
				return 1f;
			}
		}
		return 1f;
	}

	public void SetGachaResultWpnID(long WpnID)
	{
		// Models from a previous result are destroyed before the new ID is stored.
		if (this.goCharRoot != null)
		{
			UnityEngine.Object.Destroy(this.goCharRoot);
		}
		if (this.goWeaponRoot != null)
		{
			UnityEngine.Object.Destroy(this.goWeaponRoot);
		}
		this.resultID = WpnID;
		this.m_Mode = SurvivorGachaResultsDlg_UGUI.GachaMode.WEAPON;
		this.SetGachaResultWeapon();
		// The collection button's label is set per mode, after the result is built.
		this.m_txtCollection.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20361");
	}

	public void SetGachaResultSolID(long SolID)
	{
		if (this.goCharRoot != null)
		{
			UnityEngine.Object.Destroy(this.goCharRoot);
		}
		// Only the character root is cleared here before the survivor result is built.
		this.resultID = SolID;
		this.m_Mode = SurvivorGachaResultsDlg_UGUI.GachaMode.SURVIVOR;
		this.SetGachaResultSurvivor();
		this.m_txtCollection.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20360");
	}

	private void Setup(int rank)
	{
		// The satellite truck dialog is hidden while the reveal plays, and the back button shows
		// it again.
		SurvivorSatelliteTruck_UGUI survivorSatelliteTruck_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SURVIVORSATELLITETRUCK_DLG) as SurvivorSatelliteTruck_UGUI;
		if (survivorSatelliteTruck_UGUI != null)
		{
			survivorSatelliteTruck_UGUI.Hide();
		}
		// Every scene object below is found under "Base_Camp". Rank 3 uses the blue effects, and
		// any other rank uses the yellow ones.
		GameObject gameObject = GameObject.Find("Base_Camp");
		if (rank == 3)
		{
			this.m_vfxHide = NkUtil.GetChild(gameObject.transform, "fx_gacha_idle_blue");
			this.m_vfxReveal = NkUtil.GetChild(gameObject.transform, "fx_gatcha_action_blue");
		}
		else
		{
			this.m_vfxHide = NkUtil.GetChild(gameObject.transform, "fx_gacha_idle_yellow");
			this.m_vfxReveal = NkUtil.GetChild(gameObject.transform, "fx_gatcha_action_yellow");
		}
		this.m_vfxHide.gameObject.SetActive(true);
		this.m_vfxReveal.gameObject.SetActive(false);
		this.m_Camera = NkUtil.GetChild(gameObject.transform, "camera_gacha");
		this.m_GateAnim = NkUtil.GetChild(gameObject.transform, "bc_gate_ani").GetComponent<Animation>();
		this.m_Camera.gameObject.SetActive(true);
		this.m_WeaponAnim = NkUtil.GetChild(gameObject.transform, "dm_weapon").GetComponent<Animation>();
		this.btnTap.gameObject.SetActive(true);
		this.m_Gacha.SetActive(false);
		// The gate idle clip plays first, and the pre-gacha clip is queued to start after it ends.
		this.m_Camera.parent.GetComponent<Animation>().Play("bc_gate_idle_ani");
		this.m_Camera.parent.GetComponent<Animation>().PlayQueued("bc_gate_pregacha");
		this.m_WeaponAnim.Play("bc_weapon_idle");
		// Resetting the flag lets the next tap reveal this result.
		this.isOpened = false;
	}

	private void OnRevealGacha()
	{
		// The flag makes the reveal run only once per Setup, even if the tap button fires again.
		if (!this.isOpened)
		{
			if (this.goCharRoot != null)
			{
				this.goCharRoot.SetActive(true);
				if (this.m_Mode == SurvivorGachaResultsDlg_UGUI.GachaMode.SURVIVOR)
				{
					Animation componentInChildren = this.goCharRoot.GetComponentInChildren<Animation>();
					componentInChildren.Play("skill1");
					componentInChildren.PlayQueued("bstay1");
					this.m_GateAnim.Play("bc_gate_ani");
				}
				else
				{
					this.m_WeaponAnim.Play("bc_weapon_rotation 1");
					this.m_GateAnim.Play("bc_gate_ani");
					this.goWeaponRoot.SetActive(true);
				}
			}
			// The camera animation and the effect swap run even when no model root exists.
			this.m_Camera.parent.GetComponent<Animation>().Play("bc_gate_ani");
			this.m_vfxHide.gameObject.SetActive(false);
			this.m_vfxReveal.gameObject.SetActive(true);
			this.m_Gacha.SetActive(true);
			this.isOpened = true;
			this.btnTap.gameObject.SetActive(false);
		}
	}

	private void OnClickSatelliteTruck()
	{
		// Going back shows the truck dialog again, closes the header and background dialogs,
		// resets the camera and animations, destroys the models and closes this dialog.
		this.m_vfxReveal.gameObject.SetActive(false);
		SurvivorSatelliteTruck_UGUI survivorSatelliteTruck_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SURVIVORSATELLITETRUCK_DLG) as SurvivorSatelliteTruck_UGUI;
		if (survivorSatelliteTruck_UGUI != null)
		{
			survivorSatelliteTruck_UGUI.Show();
		}
		this.CleanUp();
		this.m_Camera.gameObject.SetActive(false);
		this.m_Camera.parent.GetComponent<Animation>().Play("bc_gate_idle_ani");
		this.m_WeaponAnim.Play("bc_weapon_idle");
		UnityEngine.Object.Destroy(this.goCharRoot);
		UnityEngine.Object.Destroy(this.goWeaponRoot);
		this.Close();
	}

	private void OnBuyAnother()
	{
		this.m_vfxReveal.gameObject.SetActive(false);
		SurvivorSatelliteTruck_UGUI survivorSatelliteTruck_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SURVIVORSATELLITETRUCK_DLG) as SurvivorSatelliteTruck_UGUI;
		// A new pull is requested only in survivor mode, and this dialog stays open. Before any
		// result is set, m_Mode is END and the click only hides the effect.
		if (survivorSatelliteTruck_UGUI != null && this.m_Mode == SurvivorGachaResultsDlg_UGUI.GachaMode.SURVIVOR)
		{
			survivorSatelliteTruck_UGUI.OnClickGoldSurvivor();
		}
	}

	/// <summary>
	/// Here the truck dialog is closed rather than shown. CleanUp runs only in weapon mode, so in
	/// survivor mode the header and background dialogs are left as they are.
	/// </summary>
	private void OnViewCollection()
	{
		this.m_vfxReveal.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(this.goCharRoot);
		UnityEngine.Object.Destroy(this.goWeaponRoot);
		SurvivorSatelliteTruck_UGUI survivorSatelliteTruck_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SURVIVORSATELLITETRUCK_DLG) as SurvivorSatelliteTruck_UGUI;
		if (survivorSatelliteTruck_UGUI != null)
		{
			survivorSatelliteTruck_UGUI.Close();
		}
		this.m_Camera.gameObject.SetActive(false);
		this.m_Camera.parent.GetComponent<Animation>().Play("bc_gate_idle_ani");
		this.m_WeaponAnim.Play("bc_weapon_idle");
		this.Close();
		if (this.m_Mode == SurvivorGachaResultsDlg_UGUI.GachaMode.WEAPON)
		{
			this.CleanUp();
		}
	}

	/// <summary>
	/// Closes the header dialog if it is open, and closes the background dialog obtained through
	/// LoadForm.
	/// </summary>
	private void CleanUp()
	{
		SurvivorHeaderDlg_UGUI survivorHeaderDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SURVIVORHEADER_DLG) as SurvivorHeaderDlg_UGUI;
		if (survivorHeaderDlg_UGUI != null)
		{
			survivorHeaderDlg_UGUI.Close();
		}
		SurvivorBgDlg_UGUI survivorBgDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SURVIVORBG_DLG) as SurvivorBgDlg_UGUI;
		if (survivorBgDlg_UGUI != null)
		{
			survivorBgDlg_UGUI.Close();
		}
	}

	private Button btnBack;

	private Button btnBuy;

	private Button btnCheckOut;

	private Button btnTap;

	/// <summary>
	/// Stays END until a SetGachaResult call picks survivor or weapon mode.
	/// </summary>
	private SurvivorGachaResultsDlg_UGUI.GachaMode m_Mode = SurvivorGachaResultsDlg_UGUI.GachaMode.END;

	private Text txtName;

	private Text txtTitle;

	private Text m_txtCollection;

	private Image imgQuality;

	private Image imgClass;

	private Image imgRank;

	private Transform m_Camera;

	private Transform m_vfxHide;

	private Transform m_vfxReveal;

	/// <summary>
	/// The ID of the pulled survivor or weapon. A value of 0 makes the result builders do nothing.
	/// </summary>
	private long resultID;

	private GameObject goCharRoot;

	private GameObject goWeaponRoot;

	private SurvivorPositioningSetCharInfo m_MakeUpCharInfo = new SurvivorPositioningSetCharInfo();

	private GameObject m_Gacha;

	/// <summary>
	/// Set by the reveal and cleared by Setup. It guards OnRevealGacha against running twice.
	/// </summary>
	private bool isOpened;

	private Animation m_GateAnim;

	private Animation m_WeaponAnim;

	private enum GachaMode
	{
		SURVIVOR,
		WEAPON,
		END
	}
}
