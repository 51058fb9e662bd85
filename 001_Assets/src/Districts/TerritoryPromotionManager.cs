/////////////////////////////////////////////////////////////////////////// class : TerritoryPromotionManager
// The server moved the player up to a district of a higher level (GS_WORLDMAP_TERRITORY_LEVEL_UP_MOVE_NFY):
// the promotion dialog tells it. Received outside the district (in a battle), its tap does not travel.
public class TerritoryPromotionManager : NrTSingleton<TerritoryPromotionManager>
{
	private TerritoryPromotionManager()
	{
	}

	public void EnqueuePromotion(GS_WORLDMAP_TERRITORY_LEVEL_UP_MOVE_NFY nfy, bool curSceneIsDistrict)
	{
		TerritoryPromotionDlg_UGUI dlg = (TerritoryPromotionDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TERRITORY_PROMOTION_DLG);
		dlg.SetNewTerritoryInfo(nfy.nNewTerritoryID, nfy.nNewTerritoryID.ToString(), !curSceneIsDistrict);
		dlg.Refresh();
	}
}
