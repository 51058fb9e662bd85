using System;
using System.Collections.Generic;
using TsLibs;
using UnityEngine;

// Fills the parameters of a text: ReplaceParam(ref out, text, "name1", value1, "name2", value2 ...)
// puts text into out with each "{name}" replaced by its value.
public class CTextParser
{
	private Dictionary<string, string> m_kColors = null;

	private CTextParser()
	{
	}

	public void ReplaceParam(ref string strOutput, params object[] args)
	{
		if (args == null || args.Length == 0 || args[0] == null)
		{
			strOutput = string.Empty;
			return;
		}

		string text = args[0].ToString();
		for (int i = 1; i + 1 < args.Length; i += 2)
		{
			if (args[i] == null)
			{
				continue;
			}
			string value = args[i + 1] == null ? string.Empty : args[i + 1].ToString();
			text = text.Replace("{" + args[i].ToString() + "}", value);
		}
		strOutput = text;
	}

	// Colour mark of a colour code (Resources/Text/TEXT_COLOR: CODE -> #RRGGBB); an unknown code gives string.Empty.
	public string GetTextColor(string strCode)
	{
		if (m_kColors == null)
		{
			m_kColors = new Dictionary<string, string>();
			TextAsset asset = Resources.Load<TextAsset>("Text/TEXT_COLOR");
			if (asset != null)
			{
				TsDataReader dr = new TsDataReader();
				dr.load(asset.bytes);
				foreach (TsDataReader.Row row in dr)
				{
					m_kColors[row.getString("CODE")] = row.getString("COLOR");
				}
			}
		}

		string color;
		if (strCode != null && m_kColors.TryGetValue(strCode, out color))
		{
			return "<color=" + color + ">";
		}
		return string.Empty;
	}
}
