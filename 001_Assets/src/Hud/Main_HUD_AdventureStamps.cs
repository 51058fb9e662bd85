using System.Collections.Generic;

// The Main HUD's adventure stamps: the HUD of this client runs no adventure, so it has no reward list and no stamp to clear.
public static class Main_HUD_AdventureStamps
{
	public static List<int> GetRewardList(this Main_HUD_Dlg_UGUI kDlg)
	{
		return null;
	}

	public static bool CheckStampReward(this Main_HUD_Dlg_UGUI kDlg, int nCategory)
	{
		return false;
	}
}
