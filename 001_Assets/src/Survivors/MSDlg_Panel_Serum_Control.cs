/*
 * Drives a soldier level-up panel. Setup calls ComputeValues, which reads the soldier's current
 * and next-level stats from StatInfo_Manager, picks the serum item by class code, checks the
 * inventory and the player level, and then shows or hides the upgrade, disabled and max-level
 * buttons. Each ComputeValues call first copies the old stat values into the Prev fields and then
 * stamps m_animStartTime, and Update tweens the texts from the old values to the new ones. An
 * upgrade button sends a level-up packet and sets m_bIsLevelUp. That flag makes the tween count
 * the gains down to zero and end in a short blink, after which the level and combat power texts
 * refresh. Until Setup runs, m_animStartTime stays 0 and Update writes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

//==================================
public class MSDlg_Panel_Serum_Control : MSDlg_Panel_Base_Control
{
	/// <summary>
	/// Active only when the soldier can level now, meaning there is enough serum and the soldier is
	/// below the player level. Its text and image show the one-level cost and the serum icon.
	/// </summary>
	public Button m_btnUpgrade = null;
	public Text m_txtUpgradeButton = null;
	public Image m_imgUpgradeButton = null;

	/// <summary>
	/// Active whenever m_btnUpgrade is hidden. Pressing it shows a reason through OnBtnDisabled.
	/// </summary>
	public Button m_btnDisabled = null;
	public Text m_txtDisabledButton = null;
	public Image m_imgDisabledButton = null;

	/// <summary>
	/// Container toggled by ComputeValues. It is shown only when the affordable target level from
	/// ComputeMaxPossibleLevelAndCost is more than one level ahead and the soldier is below its own
	/// max level.
	/// </summary>
	public GameObject m_goMaxLevel = null;
	public Button m_btnUpgradeMaxLevel = null;
	public Text m_txtUpgradeMaxLevelButton = null;
	public Image m_imgUpgradeMaxLevelButton = null;

	// Current
	public Text m_txtCurrentOVR = null;
	/// <summary>
	/// Setup writes these directly only outside a level-up. During a level-up they are refreshed
	/// when the blink ends.
	/// </summary>
	public Text m_txtCurrentLevel = null;

	// Increasing Text
	public Text m_txtIncrease = null;

	public Text m_txtSoldierName = null;

	// Attribute Text
	public Text m_txtAttributeHP = null;
	public Text m_txtAttributeATK = null;
	public Text m_txtAttributeDEF = null;
	public Text m_txtAttributeS_ATK = null;
	public Text m_txtAttributeS_DEF = null;
	public Text m_txtAttributeCRIT = null;

	/// <summary>
	/// Gain texts, formatted as "+(n)", where n is the next-level value minus the current value.
	/// </summary>
	public Text m_txtAttributeAddHP = null;
	public Text m_txtAttributeAddATK = null;
	public Text m_txtAttributeAddDEF = null;
	public Text m_txtAttributeAddS_ATK = null;
	public Text m_txtAttributeAddS_DEF = null;
	public Text m_txtAttributeAddCRIT = null;

	/// <summary>
	/// Values the soldier would have one level higher at the same kind, rank and enhance level.
	/// </summary>
	public Text m_txtAttributeNextHP = null;
	public Text m_txtAttributeNextATK = null;
	public Text m_txtAttributeNextDEF = null;
	public Text m_txtAttributeNextS_ATK = null;
	public Text m_txtAttributeNextS_DEF = null;
	public Text m_txtAttributeNextCRIT = null;

	/// <summary>
	/// Active while the soldier's level is not below the player's level, that is, while
	/// m_bNotLevelCapped is false.
	/// </summary>
	public GameObject m_goMaxLevelReached = null;
	public Text m_txtMaxLevelReachedHeader = null;
	public Text m_txtMaxLevelReachedBody = null;

	/// <summary>
	/// Tween length in seconds. Elapsed time since m_animStartTime divided by this gives the lerp
	/// factor.
	/// </summary>
	float		m_animDuration		= 0.6f;
	/// <summary>
	/// A value of 0 means no tween is running. Any other value is the Time.time at which
	/// ComputeValues started one.
	/// </summary>
	float		m_animStartTime		= 0.0f;

	/// <summary>
	/// Seconds the gain and next-level texts stay transparent after a level-up tween ends.
	/// </summary>
	float		m_blinkDuration		= 0.25f;
	/// <summary>
	/// Uses the same 0-as-idle rule as m_animStartTime. UpdateStatsAnimation sets it when a
	/// level-up tween finishes.
	/// </summary>
	float		m_blinkStartTime	= 0.0f;

	/// <summary>
	/// Set by ComputeValues: true when the inventory count of the chosen serum is at least the
	/// one-level cost.
	/// </summary>
	bool		m_bHasEnoughResources = false;
	/// <summary>
	/// True while the soldier's level is below the player's level. When false it also shows the
	/// max-level-reached panel.
	/// </summary>
	bool		m_bNotLevelCapped	= false;

	int			m_currLevel			= 0;
	/// <summary>
	/// Total serum needed to reach the highest affordable level, filled by
	/// ComputeMaxPossibleLevelAndCost.
	/// </summary>
	long		m_CostMaxLevel		= 0;
	long		m_CostMainResource  = 0;
	/// <summary>
	/// Item unique of the serum matching the soldier's class code. It keeps its previous value when
	/// none of the four class codes matches.
	/// </summary>
	int			m_MainResourceItemUnique = 0;

	int			m_prevCostResource = 0;
	int			m_currCostResource = 0;

	/// <summary>
	/// Each stat has three values: current, gain and next-level, each with a Prev copy taken in
	/// ComputeValues just before the new value is written. The tween runs from Prev to the new
	/// value. On the first ComputeValues every Prev is 0, so the numbers count up from zero.
	/// </summary>
	int			m_nAttackPrev = 0;
	int			m_nAttack = 0;
	int			m_nDefencePrev = 0;
	int			m_nDefence = 0;
	int			m_nSpecialAttackPrev = 0;
	int			m_nSpecialAttack = 0;
	int			m_nSpecialDefensePrev = 0;
	int			m_nSpecialDefense = 0;
	int			m_nCritPrev = 0;
	int			m_nCrit = 0;
	int			m_nHpPrev = 0;
	int			m_nHp = 0;
	int			m_nAttackAddPrev = 0;
	int			m_nAttackAdd = 0;
	int			m_nDefenceAddPrev = 0;
	int			m_nDefenceAdd = 0;
	int			m_nSpecialAttackAddPrev = 0;
	int			m_nSpecialAttackAdd = 0;
	int			m_nSpecialDefenseAddPrev = 0;
	int			m_nSpecialDefenseAdd = 0;
	int			m_nCritAddPrev = 0;
	int			m_nCritAdd = 0;
	int			m_nHpAddPrev = 0;
	int			m_nHpAdd = 0;
	int			m_nAttackNextPrev = 0;
	int			m_nAttackNext = 0;
	int			m_nDefenceNextPrev = 0;
	int			m_nDefenceNext = 0;
	int			m_nSpecialAttackNextPrev = 0;
	int			m_nSpecialAttackNext = 0;
	int			m_nSpecialDefenseNextPrev = 0;
	int			m_nSpecialDefenseNext = 0;
	int			m_nCritNextPrev = 0;
	int			m_nCritNext = 0;
	int			m_nHpNextPrev = 0;
	int			m_nHpNext = 0;

	/// <summary>
	/// Set by RequestLevelUp and cleared by Setup when a different soldier is passed. While true,
	/// the tween counts the gains down and ends in a blink, and Setup leaves the level and OVR
	/// texts untouched.
	/// </summary>
	bool		m_bIsLevelUp = false;

	//==========================================================================================================
	public override void Start()
	{
		// The three buttons are wired once here. The max-level header and body are looked up by ID
		// in the interface text table.
		base.Start();
		m_btnUpgrade.onClick.AddListener(OnBtnUpgrade);
		m_btnDisabled.onClick.AddListener(OnBtnDisabled);
		m_btnUpgradeMaxLevel.onClick.AddListener(OnBtnUpgradeMaxLevel);
		
		// Text
		m_txtMaxLevelReachedHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32863");
		m_txtMaxLevelReachedBody.text   = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32864");
	}

	//==========================================================================================================
	public override void Update()
	{
		// The stat tween runs before the blink, so a blink started when the tween ends already
		// hides its texts in the same frame.
		base.Update();
		UpdateStatsAnimation();
		UpdateBlinkAnimation();
	}

 //==========================================================================================================
	void UpdateStatsAnimation()
	{
		float fLerp = 0.0f;
		if (0 != m_animStartTime)
		{
			// Once the duration has passed, the exact final values are written and the tween is
			// marked idle. The last tweened frame may fall short of a factor of 1, so this step is
			// needed.
			if (Time.time > m_animStartTime + m_animDuration)
			{
				m_animStartTime = 0;
				m_txtAttributeHP.text	 = TextHelper.Display(m_nHp);
				m_txtAttributeATK.text	 = TextHelper.Display(m_nAttack);
				m_txtAttributeDEF.text	 = TextHelper.Display(m_nDefence);
				m_txtAttributeS_ATK.text = TextHelper.Display(m_nSpecialAttack);
				m_txtAttributeS_DEF.text = TextHelper.Display(m_nSpecialDefense);
				m_txtAttributeCRIT.text	 = TextHelper.Display(m_nCrit);

				string sAdd = "+({0})";
				m_txtAttributeAddHP.text	= string.Format(sAdd, TextHelper.Display(m_nHpAdd));
				m_txtAttributeAddATK.text	= string.Format(sAdd, TextHelper.Display(m_nAttackAdd));
				m_txtAttributeAddDEF.text	= string.Format(sAdd, TextHelper.Display(m_nDefenceAdd));
				m_txtAttributeAddS_ATK.text	= string.Format(sAdd, TextHelper.Display(m_nSpecialAttackAdd));
				m_txtAttributeAddS_DEF.text	= string.Format(sAdd, TextHelper.Display(m_nSpecialDefenseAdd));
				m_txtAttributeAddCRIT.text	= string.Format(sAdd, TextHelper.Display(m_nCritAdd));
				
				m_txtAttributeNextHP.text	 = TextHelper.Display(m_nHpNext);
				m_txtAttributeNextATK.text	 = TextHelper.Display(m_nAttackNext);
				m_txtAttributeNextDEF.text	 = TextHelper.Display(m_nDefenceNext);
				m_txtAttributeNextS_ATK.text = TextHelper.Display(m_nSpecialAttackNext);
				m_txtAttributeNextS_DEF.text = TextHelper.Display(m_nSpecialDefenseNext);
				m_txtAttributeNextCRIT.text	 = TextHelper.Display(m_nCritNext);

				// Only a level-up chains into the blink. A plain refresh ends here.
				if (m_bIsLevelUp)
				{
					m_blinkStartTime = Time.time;
				}
			}
			else
			{
				// This is the fraction of the tween that has elapsed, and Mathf.Lerp clamps it to
				// the 0..1 range. Example: HP going from 100 to 130, checked 0.3 s after the
				// start, gives 0.3 / 0.6 = 0.5, and the text shows 115.
				float fTimeValue = (Time.time - m_animStartTime) / m_animDuration;

				fLerp = Mathf.Lerp(m_nHpPrev, m_nHp, fTimeValue);
				m_txtAttributeHP.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

				fLerp = Mathf.Lerp(m_nAttackPrev, m_nAttack, fTimeValue);
				m_txtAttributeATK.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

				fLerp = Mathf.Lerp(m_nDefencePrev, m_nDefence, fTimeValue);
				m_txtAttributeDEF.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

				fLerp = Mathf.Lerp(m_nSpecialAttackPrev, m_nSpecialAttack, fTimeValue);
				m_txtAttributeS_ATK.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

				fLerp = Mathf.Lerp(m_nSpecialDefensePrev, m_nSpecialDefense, fTimeValue);
				m_txtAttributeS_DEF.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

				fLerp = Mathf.Lerp(m_nCritPrev, m_nCrit, fTimeValue);
				m_txtAttributeCRIT.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

				// During a level-up the gain texts count down from the previous gain to 0. The
				// next-level texts keep the value they showed before, while the current stats
				// above climb.
				if (m_bIsLevelUp)
				{
					fLerp = Mathf.Lerp(m_nHpAddPrev, 0.0f, fTimeValue);
					m_txtAttributeAddHP.text = string.Format("+({0})", TextHelper.Display(Mathf.RoundToInt(fLerp)));

					fLerp = Mathf.Lerp(m_nAttackAddPrev, 0.0f, fTimeValue);
					m_txtAttributeAddATK.text = string.Format("+({0})", TextHelper.Display(Mathf.RoundToInt(fLerp)));

					fLerp = Mathf.Lerp(m_nDefenceAddPrev, 0.0f, fTimeValue);
					m_txtAttributeAddDEF.text = string.Format("+({0})", TextHelper.Display(Mathf.RoundToInt(fLerp)));

					fLerp = Mathf.Lerp(m_nSpecialAttackAddPrev, 0.0f, fTimeValue);
					m_txtAttributeAddS_ATK.text = string.Format("+({0})", TextHelper.Display(Mathf.RoundToInt(fLerp)));

					fLerp = Mathf.Lerp(m_nSpecialDefenseAddPrev, 0.0f, fTimeValue);
					m_txtAttributeAddS_DEF.text = string.Format("+({0})", TextHelper.Display(Mathf.RoundToInt(fLerp)));

					fLerp = Mathf.Lerp(m_nCritAddPrev, 0.0f, fTimeValue);
					m_txtAttributeAddCRIT.text = string.Format("+({0})", TextHelper.Display(Mathf.RoundToInt(fLerp)));


					// Next Level
					fLerp = Mathf.Lerp(m_nHpNextPrev, m_nHpNextPrev, fTimeValue);
					m_txtAttributeNextHP.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

					fLerp = Mathf.Lerp(m_nAttackNextPrev, m_nAttackNextPrev, fTimeValue);
					m_txtAttributeNextATK.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

					fLerp = Mathf.Lerp(m_nDefenceNextPrev, m_nDefenceNextPrev, fTimeValue);
					m_txtAttributeNextDEF.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

					fLerp = Mathf.Lerp(m_nSpecialAttackNextPrev, m_nSpecialAttackNextPrev, fTimeValue);
					m_txtAttributeNextS_ATK.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

					fLerp = Mathf.Lerp(m_nSpecialDefenseNextPrev, m_nSpecialDefenseNextPrev, fTimeValue);
					m_txtAttributeNextS_DEF.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

					fLerp = Mathf.Lerp(m_nCritNextPrev, m_nCritNextPrev, fTimeValue);
					m_txtAttributeNextCRIT.text = TextHelper.Display(Mathf.RoundToInt(fLerp));
				}
				else
				{
					// Outside a level-up, the gain and next-level texts tween from their Prev
					// values to their new values, like the current stats.
					fLerp = Mathf.Lerp(m_nHpAddPrev, m_nHpAdd, fTimeValue);
					m_txtAttributeAddHP.text = string.Format("+({0})", TextHelper.Display(Mathf.RoundToInt(fLerp)));

					fLerp = Mathf.Lerp(m_nAttackAddPrev, m_nAttackAdd, fTimeValue);
					m_txtAttributeAddATK.text = string.Format("+({0})", TextHelper.Display(Mathf.RoundToInt(fLerp)));

					fLerp = Mathf.Lerp(m_nDefenceAddPrev, m_nDefenceAdd, fTimeValue);
					m_txtAttributeAddDEF.text = string.Format("+({0})", TextHelper.Display(Mathf.RoundToInt(fLerp)));

					fLerp = Mathf.Lerp(m_nSpecialAttackAddPrev, m_nSpecialAttackAdd, fTimeValue);
					m_txtAttributeAddS_ATK.text = string.Format("+({0})", TextHelper.Display(Mathf.RoundToInt(fLerp)));

					fLerp = Mathf.Lerp(m_nSpecialDefenseAddPrev, m_nSpecialDefenseAdd, fTimeValue);
					m_txtAttributeAddS_DEF.text = string.Format("+({0})", TextHelper.Display(Mathf.RoundToInt(fLerp)));

					fLerp = Mathf.Lerp(m_nCritAddPrev, m_nCritAdd, fTimeValue);
					m_txtAttributeAddCRIT.text = string.Format("+({0})", TextHelper.Display(Mathf.RoundToInt(fLerp)));


					// Next Level
					fLerp = Mathf.Lerp(m_nHpNextPrev, m_nHpNext, fTimeValue);
					m_txtAttributeNextHP.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

					fLerp = Mathf.Lerp(m_nAttackNextPrev, m_nAttackNext, fTimeValue);
					m_txtAttributeNextATK.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

					fLerp = Mathf.Lerp(m_nDefenceNextPrev, m_nDefenceNext, fTimeValue);
					m_txtAttributeNextDEF.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

					fLerp = Mathf.Lerp(m_nSpecialAttackNextPrev, m_nSpecialAttackNext, fTimeValue);
					m_txtAttributeNextS_ATK.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

					fLerp = Mathf.Lerp(m_nSpecialDefenseNextPrev, m_nSpecialDefenseNext, fTimeValue);
					m_txtAttributeNextS_DEF.text = TextHelper.Display(Mathf.RoundToInt(fLerp));

					fLerp = Mathf.Lerp(m_nCritNextPrev, m_nCritNext, fTimeValue);
					m_txtAttributeNextCRIT.text = TextHelper.Display(Mathf.RoundToInt(fLerp));
				}
			}
		}
	}

	void UpdateBlinkAnimation()
	{
		if (0 != m_blinkStartTime)
		{
			// After m_blinkDuration the texts get full alpha back and the level and combat power
			// texts are refreshed. These are the texts Setup skipped while m_bIsLevelUp was set.
			if (Time.time > m_blinkStartTime + m_blinkDuration)
			{
				m_blinkStartTime = 0;
				m_txtAttributeAddHP.color	  = new Color(m_txtAttributeAddHP.color.r, m_txtAttributeAddHP.color.g, m_txtAttributeAddHP.color.b, 1.0f);
				m_txtAttributeAddATK.color	  = new Color(m_txtAttributeAddATK.color.r, m_txtAttributeAddATK.color.g, m_txtAttributeAddATK.color.b, 1.0f);
				m_txtAttributeAddDEF.color	  = new Color(m_txtAttributeAddDEF.color.r, m_txtAttributeAddDEF.color.g, m_txtAttributeAddDEF.color.b, 1.0f);
				m_txtAttributeAddS_ATK.color  = new Color(m_txtAttributeAddS_ATK.color.r, m_txtAttributeAddS_ATK.color.g, m_txtAttributeAddS_ATK.color.b, 1.0f);
				m_txtAttributeAddS_DEF.color  = new Color(m_txtAttributeAddS_DEF.color.r, m_txtAttributeAddS_DEF.color.g, m_txtAttributeAddS_DEF.color.b, 1.0f);
				m_txtAttributeAddCRIT.color	  = new Color(m_txtAttributeAddCRIT.color.r, m_txtAttributeAddCRIT.color.g, m_txtAttributeAddCRIT.color.b, 1.0f);

				m_txtAttributeNextHP.color	  = new Color(m_txtAttributeNextHP.color.r, m_txtAttributeNextHP.color.g, m_txtAttributeNextHP.color.b, 1.0f);
				m_txtAttributeNextATK.color	  = new Color(m_txtAttributeNextATK.color.r, m_txtAttributeNextATK.color.g, m_txtAttributeNextATK.color.b, 1.0f);
				m_txtAttributeNextDEF.color	  = new Color(m_txtAttributeNextDEF.color.r, m_txtAttributeNextDEF.color.g, m_txtAttributeNextDEF.color.b, 1.0f);
				m_txtAttributeNextS_ATK.color = new Color(m_txtAttributeNextS_ATK.color.r, m_txtAttributeNextS_ATK.color.g, m_txtAttributeNextS_ATK.color.b, 1.0f);
				m_txtAttributeNextS_DEF.color = new Color(m_txtAttributeNextS_DEF.color.r, m_txtAttributeNextS_DEF.color.g, m_txtAttributeNextS_DEF.color.b, 1.0f);
				m_txtAttributeNextCRIT.color  = new Color(m_txtAttributeNextCRIT.color.r, m_txtAttributeNextCRIT.color.g, m_txtAttributeNextCRIT.color.b, 1.0f);

				m_txtCurrentLevel.text		  = TextHelper.Display(m_nkSolInfo.GetLevel());
				m_txtCurrentOVR.text		  = TextHelper.Display(m_nkSolInfo.ComputeCombatPower());
			}
			else
			{
				// Until then, the gain and next-level texts are set fully transparent every frame.
				// Only alpha changes; the RGB values are copied from the text's current colour.
				m_txtAttributeAddHP.color	= new Color(m_txtAttributeAddHP.color.r, m_txtAttributeAddHP.color.g, m_txtAttributeAddHP.color.b, 0.0f);
				m_txtAttributeAddATK.color	= new Color(m_txtAttributeAddATK.color.r, m_txtAttributeAddATK.color.g, m_txtAttributeAddATK.color.b, 0.0f);
				m_txtAttributeAddDEF.color	= new Color(m_txtAttributeAddDEF.color.r, m_txtAttributeAddDEF.color.g, m_txtAttributeAddDEF.color.b, 0.0f);
				m_txtAttributeAddS_ATK.color = new Color(m_txtAttributeAddS_ATK.color.r, m_txtAttributeAddS_ATK.color.g, m_txtAttributeAddS_ATK.color.b, 0.0f);
				m_txtAttributeAddS_DEF.color = new Color(m_txtAttributeAddS_DEF.color.r, m_txtAttributeAddS_DEF.color.g, m_txtAttributeAddS_DEF.color.b, 0.0f);
				m_txtAttributeAddCRIT.color	= new Color(m_txtAttributeAddCRIT.color.r, m_txtAttributeAddCRIT.color.g, m_txtAttributeAddCRIT.color.b, 0.0f);

				m_txtAttributeNextHP.color   = new Color(m_txtAttributeNextHP.color.r, m_txtAttributeNextHP.color.g, m_txtAttributeNextHP.color.b, 0.0f);
				m_txtAttributeNextATK.color  = new Color(m_txtAttributeNextATK.color.r, m_txtAttributeNextATK.color.g, m_txtAttributeNextATK.color.b, 0.0f);
				m_txtAttributeNextDEF.color  = new Color(m_txtAttributeNextDEF.color.r, m_txtAttributeNextDEF.color.g, m_txtAttributeNextDEF.color.b, 0.0f);
				m_txtAttributeNextS_ATK.color = new Color(m_txtAttributeNextS_ATK.color.r, m_txtAttributeNextS_ATK.color.g, m_txtAttributeNextS_ATK.color.b, 0.0f);
				m_txtAttributeNextS_DEF.color = new Color(m_txtAttributeNextS_DEF.color.r, m_txtAttributeNextS_DEF.color.g, m_txtAttributeNextS_DEF.color.b, 0.0f);
				m_txtAttributeNextCRIT.color = new Color(m_txtAttributeNextCRIT.color.r, m_txtAttributeNextCRIT.color.g, m_txtAttributeNextCRIT.color.b, 0.0f);
			}
		}
	}

	/// <summary>
	/// Show, Hide and Refresh pass straight to the base panel with no extra work.
	/// </summary>
	public override void Show()
	{
		base.Show();
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Refresh(NkSoldierInfo solInfo)
	{
		base.Refresh(solInfo);
	}

	public override void Setup(NkSoldierInfo solInfo)
	{
		// Security check for looping levelup issue
		if (solInfo != m_nkSolInfo)
		{
			// The level-up flag survives only for the same soldier. Switching soldiers clears it,
			// so the new soldier is shown without the count-down and blink.
			m_bIsLevelUp = false;
		}

		// base.Setup runs before ComputeValues, which reads every stat, cost and class from
		// m_nkSolInfo.
		base.Setup(solInfo);
		ComputeValues();

		// First setup only
		if (m_bIsLevelUp == false)
		{
			// Written immediately only when this is not a level-up. Otherwise UpdateBlinkAnimation
			// writes them after the blink.
			m_txtCurrentLevel.text = TextHelper.Display(m_nkSolInfo.GetLevel());
			m_txtCurrentOVR.text = TextHelper.Display(m_nkSolInfo.ComputeCombatPower());
		}

		// Text
		m_imgDisabledButton.sprite   = SpriteSheetCommon.GetSpriteByItemUnique(m_MainResourceItemUnique);
		// Both single-level buttons show the serum icon chosen in ComputeValues and the one-level
		// cost. The max button shows the summed cost.
		m_imgUpgradeButton.sprite    = SpriteSheetCommon.GetSpriteByItemUnique(m_MainResourceItemUnique);
		m_txtDisabledButton.text	 = TextHelper.Display(m_CostMainResource);
		m_txtUpgradeButton.text		 = TextHelper.Display(m_CostMainResource);

		m_imgUpgradeMaxLevelButton.sprite = SpriteSheetCommon.GetSpriteByItemUnique(m_MainResourceItemUnique);
		m_txtUpgradeMaxLevelButton.text   = TextHelper.Display(m_CostMaxLevel);

		// Increase
		{
			m_txtSoldierName.text	  = "1";
		}
	}

	/// <summary>
	/// Runs on every Setup. It moves current values into Prev, reads the new ones and restarts the
	/// tween, then decides the serum, the upgrade and disabled button states, the max-level offer
	/// and the max-level-reached panel.
	/// </summary>
	void ComputeValues()
	{
		{
			// costs
			m_CostMainResource = m_nkSolInfo.GetMainResCostFromLevel(m_nkSolInfo.GetLevel());
		}

		// Next-level values use the same kind, rank and enhance level with level + 1, and the gain
		// is their difference. Example: ATK 120 now and 130 at the next level shows +(10).
		int nCharKind	= m_nkSolInfo.GetCharKind();
		int nRank = m_nkSolInfo.GetRank();
		int nLevel = m_nkSolInfo.GetLevel();
		int nEnhanceLevel = m_nkSolInfo.GetEnhanceLevel();

		// Prev has to be copied before the new value is written. Otherwise the tween would start
		// and end on the same number.
		m_nAttackPrev = m_nAttack;
		m_nAttack = NrTSingleton<StatInfo_Manager>.Instance.GetATK(nCharKind, nRank, nLevel, nEnhanceLevel);

		m_nAttackNextPrev = m_nAttackNext;
		m_nAttackNext = NrTSingleton<StatInfo_Manager>.Instance.GetATK(nCharKind, nRank, nLevel + 1, nEnhanceLevel);

		m_nAttackAddPrev = m_nAttackAdd;
		m_nAttackAdd = m_nAttackNext - m_nAttack;



		m_nDefencePrev = m_nDefence;
		m_nDefence = NrTSingleton<StatInfo_Manager>.Instance.GetDEF(nCharKind, nRank, nLevel, nEnhanceLevel);

		m_nDefenceNextPrev = m_nDefenceNext;
		m_nDefenceNext = NrTSingleton<StatInfo_Manager>.Instance.GetDEF(nCharKind, nRank, nLevel + 1, nEnhanceLevel);

		m_nDefenceAddPrev = m_nDefenceAdd;
		m_nDefenceAdd = m_nDefenceNext - m_nDefence;



		m_nHpPrev = m_nHp;
		m_nHp = NrTSingleton<StatInfo_Manager>.Instance.GetHP(nCharKind, nRank, nLevel, nEnhanceLevel);

		m_nHpNextPrev = m_nHpNext;
		m_nHpNext = NrTSingleton<StatInfo_Manager>.Instance.GetHP(nCharKind, nRank, nLevel + 1, nEnhanceLevel);

		m_nHpAddPrev = m_nHpAdd;
		m_nHpAdd = m_nHpNext - m_nHp;



		m_nSpecialAttackPrev = m_nSpecialAttack;
		m_nSpecialAttack = NrTSingleton<StatInfo_Manager>.Instance.GetABLPWR(nCharKind, nRank, nLevel, nEnhanceLevel);

		m_nSpecialAttackNextPrev = m_nSpecialAttackNext;
		m_nSpecialAttackNext = NrTSingleton<StatInfo_Manager>.Instance.GetABLPWR(nCharKind, nRank, nLevel + 1, nEnhanceLevel);

		m_nSpecialAttackAddPrev = m_nSpecialAttackAdd;
		m_nSpecialAttackAdd = m_nSpecialAttackNext - m_nSpecialAttack;



		m_nSpecialDefensePrev = m_nSpecialDefense;
		m_nSpecialDefense = NrTSingleton<StatInfo_Manager>.Instance.GetABLDEF(nCharKind, nRank, nLevel, nEnhanceLevel);

		m_nSpecialDefenseNextPrev = m_nSpecialDefenseNext;
		m_nSpecialDefenseNext = NrTSingleton<StatInfo_Manager>.Instance.GetABLDEF(nCharKind, nRank, nLevel + 1, nEnhanceLevel);

		m_nSpecialDefenseAddPrev = m_nSpecialDefenseAdd;
		m_nSpecialDefenseAdd = m_nSpecialDefenseNext - m_nSpecialDefense;



		m_nCritPrev = m_nCrit;
		m_nCrit = NrTSingleton<StatInfo_Manager>.Instance.GetCRITCHANCE(nCharKind, nRank, nLevel, nEnhanceLevel);

		m_nCritNextPrev = m_nCritNext;
		m_nCritNext = NrTSingleton<StatInfo_Manager>.Instance.GetCRITCHANCE(nCharKind, nRank, nLevel + 1, nEnhanceLevel);

		m_nCritAddPrev = m_nCritAdd;
		m_nCritAdd = m_nCritNext - m_nCrit;



		// Stamping the start time here restarts UpdateStatsAnimation from the Prev values just
		// saved.
		m_animStartTime = Time.time;

		// Determine resource to use
		if (m_nkSolInfo.GetClassInfo().CLASSCODE == "CLS_GZ_TANK")
		{
			// The serum item is chosen by comparing the class code string. Each of these four
			// class codes maps to its own common constant.
			m_MainResourceItemUnique = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.TANK_SERUM);
		}
		else if (m_nkSolInfo.GetClassInfo().CLASSCODE == "CLS_GZ_FIGHTER")
		{
			m_MainResourceItemUnique = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.FIGHTER_SERUM);
		}
		else if (m_nkSolInfo.GetClassInfo().CLASSCODE == "CLS_GZ_SUPPORT")
		{
			m_MainResourceItemUnique = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.SUPPORT_SERUM);
		}
		else if (m_nkSolInfo.GetClassInfo().CLASSCODE == "CLS_GZ_SPECIALIST")
		{
			m_MainResourceItemUnique = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.SPECIALIST_SERUM);
		}

		// Determine if have enough resources to upgrade
		m_bHasEnoughResources = true;
		// The one-level cost is compared with the inventory count of the chosen serum. Having
		// exactly the cost is enough.
		if (m_CostMainResource > NkUserInventory.GetInstance().GetItemCnt(m_MainResourceItemUnique))
		{
			m_bHasEnoughResources = false;
		}

		// Determine if you cant upgrade cuz of player level
		m_bNotLevelCapped = true;
		// The soldier's level may not pass the player's level. At equal levels, upgrading is
		// blocked.
		if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.PlayerLevel <= m_nkSolInfo.GetLevel())
		{
			m_bNotLevelCapped = false;
		}

		// True means the upgrade button is active and the disabled button is hidden. False means
		// the reverse.
		bool bHideUpgradeBtn = m_bHasEnoughResources && m_bNotLevelCapped;
		m_btnUpgrade.gameObject.SetActive(bHideUpgradeBtn);
		m_btnDisabled.gameObject.SetActive(!bHideUpgradeBtn);

		// Compute for Max Level and Gold Cost
		m_CostMaxLevel = 0;
		int nMaxLevel = 0;
		// This reads m_MainResourceItemUnique, so it has to come after the serum is chosen above.
		ComputeMaxPossibleLevelAndCost(m_nkSolInfo, ref nMaxLevel, ref m_CostMaxLevel);

		bool bShowUpgradeMaxButton = true;
		// The offer is hidden when the reachable level is at most one above the current level, or
		// when the soldier is already at its own max level. Example: at level 5, a target of 6
		// hides it and a target of 8 shows it.
		if (nMaxLevel <= m_nkSolInfo.GetLevel() + 1 || 
			m_nkSolInfo.GetLevel() == m_nkSolInfo.GetSolMaxLevel())
		{
			bShowUpgradeMaxButton = false;
		}
		m_goMaxLevel.SetActive(bShowUpgradeMaxButton);


		// Set if max level reached
		m_goMaxLevelReached.SetActive(!m_bNotLevelCapped);
	}

	//==========================================================================================================
	void OnBtnUpgrade()
	{
		RequestLevelUp(false);
	}

	//==========================================================================================================
	void OnBtnUpgradeMaxLevel()
	{
		// Same request as OnBtnUpgrade, but asks the server for the max reachable level.
		RequestLevelUp(true);
	}

	//==========================================================================================================
	void RequestLevelUp(bool bWantsMaxLevel)
	{
		// The flag is set before the packet is sent. A later Setup for this soldier then counts
		// gains down and blinks instead of writing level and OVR at once.
		SetIsLevelUp(true);

		// Determine amount used to upgrade
		long GoldUsed = 0;
		// GoldUsed holds the serum amount: the summed max-level cost or the one-level cost, chosen
		// by the flag.
		if (bWantsMaxLevel)
		{
			GoldUsed = m_CostMaxLevel;
		}
		else
		{
			GoldUsed = m_CostMainResource;
		}

		// Tracker 
		int ResBeforePoints = NkUserInventory.GetInstance().GetItemCnt(m_MainResourceItemUnique);
		// The tracker receives the serum count before spending, the amount to spend, the item
		// unique and a label built from the character kind.
		NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(
			ePurchaseType.ePurchaseType_SOLDIER_LEVEL_UP,
			ResBeforePoints,
			GoldUsed,
			m_MainResourceItemUnique,
			"soldier_" + m_nkSolInfo.GetCharKind().ToString(),
			false,
			false,
			false);

		// Send packet
		PROTOCOL.GAME.GS_SOLDIERS_LEVELUP_REQ SendPacket = new PROTOCOL.GAME.GS_SOLDIERS_LEVELUP_REQ();
		// The request carries only the soldier ID and the max-level flag. The number of levels is
		// not sent.
		SendPacket.i64BaseSolID = m_nkSolInfo.GetSolID();
		SendPacket.bWantsMaxLevel = bWantsMaxLevel;
		PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_SOLDIERS_LEVELUP_REQ, SendPacket);
	}

	//==========================================================================================================
	void OnBtnDisabled()
	{
		// The level cap is checked first, so when both conditions fail only the level message
		// appears. When neither fails, nothing is shown.
		if (!m_bNotLevelCapped)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6008"), SYSTEM_MESSAGE_TYPE.NOTIFY_1);
		}
		else if (!m_bHasEnoughResources)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6004"), SYSTEM_MESSAGE_TYPE.NOTIFY_1);
		}
	}

	//==========================================================================================================
	void ComputeMaxPossibleLevelAndCost(NkSoldierInfo solInfo, ref int refLevel, ref long refCost)
	{
		// Walks upward from the current level, adding each level's cost while the running total
		// still fits the serum count. It stops at the soldier's max level or at the player's
		// level.
		refLevel = 0;
		refCost = 0;

		long LevelCost = 0;
		int MaxPlayerLevel = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.PlayerLevel;
		// If the loop never breaks, the reached level stays at the player level. This holds even
		// when the soldier's max level ended the loop earlier.
		int MaxReachedLevel = MaxPlayerLevel;

		// Determine resource to use
		int ResBeforePoints = NkUserInventory.GetInstance().GetItemCnt(m_MainResourceItemUnique);

		for (int level = solInfo.GetLevel(); level < solInfo.GetSolMaxLevel() && level < MaxPlayerLevel; ++level)
		{
			long CostToNextLevel = solInfo.GetMainResCostFromLevel(level);

			// If the current calculation is too expensive for us, we break
			if (LevelCost + CostToNextLevel > ResBeforePoints)
			{
				MaxReachedLevel = level;
				break;
			}

			LevelCost += CostToNextLevel;
		}

		refCost = LevelCost;
		// The +1 turns the level where the walk stopped into the returned target level. A break at
		// the current level gives current + 1, which ComputeValues treats as no max-level offer.
		refLevel = MaxReachedLevel + 1;
	}

	//==========================================================================================================

	public void ProcessLevelUpAck( PROTOCOL.GAME.GS_SOLDIERS_LEVELUP_ACK ack)
	{
	}

	public void SetIsLevelUp( bool bIsLevelUp)
	{
		// In this class only RequestLevelUp sets this to true. Setup clears it when the soldier
		// changes.
		m_bIsLevelUp = bIsLevelUp;
	}
}
