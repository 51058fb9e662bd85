using SimpleJSON;
using UnityEngine;
using PROTOCOL.BATTLE;

/***********************************************************
바벨 전투 정보
************************************************************/
public class BattleBabelTowerCharInfo {
	public short	nCharUnique;		// 캐릭터 유니크
	public int		nLevel;				// 최종 레벨
	/// <summary>
	/// Holds a translation document id, so resolve it before displaying.
	/// </summary>
	public string	charName;			// 캐릭터명 번역 문서 id
	public int		damage;				// 입힌 데미지
	public int		kills;				// 죽인 수
}
