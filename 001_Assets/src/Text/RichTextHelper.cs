using System;
using UnityEngine;

// Rich text marks of the UI texts.
public static class RichTextHelper
{
	public static string WrapColor(string text, Color color)
	{
		Color32 c = color;
		return string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>{4}</color>", c.r, c.g, c.b, c.a, text);
	}
}
