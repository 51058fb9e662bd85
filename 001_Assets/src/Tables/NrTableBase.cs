using System;
using TsLibs;
using UnityEngine;

// One row of a table file; the rows register themselves with NrBaseTableManager under their key.
public abstract class NrTableData
{
	public abstract void SetData(TsDataReader.Row row);

	public abstract string GetKey();
}

// A table file of the game data: loads its NDT text from the resources and hands the rows on.
public class NrTableBase
{
	protected string m_strFilePath;

	public NrTableBase(string strFilePath)
	{
		m_strFilePath = strFilePath;
	}

	public NrTableBase(string strFilePath, bool bHelper)
		: this(strFilePath)
	{
	}

	public bool Load()
	{
		TextAsset asset = Resources.Load<TextAsset>(m_strFilePath);
		if (asset == null)
		{
			Debug.LogError("NrTableBase: table not found " + m_strFilePath);
			return false;
		}

		TsDataReader dr = new TsDataReader();
		if (!dr.load(asset.bytes))
		{
			return false;
		}
		return ParseDataFromNDT(dr);
	}

	public virtual bool ParseDataFromNDT(TsDataReader dr)
	{
		return false;
	}

	protected bool ParseDataFromNDT_ForHelper<T>(TsDataReader dr) where T : NrTableData, new()
	{
		foreach (TsDataReader.Row row in dr)
		{
			T data = new T();
			data.SetData(row);
			NrTSingleton<NrBaseTableManager>.Instance.SetData(data);
		}
		return true;
	}
}
