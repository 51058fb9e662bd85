/*
 * Drives the soldier enhancement panel. Setup rebuilds a horizontal track of enhancement slots
 * from the soldier's enhancement table. When a next step exists, SetupRecipe fills the cost
 * button, the material list and the price list. SetupRecipe also sets the level, resource and
 * material flags that choose between the upgrade and disabled buttons, and OnBtnDisabled reads
 * those flags plus the max-enhancement flag to explain a refusal. OnBtnUpgrade reports each stored
 * price to the StateTracker and sends the enhance request. LevelUp picks a sort type from what the
 * latest step granted, opens the enhance-up dialog and rebuilds the panel through Setup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using PROTOCOL;
using PROTOCOL.GAME;

public class MSDlg_Panel_Enhance_Control : MSDlg_Panel_Base_Control
{
	private enum eENHANCE_TYPE
	{
		eSORT_TYPE_STATS = 0,
		eSORT_TYPE_RARITY,
		eSORT_TYPE_NAME,
		eSORT_TYPE_MAX,
	}
	/// <summary>
	/// One cost line: how many of which item. SetupRecipe stores the main resource first, then each
	/// material in recipe order, and OnBtnUpgrade walks them in that order.
	/// </summary>
	private struct ResourcePrice
	{
		public int i32Cost;
		public int i32ItemUnique;
	}

	public Button m_btnUpgrade;
	public Button m_btnDisabled;
	public Button m_btnInfo;
	public GameObject m_goFirstEnhancementTemplate;
	public GameObject m_goMiddleEnhancementTemplate;
	public GameObject m_goLastEnhancementTemplate;
	public Text m_txtFinalEnhancementUnlocked;
	public GameObject m_goEnhanceControl;
	public ScrollRect m_scrollRect;
	public RectTransform m_xformContentPanel;
	public GameObject m_objMaterialTemplate;
	/// <summary>
	/// Material clones made by SetupRecipe; they are destroyed and the list cleared whenever the
	/// recipe is rebuilt or the soldier is at max enhancement.
	/// </summary>
	public List<GameObject>	m_materialObjects	= new List<GameObject>();

	private bool m_bIsAtMaxEnhancement;

	/// <summary>
	/// Level gate of the next enhancement; stays -1 until SetupRecipe runs, and OnBtnDisabled puts
	/// it into the level message.
	/// </summary>
	private int m_RequiredLevel = -1;

	private List<ResourcePrice> m_priceOfEnhancement = new List<ResourcePrice>();
	/// <summary>
	/// These three flags are set by SetupRecipe; any false one hides the upgrade button and shows
	/// the disabled one.
	/// </summary>
	private bool m_bHasEnoughResources;
	private bool m_bHasEnoughMaterials;
	private bool m_bHasLevel;

	/// <summary>
	/// Sort type handed to the enhance-up dialog; Start and LevelUp reset it to stats before
	/// LevelUp may change it.
	/// </summary>
	private SoldierEnhancementUpDlg_UGUI.eENHANCE_TYPE m_enhanceType;

	private List<GameObject> m_vMaterialObj = new List<GameObject>();

	public override void Start()
	{
		base.Start();
		m_btnUpgrade.onClick.AddListener(OnBtnUpgrade);
		m_btnDisabled.onClick.AddListener(OnBtnDisabled);

		m_enhanceType = SoldierEnhancementUpDlg_UGUI.eENHANCE_TYPE.eSORT_TYPE_STATS;
	}

	public override void Update()
	{
		base.Update();
	}

	public override void Refresh(NkSoldierInfo solInfo)
	{
		base.Refresh(solInfo);
	}

	public override void Hide()
	{
		base.Hide();
	}

	public void LevelUp()
	{
		m_enhanceType = SoldierEnhancementUpDlg_UGUI.eENHANCE_TYPE.eSORT_TYPE_STATS;

		// The enhance level is 1-based into m_vBaseInfo, and at least two entries are needed to
		// compare the entry at index level-1 with the one before it. Example: level 3 compares
		// index 2 with index 1.
		int currentEnhancementIdx = (int)m_nkSolInfo.GetEnhanceLevel();
		if (2 <= currentEnhancementIdx)
		{
			var enhanceInfo = m_nkSolInfo.GetCharKindInfo().GetCHARKIND_ENHANCE();
			// The ability sort wins when an ability level rises above 1 from below 1, or when the
			// positional skill becomes earned, between the two entries.
			var cur = enhanceInfo.m_vBaseInfo[currentEnhancementIdx - 1];
			var nxt = enhanceInfo.m_vBaseInfo[currentEnhancementIdx - 2];

			// 동료 능력 확인
			if (nxt.nAbility1Level < 1 && cur.nAbility1Level > 1
				|| nxt.nAbility2Level < 1 && cur.nAbility2Level > 1
				|| nxt.nAbility3Level < 1 && cur.nAbility3Level > 1
				|| !nxt.bPosEarned && cur.bPosEarned)
			{
				// 능력이 늘다면 능력 정렬
				m_enhanceType = SoldierEnhancementUpDlg_UGUI.eENHANCE_TYPE.eSORT_TYPE_ABILITY;
			}
			else if (nxt.nPatchSlots < cur.nPatchSlots)
			{
				// Otherwise a rise in patch slots picks the patch sort; if neither applies, the
				// stats sort set above stays.
				m_enhanceType = SoldierEnhancementUpDlg_UGUI.eENHANCE_TYPE.eSORT_TYPE_PATCH;
			}
		}

		// The dialog is filled with the chosen sort type before this panel is rebuilt from the
		// same soldier.
		SoldierEnhancementUpDlg_UGUI enhanceDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SOLDIER_ENHANCEUP_DLG) as SoldierEnhancementUpDlg_UGUI;
		enhanceDlg.SetData(m_nkSolInfo, m_enhanceType);

		if(m_nkSolInfo != null)
		{
			Setup(m_nkSolInfo);
		}
	}

	public override void Setup(NkSoldierInfo solInfo)
	{
		base.Setup(solInfo);
		List<CHARKIND_ENHANCE_BASE> enhanceListInfo = solInfo.GetCharKindInfo().GetCHARKIND_ENHANCE().m_vBaseInfo;

		// GetEnhanceLevel is 1-based: level L maps to entry L-1, and the next step is entry L.
		// Example: with 5 entries, level 3 gives next = entry 3, while level 5 gives Count <= 5,
		// so next is null and the soldier counts as max.
		CHARKIND_ENHANCE_BASE currEnhance		= enhanceListInfo[solInfo.GetEnhanceLevel() - 1];
		CHARKIND_ENHANCE_BASE nextEnhance		= (enhanceListInfo.Count <= solInfo.GetEnhanceLevel() ? null : enhanceListInfo[(int)solInfo.GetEnhanceLevel()]);
		ENHANCE_RECIPE nextEnhancementRecipe	= solInfo.GetNextEnhanceRecipe();

		// Only a soldier below max gets a recipe; at max, the slot loop tears the cost widgets
		// down instead.
		if (null == nextEnhance) {
			m_bIsAtMaxEnhancement = true;

		} else {
			m_bIsAtMaxEnhancement = false;

			SetupRecipe(solInfo, nextEnhance);
		}

		// Templates stay hidden and only clones are shown. Every other child under the shared
		// parent is a clone from an earlier Setup, so it is destroyed and the track is rebuilt
		// from scratch.
		m_goFirstEnhancementTemplate.SetActive(false); 
		m_goMiddleEnhancementTemplate.SetActive(false); 
		m_goLastEnhancementTemplate.SetActive(false); 

		foreach(Transform child in m_goFirstEnhancementTemplate.transform.parent)
		{
			if(child.gameObject != m_goFirstEnhancementTemplate && child.gameObject != m_goMiddleEnhancementTemplate && child.gameObject != m_goLastEnhancementTemplate)
			{
				GameObject.Destroy(child.gameObject);
			}
		}
		
		// lockSet limits the lock to one slot. currEnhanceIndex records the next slot for
		// SnapToEnhancement. goPrevSlot lets each completed slot set its predecessor's slider to
		// 2, so for level 4, slots 1 and 2 end at 2 and slot 3 at 1.
		bool lockSet = false;
		int currEnhanceIndex = 0;
		GameObject goPrevSlot = null;
		// Entry 0 gets no slot, and entries 1 to Count-1 get one each. The i==1 check runs first,
		// so with only two entries, entry 1 uses the first template rather than the last.
		for(int i=1; i<enhanceListInfo.Count; ++i)
		{
			GameObject goSlot = null;
			CHARKIND_ENHANCE_BASE eachEnhance = enhanceListInfo[i];
			if(i==1)
			{
				goSlot = GameObject.Instantiate(m_goFirstEnhancementTemplate) as GameObject;
				goSlot.transform.SetParent(m_goFirstEnhancementTemplate.transform.parent);
			}
			else if(i==enhanceListInfo.Count-1)
			{ 
				goSlot = GameObject.Instantiate(m_goLastEnhancementTemplate) as GameObject;
				goSlot.transform.SetParent(m_goLastEnhancementTemplate.transform.parent);
			}
			else
			{
				goSlot = GameObject.Instantiate(m_goMiddleEnhancementTemplate) as GameObject;
				goSlot.transform.SetParent(m_goMiddleEnhancementTemplate.transform.parent);
			}
			// SetParent without a second argument keeps the world transform, which can change
			// local scale, so the scale is reset to 1.
			goSlot.transform.localScale = new Vector3(1f, 1f, 1f);
			goSlot.SetActive(true);

			// Next
			if(i == solInfo.GetEnhanceLevel())
			{
				// Slot i equal to the enhance level is entry L, the next step to earn. At max
				// level no slot matches, so the index stays 0.
				currEnhanceIndex = i;
				// 다음 강화자리 활성화
				goSlot.transform.Find("next").gameObject.SetActive(true);
				// "강화 다음" 텍스트 설정.
				goSlot.transform.Find("next/next_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface( "32887");
			}
			else
			{
				goSlot.transform.Find("next").gameObject.SetActive(false);
			}
			
			// Current
			if(i <= solInfo.GetEnhanceLevel() - 1)
			{	
				// 강화 완료 
				goSlot.transform.Find("completed").gameObject.SetActive(true);
			
				// 슬라이더 On
				goSlot.transform.Find("Slider").GetComponent<Slider>().value = 1f;
				
				// 슬라이더 전 강화 Full로 설정.
				if(goPrevSlot != null)
					goPrevSlot.transform.Find("Slider").GetComponent<Slider>().value = 2f;
			}
			else
			{
				// 강화 완료 
				goSlot.transform.Find("completed").gameObject.SetActive(false);
			
				// 슬라이더 Off
				goSlot.transform.Find("Slider").GetComponent<Slider>().value = 0f;
			}
			
			// Level Display
			GameObject goLevelRequired = goSlot.transform.Find("level_required").gameObject;
			// The level row shows only for entries with a positive level gate.
			goLevelRequired.SetActive(false);
			if(eachEnhance.nLevelGate > 0)
			{
				goLevelRequired.SetActive(true);
				Text levelLblComponent = goSlot.transform.Find("level_required/lvl_lbl").GetComponent<Text>();
				levelLblComponent.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32886");
				Text levelValueComponent = goSlot.transform.Find("level_required/lvl_txt").GetComponent<Text>();
				levelValueComponent.text = TextHelper.Display(eachEnhance.nLevelGate);
				
				// Set Lock
				if(lockSet == false && eachEnhance.nLevelGate > m_nkSolInfo.GetLevel())
				{
					// Only the first gated entry above the soldier's current level gets the lock;
					// later higher gates are left untouched.
					lockSet = true; 
					goSlot.transform.Find("lock").gameObject.SetActive(true);
				}
			}
			
			// Rewards Display
			GameObject uiPanelType_Stat				= goSlot.transform.Find("content/stat_boost").gameObject;
			GameObject uiPanelType_PatchSlot		= goSlot.transform.Find("content/patch_slot").gameObject;
			GameObject uiPanelType_NewSkill			= goSlot.transform.Find("content/new_skill").gameObject;
			
			uiPanelType_Stat.SetActive(false);
			uiPanelType_PatchSlot.SetActive(false);
			uiPanelType_NewSkill.SetActive(false);
			
			bool bDonePatchSlot = false;
			bool bDoneNewSkill = false;
			if(i > 0) 
			{
				// 매 강화마다 적용되는 것들
				if(eachEnhance.nPatchSlots > enhanceListInfo[i-1].nPatchSlots)
				{
					bDonePatchSlot = true;
					uiPanelType_PatchSlot.SetActive(true);
				}

				// Only one new skill is shown: the first of positional skill earned, ability 2
				// reaching 0 or more from below 0, or ability 3 likewise, compared with the
				// previous entry.
				if (!enhanceListInfo[i - 1].bPosEarned && eachEnhance.bPosEarned)
				{
					bDoneNewSkill = true;
					SetSkillPortrait(eachEnhance.nPositionalID, uiPanelType_NewSkill);
				}
				else if (enhanceListInfo[i - 1].nAbility2Level < 0 && eachEnhance.nAbility2Level >= 0)
				{
					bDoneNewSkill = true;
					SetSkillPortrait(eachEnhance.nAbility2ID, uiPanelType_NewSkill);
				}
				else if (enhanceListInfo[i - 1].nAbility3Level < 0 && eachEnhance.nAbility3Level >= 0)
				{
					bDoneNewSkill = true;
					SetSkillPortrait(eachEnhance.nAbility3ID, uiPanelType_NewSkill);
				}
			}
			
			if(!bDonePatchSlot && !bDoneNewSkill)
			{
				uiPanelType_Stat.SetActive(true);
			}
			
			Text enhanceText = goSlot.transform.Find("enhance_txt").GetComponent<Text>();
			if(bDonePatchSlot)
			{
				enhanceText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32884");
			}
			else if(bDoneNewSkill)
			{
				enhanceText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32883");
			}
			else
			{
				enhanceText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32882");
			}
			
			// At max, every slot's slider is full and the cost area is swapped for the
			// final-unlocked text. Below max, those parts are re-shown because an earlier Setup
			// may have hidden them.
			if(m_bIsAtMaxEnhancement)
			{
				goSlot.transform.Find("Slider").GetComponent<Slider>().value = 2f;
				
				// 자원
				m_objMaterialTemplate.SetActive(false);
				foreach(GameObject material in m_materialObjects)
				{
					GameObject.Destroy(material);
				}
				m_materialObjects.Clear();
				
				// 마지막 강화 잠금 해제 가시화
				m_goEnhanceControl.transform.Find("mods").Find("materials/required/header").gameObject.SetActive(false);
				m_goEnhanceControl.transform.Find("level_up").gameObject.SetActive(false);
				m_goEnhanceControl.transform.Find("footer").gameObject.SetActive(false);
				
				m_txtFinalEnhancementUnlocked.gameObject.SetActive(true);
				m_txtFinalEnhancementUnlocked.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32885");
			}
			else
			{
				m_goEnhanceControl.transform.Find("mods").Find("materials/required/header").gameObject.SetActive(true);
				m_goEnhanceControl.transform.Find("level_up").gameObject.SetActive(true);
				m_goEnhanceControl.transform.Find("footer").gameObject.SetActive(true);
				m_txtFinalEnhancementUnlocked.gameObject.SetActive(false);
			}
			
			// Kept so that the next completed slot can fill this slot's slider.
			goPrevSlot = goSlot;
		}

		SnapToEnhancement(currEnhanceIndex);
	}

	/// <summary>
	/// Fills the cost display for the step given as enhanceNext and sets the three flags that gate
	/// the upgrade button.
	/// </summary>
	void SetupRecipe(NkSoldierInfo solInfo, CHARKIND_ENHANCE_BASE enhanceNext)
	{
		ENHANCE_RECIPE nextEnhancementRecipe	= solInfo.GetNextEnhanceRecipe();
		// Cleared so the price list holds only this recipe, since OnBtnUpgrade reports every entry
		// in it.
		m_priceOfEnhancement.Clear();
		
		m_RequiredLevel = enhanceNext.nLevelGate;
		m_bHasLevel		= (m_nkSolInfo.GetLevel() >= m_RequiredLevel);
		
		int itemCnt		= NkUserInventory.GetInstance().GetItemCnt(nextEnhancementRecipe.m_nResourceID);
		
		// 강화 하기
		m_btnUpgrade.transform.Find("btn_txt").GetComponent<Text>().text = nextEnhancementRecipe.m_nResourceCount.ToString();
		m_btnUpgrade.transform.Find("btn_icon").GetComponent<Image>().sprite = SpriteSheetCommon.GetSpriteByItemUnique(nextEnhancementRecipe.m_nResourceID);
		
		m_bHasEnoughResources = (itemCnt >= nextEnhancementRecipe.m_nResourceCount);
		
		// In this method the main resource is added as entry 0 of the price list, and materials
		// follow.
		ResourcePrice eachPrice;
		eachPrice.i32Cost		= nextEnhancementRecipe.m_nResourceCount;
		eachPrice.i32ItemUnique	= nextEnhancementRecipe.m_nResourceID;
		m_priceOfEnhancement.Add(eachPrice);

		// 필요 자원
		m_objMaterialTemplate.SetActive(false);
		foreach(GameObject material in m_materialObjects)
		{
			GameObject.Destroy(material);
		}
		m_materialObjects.Clear();
		
		// Starts true and only drops to false on a short material, so a recipe with no positive
		// material uniques counts as enough; uniques of 0 or less are skipped.
		m_bHasEnoughMaterials = true;
		for(int i=0; i<nextEnhancementRecipe.m_vMaterialUnique.Length; ++i)
		{
			if(nextEnhancementRecipe.m_vMaterialUnique[i] > 0)
			{
				// Clone
				GameObject goMaterial = GameObject.Instantiate(m_objMaterialTemplate) as GameObject;
				// Passing false keeps the template's local layout under the shared parent.
				goMaterial.transform.SetParent(m_objMaterialTemplate.transform.parent, false);
				
				ItemTexture_UGUI texture = goMaterial.transform.FindChild("enhancement").GetComponent<ItemTexture_UGUI>();
				// Adds the texture component when the clone lacks one.
				if(texture == null)
				{
					texture = goMaterial.transform.FindChild("enhancement").gameObject.AddComponent<ItemTexture_UGUI>();
				}
				texture.SetTextureItem(nextEnhancementRecipe.m_vMaterialUnique[i], UnityForms.eCharImageType.SMALL);

				SpriteSheetCommon.SetUpItemTooltip(goMaterial.GetComponent<DalvovioButton>(), nextEnhancementRecipe.m_vMaterialUnique[i]);

				// Copied to a local so that each lambda captures its own material id.
				int itemUnique = nextEnhancementRecipe.m_vMaterialUnique[i];
				goMaterial.GetComponent<DalvovioButton>().onClick.AddListener( () => { OnClickResource(itemUnique); } );
				
				// Setup Numbers
				goMaterial.transform.Find("amount/owned_txt").GetComponent<Text>().text = NkUserInventory.GetInstance().GetItemCnt(nextEnhancementRecipe.m_vMaterialUnique[i]).ToString();
				// Shows the owned count over the required count, for example "3" next to "/5".
				goMaterial.transform.Find("amount/total_txt").GetComponent<Text>().text = "/" + nextEnhancementRecipe.m_vMaterialCount[i].ToString();
				
				goMaterial.gameObject.SetActive(true);
				m_materialObjects.Add(goMaterial);

				// Price에 추가
				int itemCount = NkUserInventory.GetInstance().GetItemCnt(nextEnhancementRecipe.m_vMaterialUnique[i]);
				if(itemCount < nextEnhancementRecipe.m_vMaterialCount[i])
				{
					m_bHasEnoughMaterials = false;
				}

				eachPrice.i32Cost		= nextEnhancementRecipe.m_vMaterialCount[i];
				eachPrice.i32ItemUnique	= nextEnhancementRecipe.m_vMaterialUnique[i];

				m_priceOfEnhancement.Add(eachPrice);
			}
		}
		
		// If We don't have enough resource to enhance or not matching recipes, we disable the button. 
		if(m_bHasEnoughResources == false || m_bHasEnoughMaterials == false || m_bHasLevel == false )
		{
			// Any missing requirement swaps in the disabled button, which shows the same cost and
			// explains the missing requirement when clicked.
			m_btnUpgrade.gameObject.SetActive(false);
			
			m_btnDisabled.transform.Find("btn_txt").GetComponent<Text>().text = nextEnhancementRecipe.m_nResourceCount.ToString();
			m_btnDisabled.transform.Find("btn_icon").GetComponent<Image>().sprite = SpriteSheetCommon.GetSpriteByItemUnique(nextEnhancementRecipe.m_nResourceID);
			
			m_btnDisabled.gameObject.SetActive(true);
		}
		else
		{
			m_btnUpgrade.transform.Find("btn_txt").GetComponent<Text>().text = nextEnhancementRecipe.m_nResourceCount.ToString();
			m_btnUpgrade.transform.Find("btn_icon").GetComponent<Image>().sprite = SpriteSheetCommon.GetSpriteByItemUnique(nextEnhancementRecipe.m_nResourceID);
			
			m_btnUpgrade.gameObject.SetActive(true);
			m_btnDisabled.gameObject.SetActive(false);
		}

		// Removing listeners first leaves a single info handler, bound to the latest solInfo,
		// across repeated calls.
		m_btnInfo.onClick.RemoveAllListeners();
		m_btnInfo.onClick.AddListener(() =>
		{
			SoldierEnhancementInfoDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SOLDIER_ENHANCEMENT_INFO_DLG) as SoldierEnhancementInfoDlg_UGUI;
			if (dlg != null)
			{
				dlg.SetInfo(solInfo);
			}
		});
	}

	/// <summary>
	/// Shows the new-skill panel and sets its small battle-skill image, adding the texture
	/// component if it is missing.
	/// </summary>
	void SetSkillPortrait(int skillUnique, GameObject goSkill)
	{
		goSkill.SetActive(true);
		
		GameObject goTexture = goSkill.transform.Find("msk/skill_img").gameObject;
		
		ItemTexture_UGUI texture = goTexture.GetComponent<ItemTexture_UGUI>();
		if(texture == null)
		{
			texture = goTexture.AddComponent<ItemTexture_UGUI>();
		}
		
		texture.SetBattleSkillImageTexture(UnityForms.eCharImageType.SMALL, skillUnique, false);
	}
	
	/// <summary>
	/// Opens the mission-find dialog with the missions the campaign manager lists for this
	/// material.
	/// </summary>
	void OnClickResource(int itemUnique)
	{
		List<int> vMissionList = NrTSingleton<CampaignManager>.Instance.GetMaterialMissions(itemUnique);

		MissionFindDlg_UGUI dlg = (MissionFindDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MISSION_FIND_DLG);
		dlg.SetMaterialData(itemUnique, vMissionList);
	}
	
	/// <summary>
	/// Reports each stored price with the count currently held, then sends one enhance request
	/// carrying the soldier id; the prices come from the last SetupRecipe.
	/// </summary>
	void OnBtnUpgrade()
	{
		foreach(ResourcePrice price in m_priceOfEnhancement)
		{
			int i32HaveResourceCount = NkUserInventory.GetInstance().GetItemCnt(price.i32ItemUnique);

			// Enhancement
			NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_SOLDIER_ENHANCEMENT, i32HaveResourceCount, price.i32Cost, price.i32ItemUnique, "soldier_" + m_nkSolInfo.GetCharKind().ToString(), false, false, false);
		}
		
		GS_SOLDIER_ENHANCE_REQ enhanceInfo = new GS_SOLDIER_ENHANCE_REQ();
		enhanceInfo.i64SolID = m_nkSolInfo.GetSolID();
		PROTOCOL.SendPacket.GetInstance().SendObject( (ushort)PROTOCOL.GAME.GSProtocolID.GS_SOLDIER_ENHANCE_REQ, enhanceInfo );
	}
	
	/// <summary>
	/// Only the first failing reason is shown, checked in order: max enhancement, level, materials,
	/// resources.
	/// </summary>
	void OnBtnDisabled()
	{
		if(m_bIsAtMaxEnhancement)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5653"));
		}
		else if(m_bHasLevel == false)
		{
			// ReplaceParam writes the notify text into this string with its "level" parameter set
			// to the required level.
			string textLevelNotEnough = "";
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref	textLevelNotEnough, 
															NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5650"), 
															"level",
															m_RequiredLevel.ToString());
			Main_UI_SystemMessage_UGUI.ADDMessage(textLevelNotEnough);
		}
		else if(m_bHasEnoughMaterials == false)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5651"));
		}
		else if(m_bHasEnoughResources == false)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5652"));
		}
	}

	void OnBtnMaterial(int matUnique)
	{

	}

	/// <summary>
	/// Destroys each object in m_vMaterialObj and empties the list.
	/// </summary>
	void ClearMaterialList()
	{
		for(int i=0; i<m_vMaterialObj.Count; ++i)
		{
			Destroy(m_vMaterialObj[i]);
		}
		m_vMaterialObj.Clear();
	}

	void SnapToEnhancement(int enhancementNumber)
	{
		float rectLeft = m_xformContentPanel.GetComponent<HorizontalLayoutGroup>().padding.left;
		float elemWidth = m_goMiddleEnhancementTemplate.GetComponent<LayoutElement>().minWidth;

		// Targets the centre of slot n, with each slot taken as the middle template's minWidth.
		// Example: n=3, width 200, padding 20 gives 600-100+20=520, so x=-520; with n=0, x=80.
		float targetWidth = enhancementNumber * elemWidth - elemWidth*0.5f + rectLeft;
		m_xformContentPanel.localPosition = new Vector3(-targetWidth, m_xformContentPanel.localPosition.y, m_xformContentPanel.localPosition.z);
	}
}
