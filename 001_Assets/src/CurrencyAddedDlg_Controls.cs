/*
 * Holds the popup's per-currency objects and the list of item uniques the popup can show.
 * s_supportedItems is read both by SupportsItem, which the manager uses to drop other items, and
 * by the dialog's setup loop. A new currency therefore needs an entry in the array and a case in
 * GetItemGameObject before it can appear. BeginInterpolation forwards an animation event to the
 * open dialog form.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyAddedDlg_Controls : MonoBehaviour {
	
	public	GameObject	m_goSoftCurrency;
	public	GameObject	m_goHardCurrency;
	public	GameObject	m_goResource1;
	public	GameObject	m_goResource2;
	public	GameObject	m_goResource3;
	public	GameObject	m_goResource4;
	public	GameObject	m_goPVE;	// 모험 에너지
	public	GameObject	m_goPVP;	// 대결 에너지
	public	GameObject	m_goBattleTickets;
	public	GameObject	m_goBattlePoints;
	public	GameObject	m_goPawnCoins;

	public Text m_txtHeader;
	public Animator m_dlgAnimator;

	public static readonly int[] s_supportedItems = {
		CurrencyHUD_UGUI.ITEM_UNIQUE_SOFT_CURRENCY,
		CurrencyHUD_UGUI.ITEM_UNIQUE_HARD_CURRENCY,
		CurrencyHUD_UGUI.ITEM_UNIQUE_RESOURCE1,
		CurrencyHUD_UGUI.ITEM_UNIQUE_RESOURCE2,
		CurrencyHUD_UGUI.ITEM_UNIQUE_RESOURCE3,
		CurrencyHUD_UGUI.ITEM_UNIQUE_RESOURCE4,
		CurrencyHUD_UGUI.ITEM_UNIQUE_PVE_ENERGY,
		CurrencyHUD_UGUI.ITEM_UNIQUE_PVP_ENERGY,
		CurrencyHUD_UGUI.ITEM_UNIQUE_BATTLE_TICKETS,
		CurrencyHUD_UGUI.ITEM_UNIQUE_BATTLE_POINT,
		CurrencyHUD_UGUI.ITEM_UNIQUE_PAWN_COINS,
	};

	/// <summary>
	/// Linear search over s_supportedItems.
	/// </summary>
	public static bool SupportsItem(int uniqueId)
	{
		foreach (int supportedId in s_supportedItems)
		{
			if (supportedId == uniqueId)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Returns null for an ID without a case; the dialog's setup skips such IDs.
	/// </summary>
	public GameObject GetItemGameObject(int uniqueId)
	{
		switch (uniqueId)
		{
		case CurrencyHUD_UGUI.ITEM_UNIQUE_SOFT_CURRENCY:
			return m_goSoftCurrency;
		case CurrencyHUD_UGUI.ITEM_UNIQUE_HARD_CURRENCY:
			return m_goHardCurrency;
		case CurrencyHUD_UGUI.ITEM_UNIQUE_RESOURCE1:
			return m_goResource1;
		case CurrencyHUD_UGUI.ITEM_UNIQUE_RESOURCE2:
			return m_goResource2;
		case CurrencyHUD_UGUI.ITEM_UNIQUE_RESOURCE3:
			return m_goResource3;
		case CurrencyHUD_UGUI.ITEM_UNIQUE_RESOURCE4:
			return m_goResource4;
		case CurrencyHUD_UGUI.ITEM_UNIQUE_PVE_ENERGY:
			return m_goPVE;
		case CurrencyHUD_UGUI.ITEM_UNIQUE_PVP_ENERGY:
			return m_goPVP;
		case CurrencyHUD_UGUI.ITEM_UNIQUE_BATTLE_TICKETS:
			return m_goBattleTickets;
		case CurrencyHUD_UGUI.ITEM_UNIQUE_BATTLE_POINT:
			return m_goBattlePoints;
		case CurrencyHUD_UGUI.ITEM_UNIQUE_PAWN_COINS:
			return m_goPawnCoins;
		}
		return null;
	}
    #region - Framework -
    void Start()
	{
	}

	void Update()
	{
	}

	/** \description Animator 호출을 위한 함수(애니메이터에 안잡힌 이유는 UGUI가 아니라서) */
	void BeginInterpolation()
	{
		// Looks the dialog up by form ID on each call; if it is not open, the event does nothing.
		CurrencyAddedDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CURRENCY_ADDED_DLG) as CurrencyAddedDlg_UGUI;
		if (null != dlg)
		{
			dlg.BeginInterpolation();
		}
	}
    #endregion
}
