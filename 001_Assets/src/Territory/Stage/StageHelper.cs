using System;
using System.Collections;
using Teldetec.Framework.Stage;
using UnityEngine;

// Steps the stages share when the game changes scene, and the moves to the territory map.
namespace StageHelper
{
	public static class CommonTasks
	{
		private static long s_territoryToView = -1;

		// the district the territory stage shows next: the one asked for by GoToTerritoryView, else the player's own
		public static long TakeTerritoryToView()
		{
			long territoryID = s_territoryToView;
			s_territoryToView = -1;
			if (territoryID < 0)
			{
				NrMyCharInfo myChar = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
				territoryID = (null != myChar) ? myChar.m_nTerritoryID : 0;
			}
			return territoryID;
		}

		// (re)enters the territory stage on the given district; the travel animation is art that is not shipped
		public static void GoToTerritoryView(long territoryID, bool bTravelAnimation)
		{
			s_territoryToView = territoryID;
			StageSystem.MoveStage(Scene.Type.TERRITORY);
		}

		public static void GoToOwnTerritoryView()
		{
			GoToTerritoryView(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryID, false);
		}

		public static void ClearAssetBundleResources(bool bAll = true)
		{
			Resources.UnloadUnusedAssets();
		}

		// the map scenes of the last stage go before the next ones load
		public static IEnumerator LoadEmptyMainScene()
		{
			TsSceneSwitcher.Instance.ClearAllScene();
			yield return null;
		}

		public static IEnumerator MemoryCleaning()
		{
			Resources.UnloadUnusedAssets();
			GC.Collect();
			yield return null;
		}

		// the map form stands on the map scene that the stage has just let go: it goes with it
		public static IEnumerator InitializeChangeScene()
		{
			NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
			yield return null;
		}

		// the scene's lighting and sky are art that is not shipped: nothing to load but a frame
		public static IEnumerator LoadEnvironment(bool bTerritory)
		{
			yield return null;
		}

		// side by side with the stage: runs while the territory is the scene, until a battle's stage takes over
		public static IEnumerator WaitGoToBattleWorld()
		{
			while (Scene.IsCurScene(Scene.Type.TERRITORY))
			{
				yield return null;
			}
		}

		// the loading page stays while the server sets the raid up, until the battle's stage takes over
		public static IEnumerator WaitGoToBaseRaid()
		{
			while (Scene.IsCurScene(Scene.Type.WAIT_TO_BASERAID))
			{
				yield return null;
			}
		}

		// bHideLoading: the loading page closes now (otherwise when the stage's loading items are done)
		public static IEnumerator FinalizeChangeScene(bool bHideLoading)
		{
			if (bHideLoading)
			{
				NrLoadPageScreen.ShowHideLoadingImg(false, NrLoadPageScreen.eLoadingTextType.MISC);
			}
			yield return null;
		}
	}
}
