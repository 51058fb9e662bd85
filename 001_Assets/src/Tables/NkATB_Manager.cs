using System;

// Attribute (ATB) flags of the tables: "1|8|0x100" -> the OR of the bits.
public class NkATB_Manager
{
	private NkATB_Manager()
	{
	}

	public long ParseItemATB(string strATB)
	{
		long atb = 0;
		if (string.IsNullOrEmpty(strATB))
		{
			return atb;
		}
		foreach (string token in strATB.Split('|', ','))
		{
			string code = token.Trim();
			long bit;
			if (code.StartsWith("0x") || code.StartsWith("0X"))
			{
				if (long.TryParse(code.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out bit))
				{
					atb |= bit;
				}
			}
			else if (long.TryParse(code, out bit))
			{
				atb |= bit;
			}
		}
		return atb;
	}
}
