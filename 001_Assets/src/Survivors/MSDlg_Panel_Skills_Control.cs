/*
 * Builds a soldier's skills tab. Setup clears old cloned skill buttons, then clones one of two
 * hidden template buttons for each of the basic attack, two active abilities and a positional
 * skill, choosing the locked template from the soldier's current enhancement entry. Each clone's
 * toggle captures its skill id, that entry and the soldier, so switching it on calls
 * OnToggleSkill, which routes to SetupBasicOrPositionalSkill or SetupActiveSkill. Both fill one of
 * four detail views, hide all four, then show only the chosen one. Locked views also show the
 * first enhancement level that unlocks the skill, found by GetSkillUnlockEnhancement and given a
 * suffix by GetEnhancementSuffixString.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MSDlg_Panel_Skills_Control : MSDlg_Panel_Base_Control
{
	/// <summary>
	/// Template for an unlocked skill button. It stays inactive, and Setup clones it under its own
	/// parent, treating every other child of that parent as a disposable clone.
	/// </summary>
	public GameObject m_msdObjSkill;
	/// <summary>
	/// Template for a locked skill button. Its clones go under its own parent, while the cleanup in
	/// Setup walks only m_msdObjSkill's parent, so both templates share a parent for old clones to
	/// be removed.
	/// </summary>
	public GameObject m_msdObjSkillLocked;

	public Text m_lblBasicAttackWeapon;

	public GameObject m_goBasicAttack;
	public RawImage m_imgBasicAttack;
	public Text m_txtBasicAttackName;
	public Text m_txtBasicAttackDesc;
	public Text m_txtBasicAttackWeaponName;

	public GameObject m_goLockedPositional;
	public RawImage m_imgLockedPositional;
	public Text m_txtLockedPositionalName;
	public Text m_txtLockedPositionalDesc;
	public Text m_lblLockedPositionalUnlockEnhancement;
	public Text m_txtLockedPositionalUnlockEnhancement;

	public Text m_lblActiveSkillRage;
	public Text m_lblActiveSkillCooldown;
	public Text m_lblActiveSkillAoE;

	public GameObject m_goActiveSkill;
	public RawImage m_imgActiveSkill;
	public Text m_txtActiveSkillName;
	public Text m_txtActiveSkillDesc;
	public Text m_txtActiveSkillRage;
	public Text m_txtActiveSkillCooldown;
	public Image m_imgActiveSkillAoE;

	public Text m_lblLockedSkillRage;
	public Text m_lblLockedSkillCooldown;
	public Text m_lblLockedSkillAoE;

	public GameObject m_goLockedSkill;
	public RawImage m_imgLockedSkill;
	public Text m_txtLockedSkillName;
	public Text m_txtLockedSkillDesc;
	public Text m_txtLockedSkillRage;
	public Text m_txtLockedSkillCooldown;
	public Image m_imgLockedSkillAoE;
	public Text m_lblLockedSkillUnlockEnhancement;
	public Text m_txtLockedSkillUnlockEnhancement;

	private GameObject m_pActiveSkillObj;
	/// <summary>
	/// Four stat icon slots per active-skill view. SetupActiveSkill fills them from the end, so
	/// stat 0 lands in slot 3.
	/// </summary>
	public GameObject[] m_goActiveSkillStatus = new GameObject[4];
	public GameObject[] m_goLockedSkillStatus = new GameObject[4];
	List<GameObject> m_vSkillObj = new List<GameObject>();
	int m_nSkillUniqueRefresh = -1;

	public override void Start()
	{
		base.Start();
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

	public override void Setup(NkSoldierInfo solInfo)
	{
		base.Setup(solInfo);
		// The templates themselves are never shown; only the clones made below are activated.
		m_msdObjSkill.SetActive(false);
		m_msdObjSkillLocked.SetActive(false);

		// The locked and unlocked active views use the same label keys, so both read the same
		// words.
		m_lblBasicAttackWeapon.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32871");
		m_lblActiveSkillRage.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32872");
		m_lblActiveSkillCooldown.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32873");
		m_lblActiveSkillAoE.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32874");
		m_lblLockedSkillRage.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32872");
		m_lblLockedSkillCooldown.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32873");
		m_lblLockedSkillAoE.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32874");

		// Destroy any previous objects instantiated on these toggle groups.
		// Leave the original objects as template objects on which to instantiate
		// later on.
		foreach(Transform transform in m_msdObjSkill.transform.parent)
		{
			// Templates are skipped so they survive to be cloned again. Unity's Destroy takes
			// effect at the end of the frame, so the children being iterated are not removed
			// mid-loop.
			if(transform.gameObject != m_msdObjSkill &&
			   transform.gameObject != m_msdObjSkillLocked)
			{
				Destroy(transform.gameObject);
			}
		}

		// Handle skills
		List<CHARKIND_ENHANCE_BASE> list = solInfo.GetCharKindInfo().GetCHARKIND_ENHANCE().m_vBaseInfo;
		// With an empty enhancement table, no buttons are built and the row stays empty.
		if(list.Count > 0)
		{
			// Skill ids come from the last table entry, but lock state comes from the entry for
			// the current enhancement level. The table is indexed one-based by level, so level 3
			// reads list[2].
			CHARKIND_ENHANCE_BASE maxEnhanceBase = list[list.Count - 1];
			CHARKIND_ENHANCE_BASE enhanceCurrent = list[solInfo.GetEnhanceLevel() - 1];

			{
				// Basic Skill
				int basicSkillUnique = maxEnhanceBase.nAbility1ID;
				// Instantiate a new skill_img button
				GameObject goSkill = Instantiate(m_msdObjSkill);
				// SetParent keeps world scale by default, which would change the local scale under
				// a scaled parent, so the local scale is reset to 1 afterwards.
				goSkill.transform.SetParent(m_msdObjSkill.transform.parent);
				goSkill.transform.localScale = new Vector3(1, 1, 1);
				goSkill.SetActive(true);
				// Grab GameObject of skill_img button
				GameObject skillbuttonobject = goSkill.transform.Find("skill_img").gameObject;
				// Add the SkillTexture component
				ItemTexture_UGUI skillTexuture = skillbuttonobject.GetComponent<ItemTexture_UGUI>();
				// The texture component is added only when the clone lacks one, so a template that
				// already carries it is reused as is.
				if(skillTexuture == null)
					skillTexuture = skillbuttonobject.AddComponent<ItemTexture_UGUI>();
				// Set the skills texture
				skillTexuture.SetBattleSkillImageTexture(UnityForms.eCharImageType.CHAR_IMAGE_TYPE_BUSTUP, basicSkillUnique, false);
				// Setup the ToggleButton component
				Toggle toggle = goSkill.transform.Find("skill_img").GetComponent<Toggle>();
				// The lambda captures this call's skill id, enhancement entry and soldier, so each
				// button keeps the values from the Setup that built it.
				toggle.onValueChanged.AddListener((isOn) => OnToggleSkill(isOn, basicSkillUnique, enhanceCurrent, solInfo));
				// initial skill selection is this one (basic skill)
				toggle.isOn = true;
			}

			{
				// Active #1
				// Locked or not?
				GameObject goSkillActive1 = enhanceCurrent.nAbility2Level >= 0 ? m_msdObjSkill : m_msdObjSkillLocked;
				// Instantiate a new skill_img button
				GameObject goSkill1 = Instantiate(goSkillActive1);
				goSkill1.transform.SetParent(goSkillActive1.transform.parent);
				goSkill1.transform.localScale = new Vector3(1, 1, 1);
				goSkill1.SetActive(true);
				int activeSkillUnique1 = maxEnhanceBase.nAbility2ID;
				// Grab GameObject of skill_img button
				GameObject skillbuttonobject1 = goSkill1.transform.Find("skill_img").gameObject;
				// Add the SkillTexture component
				ItemTexture_UGUI skillTexuture1 = skillbuttonobject1.GetComponent<ItemTexture_UGUI>();
				if(skillTexuture1 == null)
					skillTexuture1 = skillbuttonobject1.AddComponent<ItemTexture_UGUI>();
				// Set the skills texture
				skillTexuture1.SetBattleSkillImageTexture(UnityForms.eCharImageType.CHAR_IMAGE_TYPE_BUSTUP, activeSkillUnique1, false);
				// Setup the ToggleButton component
				Toggle toggle1 = goSkill1.transform.Find("skill_img").GetComponent<Toggle>();
				toggle1.onValueChanged.AddListener((isOn) => OnToggleSkill(isOn, activeSkillUnique1, enhanceCurrent, solInfo));
			}

			{
				// Active #2
				// Locked or not?
				GameObject goSkillActive2 = enhanceCurrent.nAbility3Level >= 0 ? m_msdObjSkill : m_msdObjSkillLocked;
				// Instantiate a new skill_img button
				GameObject goSkill2 = Instantiate(goSkillActive2);
				goSkill2.transform.SetParent(goSkillActive2.transform.parent);
				goSkill2.transform.localScale = new Vector3(1, 1, 1);
				goSkill2.SetActive(true);
				int activeSkillUnique2 = maxEnhanceBase.nAbility3ID;
				// Grab GameObject of skill_img button
				GameObject skillbuttonobject2 = goSkill2.transform.Find("skill_img").gameObject;
				// Add the SkillTexture component
				ItemTexture_UGUI skillTexuture2 = skillbuttonobject2.GetComponent<ItemTexture_UGUI>();
				if(skillTexuture2 == null)
					skillTexuture2 = skillbuttonobject2.AddComponent<ItemTexture_UGUI>();
				// Set the skills texture
				skillTexuture2.SetBattleSkillImageTexture(UnityForms.eCharImageType.CHAR_IMAGE_TYPE_BUSTUP, activeSkillUnique2, false);
				// Setup the ToggleButton component
				Toggle toggle2 = goSkill2.transform.Find("skill_img").GetComponent<Toggle>();
				toggle2.onValueChanged.AddListener((isOn) => OnToggleSkill(isOn, activeSkillUnique2, enhanceCurrent, solInfo));
			}

			{
				// Positional
				// Locked or not? Only thing that matters is if its been earned.
				GameObject goSkillPositional = enhanceCurrent.bPosEarned ? m_msdObjSkill : m_msdObjSkillLocked;
				// Instantiate a new skill_img button
				GameObject goSkillPos = Instantiate(goSkillPositional);
				goSkillPos.transform.SetParent(goSkillPositional.transform.parent);
				goSkillPos.transform.localScale = new Vector3(1, 1, 1);
				goSkillPos.SetActive(true);
				int positionalSkillUnique = maxEnhanceBase.nPositionalID;
				// Grab GameObject of skill_img button
				GameObject skillbuttonobjectPos = goSkillPos.transform.Find("skill_img").gameObject;
				// Add the SkillTexture component
				ItemTexture_UGUI skillTextuturePos = skillbuttonobjectPos.GetComponent<ItemTexture_UGUI>();
				if(skillTextuturePos == null)
					skillTextuturePos = skillbuttonobjectPos.AddComponent<ItemTexture_UGUI>();
				// Set the skills texture
				skillTextuturePos.SetBattleSkillImageTexture(UnityForms.eCharImageType.CHAR_IMAGE_TYPE_BUSTUP, positionalSkillUnique, false);
				// Setup the ToggleButton component
				Toggle toggle = goSkillPos.transform.Find("skill_img").GetComponent<Toggle>();
				toggle.onValueChanged.AddListener((isOn) => OnToggleSkill(isOn, positionalSkillUnique, enhanceCurrent, solInfo));
			}
		}
	}

	/// <summary>
	/// Only the toggle being switched on updates the view, and turning one off does nothing. The id
	/// is matched against the ids in the current enhancement entry in order, and an id found in
	/// none of them leaves the view unchanged.
	/// </summary>
	private void OnToggleSkill(bool isOn, int skillUnique, CHARKIND_ENHANCE_BASE enhanceCurrent, NkSoldierInfo solInfo)
	{
		if(isOn)
		{
			if(skillUnique == enhanceCurrent.nAbility1ID)
			{
				// The basic attack is never locked and is the only case shown with the weapon row.
				SetupBasicOrPositionalSkill(skillUnique, enhanceCurrent.nAbility1Level, false, true, solInfo);
			}
			else if(skillUnique == enhanceCurrent.nAbility2ID)
			{
				bool bIsLocked = enhanceCurrent.nAbility2Level < 0;
				// A locked ability has a negative level, so its description is built at level 1
				// instead. For example, nAbility2Level -1 shows the locked view described at level
				// 1.
				int skillLevel = bIsLocked ? 1 : enhanceCurrent.nAbility2Level;
				SetupActiveSkill(skillUnique, skillLevel, bIsLocked, solInfo);
			}
			else if(skillUnique == enhanceCurrent.nAbility3ID)
			{
				bool bIsLocked = enhanceCurrent.nAbility3Level < 0;
				int skillLevel = bIsLocked ? 1 : enhanceCurrent.nAbility3Level;
				SetupActiveSkill(skillUnique, skillLevel, bIsLocked, solInfo);
			}
			else if(skillUnique == enhanceCurrent.nPositionalID)
			{
				bool bIsLocked = !enhanceCurrent.bPosEarned;
				// The positional skill is always described at level 1, whether it is locked or
				// not.
				SetupBasicOrPositionalSkill(skillUnique, 1, bIsLocked, false, solInfo);
			}
		}
	}

	/// <summary>
	/// Fills the basic-attack view or the locked-positional view. An unlocked positional skill
	/// reuses the basic-attack view, with the weapon row hidden.
	/// </summary>
	private void SetupBasicOrPositionalSkill(int skillUnique, int skillLevel, bool bIsLocked, bool bIsBasicAttack, NkSoldierInfo solInfo)
	{
		GameObject scrollView = bIsLocked ? m_goLockedPositional : m_goBasicAttack;
		RawImage skillImg = bIsLocked ? m_imgLockedPositional : m_imgBasicAttack;
		Text skillName = bIsLocked ? m_txtLockedPositionalName : m_txtBasicAttackName;
		Text skillDesc = bIsLocked ? m_txtLockedPositionalDesc : m_txtBasicAttackDesc;

		skillName.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(skillUnique);
		skillDesc.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(skillUnique, skillLevel, solInfo.GetEnhanceLevel());

		// Add the SkillTexture component
		GameObject skillbuttonobject = ((Component)skillImg).gameObject;
		ItemTexture_UGUI skillTexuture = skillbuttonobject.GetComponent<ItemTexture_UGUI>();
		if(skillTexuture == null)
			skillTexuture = skillbuttonobject.AddComponent<ItemTexture_UGUI>();
		// Set the skills texture
		skillTexuture.SetBattleSkillImageTexture(UnityForms.eCharImageType.CHAR_IMAGE_TYPE_BUSTUP, skillUnique, false);

		// The weapon row is toggled here because the basic attack and the unlocked positional
		// skill share one view.
		if(bIsBasicAttack)
		{
			m_lblBasicAttackWeapon.gameObject.SetActive(true);
			m_txtBasicAttackWeaponName.gameObject.SetActive(true);
			string weaponText = solInfo.GetCharKindInfo().GetCHARKIND_INFO().TEXTKEY_WEAPON;
			m_txtBasicAttackWeaponName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(weaponText);
			m_lblBasicAttackWeapon.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32871");
		}
		else
		{
			m_lblBasicAttackWeapon.gameObject.SetActive(false);
			m_txtBasicAttackWeaponName.gameObject.SetActive(false);
		}

		if(bIsLocked)
		{
			// Set the Unlock Enhancement Text is this is a locked positional
			int findCurrentUnlockEnhancement = GetSkillUnlockEnhancement(skillUnique, solInfo);
			string unlockEnhancementString = GetEnhancementSuffixString(findCurrentUnlockEnhancement);
			string unlockEnhancementNumberString = string.Format("{0}{1}", findCurrentUnlockEnhancement, unlockEnhancementString);
			string unlockEnhancementFormattedString = string.Empty;
			// The template text is passed with the pair EnhancementNumber and its value, and the
			// result comes back through the ref string.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref unlockEnhancementFormattedString, new object[] { NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32876")
					, "EnhancementNumber", unlockEnhancementNumberString });
			m_txtLockedPositionalUnlockEnhancement.text = unlockEnhancementFormattedString;
			m_lblLockedPositionalUnlockEnhancement.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32875");
		}

		// All four detail views are hidden before the chosen one is shown, so switching skills
		// never leaves two views visible.
		m_goBasicAttack.SetActive(false);
		m_goActiveSkill.SetActive(false);
		m_goLockedSkill.SetActive(false);
		m_goLockedPositional.SetActive(false);

		scrollView.SetActive(true);
	}

	/// <summary>
	/// Same flow as SetupBasicOrPositionalSkill, but for the active abilities. It adds the rage and
	/// cooldown values, an area icon and up to four stat icons, and bIsLocked selects which set of
	/// widgets is written.
	/// </summary>
	private void SetupActiveSkill(int skillUnique, int skillLevel, bool bIsLocked, NkSoldierInfo solInfo)
	{
		GameObject scrollView = bIsLocked ? m_goLockedSkill : m_goActiveSkill;
		RawImage skillImg = bIsLocked ? m_imgLockedSkill : m_imgActiveSkill;
		Text skillName = bIsLocked ? m_txtLockedSkillName : m_txtActiveSkillName;
		Text skillDesc = bIsLocked ? m_txtLockedSkillDesc : m_txtActiveSkillDesc;
		Text skillRage = bIsLocked ? m_txtLockedSkillRage : m_txtActiveSkillRage;
		Text skillCoolDown = bIsLocked ? m_txtLockedSkillCooldown : m_txtActiveSkillCooldown;
		GameObject[] goActiveSkillStatus = bIsLocked ? m_goLockedSkillStatus : m_goActiveSkillStatus;
		Image skillAoE = bIsLocked ? m_imgLockedSkillAoE : m_imgActiveSkillAoE;

		skillName.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(skillUnique);
		skillDesc.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(skillUnique, skillLevel, solInfo.GetEnhanceLevel());

		// Add the SkillTexture component
		GameObject skillbuttonobject = ((Component)skillImg).gameObject;
		ItemTexture_UGUI skillTexuture = skillbuttonobject.GetComponent<ItemTexture_UGUI>();
		if(skillTexuture == null)
			skillTexuture = skillbuttonobject.AddComponent<ItemTexture_UGUI>();
		// Set the skills texture
		skillTexuture.SetBattleSkillImageTexture(UnityForms.eCharImageType.CHAR_IMAGE_TYPE_BUSTUP, skillUnique, false);

		ABILITY_INFO abilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(skillUnique);
		// Without ability info, the rage and cooldown texts keep whatever the previous selection
		// wrote.
		if(abilityInfo != null)
		{
			int rage = abilityInfo.m_nAPCost;
			skillRage.text = TextHelper.Display(rage);

			int coolDown = abilityInfo.m_nCooldown;
			skillCoolDown.text = TextHelper.Display(coolDown);
		}

		// The area icon needs both the ability info and its master param; otherwise it is hidden.
		if(abilityInfo != null && abilityInfo.GetMasterParam() != null)
		{
			GAME.E_ATTACK_GRID_TYPE gridType = (GAME.E_ATTACK_GRID_TYPE)abilityInfo.GetGridType();
			skillAoE.sprite = SpriteSheetCommon.GetSpriteByGridEnum(gridType);
			((Component)skillAoE).gameObject.SetActive(true);
		}
		else
		{
			((Component)skillAoE).gameObject.SetActive(false);
		}

		// Every slot is hidden first so icons from the previously selected skill do not linger.
		for(int i = 0; i < m_goActiveSkillStatus.Length; ++i)
		{
			goActiveSkillStatus[i].SetActive(false);
		}

		for(int i = 0; abilityInfo != null && i < abilityInfo.m_vStats.Count; ++i)
		{
			ABILITY_NOTIF findNotif = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityNotif((GAME.eBATTLESKILL_DETAIL_CODE)abilityInfo.m_vStats[i].m_nParam);

			// A stat with no notification entry is skipped, but it still uses up its slot index,
			// leaving that slot hidden.
			if(findNotif == null)
				continue;

			// Slots fill from the end: stat 0 goes to slot 3 and stat 3 to slot 0. Stats from
			// index 4 on give a negative index and are dropped by the range check.
			int weaponSlotIndex = 4 - i - 1;
			if(weaponSlotIndex >= 0 && weaponSlotIndex < goActiveSkillStatus.Length)
			{
				GameObject goWeaponSlot = goActiveSkillStatus[weaponSlotIndex];
				Image imageWeponModIcon = goWeaponSlot.transform.Find("icon").GetComponent<Image>();
				Sprite spriteWeaponModIcon = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(findNotif.m_szIcon, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
				
				// A slot whose icon sprite is not found stays hidden and gets no tooltip.
				if(spriteWeaponModIcon != null)
				{
					imageWeponModIcon.sprite = spriteWeaponModIcon;
					goWeaponSlot.SetActive(true);
	
					DalvovioToggle soldierParamToggle = ((Component)goWeaponSlot.transform).GetComponent<DalvovioToggle>();
					// The tooltip is built only when the toggle asks for it. The closure captures
					// this stat's notification entry and this slot's toggle.
					soldierParamToggle.SetTooltipCreationFunction(() =>
					{
						string textHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(findNotif.m_szTextHeader);
						string textMenu = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(findNotif.m_szMenuTextKey);
						string textDesc = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(findNotif.m_szMenuTextDescription);
						NrTSingleton<TooltipManager>.Instance.DisplayTooltip(textHeader, textMenu, textDesc, true);
		
						RectTransform rectTransform = ((Component)soldierParamToggle).GetComponent<RectTransform>();
						Vector2 tooltipSize = new Vector2(0, 0);
						Vector3 tooltipScale = rectTransform.localScale;
						// Multiplies the local scales up the parent chain to get the slot's
						// overall scale. A rect 100 wide at scale 1 under parents scaled 0.5 and 1
						// gives a tooltip size 50 wide.
						for(Transform parent = rectTransform.parent; parent != null; parent = parent.parent)
						{
							tooltipScale.x *= parent.localScale.x;
							tooltipScale.y *= parent.localScale.y;
							tooltipScale.z *= parent.localScale.z;
						}
		
						if(rectTransform != null)
						{
							tooltipSize = rectTransform.rect.size;
							tooltipSize.x *= tooltipScale.x;
							tooltipSize.y *= tooltipScale.y;
						}
						// Places the tooltip above the slot, sized by the scaled rect.
						NrTSingleton<TooltipManager>.Instance.SetTooltipPos(rectTransform.position, tooltipSize, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP, false);
					});
				}
			}
		}

		if(bIsLocked)
		{
			// Set the Unlock Enhancement Text if this is a locked skill
			int findCurrentUnlockEnhancement = GetSkillUnlockEnhancement(skillUnique, solInfo);
			string unlockEnhancementString = GetEnhancementSuffixString(findCurrentUnlockEnhancement);
			string unlockEnhancementNumberString = string.Format("{0}{1}", findCurrentUnlockEnhancement, unlockEnhancementString);
			string unlockEnhancementFormattedString = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref unlockEnhancementFormattedString, new object[] { NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32876")
					, "EnhancementNumber", unlockEnhancementNumberString });
			m_txtLockedSkillUnlockEnhancement.text = unlockEnhancementFormattedString;
			m_lblLockedSkillUnlockEnhancement.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32875");
		}
		m_goBasicAttack.SetActive(false);
		m_goActiveSkill.SetActive(false);
		m_goLockedSkill.SetActive(false);
		m_goLockedPositional.SetActive(false);

		scrollView.SetActive(true);
	}

	/// <summary>
	/// Scans the table from the lowest level and returns the one-based level of the first entry
	/// where the skill is unlocked, or -1 if there is none. In each entry the id is tried as
	/// ability 2, then ability 3, then positional, and the first id match decides that entry.
	/// </summary>
	int GetSkillUnlockEnhancement(int skillUnique, NkSoldierInfo solInfo)
	{
		List<CHARKIND_ENHANCE_BASE> list = solInfo.GetCharKindInfo().GetCHARKIND_ENHANCE().m_vBaseInfo;
		for(int i = 0; i < list.Count; ++i)
		{
			CHARKIND_ENHANCE_BASE enhanceBase = list[i];
			if(skillUnique == enhanceBase.nAbility2ID)
			{
				if(enhanceBase.nAbility2Level >= 0)
					return i + 1;
			}
			else if(skillUnique == enhanceBase.nAbility3ID)
			{
				if(enhanceBase.nAbility3Level >= 0)
					return i + 1;

			}
			else if(skillUnique == enhanceBase.nPositionalID)
			{
				if(enhanceBase.bPosEarned)
					return i + 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// The same search as GetSkillUnlockEnhancement, limited to the positional id.
	/// </summary>
	int GetPositionalSkillUnlockEnhancement(int skillUnique, NkSoldierInfo solInfo)
	{
		List<CHARKIND_ENHANCE_BASE> list = solInfo.GetCharKindInfo().GetCHARKIND_ENHANCE().m_vBaseInfo;
		for(int i = 0; i < list.Count; ++i)
		{
			CHARKIND_ENHANCE_BASE enhanceBase = list[i];
			if(skillUnique == enhanceBase.nPositionalID)
			{
				if(enhanceBase.bPosEarned)
					return i + 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Splits a comma-separated interface text into suffixes. Numbers 1 to 3 take the matching
	/// entry and larger numbers take the last, so 2 gives the second entry and 7 the last.
	/// </summary>
	string GetEnhancementSuffixString(int number)
	{
		string s = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32877");
		string[] numberedList = s.Split(',');
		if(number <= 3)
		{
			return numberedList[number - 1];
		}
		return numberedList[numberedList.Length - 1];
	}

	/// <summary>
	/// Looks up the soldier by id through the person info numbered 1. It searches upward from the
	/// current enhancement level for the first entry where the third ability is unlocked, then
	/// posts a message naming that level as an ordinal.
	/// </summary>
	public void OnClickLockedSecondSpecialAbility(long solID)
	{
		NrPersonInfoUser PersonalInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1) as NrPersonInfoUser;
		NkSoldierInfo pSolInfo = PersonalInfo.GetSoldierInfoFromSolID(solID);
		List<CHARKIND_ENHANCE_BASE> list = pSolInfo.GetCharKindInfo().GetCHARKIND_ENHANCE().m_vBaseInfo;
		int nEnhanceLevelForRearActiveSkill = 0;
		// The loop starts at the current level used as an index, which is the entry just above the
		// current one. A match at index 5 reports level 6, and with no match the level stays 0.
		for(int nTargetLevel = pSolInfo.GetEnhanceLevel(); nTargetLevel < 13; ++nTargetLevel)
		{
			CHARKIND_ENHANCE_BASE enhanceBaseForNextBaseLevel = list[nTargetLevel];
			if(enhanceBaseForNextBaseLevel.nAbility3Level >= 0)
			{
				nEnhanceLevelForRearActiveSkill = nTargetLevel + 1;
				break;
			}
		}

		string messageText = string.Empty;

		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref messageText, new object[] {
			NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6007"), "level", TextHelper.ToOrdinal(nEnhanceLevelForRearActiveSkill)
			});

		Main_UI_SystemMessage_UGUI.ADDMessage(messageText, SYSTEM_MESSAGE_TYPE.INFO_MESSAGE);
	}
}
