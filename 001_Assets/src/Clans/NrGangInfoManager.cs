/*
 * Loads the gang table on the first call to GetGangList and keeps the result. Each table row
 * becomes one NrGangInfo, read column by column, and the list keeps the table's order. Every later
 * call returns the same list instance, so all callers share it.
 */
using System.Collections.Generic;
using TsLibs;
using UnityEngine;

// One gang of the intel codex (table TableData/GANG_INFO); CODE is the GANG of its survivors in CHARKIND_INFO.
public class NrGangInfo
{
	private string m_strCode = string.Empty;
	private string m_strName = string.Empty;
	private string m_strDateFormed = string.Empty;
	private string m_strDescription = string.Empty;
	private string m_strTurf = string.Empty;
	private string m_strTurfImageName = string.Empty;

	public NrGangInfo(TsDataReader.Row row)
	{
		m_strCode = row.getString("CODE");
		m_strName = row.getString("NAME");
		m_strDateFormed = row.getString("DATE_FORMED");
		m_strDescription = row.getString("DESCRIPTION");
		m_strTurf = row.getString("TURF");
		m_strTurfImageName = row.getString("TURF_IMAGE");
	}

	public string GetCode()
	{
		return m_strCode;
	}

	public string GetName()
	{
		return m_strName;
	}

	public string GetDateFormed()
	{
		return m_strDateFormed;
	}

	public string GetDescription()
	{
		return m_strDescription;
	}

	public string GetTurf()
	{
		return m_strTurf;
	}

	public string GetTurfImageName()
	{
		return m_strTurfImageName;
	}
}

// The gangs of the intel codex, in table order.
public class NrGangInfoManager
{
	public const string GANG_TABLE_PATH = "TableData/GANG_INFO";

	/// <summary>
	/// This stays null until the first GetGangList call.
	/// </summary>
	private List<NrGangInfo> m_kGangs;

	private NrGangInfoManager()
	{
	}

	public List<NrGangInfo> GetGangList()
	{
		if (m_kGangs == null)
		{
			// The list is assigned before the load is tried. If the load fails, the empty list
			// stays cached, and later calls return it without loading or logging again.
			m_kGangs = new List<NrGangInfo>();
			TextAsset asset = Resources.Load<TextAsset>(GANG_TABLE_PATH);
			TsDataReader dr = new TsDataReader();
			if (asset == null || !dr.load(asset.bytes))
			{
				Debug.LogError("NrGangInfoManager: gang table not found " + GANG_TABLE_PATH);
				return m_kGangs;
			}
			foreach (TsDataReader.Row row in dr)
			{
				m_kGangs.Add(new NrGangInfo(row));
			}
		}
		return m_kGangs;
	}
}
