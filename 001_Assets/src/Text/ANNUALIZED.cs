using System;
using System.Globalization;

// Amounts as the texts show them: digits grouped by thousands.
public static class ANNUALIZED
{
	public static string Convert(long value)
	{
		return value.ToString("#,##0", CultureInfo.InvariantCulture);
	}
}
