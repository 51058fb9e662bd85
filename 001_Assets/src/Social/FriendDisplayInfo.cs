/// <summary>
/// Data holder for one friend entry: identity, player and friend levels, online flag, clan name and
/// byte IDs for clan emblem parts and colors.
/// </summary>
public class FriendDisplayInfo
{
	public long i64PersonID;
	public string sCharName = "";
	public int i32PlayerLevel;
	public int i32FriendLevel = 1;
	public string sClanName = "";
	public bool bOnline = false;
	public byte ui8ClanFrameID;
	public byte ui8ClanFrameColorID;
	public byte ui8ClanBackgroundID;
	public byte ui8ClanBackgroundPriColorID;
	public byte ui8ClanBackgroundSecColorID;
	public byte ui8ClanDecalID;
	public byte ui8ClanDecalColorID;
}
