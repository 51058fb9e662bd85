/*
 * Shows a free-gacha entry once the cooldown since the player's last free pull has passed.
 * Otherwise it schedules its next check for when the cooldown ends.
 */
using UnityEngine;
using PROTOCOL;

public class DashItemFreeGacha : DashboardItem
{
	protected override void OnTakeToAction()
	{
		BlackMarketDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm( G_ID_UGUI.BLACK_MARKET_DLG ) as BlackMarketDlg_UGUI;
	}

	protected override void UpdatePriority()
	{
		GACHA_POOL_INFO gachaPoolInfo = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolInfo((GAME.eGACHA_TYPE)0 /* Energy */);
		if (gachaPoolInfo == null)
		{
			Disable();
			return;
		};

		NrMyCharInfo myPersonInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		long lastTime = myPersonInfo.GetCharSubData(GAME.eCHAR_SUBDATA.DATA_LAST_GACHA_ENERGY);
		long curTime = PublicMethod.GetCurTime();
		long diffTime = 0;
		if (curTime > lastTime)
		{
			diffTime = curTime - lastTime;
		}

		// Cooldown hours become seconds and must be strictly exceeded. With 24 hours (86400) and
		// 80000 elapsed, the entry stays off and the next check is in 6400. A stored time not
		// earlier than now leaves elapsed at 0.
		bool bEnable = diffTime > (gachaPoolInfo.i32FreePullCooldownHours * 3600);
		if (bEnable)
		{
			Enable();
			ResetUpdateInterval();
		}
		else
		{
			Disable();

			float remainTime = (float)((gachaPoolInfo.i32FreePullCooldownHours * 3600f) - diffTime);

			SetUpdateInterval( remainTime );
		}
	}
}
