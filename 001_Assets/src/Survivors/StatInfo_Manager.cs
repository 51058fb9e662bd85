/*
 * Builds, for each character kind, a precomputed stat table indexed by rank, level and enhancement
 * step, then derives normalized stat weights across non-boss kinds. SetStatInfoTable fills one
 * kind's table from its data row, the rank modifiers and the enhancement increments looked up
 * through NrCharKindInfoManager. SetupStatWeights reads only the top cell of each stored table, so
 * it should run after all tables are loaded. It clears and rebuilds the weights each time. The
 * getters take 1-based rank, level and enhance values, clamp them to table bounds, and return zero
 * when a kind has no table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 실제 스탯을 구하기 위한 테이블 5(등급) * 50(레벨) * 14(강화레벨) 배열.
public class StatInfo_Manager : NrTSingleton<StatInfo_Manager>
{
	/// <summary>
	/// One table cell. The five core stats and crit chance are floored to int when built, while the
	/// crit modifier keeps its float value.
	/// </summary>
	public class CHARKIND_STATINFO_SMALL
	{
		public int nHP;
		public int nATK;
		public int nDEF;
		public int nABLPWR;
		public int nABLDEF;

		public int nCRITCHANCE;
		public float fCRITMOD;

		public CHARKIND_STATINFO_SMALL()
		{

		}

		public CHARKIND_STATINFO_SMALL( int hp, int atk, int def, int ablPwr, int ablDef, int critChance, float critMod )
		{
			nHP = hp;
			nATK = atk;
			nDEF = def;
			nABLPWR = ablPwr;
			nABLDEF = ablDef;
			nCRITCHANCE = critChance;
			fCRITMOD = critMod;
		}
	}

	/// <summary>
	/// Per-stat relative standing of one kind among all non-boss kinds at the top table cell, from
	/// 0 at the lowest to 1 at the highest.
	/// </summary>
	public class CHARKIND_STATINFO_WEIGHT
	{
		public float fHP;
		public float fATK;
		public float fDEF;
		public float fABLPWR;
		public float fABLDEF;

		public float fCRITCHANCE;
		public float fCRITMOD;

		public CHARKIND_STATINFO_WEIGHT()
		{

		}
	}

	// 등급, 레벨(0 기준), 강화 수치(0 기준)
	private Dictionary<int, CHARKIND_STATINFO_SMALL[][][]> m_dicSurvivorStatTables;

	/// <summary>
	/// Keyed by CHARKIND and filled only by SetupStatWeights, so boss kinds never have an entry.
	/// </summary>
	private Dictionary<int, CHARKIND_STATINFO_WEIGHT> m_dicMaxStatWeights;


	private StatInfo_Manager()
	{
		m_dicSurvivorStatTables = new Dictionary<int, CHARKIND_STATINFO_SMALL[][][]>();
		m_dicMaxStatWeights = new Dictionary<int, CHARKIND_STATINFO_WEIGHT>();
	}

	public void ClearInfo()
	{
		m_dicSurvivorStatTables.Clear();
		m_dicMaxStatWeights.Clear();
	}

	/// <summary>
	/// Ignores a kind that already has a table, so the first data row for a CHARKIND wins and later
	/// duplicates are dropped.
	/// </summary>
	public void SetStatInfoTable( CHARKIND_STATINFO data )
	{
		if ( !m_dicSurvivorStatTables.ContainsKey( data.CHARKIND ) )
		{
			const int RANK_COUNT = 5;	// 등급
			const int LEVEL_COUNT = 50; // 레벨
			const int ENHANCE_COUNT = 14; // 강화 레벨

			CHARKIND_STATINFO_SMALL[][][] stats = null;

			NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo( data.CHARKIND );
			// Nothing is stored for an unknown kind, so every getter later returns 0 for it.
			if ( charKindInfo == null )
			{
				return;
			}

			stats = new CHARKIND_STATINFO_SMALL[RANK_COUNT][][];
			for ( int rank = 0; rank < RANK_COUNT; ++rank )
			{
				// 각 Rank 별 지정 된 보정치 정보를 가져온다.
				BASE_RANKINFO rankInfo = charKindInfo.GetCHARKIND_RANKINFO( rank + 1 );

				stats[rank] = new CHARKIND_STATINFO_SMALL[LEVEL_COUNT][];
				for ( int level = 0; level < LEVEL_COUNT; ++level )
				{
					stats[rank][level] = new CHARKIND_STATINFO_SMALL[ENHANCE_COUNT];

					CHARKIND_ENHANCE charKindEnhanceInfo = charKindInfo.GetCHARKIND_ENHANCE();

					for ( int enhanceStep = 0; enhanceStep < ENHANCE_COUNT; ++enhanceStep )
					{
						CHARKIND_ENHANCE_BASE enhanceInfo = charKindEnhanceInfo.GetEnhanceInfoBase( enhanceStep + 1 );
						// A step without enhancement info falls back to an increment of 0. Such a
						// step then gives the same values as step 1 of that rank and level.
						if ( enhanceInfo != null )
						{
							stats[rank][level][enhanceStep] = new CHARKIND_STATINFO_SMALL();
							stats[rank][level][enhanceStep].nHP = (int)Math.Floor( ComputeStatByRankAndLevel( data.BASE_HP, data.INC_HP, rankInfo.fHP_MOD, level + 1, enhanceStep + 1, enhanceInfo.nHpInc ) );
							stats[rank][level][enhanceStep].nATK = (int)Math.Floor( ComputeStatByRankAndLevel( data.BASE_ATK, data.INC_ATK, rankInfo.fATK_MOD, level + 1, enhanceStep + 1, enhanceInfo.nAtkInc ) );
							stats[rank][level][enhanceStep].nDEF = (int)Math.Floor( ComputeStatByRankAndLevel( data.BASE_DEF, data.INC_DEF, rankInfo.fDEF_MOD, level + 1, enhanceStep + 1, enhanceInfo.nDefInc ) );
							stats[rank][level][enhanceStep].nABLPWR = (int)Math.Floor( ComputeStatByRankAndLevel( data.BASE_ABL_PWR, data.INC_ABL_PWR, rankInfo.fABL_PWR_MOD, level + 1, enhanceStep + 1, enhanceInfo.nApInc ) );
							stats[rank][level][enhanceStep].nABLDEF = (int)Math.Floor( ComputeStatByRankAndLevel( data.BASE_ABL_DEF, data.INC_ABL_DEF, rankInfo.fABL_DEF_MOD, level + 1, enhanceStep + 1, enhanceInfo.nAdInc ) );
							
							// Both crit stats pass 0 as the enhancement increment in both
							// branches, so they change only with rank and level.
							stats[rank][level][enhanceStep].nCRITCHANCE = (int)Math.Floor( ComputeStatByRankAndLevel( data.BASE_CRIT_CHANCE, data.INC_CRIT_CHANCE, rankInfo.fCRIT_CHANCE_MOD, level + 1, enhanceStep + 1, 0.0f ) );
							stats[rank][level][enhanceStep].fCRITMOD = ComputeStatByRankAndLevel( data.BASE_CRIT_MOD, data.INC_CRIT_MOD, rankInfo.fCRIT_MOD_MOD, level + 1, enhanceStep + 1, 0.0f );
						}
						else
						{
							stats[rank][level][enhanceStep] = new CHARKIND_STATINFO_SMALL();
							stats[rank][level][enhanceStep].nHP = (int)Math.Floor( ComputeStatByRankAndLevel( data.BASE_HP, data.INC_HP, rankInfo.fHP_MOD, level + 1, enhanceStep + 1, 0.0f ) );
							stats[rank][level][enhanceStep].nATK = (int)Math.Floor( ComputeStatByRankAndLevel( data.BASE_ATK, data.INC_ATK, rankInfo.fATK_MOD, level + 1, enhanceStep + 1, 0.0f ) );
							stats[rank][level][enhanceStep].nDEF = (int)Math.Floor( ComputeStatByRankAndLevel( data.BASE_DEF, data.INC_DEF, rankInfo.fDEF_MOD, level + 1, enhanceStep + 1, 0.0f ) );
							stats[rank][level][enhanceStep].nABLPWR = (int)Math.Floor( ComputeStatByRankAndLevel( data.BASE_ABL_PWR, data.INC_ABL_PWR, rankInfo.fABL_PWR_MOD, level + 1, enhanceStep + 1, 0.0f ) );
							stats[rank][level][enhanceStep].nABLDEF = (int)Math.Floor( ComputeStatByRankAndLevel( data.BASE_ABL_DEF, data.INC_ABL_DEF, rankInfo.fABL_DEF_MOD, level + 1, enhanceStep + 1, 0.0f ) );

							stats[rank][level][enhanceStep].nCRITCHANCE = (int)Math.Floor( ComputeStatByRankAndLevel( data.BASE_CRIT_CHANCE, data.INC_CRIT_CHANCE, rankInfo.fCRIT_CHANCE_MOD, level + 1, enhanceStep + 1, 0.0f ) );
							stats[rank][level][enhanceStep].fCRITMOD = ComputeStatByRankAndLevel( data.BASE_CRIT_MOD, data.INC_CRIT_MOD, rankInfo.fCRIT_MOD_MOD, level + 1, enhanceStep + 1, 0.0f );
						}
					}
				}
			}

			// Add cannot throw here because the ContainsKey check above guards the whole block.
			m_dicSurvivorStatTables.Add( data.CHARKIND, stats );
		}
	}


	public void SetupStatWeights()
	{
		// Clearing first lets a second call replace the weights rather than hit duplicate-key
		// errors on Add.
		m_dicMaxStatWeights.Clear();

		if ( m_dicSurvivorStatTables.Count == 0 )
		{
			return;
		}

		// The minimum starts at MaxValue and the maximum at zero from the default constructor, so
		// the first non-boss kind sets both. If every kind is a boss, no weights get added.
		CHARKIND_STATINFO_SMALL minStat = new CHARKIND_STATINFO_SMALL( int.MaxValue,
																		int.MaxValue,
																		int.MaxValue,
																		int.MaxValue,
																		int.MaxValue,
																		int.MaxValue,
																		float.MaxValue );

		CHARKIND_STATINFO_SMALL maxStat = new CHARKIND_STATINFO_SMALL();

		// These are the last indices of the 5×50×14 table: rank 5, level 50, enhance step 14.
		const int baseRank = 4;
		const int baseLevel = 49;
		const int baseEnhance = 13;

		// 보스 캐릭터 제외.
		// Key(CHARKIND)
		foreach ( var pair in m_dicSurvivorStatTables )
		{
			// Kinds with IS_BOSS above 0 are skipped here and in the second loop, so they neither
			// shift the range nor get weights.
			if ( 0 < NrTSingleton<NrCharKindInfoManager>.Instance.GetBaseCharKindInfo( pair.Key ).IS_BOSS )
			{
				continue;
			}

			CHARKIND_STATINFO_SMALL baseStat = pair.Value[baseRank][baseLevel][baseEnhance];

			minStat.nHP = Math.Min( baseStat.nHP, minStat.nHP );
			minStat.nATK = Math.Min( baseStat.nATK, minStat.nATK );
			minStat.nDEF = Math.Min( baseStat.nDEF, minStat.nDEF );
			minStat.nABLPWR = Math.Min( baseStat.nABLPWR, minStat.nABLPWR );
			minStat.nABLDEF = Math.Min( baseStat.nABLDEF, minStat.nABLDEF );

			minStat.nCRITCHANCE = Math.Min( baseStat.nCRITCHANCE, minStat.nCRITCHANCE );
			minStat.fCRITMOD = Math.Min( baseStat.fCRITMOD, minStat.fCRITMOD );


			maxStat.nHP = Math.Max( baseStat.nHP, maxStat.nHP );
			maxStat.nATK = Math.Max( baseStat.nATK, maxStat.nATK );
			maxStat.nDEF = Math.Max( baseStat.nDEF, maxStat.nDEF );
			maxStat.nABLPWR = Math.Max( baseStat.nABLPWR, maxStat.nABLPWR );
			maxStat.nABLDEF = Math.Max( baseStat.nABLDEF, maxStat.nABLDEF );

			maxStat.nCRITCHANCE = Math.Max( baseStat.nCRITCHANCE, maxStat.nCRITCHANCE );
			maxStat.fCRITMOD = Math.Max( baseStat.fCRITMOD, maxStat.fCRITMOD );
		}

		// From here on, maxStat holds the spread (max minus min) of each stat rather than the
		// maximum.
		maxStat.nHP -= minStat.nHP;
		maxStat.nATK -= minStat.nATK;
		maxStat.nDEF -= minStat.nDEF;
		maxStat.nABLPWR -= minStat.nABLPWR;
		maxStat.nABLDEF -= minStat.nABLDEF;

		maxStat.nCRITCHANCE -= minStat.nCRITCHANCE;
		maxStat.fCRITMOD -= minStat.fCRITMOD;


		// 보스 캐릭터 제외.
		// Key(CHARKIND)
		foreach ( var pair in m_dicSurvivorStatTables )
		{
			if ( 0 < NrTSingleton<NrCharKindInfoManager>.Instance.GetBaseCharKindInfo( pair.Key ).IS_BOSS )
			{
				continue;
			}

			CHARKIND_STATINFO_WEIGHT statsWeight = new CHARKIND_STATINFO_WEIGHT();

			CHARKIND_STATINFO_SMALL baseStat = pair.Value[baseRank][baseLevel][baseEnhance];

			// A zero spread means every counted kind has the same value, so the weight is set to 0
			// to avoid dividing by zero.
			if ( maxStat.nHP == 0 )
			{
				statsWeight.fHP = 0.0f;
			}
			else
			{
				// Example: top-cell HP values of 1000, 1500 and 3000 give a spread of 2000, so the
				// kind with 1500 gets (1500-1000)/2000 = 0.25.
				statsWeight.fHP = (float)( baseStat.nHP - minStat.nHP ) / (float)maxStat.nHP;
			}

			if ( maxStat.nATK == 0 )
			{
				statsWeight.fATK = 0.0f;
			}
			else
			{
				statsWeight.fATK = (float)( baseStat.nATK - minStat.nATK ) / (float)maxStat.nATK;
			}

			if ( maxStat.nDEF == 0 )
			{
				statsWeight.fDEF = 0.0f;
			}
			else
			{
				statsWeight.fDEF = (float)( baseStat.nDEF - minStat.nDEF ) / (float)maxStat.nDEF;
			}

			if ( maxStat.nABLPWR == 0 )
			{
				statsWeight.fABLPWR = 0.0f;
			}
			else
			{
				statsWeight.fABLPWR = (float)( baseStat.nABLPWR - minStat.nABLPWR ) / (float)maxStat.nABLPWR;
			}

			if ( maxStat.nABLDEF == 0 )
			{
				statsWeight.fABLDEF = 0.0f;
			}
			else
			{
				statsWeight.fABLDEF = (float)( baseStat.nABLDEF - minStat.nABLDEF ) / (float)maxStat.nABLDEF;
			}

			if ( maxStat.nCRITCHANCE == 0 )
			{
				statsWeight.fCRITCHANCE = 0.0f;
			}
			else
			{
				statsWeight.fCRITCHANCE = (float)( baseStat.nCRITCHANCE - minStat.nCRITCHANCE ) / (float)maxStat.nCRITCHANCE;
			}

			if ( maxStat.fCRITMOD == 0.0f )
			{
				statsWeight.fCRITMOD = 0.0f;
			}
			else
			{
				statsWeight.fCRITMOD = ( baseStat.fCRITMOD - minStat.fCRITMOD ) / maxStat.fCRITMOD;
			}

			m_dicMaxStatWeights.Add( pair.Key, statsWeight );
		}
	}

	/// <summary>
	/// Returns the stored array itself, so writes by a caller change the shared table. Returns null
	/// for a kind that was never loaded.
	/// </summary>
	public StatInfo_Manager.CHARKIND_STATINFO_SMALL[][][] GetSurvivorStatsTable( int CHARKIND )
	{
		if ( m_dicSurvivorStatTables.ContainsKey( CHARKIND ) )
		{
			return m_dicSurvivorStatTables[CHARKIND];
		}

		return null;
	}

	/// <summary>
	/// Returns null for boss kinds, unknown kinds, or any kind asked for before SetupStatWeights
	/// has run.
	/// </summary>
	public StatInfo_Manager.CHARKIND_STATINFO_WEIGHT GetSurvivorStatsWeight( int CHARKIND )
	{
		if ( m_dicMaxStatWeights.ContainsKey( CHARKIND ) )
		{
			return m_dicMaxStatWeights[CHARKIND];
		}

		return null;
	}

	// 대상 생존자의 등급, 레벨, 강화 정보로 능력치를 구한다.
	float ComputeStatByRankAndLevel( float baseValue, float increment, float rank_mod, int level, int enhanceLevel, float enhanceInc )
	{
		// Level and enhance are 1-based, so level 1 and step 1 add nothing. Example: base 100,
		// increment 10, modifier 1.5, level 3, step 2 and enhance increment 5 give (100 + 20 + 5)
		// × 1.5 = 187.5, which callers floor to 187.
		return (( baseValue + ( increment * ( level - 1 ) + enhanceInc * ( enhanceLevel - 1 )) ) * rank_mod);
	}

	CHARKIND_STATINFO_SMALL FindStatInfoSmall( int CHARKIND, int rank, int level, int enhanceLevel )
	{
		CHARKIND_STATINFO_SMALL[][][] stats = GetSurvivorStatsTable( CHARKIND );
		if ( stats == null )
		{
			return null;
		}

		// Clamping maps out-of-range input to the nearest edge cell instead of throwing. For
		// example, rank 0 reads index 0 and level 99 reads index 49.
		int rankIndex = Mathf.Clamp( rank - 1, 0, stats.Length - 1 );
		int levelIndex = Mathf.Clamp( level - 1, 0, stats[rankIndex].Length - 1 );
		int enhanceIndex = Mathf.Clamp( enhanceLevel - 1, 0, stats[rankIndex][levelIndex].Length - 1 );

		return stats[rankIndex][levelIndex][enhanceIndex];
	}

	/// <summary>
	/// Each getter returns 0 when the kind has no table, which cannot be told apart from a real
	/// zero stat.
	/// </summary>
	public int GetHP( int CHARKIND, int rank, int level, int enhanceLevel )
	{
		CHARKIND_STATINFO_SMALL statInfoSmall = FindStatInfoSmall( CHARKIND, rank, level, enhanceLevel );
		if ( statInfoSmall == null )
		{
			return 0;
		}

		return statInfoSmall.nHP;
	}

	public int GetATK( int CHARKIND, int rank, int level, int enhanceLevel )
	{
		CHARKIND_STATINFO_SMALL statInfoSmall = FindStatInfoSmall( CHARKIND, rank, level, enhanceLevel );
		if ( statInfoSmall == null )
		{
			return 0;
		}

		return statInfoSmall.nATK;
	}

	public int GetDEF( int CHARKIND, int rank, int level, int enhanceLevel )
	{
		CHARKIND_STATINFO_SMALL statInfoSmall = FindStatInfoSmall( CHARKIND, rank, level, enhanceLevel );
		if ( statInfoSmall == null )
		{
			return 0;
		}

		return statInfoSmall.nDEF;
	}

	public int GetABLPWR( int CHARKIND, int rank, int level, int enhanceLevel )
	{
		CHARKIND_STATINFO_SMALL statInfoSmall = FindStatInfoSmall( CHARKIND, rank, level, enhanceLevel );
		if ( statInfoSmall == null )
		{
			return 0;
		}

		return statInfoSmall.nABLPWR;
	}

	public int GetABLDEF( int CHARKIND, int rank, int level, int enhanceLevel )
	{
		CHARKIND_STATINFO_SMALL statInfoSmall = FindStatInfoSmall( CHARKIND, rank, level, enhanceLevel );
		if ( statInfoSmall == null )
		{
			return 0;
		}

		return statInfoSmall.nABLDEF;
	}

	public int GetCRITCHANCE( int CHARKIND, int rank, int level, int enhanceLevel )
	{
		CHARKIND_STATINFO_SMALL statInfoSmall = FindStatInfoSmall( CHARKIND, rank, level, enhanceLevel );
		if ( statInfoSmall == null )
		{
			return 0;
		}

		return statInfoSmall.nCRITCHANCE;
	}

	/// <summary>
	/// Returns the unfloored float stored in the cell, or 0 when the kind has no table.
	/// </summary>
	public float GetCRITMOD( int CHARKIND, int rank, int level, int enhanceLevel )
	{
		CHARKIND_STATINFO_SMALL statInfoSmall = FindStatInfoSmall( CHARKIND, rank, level, enhanceLevel );
		if ( statInfoSmall == null )
		{
			return 0.0f;
		}

		return statInfoSmall.fCRITMOD;
	}
}
