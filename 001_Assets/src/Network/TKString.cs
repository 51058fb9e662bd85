using System;

// Fixed char[] strings of the packets. (Global: the code names it without PROTOCOL in files that do not use it.)
public static class TKString
{
	// the text up to the first '\0'
	public static string NEWString(char[] chars)
	{
		if (chars == null)
		{
			return string.Empty;
		}
		int length = Array.IndexOf(chars, '\0');
		return new string(chars, 0, length < 0 ? chars.Length : length);
	}

	// writes the text into the packet's char[] (grown when the text is longer; the rest is '\0')
	public static void StringChar(string text, ref char[] chars)
	{
		if (text == null)
		{
			text = string.Empty;
		}
		if (chars == null || chars.Length < text.Length)
		{
			chars = new char[text.Length];
		}
		Array.Clear(chars, 0, chars.Length);
		text.CopyTo(0, chars, 0, text.Length);
	}
}
