/*
 * Keeps stat records in memory, looked up by stat id and, if needed, by a trigger parameter.
 * SetCount updates a matching record or adds a new one. A Param1 of -1 stores Param0 as the count
 * under the id alone; any other Param1 is stored as the count under the id and Param0 pair. The
 * two GetCount overloads read these two forms back. For daily achievements, both return the daily
 * value, or 0 once tracking has ended.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL;

public class StatManager : NrTSingleton<StatManager>
{
	private List<Stat>	m_stats = new List<Stat>();

	StatManager ()
	{
	}

	public long GetCount(long StatID, long Param0, GAME.eAchievementType achievementKind)
	{
		// A negative id returns 0, the same result as a missing record.
		if(StatID < 0 ) return (0);

		for(int i = 0 ; i < m_stats.Count; i++)
		{
			// The first record matching both id and Param0 wins. For non-daily kinds, its count is
			// in m_triggerParam1.
			if(m_stats[i].m_statId == StatID &&  m_stats[i].m_triggerParam0 == Param0)
			{
                if (achievementKind == GAME.eAchievementType.eAchievement_Type_Daily)
				{
					long nCurTime = PublicMethod.GetCurTime();
					
					// Only a time strictly past the end time counts as expired: with an end time
					// of 100, a current time of 100 returns the daily value and 101 returns 0.
					if(m_stats[i].m_statTrackingEndTime < nCurTime)
					{
						return (0);
					}
					
					return (m_stats[i].m_dailyValue);
				}

				return (m_stats[i].m_triggerParam1);
			}
		}

		return (0);
	}

	public long GetCount(long StatID,  GAME.eAchievementType achievementKind)
	{
		if(StatID < 0 ) return (0);

		for(int i = 0 ; i < m_stats.Count; i++)
		{
			// This matches on id alone, so if several records share the id, the first one's
			// m_triggerParam0 is read.
			if(m_stats[i].m_statId == StatID )
			{
				if (achievementKind == GAME.eAchievementType.eAchievement_Type_Daily)
				{
					long nCurTime = PublicMethod.GetCurTime();
					
					if(m_stats[i].m_statTrackingEndTime < nCurTime)
					{
						return (0);
					}
					
					return (m_stats[i].m_dailyValue);
				}
				
				return (m_stats[i].m_triggerParam0);
			}
		}
		
		return (0);
	}

	public bool StatIsPresent(long StatID)
	{
		if(StatID < 0 ) return false;
		
		for(int i = 0 ; i < m_stats.Count; i++)
		{
			if(m_stats[i].m_statId == StatID )
			{
				return true;
			}
		}

		return false;
	}

	public void SetCount(long StatID, long Param0, long Param1, long DailyValue, long StatTrackingEndTime)
	{
		if(StatID < 0 ) return;

		// With -1, the first record with this id is updated whatever its m_triggerParam0, and its
		// m_triggerParam1 is left unchanged.
		if(Param1 == -1)
		{
			for(int i = 0 ; i < m_stats.Count; i++)
			{
				if( m_stats[i].m_statId == StatID)
				{

					m_stats[i].m_triggerParam0 = Param0;
					m_stats[i].m_dailyValue = DailyValue;
					m_stats[i].m_statTrackingEndTime = StatTrackingEndTime;
					return;
				}
			}
		}
		else
		{
			for(int i = 0 ; i < m_stats.Count; i++)
			{
				if( m_stats[i].m_statId == StatID  && m_stats[i].m_triggerParam0 == Param0	)
				{
					m_stats[i].m_triggerParam1 = Param1;
					m_stats[i].m_dailyValue = DailyValue;
					m_stats[i].m_statTrackingEndTime = StatTrackingEndTime;
					return;
				}
			}
		}

		// When no record matches, a new one is appended; in the -1 case its m_triggerParam1 holds
		// -1.
		Stat stat = new Stat();
		
		stat.m_statId= StatID;
		stat.m_triggerParam0 = Param0;
		stat.m_triggerParam1 = Param1;
		stat.m_dailyValue = DailyValue;
		stat.m_statTrackingEndTime = StatTrackingEndTime;

		m_stats.Add(stat);
	}
}
