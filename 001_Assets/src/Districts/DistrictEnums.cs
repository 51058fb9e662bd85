// The kind of fight a GS_INFIBATTLE_MATCH_REQ asks for (i8Mode; 0-5 are sent as numbers by the other screens).
public enum eINFIBATTLE_MODE
{
	en_MODE_BARONNODE_PVP = 6,
}
