using System.Collections.Generic;
using PROTOCOL.GAME;

// The contents the server limits (WS_/GS_CONTENTSLIMIT_ACK): the list of limits and whether the client must reload them.
public class ContentsLimitManager
{
	private List<CONTENTSLIMIT_DATA> m_kLimitData = new List<CONTENTSLIMIT_DATA>();
	private bool m_bReload = false;

	private ContentsLimitManager()
	{
	}

	public void Clear()
	{
		m_kLimitData.Clear();
	}

	public void AddLimitData(CONTENTSLIMIT_DATA kData)
	{
		m_kLimitData.Add(kData);
	}

	public void SetReload()
	{
		m_bReload = true;
	}
}
