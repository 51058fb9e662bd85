/*
 * Shows the achievement-complete toast. SetComponent starts the "achievement_complete" animation
 * on the panel. SetAchievement writes the localized name into the first child named
 * achievement_name_txt. OnExit closes the form and tells AchievementNotificationManager that the
 * display has finished.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME.ACHIEVEMENTS;
using GAME;
using QPSID = GetQPS.ItemID;

public class AchievementNotificationPopUpDlg_UGUI : Form_UGUI 
{
	private UnityEngine.Animator m_anim;
	
	public AchievementNotificationPopUpDlg_UGUI()
	{
		
	}
	
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Social/Achievement_Complete", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
	}
	
	public override void SetComponent()
	{
		m_anim = Panel.GetComponent<UnityEngine.Animator>();
		
		if (m_anim != null)
		{
			m_anim.Play("achievement_complete");
		}

	}

	public override void Update()
	{
		base.Update();
	}

	public void SetAchievement(long AchievementID)
	{
		ACHIEVEMENT_DATA pData = NrTSingleton<AchievementManager>.Instance.GetAchievementByID(AchievementID);
		UnityEngine.UI.Text achName = null;
		
		// Inactive children are searched too. The name text is left unchanged if the child, the
		// achievement data or the localized text is missing.
		Transform[] trans = Panel.GetComponentsInChildren<Transform>(true);
		
		foreach(Transform tr in trans)
		{
			bool bEnd = false;
			switch (tr.name)
			{
			case "achievement_name_txt" :
				achName = tr.GetComponent<UnityEngine.UI.Text>();
				bEnd = true;
				break;
			default :
				break;
			}
			
			if (bEnd == true)
			{
				break;
			}
		}
		
		if (achName != null && pData != null)
		{
			string text = null;
			text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(pData.i64NameKey.ToString());
			if (text != null)
			{
				achName.text = text;
			}
		}
	}
	
	void OnExit()
	{
		Close();
		
		NrTSingleton<AchievementNotificationManager>.Instance.FinishDisplayingAchievements();
	}
}
