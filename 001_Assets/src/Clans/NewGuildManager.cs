/*
 * Caches the player's clan from server packets and answers the clan screens. Members and
 * applicants are kept in arrival order and replaced by person id; ranks map to fixed labels;
 * emblem parts resolve to table rows and colours to a palette; unlocks are bit tests on three
 * 64-bit keys. Clear resets the clan's own data while Leave resets the image, applicant count and
 * unlock keys, so a full reset needs both. The emblem table loads once, on first use. The
 * applicant count is kept apart from the list and may hold a server value until the list changes.
 */
using System;
using System.Collections.Generic;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using TsLibs;
using UnityEngine;

// One frame, background or decal of the clan emblem editor (table TableData/NEWGUILD_EMBLEM).
public class NewGuildEmblemData
{
	public int m_Index;
	/// <summary>
	/// Bit index into the matching unlock key, tested by HasFrameKeyUnlocked and its siblings.
	/// </summary>
	public int m_unlockKey;
	public string m_nameIndex = string.Empty;
	public string m_descIndex = string.Empty;
	/// <summary>
	/// FRAME, BACKGROUND or DECAL; LoadEmblemTable sorts rows into its three lists by this.
	/// </summary>
	public string m_type = string.Empty;
}

// The emblem of a clan: frame, background and decal ids with their colour ids.
public class NewGuildEmblemFlag
{
	private byte m_ui8Frame;
	private byte m_ui8FrameColor;
	private byte m_ui8Background;
	/// <summary>
	/// The background carries two colour ids; the frame and decal carry one each.
	/// </summary>
	private byte m_ui8BackgroundPrimaryColor;
	private byte m_ui8BackgroundSecondaryColor;
	private byte m_ui8Decal;
	private byte m_ui8DecalColor;

	public void Set(byte frame, byte frameColor, byte background, byte backgroundPrimaryColor, byte backgroundSecondaryColor, byte decal, byte decalColor)
	{
		m_ui8Frame = frame;
		m_ui8FrameColor = frameColor;
		m_ui8Background = background;
		m_ui8BackgroundPrimaryColor = backgroundPrimaryColor;
		m_ui8BackgroundSecondaryColor = backgroundSecondaryColor;
		m_ui8Decal = decal;
		m_ui8DecalColor = decalColor;
	}

	public byte GetFrame()
	{
		return m_ui8Frame;
	}

	public byte GetFrameColor()
	{
		return m_ui8FrameColor;
	}

	public byte GetBackground()
	{
		return m_ui8Background;
	}

	public byte GetBackgroundPrimaryColor()
	{
		return m_ui8BackgroundPrimaryColor;
	}

	public byte GetBackgroundSecondaryColor()
	{
		return m_ui8BackgroundSecondaryColor;
	}

	public byte GetDecal()
	{
		return m_ui8Decal;
	}

	public byte GetDecalColor()
	{
		return m_ui8DecalColor;
	}
}

// The player's clan: guild info, members and applicants (filled by GS_NEWGUILD_INFO_ACK and the member/name/notice
// handlers), the emblem and its unlocks, and the emblem table of the editor. Guild id 0 means no clan.
public class NewGuildManager
{
	public const string EMBLEM_TABLE_PATH = "TableData/NEWGUILD_EMBLEM";
	/// <summary>
	/// IsAddMember compares the member list with this.
	/// </summary>
	public const int MAX_MEMBER_NUM = 50;
	public const long NEWGUILD_CREATE_MONEY = 500;
	public const float NEWBIE_LIMIT_TIME_HOUR = 24f;

	// the 11 emblem colours (sigil and background share the palette); index 0 is the colour of an empty emblem
	private static readonly Color[] s_kEmblemColors =
	{
		new Color(0.55f, 0.55f, 0.55f),
		new Color(0.80f, 0.12f, 0.12f),
		new Color(0.93f, 0.45f, 0.10f),
		new Color(0.95f, 0.80f, 0.15f),
		new Color(0.35f, 0.70f, 0.20f),
		new Color(0.10f, 0.55f, 0.45f),
		new Color(0.15f, 0.45f, 0.85f),
		new Color(0.40f, 0.25f, 0.75f),
		new Color(0.85f, 0.35f, 0.65f),
		new Color(0.95f, 0.95f, 0.95f),
		new Color(0.10f, 0.10f, 0.10f),
	};

	private long m_i64GuildID;
	private string m_strGuildName = string.Empty;
	private string m_strGuildMessage = string.Empty;
	private string m_strGuildMaster = string.Empty;
	private long m_i64CreateDate;
	/// <summary>
	/// Only stored and returned here; Leave resets it, Clear does not.
	/// </summary>
	private int m_nSetImage;
	/// <summary>
	/// What GetApplicantCount reports; after SetReadyApplicantCount it can differ from
	/// m_kApplicants.Count.
	/// </summary>
	private int m_nReadyApplicantCount;
	private NewGuildEmblemFlag m_kFlag = new NewGuildEmblemFlag();
	private List<NewGuildMember> m_kMembers = new List<NewGuildMember>();
	private List<NewGuildApplicant> m_kApplicants = new List<NewGuildApplicant>();

	/// <summary>
	/// Bitmasks of unlocked emblem parts, where bit k stands for unlock key k.
	/// </summary>
	private long m_i64FrameKey;
	private long m_i64BackgroundKey;
	private long m_i64DecalKey;

	/// <summary>
	/// Null until LoadEmblemTable runs; m_kFrames being non-null marks the table as loaded.
	/// </summary>
	private List<NewGuildEmblemData> m_kFrames;
	private List<NewGuildEmblemData> m_kBackgrounds;
	private List<NewGuildEmblemData> m_kDecals;

	private NewGuildManager()
	{
	}

	public void Clear()
	{
		m_i64GuildID = 0;
		m_strGuildName = string.Empty;
		m_strGuildMessage = string.Empty;
		m_strGuildMaster = string.Empty;
		m_i64CreateDate = 0;
		// A new flag object rather than a reset, so a caller still holding the old one from
		// GetGuildFlag keeps the old emblem.
		m_kFlag = new NewGuildEmblemFlag();
		m_kMembers.Clear();
		// The applicant list is emptied, but its count is left for Leave or FinishReset to reset.
		m_kApplicants.Clear();
	}

	// a full load: the applicant list is the count
	public void FinishReset()
	{
		// Overrides any count set through SetReadyApplicantCount.
		m_nReadyApplicantCount = m_kApplicants.Count;
	}

	public void ClearDlg()
	{
		// Closes every clan screen, with the main clan dialog last.
		FormsManager_UGUI forms = NrTSingleton<FormsManager_UGUI>.Instance;
		forms.CloseForm(G_ID_UGUI.CLAN_REQUESTS_DLG);
		forms.CloseForm(G_ID_UGUI.CLAN_MEMBER_OPTIONS_DLG);
		forms.CloseForm(G_ID_UGUI.CLAN_EMBLEM_DLG);
		forms.CloseForm(G_ID_UGUI.CLAN_ADMIN_DLG);
		forms.CloseForm(G_ID_UGUI.CLAN_DISBAND_DLG);
		forms.CloseForm(G_ID_UGUI.CLAN_DLG);
	}

	public void Leave()
	{
		// Leaves the clan data alone; Clear resets that.
		m_nSetImage = 0;
		m_nReadyApplicantCount = 0;
		m_i64FrameKey = 0;
		m_i64BackgroundKey = 0;
		m_i64DecalKey = 0;
	}

	// after creating or joining a clan: load it
	public void AddJoin()
	{
		Send_GS_NEWGUILD_INFO_REQ(0);
	}

	public void Send_GS_NEWGUILD_INFO_REQ(int nLoadInfoType)
	{
		GS_NEWGUILD_INFO_REQ req = new GS_NEWGUILD_INFO_REQ();
		// The type goes into the packet's 16-bit field.
		req.i16LoadInfoType = (short)nLoadInfoType;
		SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_INFO_REQ, req);
	}

	public void AddGuildInfo(GS_NEWGUILD_INFO_ACK packet)
	{
		NEWGUILD_INFO info = packet.GuildInfo;
		m_i64GuildID = info.i64GuildID;
		// Names arrive as char arrays and become strings through TKString.NEWString; members and
		// applicants are left as they are.
		m_strGuildName = TKString.NEWString(info.strGuildName);
		m_strGuildMessage = TKString.NEWString(info.strGuildMessage);
		m_strGuildMaster = TKString.NEWString(info.strMasterName);
		m_i64CreateDate = info.i64CreateDate;
		m_kFlag.Set(info.ui8FrameID, info.ui8FrameColorID, info.ui8BackgroundID, info.ui8BackgroundPrimaryColorID, info.ui8BackgroundSecondaryColorID, info.ui8DecalID, info.ui8DecalColorID);
	}

	public void SetEmblem(GS_NEWGUILD_EMBLEM_GET_ACK packet)
	{
		// Changes only the emblem, not the other clan fields.
		m_kFlag.Set(packet.ui8FrameID, packet.ui8FrameColorID, packet.ui8BackgroundID, packet.ui8BackgroundPrimaryColorID, packet.ui8BackgroundSecondaryColorID, packet.ui8DecalID, packet.ui8DecalColorID);
	}

	public void ChangeGuildName(string strName)
	{
		m_strGuildName = strName;
	}

	public void ChangeGuildNotice(string strNotice)
	{
		m_strGuildMessage = strNotice;
	}

	public void ChangeGuildMessage(string strMessage)
	{
		// Writes the same field as ChangeGuildNotice, so the notice and the message are one string
		// here.
		m_strGuildMessage = strMessage;
	}

	public void SetImage(int nSetImage)
	{
		m_nSetImage = nSetImage;
	}

	public int GetSetImage()
	{
		return m_nSetImage;
	}

	public long GetGuildID()
	{
		return m_i64GuildID;
	}

	public string GetGuildName()
	{
		return m_strGuildName;
	}

	public string GetGuildMessage()
	{
		return m_strGuildMessage;
	}

	public string GetGuildMaster()
	{
		return m_strGuildMaster;
	}

	public long GetCreateDate()
	{
		return m_i64CreateDate;
	}

	public NewGuildEmblemFlag GetGuildFlag()
	{
		return m_kFlag;
	}

	public long GetCreateMoney()
	{
		return NEWGUILD_CREATE_MONEY;
	}

	public int GetLevelForCreate()
	{
		// Read from the common constants on each call, unlike the fixed create cost and newbie
		// hours.
		return COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.UNLOCK_LEVEL_CLANS);
	}

	public float GetNewbieLimitTimeHour()
	{
		return NEWBIE_LIMIT_TIME_HOUR;
	}

	// true when the name holds anything but letters, digits and spaces
	public bool IsFilterSpecialCharacters(string strName)
	{
		// char.IsLetterOrDigit accepts letters of any script, so 'Ωmega 7' returns false while
		// 'A-Team' returns true because of the hyphen; an empty name returns false.
		foreach (char c in strName)
		{
			if (!char.IsLetterOrDigit(c) && c != ' ')
			{
				return true;
			}
		}
		return false;
	}

	// members
	public void AddMemberInfo(NEWGUILDMEMBER_INFO info)
	{
		// Drops any entry with the same person id first, so an update replaces the member and
		// moves it to the end of the list.
		RemoveMemberInfoFromPersonID(info.i64PersonID);
		m_kMembers.Add(new NewGuildMember(info));
	}

	public void RemoveMemberInfoFromPersonID(long i64PersonID)
	{
		// Removes every match, so duplicates cannot survive.
		m_kMembers.RemoveAll(m => m.GetPersonID() == i64PersonID);
	}

	public void RemoveGuildMember(long i64PersonID)
	{
		RemoveMemberInfoFromPersonID(i64PersonID);
	}

	public int GetMemberCount()
	{
		return m_kMembers.Count;
	}

	public NewGuildMember GetMemberInfoFromIndex(int nIndex)
	{
		// Indexes follow arrival order; an index out of range gives null.
		if (nIndex < 0 || nIndex >= m_kMembers.Count)
		{
			return null;
		}
		return m_kMembers[nIndex];
	}

	public NewGuildMember GetMemberInfoFromPersonID(long i64PersonID)
	{
		return m_kMembers.Find(m => m.GetPersonID() == i64PersonID);
	}

	public int GetGuildMemberIndex(long i64PersonID)
	{
		return m_kMembers.FindIndex(m => m.GetPersonID() == i64PersonID);
	}

	public void ChangeMemberRank(long i64PersonID, NewGuildDefine.eNEWGUILD_MEMBER_RANK eRank)
	{
		NewGuildMember member = GetMemberInfoFromPersonID(i64PersonID);
		if (member != null)
		{
			member.SetRank(eRank);
			if (eRank == NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_MASTER)
			{
				// Only the new master's entry and the master name change; the previous master
				// keeps its rank here.
				m_strGuildMaster = member.GetCharName();
			}
		}
	}

	public string GetMemberRankText(long i64PersonID)
	{
		NewGuildMember member = GetMemberInfoFromPersonID(i64PersonID);
		if (member == null)
		{
			return string.Empty;
		}
		return GetRankText(member.GetRank());
	}

	private NewGuildDefine.eNEWGUILD_MEMBER_RANK GetMemberRank(long i64PersonID)
	{
		NewGuildMember member = GetMemberInfoFromPersonID(i64PersonID);
		if (member == null)
		{
			// A person not in the list reads as NONE, so the rank tests below are all false for
			// them.
			return NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_NONE;
		}
		return member.GetRank();
	}

	public bool IsMaster(long i64PersonID)
	{
		return GetMemberRank(i64PersonID) == NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_MASTER;
	}

	public bool IsSubMaster(long i64PersonID)
	{
		return GetMemberRank(i64PersonID) == NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_SUBMASTER;
	}

	public bool IsOfficer(long i64PersonID)
	{
		return GetMemberRank(i64PersonID) == NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_OFFICER;
	}

	// may this member kick others: officers and up
	public bool IsDischargeMember(long i64PersonID)
	{
		// Compares enum values, so it holds for every rank numbered at or above OFFICER.
		return GetMemberRank(i64PersonID) >= NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_OFFICER;
	}

	// is there room for one more member
	public bool IsAddMember()
	{
		// True with 49 members, false with 50.
		return m_kMembers.Count < MAX_MEMBER_NUM;
	}

	// applicants
	public void AddApplicantInfo(NEWGUILDMEMBER_APPLICANT_INFO info)
	{
		// Replaces by person id, as members do; the count is resynced to the list, which replaces
		// any server count.
		RemoveApplicant(info.i64PersonID);
		m_kApplicants.Add(new NewGuildApplicant(info));
		m_nReadyApplicantCount = m_kApplicants.Count;
	}

	public void RemoveApplicant(long i64PersonID)
	{
		m_kApplicants.RemoveAll(a => a.GetPersonID() == i64PersonID);
		// Resyncs the count even when nobody was removed.
		m_nReadyApplicantCount = m_kApplicants.Count;
	}

	public void SetReadyApplicantCount(int nCount)
	{
		m_nReadyApplicantCount = nCount;
	}

	public int GetApplicantCount()
	{
		// The stored count, not the size of the list.
		return m_nReadyApplicantCount;
	}

	public NewGuildApplicant GetApplicantInfoFromIndex(int nIndex)
	{
		if (nIndex < 0 || nIndex >= m_kApplicants.Count)
		{
			return null;
		}
		return m_kApplicants[nIndex];
	}

	public NewGuildApplicant GetApplicantInfoFromPersonID(long i64PersonID)
	{
		return m_kApplicants.Find(a => a.GetPersonID() == i64PersonID);
	}

	public string GetRankText(NewGuildDefine.eNEWGUILD_MEMBER_RANK eRank)
	{
		// Fixed English labels; NONE and any other unlisted rank show as MEMBER.
		switch (eRank)
		{
		case NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_MASTER:
			return "LEADER";
		case NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_SUBMASTER:
			return "CO-LEADER";
		case NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_OFFICER:
			return "OFFICER";
		case NewGuildDefine.eNEWGUILD_MEMBER_RANK.NEWGUILD_MEMBER_RANK_RECRUIT:
			return "RECRUIT";
		default:
			return "MEMBER";
		}
	}

	// emblem colours and empty sprites
	public Color GetEmblemColorByIndex(byte index)
	{
		// An index of 11 or more falls back to index 0's grey; a byte cannot be negative.
		if (index >= s_kEmblemColors.Length)
		{
			return s_kEmblemColors[0];
		}
		return s_kEmblemColors[index];
	}

	public Sprite GetEmptyClanFrame()
	{
		return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("flag_frame_empty", SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
	}

	public Sprite GetEmptyClanDecal()
	{
		return NrTSingleton<SpriteSheetManager>.Instance.GetSprite("flag_decal_empty", SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
	}

	// emblem unlocks: one bit per unlock key
	public void SetEmblemUnlocksKeys(long i64FrameKey, long i64BackgroundKey, long i64DecalKey)
	{
		// Stored as sent; nothing here checks them against the emblem table.
		m_i64FrameKey = i64FrameKey;
		m_i64BackgroundKey = i64BackgroundKey;
		m_i64DecalKey = i64DecalKey;
	}

	public long GetFrameKey()
	{
		return m_i64FrameKey;
	}

	public long GetBackgroundKey()
	{
		return m_i64BackgroundKey;
	}

	public long GetDecalKey()
	{
		return m_i64DecalKey;
	}

	// unlock key k is bit k of the frame / background / decal keys (bit 0: the emblems every clan has)
	public long GetUnlockKey(int nUnlockKey)
	{
		// Key 3 gives 8 (binary 1000); C# takes a long shift count mod 64, so 64 acts as 0.
		return 1L << nUnlockKey;
	}

	public bool IsKeyUnlocked(long i64Keys, int nUnlockKey)
	{
		// With keys 10 (binary 1010), key 3 gives 8 & 10 = 8, so it is unlocked, while key 2 gives
		// 4 & 10 = 0, so it is locked.
		return (i64Keys & GetUnlockKey(nUnlockKey)) != 0;
	}

	public bool HasFrameKeyUnlocked(int nUnlockKey)
	{
		return IsKeyUnlocked(m_i64FrameKey, nUnlockKey);
	}

	public bool HasBackgroundKeyUnlocked(int nUnlockKey)
	{
		return IsKeyUnlocked(m_i64BackgroundKey, nUnlockKey);
	}

	public bool HasDecalKeyUnlocked(int nUnlockKey)
	{
		return IsKeyUnlocked(m_i64DecalKey, nUnlockKey);
	}

	// emblem table
	public int GetEmblemFramesCount()
	{
		// Each count and getter here loads the table first, so no separate init call is needed.
		LoadEmblemTable();
		return m_kFrames.Count;
	}

	public int GetEmblemBackgroundsCount()
	{
		LoadEmblemTable();
		return m_kBackgrounds.Count;
	}

	public int GetEmblemDecalsCount()
	{
		LoadEmblemTable();
		return m_kDecals.Count;
	}

	public NewGuildEmblemData GetEmblemFrameInfoFromIndex(int nIndex)
	{
		LoadEmblemTable();
		// An index at or past the count throws ArgumentOutOfRangeException from the list.
		return m_kFrames[nIndex];
	}

	public NewGuildEmblemData GetEmblemBackgroundInfoFromIndex(int nIndex)
	{
		LoadEmblemTable();
		return m_kBackgrounds[nIndex];
	}

	public NewGuildEmblemData GetEmblemDecalInfoFromIndex(int nIndex)
	{
		LoadEmblemTable();
		return m_kDecals[nIndex];
	}

	private void LoadEmblemTable()
	{
		if (m_kFrames != null)
		{
			return;
		}
		// The lists are made before loading, so a missing table leaves all three empty and is
		// never retried.
		m_kFrames = new List<NewGuildEmblemData>();
		m_kBackgrounds = new List<NewGuildEmblemData>();
		m_kDecals = new List<NewGuildEmblemData>();

		TextAsset asset = Resources.Load<TextAsset>(EMBLEM_TABLE_PATH);
		TsDataReader dr = new TsDataReader();
		if (asset == null || !dr.load(asset.bytes))
		{
			Debug.LogError("NewGuildManager: emblem table not found " + EMBLEM_TABLE_PATH);
			return;
		}
		foreach (TsDataReader.Row row in dr)
		{
			NewGuildEmblemData data = new NewGuildEmblemData();
			data.m_type = row.getString("TYPE");
			data.m_Index = row.getInt("INDEX");
			data.m_unlockKey = row.getInt("UNLOCK_KEY");
			data.m_nameIndex = row.getString("NAME_CODE");
			data.m_descIndex = row.getString("DESC_CODE");
			// Rows keep table order within each list; a TYPE other than these three is dropped.
			switch (data.m_type)
			{
			case "FRAME":
				m_kFrames.Add(data);
				break;
			case "BACKGROUND":
				m_kBackgrounds.Add(data);
				break;
			case "DECAL":
				m_kDecals.Add(data);
				break;
			}
		}
	}
}
