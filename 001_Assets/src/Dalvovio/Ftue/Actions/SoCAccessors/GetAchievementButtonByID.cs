/*
 * Gets the achievement dialog's button whose id matches. It yields null when the form manager
 * returns no achievement form, so the base action stores null or keeps the old value.
 */
using UnityEngine;

namespace Dalvovio.Ftue.Actions.SoCAccessors
{
	[HutongGames.PlayMaker.ActionCategory("Dalvovio SoC Accessors")]
	[HutongGames.PlayMaker.Tooltip("Gets the achievement button by the index passed in")]
	public class GetAchievementButtonByID : FtueObjAccessor
	{
		public int id = 0;
		
		protected override GameObject FindGameObject ()
		{
			AchievementsDlg_UGUI achDlg = (AchievementsDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.ACHIEVEMENT_DLG);
			if(achDlg == null)
			{
				return null;
			}
			
			return achDlg.GetAchievementButtonByID(this.id);
		}
	}
}
