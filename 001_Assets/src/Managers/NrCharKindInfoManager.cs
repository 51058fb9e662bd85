/*
 * Builds the character kind lookups from the table manager: an array indexed directly by kind
 * number, a compact array of the valid kinds, and maps from character code and from pairing id to
 * kind. Once the kinds exist, rank rows and enhancement rows are attached to them, so lookups
 * return nothing until SetCharKindInfo has run. Unknown kinds, codes or pairing ids give null, an
 * empty string, 0 or -1 rather than an exception.
 */
using System;
using System.Collections.Generic;

// The character kinds of the tables, by kind (m_kCharKindInfo[kind]), by code and by pairing id.
public class NrCharKindInfoManager
{
	/// <summary>
	/// The array is sparse: the index is the kind number, so slot 0 and the slots of unused kinds
	/// stay null.
	/// </summary>
	public NrCharKindInfo[] m_kCharKindInfo = new NrCharKindInfo[0];
	private NrCharKindInfo[] m_kValidInfo = new NrCharKindInfo[0];
	private Dictionary<string, int> m_kCodeToKind = new Dictionary<string, int>();
	private Dictionary<int, int> m_kPairingToKind = new Dictionary<int, int>();

	private NrCharKindInfoManager()
	{
	}

	public void SetCharKindInfo(NrBaseTableManager tables)
	{
		List<CHARKIND_INFO> infos = tables.GetList<CHARKIND_INFO>();
		int maxKind = 0;
		foreach (CHARKIND_INFO info in infos)
		{
			maxKind = Math.Max(maxKind, info.CHARKIND);
		}

		// Sized by the largest kind so that kind N lands at index N. For example, kinds 1, 5 and 9
		// give an array of length 10 with seven null slots.
		m_kCharKindInfo = new NrCharKindInfo[maxKind + 1];
		List<NrCharKindInfo> valid = new List<NrCharKindInfo>();
		m_kCodeToKind.Clear();
		m_kPairingToKind.Clear();
		foreach (CHARKIND_INFO info in infos)
		{
			// Rows with a kind of 0 or less are skipped; a negative kind would fall outside the
			// array.
			if (info.CHARKIND <= 0)
			{
				continue;
			}
			NrCharKindInfo kindInfo = new NrCharKindInfo(info);
			m_kCharKindInfo[info.CHARKIND] = kindInfo;
			valid.Add(kindInfo);
			// If two rows share a code or a pairing id, the kind of the row read last is kept.
			m_kCodeToKind[info.CHARCODE] = info.CHARKIND;
			if (info.PAIRINGINFO.PAIRING_ID > 0)
			{
				m_kPairingToKind[info.PAIRINGINFO.PAIRING_ID] = info.CHARKIND;
			}
		}
		m_kValidInfo = valid.ToArray();

		// Rank and enhancement rows run after all kinds are built. Rows whose kind has no entry
		// are dropped.
		foreach (BASE_RANKINFO rank in tables.GetList<BASE_RANKINFO>())
		{
			NrCharKindInfo kindInfo = GetCharKindInfo(rank.CHARKIND);
			if (kindInfo != null)
			{
				kindInfo.AddRankInfo(rank);
			}
		}
		foreach (CHARKIND_ENHANCE_BASE enhance in tables.GetList<CHARKIND_ENHANCE_BASE>())
		{
			NrCharKindInfo kindInfo = GetCharKindInfo(enhance.CHARKIND);
			if (kindInfo != null)
			{
				kindInfo.AddEnhanceInfo(enhance);
			}
		}
	}

	// null for a kind the tables do not have
	public NrCharKindInfo GetCharKindInfo(int charKind)
	{
		// The range check keeps the array index in bounds. An in-range kind with no table row
		// still returns null from its empty slot.
		if (charKind <= 0 || charKind >= m_kCharKindInfo.Length)
		{
			return null;
		}
		return m_kCharKindInfo[charKind];
	}

	public CHARKIND_INFO GetBaseCharKindInfo(int charKind)
	{
		NrCharKindInfo kindInfo = GetCharKindInfo(charKind);
		return kindInfo == null ? null : kindInfo.GetCHARKIND_INFO();
	}

	public NrCharKindInfo[] GetCharKindInfoArray()
	{
		return m_kValidInfo;
	}

	public string GetName(int charKind)
	{
		NrCharKindInfo kindInfo = GetCharKindInfo(charKind);
		return kindInfo == null ? string.Empty : kindInfo.GetName();
	}

	// 0 for an unknown code
	public int GetCharKindByCode(string code)
	{
		int kind;
		if (code != null && m_kCodeToKind.TryGetValue(code, out kind))
		{
			return kind;
		}
		return 0;
	}

	// kind of the survivor paired with that id (loot / seal ids); -1 when none
	public bool GetCharKindFromPairingId(int pairingId, out int charKind)
	{
		if (m_kPairingToKind.TryGetValue(pairingId, out charKind))
		{
			return true;
		}
		charKind = -1;
		return false;
	}
}
