// The packets' fixed char[] strings, as the chat screen names them (the same as TKString).
public static class TKMarshal
{
	public static void StringChar(string text, ref char[] chars)
	{
		TKString.StringChar(text, ref chars);
	}
}
