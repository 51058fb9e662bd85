/*
 * Keeps one dictionary per eTEXTMGR table, indexed by the enum's int value; LoadTexts fills every
 * table from its resource file, and each GetTextFrom* method reads one table. The tables start
 * empty, so any lookup made before LoadTexts gives string.Empty. ReplaceParam passes its arguments
 * to CTextParser.ReplaceParam through NrTSingleton<CTextParser>.Instance.
 */
using System;
using System.Collections.Generic;
using TsLibs;
using UnityEngine;

// The game's text tables: one key -> text table per family, read from Resources/Text/<family>.
// A key that is not in its table gives string.Empty (the callers test for it).
public class NrTextMgr
{
	/// <summary>
	/// Each value up to MAX names its table and its resource file, so renaming a value moves the
	/// file it is read from; MAX is only the count that sizes m_kTexts, so new tables go before it.
	/// </summary>
	public enum eTEXTMGR
	{
		INTERFACE,
		NOTIFY,
		TOOLTIP,
		MESSAGEBOX,
		SHOP,
		CHARINFO,
		RPS,
		MOTD,
		GACHA_AUCTION,
		ITEM,
		CONTRACT_MISSION,
		TIPS_AND_TRICKS,
		PVP_ACCOLADES,
		MISSION,
		ECO_TALK,
		LEVELUP_UNLOCK,
		HORDE_HUNT,
		FTUE_INFO,
		MAX
	}

	/// <summary>
	/// Slot i holds the table of (eTEXTMGR)i.
	/// </summary>
	private Dictionary<string, string>[] m_kTexts = new Dictionary<string, string>[(int)eTEXTMGR.MAX];

	/// <summary>
	/// Every slot gets an empty dictionary here, so GetTextFrom never meets a null table, even
	/// before LoadTexts.
	/// </summary>
	private NrTextMgr()
	{
		for (int i = 0; i < m_kTexts.Length; i++)
		{
			m_kTexts[i] = new Dictionary<string, string>();
		}
	}

	/// <summary>
	/// Each table is cleared before it is read, so calling this again drops keys that are gone from
	/// the new file, and a missing file leaves its table empty after the warning. A repeated KEY
	/// keeps the last row's text.
	/// </summary>
	public void LoadTexts()
	{
		for (int i = 0; i < (int)eTEXTMGR.MAX; i++)
		{
			m_kTexts[i].Clear();
			// For example, eTEXTMGR.SHOP gives "Text/SHOP".
			string path = "Text/" + ((eTEXTMGR)i).ToString();
			TextAsset asset = Resources.Load<TextAsset>(path);
			if (asset == null)
			{
				Debug.LogWarning("NrTextMgr: no text table " + path);
				continue;
			}
			TsDataReader dr = new TsDataReader();
			dr.load(asset.bytes);
			foreach (TsDataReader.Row row in dr)
			{
				// The two characters backslash and n in the file become a real line break, so
				// "A\nB" written in the table shows as two lines.
				m_kTexts[i][row.getString("KEY")] = row.getString("TEXT").Replace("\\n", "\n");
			}
		}
	}

	public string GetTextFrom(eTEXTMGR eTable, string strKey)
	{
		string text;
		// The null test comes first because Dictionary.TryGetValue throws on a null key; a null
		// key gives string.Empty like an unknown one.
		if (strKey != null && m_kTexts[(int)eTable].TryGetValue(strKey, out text))
		{
			return text;
		}
		return string.Empty;
	}

	public string GetTextFromInterface(string strKey) { return GetTextFrom(eTEXTMGR.INTERFACE, strKey); }
	public string GetTextFromNotify(string strKey) { return GetTextFrom(eTEXTMGR.NOTIFY, strKey); }
	public string GetTextFromToolTip(string strKey) { return GetTextFrom(eTEXTMGR.TOOLTIP, strKey); }
	public string GetTextFromMessageBox(string strKey) { return GetTextFrom(eTEXTMGR.MESSAGEBOX, strKey); }
	public string GetTextFromShop(string strKey) { return GetTextFrom(eTEXTMGR.SHOP, strKey); }
	public string GetTextFromCharInfo(string strKey) { return GetTextFrom(eTEXTMGR.CHARINFO, strKey); }
	public string GetTextFromMOTD(string strKey) { return GetTextFrom(eTEXTMGR.MOTD, strKey); }
	public string GetTextFromGachaAuction(string strKey) { return GetTextFrom(eTEXTMGR.GACHA_AUCTION, strKey); }
	public string GetTextFromItem(string strKey) { return GetTextFrom(eTEXTMGR.ITEM, strKey); }
	public string GetTextFromContractMission(string strKey) { return GetTextFrom(eTEXTMGR.CONTRACT_MISSION, strKey); }
	public string GetTextFromTipsAndTricks(string strKey) { return GetTextFrom(eTEXTMGR.TIPS_AND_TRICKS, strKey); }
	public string GetTextFromPVPAccolades(string strKey) { return GetTextFrom(eTEXTMGR.PVP_ACCOLADES, strKey); }
	public string GetTextFromMission(string strKey) { return GetTextFrom(eTEXTMGR.MISSION, strKey); }
	public string GetTextFromEco_Talk(string strKey) { return GetTextFrom(eTEXTMGR.ECO_TALK, strKey); }
	public string GetTextFromLevelUpUnlock(string strKey) { return GetTextFrom(eTEXTMGR.LEVELUP_UNLOCK, strKey); }
	public string GetTextFromHordeHunt(string strKey) { return GetTextFrom(eTEXTMGR.HORDE_HUNT, strKey); }
	public string GetTextFromFTUEInfo(string strKey) { return GetTextFrom(eTEXTMGR.FTUE_INFO, strKey); }

	// RPS texts are keyed by the RPS type: "<type>" its name, "<type>_EFFECTIVE" / "<type>_INEFFECTIVE" its matchups.
	public string GetTextFromRPS(int rpsType) { return GetTextFrom(eTEXTMGR.RPS, rpsType.ToString()); }
	/// <summary>
	/// The enum is cast to its number, so the key is the digits: a type whose value is 2 looks up
	/// "2".
	/// </summary>
	public string GetTextFromRPS(GAME.eCharRPSType rpsType) { return GetTextFromRPS((int)rpsType); }
	/// <summary>
	/// For example, type 2 looks up "2_EFFECTIVE".
	/// </summary>
	public string GetEffectiveTextFromRPS(int rpsType) { return GetTextFrom(eTEXTMGR.RPS, rpsType + "_EFFECTIVE"); }
	public string GetIneffectiveTextFromRPS(int rpsType) { return GetTextFrom(eTEXTMGR.RPS, rpsType + "_INEFFECTIVE"); }

	public void ReplaceParam(ref string strOutput, params object[] args)
	{
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strOutput, args);
	}
}
