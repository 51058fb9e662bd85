/*
 * Queues currency gains per add type until OpenGUI shows them in the popup, or hands a gain
 * straight to the popup if it is already open and accepts it. A gain that arrives while the popup
 * is open but refuses it is dropped, not queued. OpenGUI copies one type's queue into a new popup,
 * clears that queue and then calls FinishSetup, which locks the popup.
 */
using System.Collections.Generic;

/**
@brief Applied when a user receives currency in 'Add' dlg
*/
public class CurrencyAddedDlgManager : NrTSingleton<CurrencyAddedDlgManager>
{
	public enum CurrencyAddType
	{
		STANDARD = 0,				// When the user gained currency in many ways
		LEVEL_UP,					// When the user level up
	}
	private class CurrencyAdd
	{
		public int prevValue = -1;
		public int nextValue = -1;
		
		public CurrencyAdd(int prev, int next)
		{
			prevValue = prev;
			nextValue = next;
		}
	}

	private float m_waitTime;
	private Dictionary<CurrencyAddType, Dictionary<int, CurrencyAdd>> m_toShow = new Dictionary<CurrencyAddType, Dictionary<int, CurrencyAdd>>();

	private CurrencyAddedDlgManager()
	{
	}

	public void Update()
	{
	}

	public void CurrencyAdded(int itemUnique, int prev, int next, CurrencyAddType addType)
	{
		if (!CurrencyAddedDlg_Controls.SupportsItem(itemUnique))
		{
			return;
		}
		
		// Only increases are shown; equal or lower counts are ignored.
		if (prev >= next)
		{
			return;
		}

		CurrencyAddedDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CURRENCY_ADDED_DLG) as CurrencyAddedDlg_UGUI;
		if (null != dlg && dlg.CanAddInterpolation(itemUnique, addType))
		{
			dlg.AddInterpolation(itemUnique, prev, next);
			return;
		}
		if (null != dlg)
		{
			return;
		}

		if (!m_toShow.ContainsKey(addType))
		{
			m_toShow[addType] = new Dictionary<int, CurrencyAdd>();
		}
		Dictionary<int, CurrencyAdd> toShow = m_toShow[addType];
		
		// Repeated gains for one item keep the first prev and take the latest next.
		if (!toShow.ContainsKey(itemUnique))
		{
			toShow[itemUnique] = new CurrencyAdd(prev, next);
		}
		else
		{
			toShow[itemUnique].nextValue = next;
		}
	}

	public void AddCurrencyList(List<PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM> items, CurrencyAddType addType = CurrencyAddType.STANDARD)
	{
		NkUserInventory inven = NkUserInventory.instance;
		
		foreach (PROTOCOL.GAME.GS_BATTLE_REWARD_ITEM item in items)
		{
			// prev is found by subtracting the reward from the current inventory count, which
			// assumes the inventory already includes the reward: 500 held with 120 rewarded gives
			// 380 to 500.
			int nextItemCnt = inven.GetItemCnt(item.i32UniqueID);
			int prevItemCnt = nextItemCnt - item.i32Amount;
			
			CurrencyAdded(item.i32UniqueID, prevItemCnt, nextItemCnt, addType);
		}
	}

	public void OpenGUI(CurrencyAddType addType = CurrencyAddType.STANDARD)
	{
		if (!m_toShow.ContainsKey(addType) || 0 == m_toShow[addType].Count)
		{
			return;
		}

		CurrencyAddedDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CURRENCY_ADDED_DLG) as CurrencyAddedDlg_UGUI;
		// When the popup is already open, the queue is left untouched for a later call.
		if (null != dlg)
		{
			return;
		}

		Dictionary<int, CurrencyAdd> toShow = m_toShow[addType];
		
		dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CURRENCY_ADDED_DLG) as CurrencyAddedDlg_UGUI;
		dlg.AddType = addType;

		foreach (KeyValuePair<int, CurrencyAdd> pair in toShow)
		{
			CurrencyAdd currencyAdd = pair.Value;
			dlg.AddInterpolation(pair.Key, currencyAdd.prevValue, currencyAdd.nextValue);
		}

		// The popup holds its own copies of the values, so clearing the queue before FinishSetup
		// loses nothing.
		FlushAdds(addType);
		dlg.FinishSetup();
	}

	public void FlushAdds(CurrencyAddType addType)
	{
		if (!m_toShow.ContainsKey(addType) || 0 == m_toShow[addType].Count)
		{
			return;
		}
		
		m_toShow[addType].Clear();
	}
}
