/*
 * Plain data holder for a player's ID, character name and level, clan name and rank, and
 * byte-sized clan emblem frame, background, decal and colour IDs.
 */
using UnityEngine;

public class GenericPlayerInfo
{
    public long i64PersonID = 0;
    public string sCharName = string.Empty;
    public int i32CharLevel = 1;
    public string sClanName = "DalvovioClan";
    public byte ui8ClanRank = 0;
    public byte ui8ClanFrameID = 0;
    public byte ui8ClanFrameColorID = 0;
    public byte ui8ClanBackgroundID = 0;
    public byte ui8ClanBackgroundPriColorID = 0;
    public byte ui8ClanBackgroundSecColorID = 0;
    public byte ui8ClanDecalID = 0;
    public byte ui8ClanDecalColorID = 0;
}
