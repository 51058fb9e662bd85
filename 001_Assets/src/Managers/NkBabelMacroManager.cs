using System;
using System.Collections.Generic;

public enum eBABEL_MACRO_STATUS
{
	eBABEL_MACRO_STATUS_NONE = 0,
	eBABEL_MACRO_STATUS_RUN = 1,
}

// The repeat-battle macro: runs until it is stopped or a soldier of it gets injured.
public class NkBabelMacroManager
{
	private eBABEL_MACRO_STATUS m_eStatus = eBABEL_MACRO_STATUS.eBABEL_MACRO_STATUS_NONE;
	private float m_fStatusTime;
	private bool m_bStop;
	private List<long> m_kInjuredSolID = new List<long>();

	private NkBabelMacroManager()
	{
	}

	public bool IsMacro()
	{
		return m_eStatus != eBABEL_MACRO_STATUS.eBABEL_MACRO_STATUS_NONE && !m_bStop;
	}

	public void SetStatus(eBABEL_MACRO_STATUS eStatus, float fTime = 0f)
	{
		m_eStatus = eStatus;
		m_fStatusTime = fTime;
		if (eStatus == eBABEL_MACRO_STATUS.eBABEL_MACRO_STATUS_NONE)
		{
			m_kInjuredSolID.Clear();
		}
	}

	public void SetStop(bool bStop)
	{
		m_bStop = bStop;
	}

	// a soldier got injured: a running macro stops
	public void SetRequestInjury(long solID)
	{
		if (!m_kInjuredSolID.Contains(solID))
		{
			m_kInjuredSolID.Add(solID);
		}
		if (IsMacro())
		{
			m_bStop = true;
		}
	}
}
