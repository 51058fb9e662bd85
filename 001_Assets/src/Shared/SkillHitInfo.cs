/*
 * Per-skill hit data: the skill unique, a parameter flag, and a list of hit counts per turn.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using NxJSON;
using P31RestKit;
using PROTOCOL.BATTLE;

public class SkillHitInfo {
	public int nSkillUnique;
	public int nParamFlag;
	public List<int> vTurnCounts = new List<int>();	// 턴별 타격수
}
