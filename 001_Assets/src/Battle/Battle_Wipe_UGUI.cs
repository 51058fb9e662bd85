/*
 * Drives the full-screen wipe shown before a character's skill and between waves, plus a
 * tap-to-skip button for skill playback. The BeginWipe overloads and ShowSkillText show the panel
 * with a text, with or without the transition object. CameraCut then starts the skill of the
 * character stored by the character overload. StartExecution and EndExecution bracket skill
 * playback: they freeze the animator and text while the panel stays up. OnClickSkipSkill aborts
 * the stored skill character's skill. Update is empty, so the panel never closes by itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Battle_Wipe_UGUI : Form_UGUI
{
	NkBattleChar m_battleChar;
	NkBattleChar m_skillChar;
	Text m_skillTxt;
	GameObject m_transition;

	bool m_showingSkillText;
	DalvovioButton m_btnSkipSkill;
	Animator m_animator;

	bool m_bTapToSkip = false;

	public Battle_Wipe_UGUI()
	{}

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Screen_Wipe", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
	}

	public override void SetComponent()
	{
		Panel.SetActive(false);
		m_animator = Panel.GetComponent<Animator>();
		m_skillTxt = Panel.transform.Find("skillused_txt").GetComponent<Text>();
		m_transition = Panel.transform.Find("transition").gameObject;

		GameObject goTapSkip = Panel.transform.Find("btn_tapexit").gameObject;
		if (goTapSkip != null) {
			m_btnSkipSkill = goTapSkip.GetComponent<DalvovioButton>();

			if (m_btnSkipSkill != null) {
				m_btnSkipSkill.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickSkipSkill));
			}
		}
	}

	public override void Update()
	{
	}

	/// <summary>
	/// 캐릭터와 스킬네임
	/// </summary>
	/// <param name="target">캐릭터</param>
	/// <param name="skillName">스킬이름</param>
	public void BeginWipe(NkBattleChar target, string skillName, bool tapToSkip)
	{
		m_transition.SetActive(true);
		m_battleChar = target;
		// Two references are kept. m_battleChar is cleared once CameraCut starts the skill, while
		// m_skillChar stays set for skipping until OnSkillEnd clears it.
		m_skillChar = target;
		m_bTapToSkip = tapToSkip;

		if (m_btnSkipSkill != null) {
			m_btnSkipSkill.gameObject.SetActive(tapToSkip);
		}

		if (Panel.activeSelf)
			Panel.SetActive(false);

		Panel.SetActive(true);
		m_skillTxt.text = skillName;
	}

	public void BeginWipe()
	{
		m_transition.SetActive(true);
		// No character is stored, so a following CameraCut starts nothing; only the wave text is
		// shown.
		m_battleChar = null;

		if (Panel.activeSelf)
			Panel.SetActive(false);

		Panel.SetActive(true);
		m_skillTxt.text = "Wave " + (Battle.BATTLE.m_nBattleContinueCount +2).ToString();
	}

	public void ShowSkillText(string skillName, bool tapToSkip)
	{
		// Clearing the character makes a later CameraCut start no skill, even if a character
		// BeginWipe ran before.
		m_battleChar = null;
		m_showingSkillText = true;
		m_transition.SetActive(false);
		
        m_bTapToSkip = tapToSkip;
		if (m_btnSkipSkill != null) {
			m_btnSkipSkill.gameObject.SetActive(tapToSkip);
		}

		if (Panel.activeSelf)
			Panel.SetActive(false);

		Panel.SetActive(true);
		m_skillTxt.text = skillName;
	}

	public void CameraCut()
	{
		if (m_battleChar != null)
		{
			m_battleChar.BeginSkill();
			m_battleChar = null;
		}
		m_showingSkillText = false;
	}

	public void OnClickSkipSkill()
	{
		// With no stored skill character the tap does nothing and the panel stays visible.
		if (m_skillChar != null)
		{
			m_skillChar.AbortSkill();
			Panel.SetActive(false);
		}
	}

	// 기술 실행 시작
	public void OnSkillStart()
	{
		if (m_btnSkipSkill != null && m_bTapToSkip == true) {
			m_btnSkipSkill.gameObject.SetActive(true);
		}
	}

	// 기술 실행 끝
	public void OnSkillEnd()
	{
		if (m_btnSkipSkill != null) {
			m_btnSkipSkill.gameObject.SetActive(false);
		}

		m_skillChar = null;

		Panel.SetActive(false);
		m_bTapToSkip = false;
	}

	public void StartExecution(NkBattleChar skillChar, bool tapToSkip)
	{
		m_skillChar = skillChar;
		// The animator and text are switched off rather than the panel, so the panel stays active
		// as a host for the skip button during the skill.
		m_animator.enabled = false;
		m_skillTxt.enabled  = false;

		m_bTapToSkip = tapToSkip;
		if (m_btnSkipSkill != null)
		{
			m_btnSkipSkill.gameObject.SetActive(tapToSkip);
		}

		Panel.SetActive(true);
		// OnSkillStart shows the button only when tapToSkip is true, matching the SetActive call
		// just above.
		OnSkillStart();
	}

	public void EndExecution()
	{
		m_animator.enabled = true;
		m_skillTxt.enabled = true;

		Panel.SetActive(false);
		m_bTapToSkip = false;

		// OnSkillEnd hides the panel again and clears m_skillChar, so a skip tap after this point
		// does nothing.
		OnSkillEnd();
	}
}
