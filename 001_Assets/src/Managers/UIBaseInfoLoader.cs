using System;
using UnityEngine;

// Where an icon sits in its atlas material: material path, cell, style name.
public class UIBaseInfoLoader
{
	public SpriteTile.SPRITE_TILE_MODE Tile;
	public string Material = string.Empty;
	public Rect UVs;
	public string StyleName = string.Empty;
}

public class SpriteTile
{
	public enum SPRITE_TILE_MODE
	{
		NONE,
	}
}

namespace UnityForms
{
	// Paths of the UI resources, and UI-wide flags.
	public class UIDataManager
	{
		public bool NoticeStoryChat;

		// sound muted by the game (e.g. while a macro battle runs)
		public static bool s_bMuteSound;

		public static void MuteSound(bool bMute)
		{
			s_bMuteSound = bMute;
		}

		// small screens take the 256 pixel portraits instead of the 512 ones
		public static bool IsUse256Texture()
		{
			return Screen.height <= 480;
		}

		private UIDataManager()
		{
		}

		public string FilePath
		{
			get { return "UI/"; }
		}

		// resource paths carry no platform suffix here
		public string AddFilePath
		{
			get { return string.Empty; }
		}

		public string GetString(params string[] parts)
		{
			return string.Concat(parts);
		}
	}
}
