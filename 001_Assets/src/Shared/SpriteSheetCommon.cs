/*
 * Maps game identifiers to UI assets and text: class codes, character RPS types, item unique
 * numbers, resource node types, attack grid types and login error kinds become sprites from named
 * atlases held by the shared SpriteSheetManager, UI colors, or tooltip text keys. The lookups are
 * static switches. Unmatched values fall back to a placeholder sprite, to Color.white, to null,
 * or, for item uniques, to an ItemManager lookup in which items of type 6 are drawn from the art
 * atlas by their icon file. The Set* methods take a spoil slot GameObject, hide the child views
 * that don't apply, and fill the one that does: a sprite image, a raw item texture, a patch
 * texture or a soldier shard portrait. If the slot has a DalvovioButton, they then attach a
 * tooltip callback built by the SetUp*Tooltip methods, and item tooltips get their text from
 * GetItemTooltipStrings, which may hand the strings on to GetCompoundTooltipStrings.
 */
using NrClient.Schema;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityForms;
using UnityNxSignal;

/// <summary>
/// Holds no instance state; every member shown is static, so callers reach it as
/// SpriteSheetCommon.Member.
/// </summary>
public class SpriteSheetCommon
{
	/// <summary>
	/// Login failure kinds read by GetLoginErrorSprite; each of the first four has its own sprite
	/// there, while eLoginErrorType_COUNT falls to that method's default and yields null.
	/// </summary>
	public enum eLoginErrorType
	{
		eLoginErrorType_DC,
		eLoginErrorType_MAINTENANCE,
		eLoginErrorType_BANNED,
		eLoginErrorType_UPDATE,
		eLoginErrorType_COUNT
	}

	private static Dictionary<string, int> s_NameToIndexMap;

	private static Dictionary<string, int> s_BannerNameToIndexMap;

	private static Dictionary<string, int> s_ButtonNameToIndexMap;

	/// <summary>
	/// Six rank icon sprite names; index i holds the name ending in i + 1, so index 0 is
	/// "icn_rank1" and valid indexes run from 0 to 5.
	/// </summary>
	public static readonly string[] rankIconNames = new string[]
	{
		"icn_rank1",
		"icn_rank2",
		"icn_rank3",
		"icn_rank4",
		"icn_rank5",
		"icn_rank6"
	};

	/// <summary>
	/// Large class icon: the four CLS_GZ_ codes map to capitalized "SoC_Class_*" names in
	/// SoC_Class_Atlas. Any other code, including null (a C# string switch sends null to default),
	/// yields the "Power None" name, looked up in the same atlas.
	/// </summary>
	public static Sprite GetClassSpriteLarge(string classCode)
	{
		string spriteName = string.Empty;
		string text = classCode;
		switch (text)
		{
		case "CLS_GZ_TANK":
			spriteName = "SoC_Class_Tank";
			break;
		case "CLS_GZ_FIGHTER":
			spriteName = "SoC_Class_Fighter";
			break;
		case "CLS_GZ_SUPPORT":
			spriteName = "SoC_Class_Support";
			break;
		case "CLS_GZ_SPECIALIST":
			spriteName = "SoC_Class_Specialist";
			break;
		default:
			spriteName = "Power None";
			break;
		}
		// The atlas is the same for every case, so the default "Power None" name is also looked up
		// in SoC_Class_Atlas; what comes back for a name the atlas lacks depends on
		// SpriteSheetManager.GetSprite.
		return NrTSingleton<SpriteSheetManager>.Instance.GetSprite(spriteName, SpriteSheetManager.SourceFile.SoC_Class_Atlas);
	}

	/// <summary>
	/// Small class icon: same four codes as GetClassSpriteLarge but with lowercase "SoC_class_*"
	/// names in SoC_Texture_Atlas_2048. Adding a class code means adding a case here, in
	/// GetClassSpriteLarge and in GetClassColor.
	/// </summary>
	public static Sprite GetClassSprite(string classCode)
	{
		string spriteName = string.Empty;
		string text = classCode;
		switch (text)
		{
		case "CLS_GZ_TANK":
			spriteName = "SoC_class_tank";
			break;
		case "CLS_GZ_FIGHTER":
			spriteName = "SoC_class_fighter";
			break;
		case "CLS_GZ_SUPPORT":
			spriteName = "SoC_class_support";
			break;
		case "CLS_GZ_SPECIALIST":
			spriteName = "SoC_class_specialist";
			break;
		default:
			spriteName = "Power None";
			break;
		}
		// Unknown codes also look up "Power None", here in SoC_Texture_Atlas_2048 rather than in
		// the class atlas used by the large variant.
		return NrTSingleton<SpriteSheetManager>.Instance.GetSprite(spriteName, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
	}

	/// <summary>
	/// Tint for a class code: the four known codes return their GAME.CommonDefine colors, and
	/// anything else, null included, returns Color.white, which leaves a UI Graphic's own colors
	/// unchanged.
	/// </summary>
	public static Color GetClassColor(string classCode)
	{
		string text = classCode;
		switch (text)
		{
		case "CLS_GZ_TANK":
			return GAME.CommonDefine.GUI_COLOR_TANK;
		case "CLS_GZ_FIGHTER":
			return GAME.CommonDefine.GUI_COLOR_FIGHTER;
		case "CLS_GZ_SUPPORT":
			return GAME.CommonDefine.GUI_COLOR_SUPPORT;
		case "CLS_GZ_SPECIALIST":
			return GAME.CommonDefine.GUI_COLOR_SPECIALIST;
		default:
			return Color.white;
		}
	}

	/// <summary>
	/// RPS icon from SoC_Texture_Atlas_2048. BRUTAL, CHAOTIC and FOCUSED have their own names;
	/// every other enum value, balanced or not, shows "SoC_rps_balanced", so a new enum member gets
	/// the balanced icon until it has its own case.
	/// </summary>
	public static Sprite GetRPSSprite(GAME.eCharRPSType rpsType)
	{
		string spriteName = string.Empty;
		switch (rpsType)
		{
		case GAME.eCharRPSType.BRUTAL:
			spriteName = "SoC_rps_brutal";
			break;
		case GAME.eCharRPSType.CHAOTIC:
			spriteName = "SoC_rps_chaotic";
			break;
		case GAME.eCharRPSType.FOCUSED:
			spriteName = "SoC_rps_focused";
			break;
		default:
			spriteName = "SoC_rps_balanced";
			break;
		}
		return NrTSingleton<SpriteSheetManager>.Instance.GetSprite(spriteName, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
	}

	/// <summary>
	/// Passes iconName unchanged to the art atlas. The item lookups below call it for items whose
	/// ItemInfo has m_nItemType 6, passing that item's m_strIconFile.
	/// </summary>
	public static Sprite GetCompoundSprite(string iconName)
	{
		return NrTSingleton<SpriteSheetManager>.Instance.GetSprite(iconName, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
	}

	/// <summary>
	/// Chooses the campaign atlas by name. The name is lowercased before both Contains checks, so
	/// "Map_Interior_02" or "EXTERIOR_bg" go to SoC_Campaign2_Atlas_2048 and a name such as
	/// "desert_01" goes to SoC_Campaign_Atlas_2048. iconName must be non-null because ToLower is
	/// called on it.
	/// </summary>
	public static Sprite GetMissionBG(string iconName)
	{
		if (iconName.ToLower().Contains("interior") || iconName.ToLower().Contains("exterior"))
		{
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite(iconName, SpriteSheetManager.SourceFile.SoC_Campaign2_Atlas_2048);
		}
		return NrTSingleton<SpriteSheetManager>.Instance.GetSprite(iconName, SpriteSheetManager.SourceFile.SoC_Campaign_Atlas_2048);
	}

	// the mission art: MISSION_ART_POSITION is its index in the campaign atlas
	public static Sprite GetMissionSprite(int artPosition)
	{
		// Uses the integer overload of GetSprite, unlike the name-based lookups everywhere else in
		// this class.
		return NrTSingleton<SpriteSheetManager>.Instance.GetSprite(artPosition, SpriteSheetManager.SourceFile.SoC_Campaign_Atlas_2048);
	}

	/// <summary>
	/// Large resource icons, all from SoC_Class_Atlas: 40001–40005 and 78007 each have a
	/// "SoC_rsrc_big_*" name. Any other unique returns null with no ItemManager lookup, unlike the
	/// loot and small-icon methods. The 40001–40005 names are repeated in
	/// GetLargeSpriteByResourceNodeType, so the two lists need to stay in step.
	/// </summary>
	public static Sprite GetResourceSpriteBigByItemUnique(int itemUnique)
	{
		switch (itemUnique)
		{
		case 40001:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_big_ammo", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 40002:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_big_armor", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 40003:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_big_meds", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 40004:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_big_explosives", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 40005:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_big_rads", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 78007:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_big_cash", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		default:
			return null;
		}
	}

	/// <summary>
	/// Loot-style icons. Listed uniques resolve straight to a sprite name, mostly in
	/// SoC_Class_Atlas; 40005, 3141592 and the 9000–9004 "SoC_serum_*" names come from
	/// SoC_Texture_Atlas_2048 instead.
	/// </summary>
	public static Sprite GetLootSpriteByItemUnique(int itemUnique)
	{
		switch (itemUnique)
		{
		case 40001:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_loot_ammo", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 40002:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_loot_armor", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 40003:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_loot_meds", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 40004:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_loot_explosives", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 40005:
			// 40005 takes the small "SoC_rsrc_rads" name from the texture atlas, the same name
			// GetSpriteByItemUnique returns for it, rather than a "SoC_loot_*" name.
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_rads", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 70000:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_loot_hc", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 78007:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_loot_sc", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 70001:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_loot_pawncoin", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 3691215:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_loot_exp", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 1337973:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_loot_pve_energy", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 1337979:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_loot_pvp_energy", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 3141592:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_icon_bp", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 8675309:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_loot_sim", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case 9000:
			// The five serum uniques 9000–9004 map in order to "SoC_serum_1" through
			// "SoC_serum_5", identical to GetSpriteByItemUnique.
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_serum_1", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 9001:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_serum_2", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 9002:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_serum_3", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 9003:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_serum_4", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 9004:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_serum_5", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		default:
		{
			// An unlisted unique is looked up in ItemManager: an item of type 6 shows its icon
			// file from the art atlas through GetCompoundSprite. Unknown uniques and other item
			// types return null, and SetSpoilItemIcon treats that null as the cue to fall back to
			// a raw item texture.
			ITEMINFO itemInfo = NrTSingleton<ItemManager>.Instance.GetItemInfo(itemUnique);
			if (itemInfo != null && itemInfo.m_nItemType == 6)
			{
				return SpriteSheetCommon.GetCompoundSprite(itemInfo.m_strIconFile);
			}
			return null;
		}
		}
	}

	/// <summary>
	/// Small icons for nearly the same uniques as GetLootSpriteByItemUnique, all from
	/// SoC_Texture_Atlas_2048. 3141592 has no case here, so it goes through the ItemManager lookup
	/// in default and yields a sprite only if that item is type 6.
	/// </summary>
	public static Sprite GetSpriteByItemUnique(int itemUnique)
	{
		switch (itemUnique)
		{
		case 40001:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_ammo", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 40002:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_armor", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 40003:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_meds", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 40004:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_tnt", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 40005:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_rads", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 70000:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_hc", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 78007:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_sc", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 70001:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_icon_tc", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 3691215:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_Icon_ExpLoot", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 1337973:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_Icon_pve_battery", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 1337979:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_Icon_pvp_battery", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 8675309:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_icon_BattleSIM", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 9000:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_serum_1", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 9001:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_serum_2", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 9002:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_serum_3", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 9003:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_serum_4", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case 9004:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_serum_5", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		default:
		{
			// Same fallback as the loot lookup: type 6 items use their icon file from the art
			// atlas, and all others return null.
			ITEMINFO itemInfo = NrTSingleton<ItemManager>.Instance.GetItemInfo(itemUnique);
			if (itemInfo != null && itemInfo.m_nItemType == 6)
			{
				return SpriteSheetCommon.GetCompoundSprite(itemInfo.m_strIconFile);
			}
			return null;
		}
		}
	}

	/// <summary>
	/// Fills the three tooltip strings for an item unique with text fetched by tooltip key from
	/// NrTextMgr. The parameters are ref, so a unique with no case keeps whatever the caller passed
	/// in; SetUpItemTooltip passes empty strings. Cases ending in return (40001 through 9004) stop
	/// here. Cases ending in break (9111 onward) and unmatched uniques go on to
	/// GetCompoundTooltipStrings, which can replace all three strings.
	/// </summary>
	public static void GetItemTooltipStrings(int itemUnique, ref string header, ref string subHeader, ref string description)
	{
		switch (itemUnique)
		{
		// 40001–40005 share header key "9200" and pair subheader keys 9201–9205 with description
		// keys 9301–9305; 40003 takes 9204/9304 and 40004 takes 9203/9303.
		case 40001:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9200");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9201");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9301");
			return;
		case 40002:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9200");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9202");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9302");
			return;
		case 40003:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9200");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9204");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9304");
			return;
		case 40004:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9200");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9203");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9303");
			return;
		case 40005:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9200");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9205");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9305");
			return;
		// From 70000 to 999999 the header key is "9000", except for 3691215, which uses "9007" for
		// both header and subheader.
		case 70000:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9002");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9101");
			return;
		case 78007:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9001");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9101");
			return;
		case 70001:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9009");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9109");
			return;
		case 3691215:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9007");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9007");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9107");
			return;
		case 1337973:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9004");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9104");
			return;
		case 1337979:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9003");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9103");
			return;
		case 3141592:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9006");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9106");
			return;
		case 8675309:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9005");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9105");
			return;
		case 999999:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9008");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9108");
			return;
		// 9000–9004 share header "9700", and their subheader and description keys step together:
		// 9000 gives 9701/9801, and 9004 gives 9705/9805.
		case 9000:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9700");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9701");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9801");
			return;
		case 9001:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9700");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9702");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9802");
			return;
		case 9002:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9700");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9703");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9803");
			return;
		case 9003:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9700");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9704");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9804");
			return;
		case 9004:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9700");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9705");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9805");
			return;
		// Every case from 9111 to 9309 uses header key "10000". Within a block the description key
		// is shared: for example, 9111, 9121, 9131 and 9141 all use "10001" and differ only in
		// subheader keys 10011–10014.
		case 9111:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10011");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10001");
			break;
		case 9121:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10012");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10001");
			break;
		case 9131:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10013");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10001");
			break;
		case 9141:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10014");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10001");
			break;
		case 9151:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10001");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10015");
			break;
		case 9114:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10021");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10002");
			break;
		case 9124:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10022");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10002");
			break;
		case 9134:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10023");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10002");
			break;
		case 9144:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10024");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10002");
			break;
		case 9154:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10002");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10025");
			break;
		case 9113:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10031");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10003");
			break;
		case 9123:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10032");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10003");
			break;
		case 9133:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10033");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10003");
			break;
		case 9143:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10034");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10003");
			break;
		case 9153:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10003");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10035");
			break;
		case 9112:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10041");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10004");
			break;
		case 9122:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10042");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10004");
			break;
		case 9132:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10043");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10004");
			break;
		case 9142:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10044");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10004");
			break;
		case 9152:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10004");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10045");
			break;
		// 9201–9209 map to subheader keys 10051–10059 with the shared description key "10005";
		// 9301–9309 below map to 10060–10068 with "10006".
		case 9201:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10051");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10005");
			break;
		case 9202:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10052");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10005");
			break;
		case 9203:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10053");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10005");
			break;
		case 9204:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10054");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10005");
			break;
		case 9205:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10055");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10005");
			break;
		case 9206:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10056");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10005");
			break;
		case 9207:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10057");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10005");
			break;
		case 9208:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10058");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10005");
			break;
		case 9209:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10059");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10005");
			break;
		case 9301:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10060");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10006");
			break;
		case 9302:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10061");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10006");
			break;
		case 9303:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10062");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10006");
			break;
		case 9304:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10063");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10006");
			break;
		case 9305:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10064");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10006");
			break;
		case 9306:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10065");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10006");
			break;
		case 9307:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10066");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10006");
			break;
		case 9308:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10067");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10006");
			break;
		case 9309:
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10000");
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10068");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("10006");
			break;
		// These three uniques set header to string.Empty. SetUpItemTooltip still shows the click
		// description for them as long as subheader and description have text, because that flag
		// checks only those two strings.
		case 10000000:
			header = string.Empty;
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9904");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9906");
			break;
		case 93000000:
			header = string.Empty;
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9905");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9907");
			break;
		case 20000000:
			header = string.Empty;
			subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9601");
			description = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9908");
			break;
		}
		// Reached only from break cases and unmatched uniques. For a type 6 item this call
		// overwrites all three strings; otherwise they stay as set above.
		SpriteSheetCommon.GetCompoundTooltipStrings(itemUnique, ref header, ref subHeader, ref description);
	}

	/// <summary>
	/// Overrides the tooltip strings when the unique names an ItemManager item of type 6: the
	/// header comes from tooltip key "9601", and the subheader and description are the
	/// BattleSkill_Manager name and description for the item's m_nSkillUnique. For a missing item
	/// or any other type, the ref strings are left untouched.
	/// </summary>
	public static void GetCompoundTooltipStrings(int itemUnique, ref string header, ref string subHeader, ref string description)
	{
		ITEMINFO itemInfo = NrTSingleton<ItemManager>.Instance.GetItemInfo(itemUnique);
		if (itemInfo != null && itemInfo.m_nItemType == 6)
		{
			header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9601");
			ABILITY_INFO abilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(itemInfo.m_nSkillUnique);
			subHeader = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(itemInfo.m_nSkillUnique);
			description = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(itemInfo.m_nSkillUnique, -1, -1);
		}
	}

	/// <summary>
	/// UI tint for item uniques: 40001–40005 and the two uniques 70000 and 78007, which use the
	/// hard and soft currency constants, have CommonDefine colors. Every other unique, including
	/// 70001 and the serums, gets Color.white.
	/// </summary>
	public static Color GetColorByItemUnique(int itemUnique)
	{
		switch (itemUnique)
		{
		case 40001:
			return GAME.CommonDefine.GUI_COLOR_AMMO;
		case 40002:
			return GAME.CommonDefine.GUI_COLOR_ARMOR;
		case 40003:
			return GAME.CommonDefine.GUI_COLOR_MEDS;
		case 40004:
			return GAME.CommonDefine.GUI_COLOR_EXPLOSIVES;
		case 40005:
			return GAME.CommonDefine.GUI_COLOR_RADS;
		case 70000:
			return GAME.CommonDefine.GUI_COLOR_HARD_CURRENCY;
		case 78007:
			return GAME.CommonDefine.GUI_COLOR_SOFT_CURRENCY;
		default:
			return Color.white;
		}
	}

	/// <summary>
	/// Depot icons from SoC_Texture_Atlas_2048 for AMMO, ARMOR, MEDS and EXPLOSIVES (EXPLOSIVES
	/// uses the "tnt" name). RADS and any other type return null, so callers must cope with a
	/// missing sprite.
	/// </summary>
	public static Sprite GetDepotSpriteByResourceNodeType(GAME.eRESOURCE_NODE_TYPE type)
	{
		switch (type)
		{
		case GAME.eRESOURCE_NODE_TYPE.AMMO:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_icon_depot_ammo", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case GAME.eRESOURCE_NODE_TYPE.ARMOR:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_icon_depot_armor", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case GAME.eRESOURCE_NODE_TYPE.MEDS:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_icon_depot_meds", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case GAME.eRESOURCE_NODE_TYPE.EXPLOSIVES:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_icon_depot_tnt", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case GAME.eRESOURCE_NODE_TYPE.RADS:
			return null;
		default:
			return null;
		}
	}

	/// <summary>
	/// Maps node types onto item uniques 40001–40005 and reuses GetSpriteByItemUnique, so a sprite
	/// name changed there carries over here. Unknown types return null without any lookup.
	/// </summary>
	public static Sprite GetSpriteByResourceNodeType(GAME.eRESOURCE_NODE_TYPE type)
	{
		switch (type)
		{
		case GAME.eRESOURCE_NODE_TYPE.AMMO:
			return SpriteSheetCommon.GetSpriteByItemUnique(40001);
		case GAME.eRESOURCE_NODE_TYPE.ARMOR:
			return SpriteSheetCommon.GetSpriteByItemUnique(40002);
		case GAME.eRESOURCE_NODE_TYPE.MEDS:
			return SpriteSheetCommon.GetSpriteByItemUnique(40003);
		case GAME.eRESOURCE_NODE_TYPE.EXPLOSIVES:
			return SpriteSheetCommon.GetSpriteByItemUnique(40004);
		case GAME.eRESOURCE_NODE_TYPE.RADS:
			return SpriteSheetCommon.GetSpriteByItemUnique(40005);
		default:
			return null;
		}
	}

	/// <summary>
	/// Unlike the small and loot variants, this method repeats the "SoC_rsrc_big_*" names from
	/// GetResourceSpriteBigByItemUnique instead of calling it, so both lists must be edited
	/// together.
	/// </summary>
	public static Sprite GetLargeSpriteByResourceNodeType(GAME.eRESOURCE_NODE_TYPE type)
	{
		switch (type)
		{
		case GAME.eRESOURCE_NODE_TYPE.AMMO:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_big_ammo", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case GAME.eRESOURCE_NODE_TYPE.ARMOR:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_big_armor", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case GAME.eRESOURCE_NODE_TYPE.MEDS:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_big_meds", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case GAME.eRESOURCE_NODE_TYPE.EXPLOSIVES:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_big_explosives", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		case GAME.eRESOURCE_NODE_TYPE.RADS:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_rsrc_big_rads", SpriteSheetManager.SourceFile.SoC_Class_Atlas);
		default:
			return null;
		}
	}

	/// <summary>
	/// Delegates to GetLootSpriteByItemUnique with 40001–40005. RADS therefore gets "SoC_rsrc_rads"
	/// from the texture atlas, the only one of the five not taken from SoC_Class_Atlas.
	/// </summary>
	public static Sprite GetLootSpriteByResourceNodeType(GAME.eRESOURCE_NODE_TYPE type)
	{
		switch (type)
		{
		case GAME.eRESOURCE_NODE_TYPE.AMMO:
			return SpriteSheetCommon.GetLootSpriteByItemUnique(40001);
		case GAME.eRESOURCE_NODE_TYPE.ARMOR:
			return SpriteSheetCommon.GetLootSpriteByItemUnique(40002);
		case GAME.eRESOURCE_NODE_TYPE.MEDS:
			return SpriteSheetCommon.GetLootSpriteByItemUnique(40003);
		case GAME.eRESOURCE_NODE_TYPE.EXPLOSIVES:
			return SpriteSheetCommon.GetLootSpriteByItemUnique(40004);
		case GAME.eRESOURCE_NODE_TYPE.RADS:
			return SpriteSheetCommon.GetLootSpriteByItemUnique(40005);
		default:
			return null;
		}
	}

	/// <summary>
	/// Uses the same node-to-unique mapping as the sprite helpers and returns
	/// GetColorByItemUnique's color; unknown types get Color.white.
	/// </summary>
	public static Color GetColorByResourceNodeType(GAME.eRESOURCE_NODE_TYPE type)
	{
		switch (type)
		{
		case GAME.eRESOURCE_NODE_TYPE.AMMO:
			return SpriteSheetCommon.GetColorByItemUnique(40001);
		case GAME.eRESOURCE_NODE_TYPE.ARMOR:
			return SpriteSheetCommon.GetColorByItemUnique(40002);
		case GAME.eRESOURCE_NODE_TYPE.MEDS:
			return SpriteSheetCommon.GetColorByItemUnique(40003);
		case GAME.eRESOURCE_NODE_TYPE.EXPLOSIVES:
			return SpriteSheetCommon.GetColorByItemUnique(40004);
		case GAME.eRESOURCE_NODE_TYPE.RADS:
			return SpriteSheetCommon.GetColorByItemUnique(40005);
		default:
			return Color.white;
		}
	}

	/// <summary>
	/// Shows an item in a spoil slot. Each path is a child path under spoilGameObject resolved with
	/// FindChild, and a child that isn't found is skipped, not reported. The shard, raw image and
	/// patch views are hidden first so that a reused slot doesn't keep showing an earlier kind of
	/// reward; then the image child is filled. If the image child or its Image component is
	/// missing, the method ends there, with no count text and no tooltip.
	/// </summary>
	public static void SetSpoilItemIcon(GameObject spoilGameObject, int itemUnique, int itemCount, string imageChildName, string gearPath, string rawImagePath, string soldierShardPath, string patchImagePath, string textPath, bool showText)
	{
		Transform shardTransform = spoilGameObject.transform.FindChild(soldierShardPath);
		if (shardTransform != null)
		{
			shardTransform.gameObject.SetActive(false);
		}
		Transform rawImageTransform = spoilGameObject.transform.FindChild(rawImagePath);
		if (rawImageTransform != null)
		{
			rawImageTransform.gameObject.SetActive(false);
		}
		Transform patchTransform = spoilGameObject.transform.FindChild(patchImagePath);
		if (patchTransform != null)
		{
			patchTransform.gameObject.SetActive(false);
		}
		Transform imageTransform = spoilGameObject.transform.FindChild(imageChildName);
		if (imageTransform != null)
		{
			Image image = imageTransform.GetComponent<Image>();
			if (image != null)
			{
				// A known item first tries the loot sprite. If that returns null, the item is
				// drawn as a small ItemTexture_UGUI texture on the raw image child, and the Image
				// child is hidden.
				ITEMINFO itemInfo = NrTSingleton<ItemManager>.Instance.GetItemInfo(itemUnique);
				if (itemInfo != null)
				{
					image.enabled = true;
					image.sprite = SpriteSheetCommon.GetLootSpriteByItemUnique(itemUnique);
					if (image.sprite == null)
					{
						// When the raw image child is missing too, nothing else is drawn, and the
						// Image child keeps whatever active state it already had.
						if (rawImageTransform != null)
						{
							ItemTexture_UGUI itemTexture = rawImageTransform.GetComponent<ItemTexture_UGUI>();
							if (itemTexture == null)
							{
								// The component is added on first use and found again on later
								// calls, so a slot keeps a single ItemTexture_UGUI.
								itemTexture = rawImageTransform.gameObject.AddComponent<ItemTexture_UGUI>();
							}
							itemTexture.SetTextureItem(itemUnique, eCharImageType.SMALL);
							rawImageTransform.gameObject.SetActive(true);
							imageTransform.gameObject.SetActive(false);
						}
					}
					else
					{
						// The sprite was found, so the Image child is made visible; the raw image
						// stays hidden from the reset at the top.
						imageTransform.gameObject.SetActive(true);
					}
					// The count is written whatever showText is; showText only toggles the text
					// object and its parent object.
					Transform textTransform = spoilGameObject.transform.FindChild(textPath);
					if (textTransform != null)
					{
						Text countText = textTransform.GetComponent<Text>();
						countText.text = itemCount.ToString();
						countText.gameObject.SetActive(showText);
						Transform parent = textTransform.parent;
						if (parent != null)
						{
							parent.gameObject.SetActive(showText);
						}
					}
				}
				else
				{
					// An item ItemManager doesn't know skips the raw texture fallback: the Image
					// is shown with whatever GetLootSpriteByItemUnique returns, which is null for
					// any unique not listed there.
					image.enabled = true;
					image.sprite = SpriteSheetCommon.GetLootSpriteByItemUnique(itemUnique);
					imageTransform.gameObject.SetActive(true);
					Transform textTransform = spoilGameObject.transform.FindChild(textPath);
					if (textTransform != null)
					{
						Text countText = textTransform.GetComponent<Text>();
						countText.text = itemCount.ToString();
						countText.gameObject.SetActive(showText);
						Transform parent = textTransform.parent;
						if (parent != null)
						{
							parent.gameObject.SetActive(showText);
						}
					}
				}
				// The tooltip is attached on both branches, but only when the slot root itself has
				// a DalvovioButton.
				DalvovioButton spoilButton = spoilGameObject.GetComponent<DalvovioButton>();
				if (spoilButton != null)
				{
					SpriteSheetCommon.SetUpItemTooltip(spoilButton, itemUnique);
				}
			}
		}
	}

	/// <summary>
	/// Builds the item tooltip text once, at setup time, and captures it in the callback passed to
	/// SetTooltipCreationFunction; item text that changes later is not picked up until this method
	/// runs again.
	/// </summary>
	public static void SetUpItemTooltip(DalvovioButton spoilButton, int itemUnique)
	{
		string header = string.Empty;
		string subHeader = string.Empty;
		string descriptionText = string.Empty;
		SpriteSheetCommon.GetItemTooltipStrings(itemUnique, ref header, ref subHeader, ref descriptionText);
		spoilButton.SetTooltipCreationFunction(delegate
		{
			// The click description shows only when both subHeader and description have text; the
			// header is not checked.
			bool bShowClickDescription = subHeader != null && subHeader != string.Empty && descriptionText != null && descriptionText != string.Empty;
			NrTSingleton<TooltipManager>.Instance.DisplayTooltip(header, subHeader, descriptionText, bShowClickDescription);
			RectTransform rectTransform = spoilButton.GetComponent<RectTransform>();
			Vector2 sizeDelta = new Vector2(0f, 0f);
			// Multiplies local scales from the button up to the root to get its effective scale.
			// For example, button 1, parent 0.5 and grandparent 2 give 1; with only a 0.5 parent,
			// a 100 x 40 rect yields a placement size of 50 x 20.
			Vector3 localScale = rectTransform.localScale;
			Transform ancestor = rectTransform.parent;
			while (ancestor != null)
			{
				localScale.x *= ancestor.localScale.x;
				localScale.y *= ancestor.localScale.y;
				localScale.z *= ancestor.localScale.z;
				ancestor = ancestor.parent;
			}
			if (rectTransform != null)
			{
				sizeDelta = rectTransform.rect.size;
				sizeDelta.x *= localScale.x;
				sizeDelta.y *= localScale.y;
			}
			// Places the tooltip from the button's world position and the scaled size, with the
			// upward offset.
			NrTSingleton<TooltipManager>.Instance.SetTooltipPos(rectTransform.position, sizeDelta, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP, false);
		});
	}

	/// <summary>
	/// Shard tooltip: header from key "9900", subheader from the soldier kind's name in
	/// NrCharKindInfoManager, description from key "9901", all read at setup time. soldierCharKind
	/// must be a kind that manager returns info for, since GetName is called on the result.
	/// </summary>
	public static void SetUpShardTooltip(DalvovioButton spoilButton, int soldierCharKind)
	{
		string header = string.Empty;
		string subHeader = string.Empty;
		string descriptionText = string.Empty;
		header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9900");
		NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(soldierCharKind);
		subHeader = charKindInfo.GetName();
		descriptionText = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9901");
		spoilButton.SetTooltipCreationFunction(delegate
		{
			// Same display and placement logic as SetUpItemTooltip; only the captured strings
			// differ.
			bool bShowClickDescription = subHeader != null && subHeader != string.Empty && descriptionText != null && descriptionText != string.Empty;
			NrTSingleton<TooltipManager>.Instance.DisplayTooltip(header, subHeader, descriptionText, bShowClickDescription);
			RectTransform rectTransform = spoilButton.GetComponent<RectTransform>();
			Vector2 sizeDelta = new Vector2(0f, 0f);
			Vector3 localScale = rectTransform.localScale;
			Transform ancestor = rectTransform.parent;
			while (ancestor != null)
			{
				localScale.x *= ancestor.localScale.x;
				localScale.y *= ancestor.localScale.y;
				localScale.z *= ancestor.localScale.z;
				ancestor = ancestor.parent;
			}
			if (rectTransform != null)
			{
				sizeDelta = rectTransform.rect.size;
				sizeDelta.x *= localScale.x;
				sizeDelta.y *= localScale.y;
			}
			NrTSingleton<TooltipManager>.Instance.SetTooltipPos(rectTransform.position, sizeDelta, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP, false);
		});
	}

	/// <summary>
	/// Patch tooltip: header from key "9902", with the name and use text read through
	/// GetTextFromInterface using the patch's NAME_KEY and USE_KEY. The GetPatchInfo result is used
	/// directly, so patchItemUnique must be a patch that PatchManager knows.
	/// </summary>
	public static void SetUpPatchTooltip(DalvovioButton spoilButton, int patchItemUnique)
	{
		PATCH_INFO patchInfo = NrTSingleton<PatchManager>.Instance.GetPatchInfo(patchItemUnique);
		string header = string.Empty;
		string subHeader = string.Empty;
		string descriptionText = string.Empty;
		header = NrTSingleton<NrTextMgr>.Instance.GetTextFromToolTip("9902");
		subHeader = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(patchInfo.NAME_KEY);
		descriptionText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(patchInfo.USE_KEY);
		spoilButton.SetTooltipCreationFunction(delegate
		{
			// Display and placement repeat the other two tooltip builders line for line, so a
			// placement change has to be made in all three.
			bool bShowClickDescription = subHeader != null && subHeader != string.Empty && descriptionText != null && descriptionText != string.Empty;
			NrTSingleton<TooltipManager>.Instance.DisplayTooltip(header, subHeader, descriptionText, bShowClickDescription);
			RectTransform rectTransform = spoilButton.GetComponent<RectTransform>();
			Vector2 sizeDelta = new Vector2(0f, 0f);
			Vector3 localScale = rectTransform.localScale;
			Transform ancestor = rectTransform.parent;
			while (ancestor != null)
			{
				localScale.x *= ancestor.localScale.x;
				localScale.y *= ancestor.localScale.y;
				localScale.z *= ancestor.localScale.z;
				ancestor = ancestor.parent;
			}
			if (rectTransform != null)
			{
				sizeDelta = rectTransform.rect.size;
				sizeDelta.x *= localScale.x;
				sizeDelta.y *= localScale.y;
			}
			NrTSingleton<TooltipManager>.Instance.SetTooltipPos(rectTransform.position, sizeDelta, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP, false);
		});
	}

	/// <summary>
	/// Shows a patch in a spoil slot: hides the shard, item image, raw image and the amount text
	/// with its parent, then activates the patch view and loads the patch texture into its "img"
	/// child from the patch's ASSET_PATH. Patches never show a count. The patch view needs a child
	/// named "img", and itemUnique must be a patch id known to PatchManager.
	/// </summary>
	public static void SetSpoilPatch(GameObject spoilGameObject, int itemUnique, string textAmountPath, string imageChildName, string rawImagePath, string soldierShardPath, string patchImagePath)
	{
		Transform shardTransform = spoilGameObject.transform.FindChild(soldierShardPath);
		if (shardTransform != null)
		{
			shardTransform.gameObject.SetActive(false);
		}
		Transform imageTransform = spoilGameObject.transform.FindChild(imageChildName);
		if (imageTransform != null)
		{
			imageTransform.gameObject.SetActive(false);
		}
		Transform rawImageTransform = spoilGameObject.transform.FindChild(rawImagePath);
		if (rawImageTransform != null)
		{
			rawImageTransform.gameObject.SetActive(false);
		}
		Transform amountTransform = spoilGameObject.transform.FindChild(textAmountPath);
		if (amountTransform != null)
		{
			amountTransform.gameObject.SetActive(false);
			Transform parent = amountTransform.parent;
			if (parent != null)
			{
				parent.gameObject.SetActive(false);
			}
		}
		Transform patchTransform = spoilGameObject.transform.FindChild(patchImagePath);
		if (patchTransform != null)
		{
			patchTransform.gameObject.SetActive(true);
			Transform imgTransform = patchTransform.FindChild("img");
			GameObject imgObject = imgTransform.gameObject;
			ItemTexture_UGUI itemTexture = imgObject.GetComponent<ItemTexture_UGUI>();
			// ItemTexture_UGUI is added on first use and reused after that.
			if (itemTexture == null)
			{
				itemTexture = imgObject.AddComponent<ItemTexture_UGUI>();
			}
			PATCH_INFO patchInfo = NrTSingleton<PatchManager>.Instance.GetPatchInfo(itemUnique);
			itemTexture.SetPatchImageTexture(eCharImageType.SMALL, patchInfo.ASSET_PATH, false);
			imgObject.SetActive(true);
			// The tooltip is attached only when the patch view exists and the slot root has a
			// DalvovioButton.
			DalvovioButton spoilButton = spoilGameObject.GetComponent<DalvovioButton>();
			if (spoilButton != null)
			{
				SpriteSheetCommon.SetUpPatchTooltip(spoilButton, itemUnique);
			}
		}
	}

	/// <summary>
	/// Shows a soldier shard in a spoil slot: hides the item image, raw image, patch view and the
	/// amount text with its parent, activates the slot root, then passes the shard paths and data
	/// to SetShardPortrait. The shard count is drawn there on the shard view's own "txt" child, not
	/// at amountChildPath.
	/// </summary>
	public static void SetSoldierShard(GameObject spoilGameObject, int soldierCharKind, int soldierShardAmount, string amountChildPath, string itemImagePath, string gearImagePath, string rawImagePath, string patchImagePath, string soldierShardPath, string soldierShardPortraitPath, bool showText, byte lootState)
	{
		Transform itemImageTransform = spoilGameObject.transform.FindChild(itemImagePath);
		if (itemImageTransform != null)
		{
			GameObject itemImageObject = itemImageTransform.gameObject;
			if (itemImageObject != null)
			{
				itemImageObject.SetActive(false);
			}
		}
		Transform rawImageTransform = spoilGameObject.transform.FindChild(rawImagePath);
		if (rawImageTransform != null)
		{
			rawImageTransform.gameObject.SetActive(false);
		}
		Transform patchTransform = spoilGameObject.transform.Find(patchImagePath);
		if (patchTransform != null)
		{
			patchTransform.gameObject.SetActive(false);
		}
		Transform amountTransform = spoilGameObject.transform.FindChild(amountChildPath);
		if (amountTransform != null)
		{
			amountTransform.gameObject.SetActive(false);
			Transform parent = amountTransform.parent;
			if (parent != null)
			{
				parent.gameObject.SetActive(false);
			}
		}
		// The root is activated here, so a slot hidden earlier becomes visible before its portrait
		// is filled.
		spoilGameObject.SetActive(true);
		SpriteSheetCommon.SetShardPortrait(spoilGameObject, soldierShardPath, soldierShardPortraitPath, soldierCharKind, soldierShardAmount, showText, lootState);
	}

	/// <summary>
	/// Fills the shard view: activates it, loads the soldier's small portrait through
	/// ItemTexture_UGUI, tints the portrait and the border, writes the amount and attaches the
	/// shard tooltip. Nothing happens if soldierShardPath is not found. The portrait path is
	/// resolved from the slot root, while "border" and "txt" are looked up under the shard object.
	/// </summary>
	public static void SetShardPortrait(GameObject spoilGameObject, string soldierShardPath, string soldierShardPortraitPath, int soldierCharKind, int soldierShardAmount, bool showText, byte lootState)
	{
		Transform shardTransform = spoilGameObject.transform.FindChild(soldierShardPath);
		if (shardTransform != null)
		{
			GameObject shardObject = shardTransform.gameObject;
			if (shardObject != null)
			{
				shardObject.SetActive(true);
			}
			Transform portraitTransform = spoilGameObject.transform.Find(soldierShardPortraitPath);
			if (portraitTransform != null)
			{
				ItemTexture_UGUI itemTexture = portraitTransform.GetComponent<ItemTexture_UGUI>();
				if (itemTexture == null)
				{
					itemTexture = portraitTransform.gameObject.AddComponent<ItemTexture_UGUI>();
				}
				// Any non-zero lootState switches all the tints to GUI_COLOR_LOCKED, and 0 keeps
				// them white; lootState 2 gives the same tint as 1.
				Color color = Color.white;
				if (lootState != 0)
				{
					color = GAME.CommonDefine.GUI_COLOR_LOCKED;
				}
				RawImage portraitImage = portraitTransform.GetComponent<RawImage>();
				if (portraitImage != null)
				{
					portraitImage.color = color;
				}
				// The tint reaches the portrait in two ways: it is set on the RawImage component
				// above and passed to ItemTexture_UGUI.SetColor below.
				itemTexture.SetSolImageTexture(eCharImageType.SMALL, soldierCharKind, 1, false, null);
				Transform borderTransform = shardObject.transform.FindChild("border");
				if (borderTransform != null)
				{
					Image borderImage = borderTransform.GetComponent<Image>();
					if (borderImage != null)
					{
						borderImage.color = color;
					}
				}
				if (itemTexture != null)
				{
					itemTexture.SetColor(color);
				}
				Transform amountTransform = shardObject.transform.FindChild("txt");
				if (amountTransform != null)
				{
					Text amountText = amountTransform.GetComponent<Text>();
					// The amount is written even when showText is false; showText only toggles the
					// text object.
					amountText.text = soldierShardAmount.ToString();
					amountText.gameObject.SetActive(showText);
				}
			}
			// The tooltip is attached even when the portrait child is missing, as long as the
			// shard view was found.
			DalvovioButton spoilButton = spoilGameObject.GetComponent<DalvovioButton>();
			if (spoilButton != null)
			{
				SpriteSheetCommon.SetUpShardTooltip(spoilButton, soldierCharKind);
			}
		}
	}

	/// <summary>
	/// Area-of-effect icon for an attack grid type from SoC_Texture_Atlas_2048. ALL and ALL_ENEMY
	/// share "SoC_AoE_All", ROW uses the "SoC_AoE_Line" name, and unlisted types return null.
	/// </summary>
	public static Sprite GetSpriteByGridEnum(GAME.E_ATTACK_GRID_TYPE gridType)
	{
		switch (gridType)
		{
		case GAME.E_ATTACK_GRID_TYPE.ALL:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_AoE_All", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case GAME.E_ATTACK_GRID_TYPE.ALL_ENEMY:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_AoE_All", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case GAME.E_ATTACK_GRID_TYPE.COLUMN:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_AoE_Column", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case GAME.E_ATTACK_GRID_TYPE.CROSS:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_AoE_Cross", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case GAME.E_ATTACK_GRID_TYPE.ROW:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_AoE_Line", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case GAME.E_ATTACK_GRID_TYPE.SINGLE:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_AoE_One", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		default:
			return null;
		}
	}

	/// <summary>
	/// Sprite for a login error kind. eLoginErrorType_MAINTENANCE uses the "SoC_error_alert" name
	/// rather than a maintenance-specific one, and eLoginErrorType_COUNT or any other value returns
	/// null.
	/// </summary>
	public static Sprite GetLoginErrorSprite(SpriteSheetCommon.eLoginErrorType errorType)
	{
		switch (errorType)
		{
		case SpriteSheetCommon.eLoginErrorType.eLoginErrorType_MAINTENANCE:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_error_alert", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case SpriteSheetCommon.eLoginErrorType.eLoginErrorType_BANNED:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_error_banned", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case SpriteSheetCommon.eLoginErrorType.eLoginErrorType_DC:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_error_dc", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		case SpriteSheetCommon.eLoginErrorType.eLoginErrorType_UPDATE:
			return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_error_update", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		default:
			return null;
		}
	}
}
