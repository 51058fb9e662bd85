using System.Collections.Generic;

// The "new" marks of the survivors: a survivor that levelled up is marked until its card is seen.
public class AlarmManager
{
	private static AlarmManager s_kInstance = null;

	private HashSet<long> m_kSolAlarm = new HashSet<long>();

	public static AlarmManager GetInstance()
	{
		if (s_kInstance == null)
		{
			s_kInstance = new AlarmManager();
		}
		return s_kInstance;
	}

	public void AddSolAlarm(long nSolID)
	{
		m_kSolAlarm.Add(nSolID);
	}
}
