/*
 * Holds the gacha pool info and extended data lists, indexed by the eGACHA_TYPE value. They must
 * therefore be added in enum order, starting with COMMON_GOODS at 0. Reset clears both lists and
 * the ready flag but not the panel textures. SetReady raises onBlackMarketReady for its listeners.
 */
using System.Collections.Generic;
using GAME;
using PROTOCOL;
using UnityEngine;
using UnityEngine.Events;

// The black market's crate pools, filled by GS_GACHA_INFO_ACK: the pools arrive in the order of eGACHA_TYPE.
public class BlackMarketManager : NrTSingleton<BlackMarketManager>
{
	public UnityEvent onBlackMarketReady = new UnityEvent();

	private List<GACHA_POOL_INFO> m_poolInfos = new List<GACHA_POOL_INFO>();
	private List<GACHA_POOL_EXTENDED_DATA> m_poolExtendedData = new List<GACHA_POOL_EXTENDED_DATA>();
	private Dictionary<eGACHA_TYPE, Texture> m_panelImages = new Dictionary<eGACHA_TYPE, Texture>();
	private bool m_bReady = false;

	private BlackMarketManager()
	{
	}

	public void Reset()
	{
		m_poolInfos.Clear();
		m_poolExtendedData.Clear();
		m_bReady = false;
	}

	public void AddPoolInfo(GACHA_POOL_INFO info)
	{
		m_poolInfos.Add(info);
	}

	public void AddPoolExtendedData(GACHA_POOL_EXTENDED_DATA data)
	{
		m_poolExtendedData.Add(data);
	}

	public GACHA_POOL_INFO GetGachaPoolInfo(eGACHA_TYPE gachaType)
	{
		int index = (int)gachaType;
		// NONE (-1) or an index past the received count returns null instead of throwing.
		return (index >= 0 && index < m_poolInfos.Count) ? m_poolInfos[index] : null;
	}

	public GACHA_POOL_EXTENDED_DATA GetGachaPoolExtendedData(eGACHA_TYPE gachaType)
	{
		int index = (int)gachaType;
		return (index >= 0 && index < m_poolExtendedData.Count) ? m_poolExtendedData[index] : null;
	}

	// the panel art of each pool, loaded from the image named by the server
	public void RefreshPanelImages()
	{
		m_panelImages.Clear();
		for (int i = 0; i < m_poolExtendedData.Count; i++)
		{
			// An empty image name adds no entry, so GetGachaPoolTexture returns null for that
			// pool.
			string bundle = TKString.NEWString(m_poolExtendedData[i].szPanelImageBundle);
			if (bundle.Length > 0)
			{
				m_panelImages[(eGACHA_TYPE)i] = Resources.Load<Texture2D>(bundle);
			}
		}
	}

	public Texture GetGachaPoolTexture(eGACHA_TYPE gachaType)
	{
		Texture texture;
		return m_panelImages.TryGetValue(gachaType, out texture) ? texture : null;
	}

	public void SetReady()
	{
		// The flag is set before invoking, so listeners already see IsReady as true.
		m_bReady = true;
		onBlackMarketReady.Invoke();
	}

	public bool IsReady()
	{
		return m_bReady;
	}
}
