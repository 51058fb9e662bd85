/*
 * Gets the achievement dialog's button at position index. It yields null when the form manager
 * returns no achievement form, and FtueObjAccessor then handles the missing result.
 */
using UnityEngine;

namespace Dalvovio.Ftue.Actions.SoCAccessors
{
	[HutongGames.PlayMaker.ActionCategory("Dalvovio SoC Accessors")]
	[HutongGames.PlayMaker.Tooltip("Gets the achievement button by the index passed in")]
	public class GetAchievementButton : FtueObjAccessor
	{
		public int index = 0;
		
		protected override GameObject FindGameObject ()
		{
			AchievementsDlg_UGUI achDlg = (AchievementsDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.ACHIEVEMENT_DLG);
			if(achDlg == null)
			{
				return null;
			}
			
			return achDlg.GetAchievementButton(this.index);
		}
	}
}
