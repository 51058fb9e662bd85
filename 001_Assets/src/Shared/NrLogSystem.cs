using System.Collections.Generic;

// The client's on-screen log: lines added by the game, the newest last, bounded.
public class NrLogSystem
{
	private const int MAX_LINES = 100;
	private List<string> m_kLines = new List<string>();

	private NrLogSystem()
	{
	}

	public void AddString(string strLog, bool bError)
	{
		if (m_kLines.Count >= MAX_LINES)
		{
			m_kLines.RemoveAt(0);
		}
		m_kLines.Add(strLog);
		if (bError)
		{
			TsLog.LogError((object)strLog);
		}
		else
		{
			TsLog.Log((object)strLog);
		}
	}
}
