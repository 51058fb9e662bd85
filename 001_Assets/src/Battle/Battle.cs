using System.Collections.Generic;
using UnityEngine;

// The running battle: static session settings and the battle driven by the server's GS_BATTLE_* / GS_BF_* packets.
public class Battle
{
	public static Battle BATTLE;
}
