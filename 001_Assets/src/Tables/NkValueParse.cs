/*
 * Maps code strings to values: InsertCodeValue overwrites an existing code, and GetValue returns
 * default(T) for a null or unknown code.
 */
using System;
using System.Collections.Generic;

// Code string of a table -> value.
public class NkValueParse<T>
{
	private Dictionary<string, T> m_kCodeValue = new Dictionary<string, T>();

	public void InsertCodeValue(string strCode, T value)
	{
		m_kCodeValue[strCode] = value;
	}

	public T GetValue(string strCode)
	{
		T value;
		if (strCode != null && m_kCodeValue.TryGetValue(strCode, out value))
		{
			return value;
		}
		return default(T);
	}
}
