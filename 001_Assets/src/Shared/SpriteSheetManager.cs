/*
 * Loads sprite sheets from Resources on first use and caches them per sheet, either as a
 * name-keyed dictionary or as the array Resources.LoadAll returns. Each SourceFile value indexes
 * two separate caches. GetFilePath turns a value into a Resources path, and GetEnum maps such a
 * path back. The two GetSprite overloads load a sheet on the first request for it, so later
 * requests for that sheet are served from memory. The caches fill independently, so a sheet read
 * both by name and by index is loaded twice.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteSheetManager : NrTSingleton<SpriteSheetManager>
{
	/// <summary>
	/// Each value is used as an array index into both caches, and MAX_NUM is the slot count, so it
	/// must stay last. A new sheet needs a matching case in both GetFilePath and GetEnum.
	/// </summary>
	public enum SourceFile
	{
		GZ_Texture_2048 = 0,
		GZ_Texture01_2048_mobile ,
		GZ_Texture02_2048_mobile ,
		GZ_Texture_03_512_mobile ,
		GZ_Materials,
		GZ_PokerCards,
		BattleSkill001_mobile ,
		GZ_Texture_512_Flags ,
		GZ_Texture_2_2048,
		SoC_Texture_Atlas_1024,
		SoC_Texture_Atlas_2048,
		SoC_Texture_Atlas_4096,
		SoC_Texture_Atlas_Art_2048,
		SoC_Class_Atlas,
		SoC_Promo_Materials,
		SoC_Campaign_Atlas_2048,
		SoC_Campaign2_Atlas_2048,
		MAX_NUM,

	}

	/// <summary>
	/// One dictionary per sheet, left null until the first by-name request for that sheet.
	/// </summary>
	Dictionary<string, Sprite>[] m_sSprites;

	/// <summary>
	/// One array per sheet, in the order Resources.LoadAll returns, left null until the first
	/// by-index request for that sheet.
	/// </summary>
	Sprite[][] m_SpritesByIndex;
	private SpriteSheetManager()
	{
		// Sizing by MAX_NUM gives every value below it a slot in each cache.
		m_sSprites = new Dictionary<string, Sprite>[(int)SourceFile.MAX_NUM];
		m_SpritesByIndex = new Sprite[(int)SourceFile.MAX_NUM][];
	}

	public Sprite GetSingleSprite( string name)
	{
		// Loads a standalone sprite by its Resources path and does not touch either cache.
		return Resources.Load<Sprite>(name);
	}

	public Sprite GetSprite( string spriteName , SourceFile sourceFile )
	{
		// An empty name returns null before any sheet is loaded.
		if( spriteName == string.Empty )
		{
			return null;
		}

		int numFile = (int) sourceFile;

		// MAX_NUM itself is rejected here, which is what GetEnum returns for an unrecognised path.
		if( numFile >= (int) SourceFile.MAX_NUM )
		{
			Debug.LogWarning("Sprite sheet sourceFile bad: " + sourceFile);
			return null;
		}

		// This is the first by-name request for this sheet, so the dictionary is built before the
		// lookup.
		if( m_sSprites[numFile] == null)
		{
			LoadSpriteSheet(sourceFile);

			if( m_sSprites[numFile].ContainsKey( spriteName) )
			{
				return m_sSprites[numFile][spriteName];
			}

			Debug.LogWarning("Sprite sheet sprite name not found for " + spriteName);
			return null;


		}

		// The sheet is already cached, so only the dictionary lookup runs.
		if( m_sSprites[numFile].ContainsKey( spriteName) )
		{
			return m_sSprites[numFile][spriteName];
		}
		
		Debug.LogWarning("Sprite sheet sprite name not found for " + spriteName);
		return null;
		



	}

	public Sprite GetSprite( int spriteIndex , SourceFile sourceFile )
	{
		int numFile = (int) sourceFile;

		// The sheet is loaded on first use. The index follows LoadAll order and is used as given.
		if( m_SpritesByIndex[numFile] == null)
		{
			LoadSpriteSheetByIndex(sourceFile);

			return m_SpritesByIndex[numFile][spriteIndex];
		}
		else
			return m_SpritesByIndex[numFile][spriteIndex];

	}

	/// <summary>
	/// Returns a path relative to a Resources folder. For an unmatched value it logs an error and
	/// returns an empty string, which both loaders treat as nothing to load.
	/// </summary>
	string GetFilePath( SourceFile sourceFile)
	{
		switch( sourceFile)
		{
		case SourceFile.GZ_Texture_2048:
			return "Mobile/Texture/GZ Texture 2048";
			
		case SourceFile.GZ_Texture01_2048_mobile:
			return "Mobile/Texture/GZ_Texture01_2048_mobile";
			
		case SourceFile.GZ_Texture02_2048_mobile:
			return "Mobile/Texture/GZ_Texture02_2048_mobile";
			
		case SourceFile.GZ_Texture_03_512_mobile:
			return "Mobile/Texture/GX_Texture_03_512_mobile";
			
		case SourceFile.GZ_Materials:
			return "Mobile/Texture/GZ_Materials";
			
		case SourceFile.GZ_PokerCards:
			return "Mobile/Texture/GZ_PokerCards";
			
		case SourceFile.BattleSkill001_mobile:
			return "Mobile/Texture/BattleSkill_Icon/BattleSkill001_mobile";
			
		case SourceFile.GZ_Texture_512_Flags:
			return "Mobile/DLG_UGUI/Clans/GZ_Texture_512_Flags";
		
		case SourceFile.GZ_Texture_2_2048:
			return "Mobile/Texture/GZ Texture 2 2048";

		case SourceFile.SoC_Texture_Atlas_1024:
			return "Mobile/Texture/SoC_Texture_Atlas_1024";

		case SourceFile.SoC_Texture_Atlas_2048:
			return "Mobile/Texture/SoC_Texture_Atlas_2048";

		case SourceFile.SoC_Texture_Atlas_4096:
			return "Mobile/Texture/SoC_Texture_Atlas_4096";

		case SourceFile.SoC_Texture_Atlas_Art_2048:
			return "Mobile/Texture/SoC_Texture_Atlas_Art_2048";

		case SourceFile.SoC_Class_Atlas:
			return "Mobile/Texture/SoC_Class_Icons";

		case SourceFile.SoC_Promo_Materials:
			return "Mobile/Texture/SoC_Promotion_Materials";

		case SourceFile.SoC_Campaign_Atlas_2048:
			return "Mobile/Texture/SoC_Campaign_Atlas_2048";

		case SourceFile.SoC_Campaign2_Atlas_2048:
			return "Mobile/Texture/SoC_Campaign2_Atlas_2048";

		default:
			Debug.LogError("SpriteSheetManager: Unknown Sprite Source File");
			return string.Empty;
		}
		
	}

	/// <summary>
	/// Reverses GetFilePath using exact string matches. An unknown path logs an error and yields
	/// MAX_NUM.
	/// </summary>
	public SourceFile GetEnum( string filepath)
	{
		switch( filepath)
		{
		case "Mobile/Texture/GZ Texture 2048":
			return SourceFile.GZ_Texture_2048;
			
		case "Mobile/Texture/GZ_Texture01_2048_mobile":
			return SourceFile.GZ_Texture01_2048_mobile;
			
		case "Mobile/Texture/GZ_Texture02_2048_mobile":
			return SourceFile.GZ_Texture02_2048_mobile;
			
		case "Mobile/Texture/GX_Texture_03_512_mobile":
			return SourceFile.GZ_Texture_03_512_mobile;
			
		case "Mobile/Texture/GZ_Materials":
			return SourceFile.GZ_Materials;
			
		case "Mobile/Texture/GZ_PokerCards":
			return SourceFile.GZ_PokerCards;
			
		case "Mobile/Texture/BattleSkill_Icon/BattleSkill001_mobile":
			return SourceFile.BattleSkill001_mobile;
			
		case "Mobile/DLG_UGUI/Clans/GZ_Texture_512_Flags":
			return SourceFile.GZ_Texture_512_Flags;
		
		case "Mobile/Texture/GZ Texture 2 2048":
			return SourceFile.GZ_Texture_2_2048;

		case "Mobile/Texture/SoC_Texture_Atlas_1024":
			return SourceFile.SoC_Texture_Atlas_1024;

		case "Mobile/Texture/SoC_Texture_Atlas_2048":
			return SourceFile.SoC_Texture_Atlas_2048;

		case "Mobile/Texture/SoC_Texture_Atlas_4096":
			return SourceFile.SoC_Texture_Atlas_4096;

		case "Mobile/Texture/SoC_Texture_Atlas_Art_2048":
			return SourceFile.SoC_Texture_Atlas_Art_2048;

		case "Mobile/Texture/SoC_Class_Icons":
			return SourceFile.SoC_Class_Atlas;

		case "Mobile/Texture/SoC_Promotion_Materials":
			return SourceFile.SoC_Promo_Materials;

		case "Mobile/Texture/SoC_Campaign_Atlas_2048":
			return SourceFile.SoC_Campaign_Atlas_2048;

		case "Mobile/Texture/SoC_Campaign2_Atlas_2048":
			return SourceFile.SoC_Campaign2_Atlas_2048;

		default:
			Debug.LogError("SpriteSheetManager: Unknown Sprite Source File");
			return SourceFile.MAX_NUM;
		}
	}

	void LoadSpriteSheet( SourceFile sourceFile)
	{
		string filePath = GetFilePath( sourceFile);

		if( string.IsNullOrEmpty( filePath) )
		{
			return;
		}

		// Returns every Sprite asset at that path, such as the slices of one sliced texture.
		Sprite[] allSprites = Resources.LoadAll<Sprite>(filePath);

		m_sSprites[(int)sourceFile] = new Dictionary<string, Sprite>( allSprites.Length);

		for (int i = 0; i < allSprites.Length; ++i)
		{
			// When names repeat, only the first sprite with a given name is kept. Later duplicates
			// can be reached only through the index cache.
			if (!m_sSprites[(int)sourceFile].ContainsKey(allSprites[i].name))
				m_sSprites[(int)sourceFile].Add(allSprites[i].name, allSprites[i]);
		}
	}

	void LoadSpriteSheetByIndex( SourceFile sourceFile)
	{
		string filePath = GetFilePath( sourceFile);
		
		if( string.IsNullOrEmpty( filePath) )
		{
			return;
		}
		
		// The array is stored unchanged, so indices match LoadAll order and duplicate names are
		// kept.
		m_SpritesByIndex[(int)sourceFile] = Resources.LoadAll<Sprite>(filePath);
	}

};
