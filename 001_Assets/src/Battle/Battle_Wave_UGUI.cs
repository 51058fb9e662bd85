/*
 * Shows the animated wave banner between battle waves and reports when it has finished. BeginWipe
 * shows the panel, plays the "battle_wave" animation and sets the label. Update then polls the
 * animator each frame; once the animation is done it hides the panel and invokes the battle's
 * wave-wipe-finished event. CameraCut removes dead characters and refreshes the wave counter on
 * the dialog given to SetBattleControlDlg, so that setter must be called first.
 */
using UnityEngine;
using UnityEngine.UI;

public class Battle_Wave_UGUI : Form_UGUI
{
	private Text m_waveTxt;
	private Animator m_Animator;
	private Battle_Control_Dlg_UGUI m_BattleControl_UGUI;

	public Battle_Wave_UGUI()
	{}

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Battle/Battle_Wave", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
	}

	public override void SetComponent()
	{
		Panel.SetActive(false);
		m_Animator = Panel.GetComponent<Animator>();
		m_waveTxt = Panel.transform.Find("wave_txt").GetComponent<Text>();
	}

	public override void Update()
	{
		if (Panel.activeSelf && IsAnimFinished() == true) {
			Panel.SetActive(false);
			Battle.BATTLE.m_waveWipeFinishedEvent.Invoke();
		}

		base.Update();
	}

	public void SetBattleControlDlg(Battle_Control_Dlg_UGUI dlg)
	{
		m_BattleControl_UGUI = dlg;
	}

	public void BeginWipe()
	{
		if (Panel.activeSelf)
			Panel.SetActive(false);

		Panel.SetActive(true);
		
		m_Animator.Play("battle_wave");
		// With a continue count of 0 the banner reads "Wave 2", while the analytics below send
		// "wave_1" for the same count.
		m_waveTxt.text = "Wave " + (Battle.BATTLE.m_nBattleContinueCount + 2).ToString();

		// Analytics
		// 인덱스가 0부터 시작하기 때문에 +1해줌
		if (Battle.BATTLE.m_nBattleContinueCount > -1) {
			NrTSingleton<Analytics>.Instance.SendBattleInteractionEvent(eBattleInteractionType.eBattleInteractionType_WAVE_CLEAR, "wave_"+(Battle.BATTLE.m_nBattleContinueCount+1).ToString());
		}
	}

	public bool IsAnimFinished()
	{
		if (m_Animator == null)
			return true;

		// Only layer 0 is checked, and normalizedTime reaches 1.0 after one full play of the
		// state. A missing animator counts as finished, so the panel closes on the next Update.
		return ( m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f );
	}

	public void CameraCut()
	{
		NrTSingleton<NkBattleCharManager>.Instance.DeleteDeadChar();
		m_BattleControl_UGUI.UpdateWaveCounter();
	}
}
