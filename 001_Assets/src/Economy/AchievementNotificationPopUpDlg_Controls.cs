using UnityEngine;
using NGUI_COMMON;
using DataTable;

public class AchievementNotificationPopUpDlg_Controls : MonoBehaviour 
{
	// Use this for initialization
	void Start() 
	{
	
	}
	
	// Update is called once per frame
	void Update() 
	{
	
	}
	
	/// <summary>
	/// Reports to AchievementNotificationManager that this popup has ended.
	/// </summary>
	public void EndNotification()
	{
		NrTSingleton<AchievementNotificationManager>.Instance.FinishDisplayingAchievements();
	}
}
