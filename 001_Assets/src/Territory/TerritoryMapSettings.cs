using System;
using System.IO;

// Where the territory maps (<hex id>.map9) are downloaded from: "map_base" of Resources/Settings/territory.txt,
// a folder (relative to the program folder) or an http base.
public static class TerritoryMapSettings
{
	public const string SETTINGS_PATH = "Resources/Settings/territory.txt";

	private static string s_mapBase;

	public static string MapBase
	{
		get
		{
			if (null == s_mapBase)
			{
				string value = "Resources/TerritoryMaps/";
				string path = Path.Combine(AppContext.BaseDirectory, SETTINGS_PATH);
				if (File.Exists(path))
				{
					foreach (string line in File.ReadAllLines(path))
					{
						string text = line.Trim();
						if (text.StartsWith("map_base="))
						{
							value = text.Substring("map_base=".Length).Trim();
						}
					}
				}
				if (!value.Contains("://") && !Path.IsPathRooted(value))
				{
					value = Path.Combine(AppContext.BaseDirectory, value).Replace('\\', '/');
				}
				s_mapBase = value.EndsWith("/") ? value : value + "/";
			}
			return s_mapBase;
		}
	}
}
