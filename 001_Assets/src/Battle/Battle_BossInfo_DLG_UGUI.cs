/*
 * Shows a boss monster's health bar. SetComponent finds the slider and texts and hides the panel.
 * SetBossData keeps a character only if it passes IsCharKindATB(128L), caches its max HP and name,
 * and refreshes the bar, which UpdateBossHP can refresh again later.
 */
using UnityEngine;
using UnityEngine.UI;

public class Battle_BossInfo_DLG_UGUI : Form_UGUI
{
	private Slider m_itBossMonHP;
	private Text m_lbBossMonName;
	private Text m_txtCurrentHP;
	private Text m_txtTotalHP;
	private NkBattleChar m_pkBossBattleChar;
	/// <summary>
	/// Cached in SetBossData and used as the divisor for the bar fraction.
	/// </summary>
	private float MAXHP;

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI_NEW/Battle/Boss HP", FormLayer_UGUI.MAIN);
		AlwaysUpdate = true;
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
	}

	public override void SetComponent()
	{
		m_itBossMonHP = Panel.GetComponent<Slider>();

		Transform[] objs = Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform obj in objs)
		{
			switch (obj.name)
			{
				case "txt_name": m_lbBossMonName = obj.GetComponent<Text>(); break;
				case "txt_HP": m_txtCurrentHP = obj.GetComponent<Text>(); break;
				case "txt_Total": m_txtTotalHP = obj.GetComponent<Text>(); break;
			}
		}
		
		Hide();
	}

	public void SetBossData(NkBattleChar nBossChar)
	{
		// A null or non-matching character leaves any boss set earlier in place.
		if (nBossChar != null)
		{
			if (nBossChar.IsCharKindATB(128L))
			{
				m_pkBossBattleChar = nBossChar;
			}
		}
		if (m_pkBossBattleChar != null)
		{
			MAXHP = m_pkBossBattleChar.GetMaxHP(false);

			// Monster Name
			m_lbBossMonName.text = m_pkBossBattleChar.GetCharName();

			UpdateBossHP();
		}
	}

	// 보스 몬스터의 HP 게이지 Update
	public void UpdateBossHP()
	{
		UpdateNormalBossHP();
	}

	// 일반보스의 체력을 Update
	public void UpdateNormalBossHP()
	{
		if (m_pkBossBattleChar == null)
			return;

		float fBossMonCurrentHP = m_pkBossBattleChar.GetSoldierInfo().GetHP();

		// Clamped so the bar never passes full and the text never exceeds the total.
		if (fBossMonCurrentHP > MAXHP)
			fBossMonCurrentHP = MAXHP;

		// 1. 체력 Graph
		// target health bar
		float t = (float)fBossMonCurrentHP / MAXHP;

		// Shown as a percentage: 750 of 1000 HP gives 0.75 and a slider value of 75.
		m_itBossMonHP.value = t * 100f;

		// 2. 체력 String
		m_txtCurrentHP.text = fBossMonCurrentHP.ToString();
		m_txtTotalHP.text = "/" + MAXHP.ToString();
	}
}
