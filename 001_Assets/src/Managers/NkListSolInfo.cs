using System;

// What a survivor list entry shows of a soldier.
public class NkListSolInfo
{
	public int SolCharKind;
	public byte SolRank;
	public short SolLevel;
	public bool SolInjuryStatus;
	public bool ShowCombat;
	public bool ShowLevel;
}
