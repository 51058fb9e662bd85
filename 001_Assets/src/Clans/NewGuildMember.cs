/*
 * Holds one clan member as the server reports it, copying each field out of NEWGUILDMEMBER_INFO
 * once in the constructor. After that only the rank, the connection flag and the donated survivor
 * can change, through their setters. The donated survivor never comes from the member info and has
 * to be set separately. NewGuildApplicant keeps the smaller set of fields a join request carries
 * and never changes after construction.
 */
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;

// One member of the player's clan, as GS_NEWGUILD_INFO_ACK / GS_NEWGUILD_MEMBER_JOIN_ACK send it.
public class NewGuildMember
{
	private long m_i64PersonID;
	private string m_strCharName = string.Empty;
	private NewGuildDefine.eNEWGUILD_MEMBER_RANK m_eRank;
	private short m_i16Level;
	private int m_i32ELO;
	private int m_i32GangPower;
	private int m_i32Contribute;
	private long m_i64TerritoryID;
	private string m_strTerritoryName = string.Empty;
	private bool m_bConnected;
	/// <summary>
	/// The constructor does not fill this, so it keeps its default value until SetDonatedSurvivor
	/// is called.
	/// </summary>
	private USER_NEWGUILDHELPSOL_INFO m_kDonatedSurvivor;

	public NewGuildMember(NEWGUILDMEMBER_INFO info)
	{
		m_i64PersonID = info.i64PersonID;
		m_strCharName = TKString.NEWString(info.strCharName);
		// The rank byte is cast straight to the enum with no range check, so a byte with no named
		// member gives an unnamed enum value.
		m_eRank = (NewGuildDefine.eNEWGUILD_MEMBER_RANK)info.ui8Rank;
		m_i16Level = info.i16Level;
		m_i32ELO = info.i32ELO;
		m_i32GangPower = info.i32GangPower;
		m_i32Contribute = info.i32Contribute;
		m_i64TerritoryID = info.i64TerritoryID;
		m_strTerritoryName = TKString.NEWString(info.strTerritoryName);
		// Any nonzero byte counts as connected, so 1 or 2 give true and only 0 gives false.
		m_bConnected = info.bConnected != 0;
	}

	public long GetPersonID()
	{
		return m_i64PersonID;
	}

	public string GetCharName()
	{
		return m_strCharName;
	}

	public NewGuildDefine.eNEWGUILD_MEMBER_RANK GetRank()
	{
		return m_eRank;
	}

	public void SetRank(NewGuildDefine.eNEWGUILD_MEMBER_RANK eRank)
	{
		m_eRank = eRank;
	}

	public string GetRankText()
	{
		// The text is looked up from the current m_eRank on every call, so it follows any later
		// SetRank.
		return NrTSingleton<NewGuildManager>.Instance.GetRankText(m_eRank);
	}

	public short GetLevel()
	{
		return m_i16Level;
	}

	public int GetELO()
	{
		return m_i32ELO;
	}

	public int GetGangPower()
	{
		return m_i32GangPower;
	}

	public int GetContribute()
	{
		return m_i32Contribute;
	}

	public long GetTerritoryID()
	{
		return m_i64TerritoryID;
	}

	public string GetTerritoryName()
	{
		return m_strTerritoryName;
	}

	public void SetConnected(bool bConnected)
	{
		m_bConnected = bConnected;
	}

	public void SetDonatedSurvivor(USER_NEWGUILDHELPSOL_INFO info)
	{
		m_kDonatedSurvivor = info;
	}

	public USER_NEWGUILDHELPSOL_INFO GetDonatedSurvivor()
	{
		return m_kDonatedSurvivor;
	}
}

// A player who asked to join the clan.
public class NewGuildApplicant
{
	private long m_i64PersonID;
	private string m_strCharName = string.Empty;
	private short m_i16Level;
	private string m_strTerritoryName = string.Empty;

	public NewGuildApplicant(NEWGUILDMEMBER_APPLICANT_INFO info)
	{
		m_i64PersonID = info.i64PersonID;
		m_strCharName = TKString.NEWString(info.strCharName);
		m_i16Level = info.i16Level;
		m_strTerritoryName = TKString.NEWString(info.strTerritoryName);
	}

	public long GetPersonID()
	{
		return m_i64PersonID;
	}

	public string GetCharName()
	{
		return m_strCharName;
	}

	public short GetLevel()
	{
		return m_i16Level;
	}

	public string GetTerritoryName()
	{
		return m_strTerritoryName;
	}
}
