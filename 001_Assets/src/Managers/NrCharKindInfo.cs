/*
 * Wraps one character kind's table row together with its rank rows and enhancement steps, which
 * NrCharKindInfoManager attaches after construction. Getters read the row directly, names and
 * descriptions go through NrTextMgr, and rank lookups scan the attached list.
 */
using System;
using System.Collections.Generic;

// Everything the tables say about one character kind.
public class NrCharKindInfo
{
	private CHARKIND_INFO m_kInfo;
	private CHARKIND_RANKINFO m_kRankInfo = new CHARKIND_RANKINFO();
	private CHARKIND_ENHANCE m_kEnhance = new CHARKIND_ENHANCE();

	public NrCharKindInfo(CHARKIND_INFO info)
	{
		m_kInfo = info;
	}

	public void AddRankInfo(BASE_RANKINFO info)
	{
		m_kRankInfo.m_vRankInfo.Add(info);
	}

	public void AddEnhanceInfo(CHARKIND_ENHANCE_BASE info)
	{
		m_kEnhance.m_vBaseInfo.Add(info);
		// The list is re-sorted after every add, so the steps stay in ascending nStep order
		// whatever order the table rows arrive in.
		m_kEnhance.m_vBaseInfo.Sort((a, b) => a.nStep.CompareTo(b.nStep));
	}

	public bool IsValid()
	{
		// Most getters read m_kInfo without a null check, so call them only when this returns
		// true.
		return m_kInfo != null && m_kInfo.CHARKIND > 0;
	}

	public int GetCharKind() { return m_kInfo.CHARKIND; }
	public string GetCode() { return m_kInfo.CHARCODE; }
	public string GetName() { return NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(m_kInfo.TEXTKEY_NAME); }
	public string GetDetail() { return NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(m_kInfo.TEXTKEY_DESC); }
	public string GetBundlePath() { return m_kInfo.BUNDLE_PATH; }
	public float GetScale() { return m_kInfo.SCALE; }
	/// <summary>
	/// True when any bit of atb is also set in the kind's ATB flags. For example, ATB 6 with atb 2
	/// gives true, and with atb 8 gives false.
	/// </summary>
	public bool IsATB(long atb) { return (m_kInfo.ATB & atb) != 0; }

	// portrait image key; a rank above 0 picks the rank's own portrait "<portrait>_<rank>"
	public string GetPortraitFile1(int rank)
	{
		if (rank > 0)
		{
			// For example, portrait "hero" and rank 3 give "hero_3". A rank of 0 or below returns
			// the base key unchanged.
			return m_kInfo.PORTRAIT + "_" + rank;
		}
		return m_kInfo.PORTRAIT;
	}

	public CHARKIND_INFO GetCHARKIND_INFO() { return m_kInfo; }
	public CHARKIND_CLASSINFO GetCHARKIND_CLASSINFO() { return m_kInfo.CLASSINFO; }
	public CHARKIND_PAIRINGINFO GetCHARKIND_PAIRINGINFO() { return m_kInfo.PAIRINGINFO; }
	public CHARKIND_ENHANCE GetCHARKIND_ENHANCE() { return m_kEnhance; }
	public CHARKIND_RANKINFO GetCHARKIND_RANKINFO() { return m_kRankInfo; }

	public BASE_RANKINFO GetCHARKIND_RANKINFO(int rank)
	{
		// Returns the first attached row of that rank, or null if none was attached.
		foreach (BASE_RANKINFO info in m_kRankInfo.m_vRankInfo)
		{
			if (info.RANK == rank)
			{
				return info;
			}
		}
		return null;
	}
}
