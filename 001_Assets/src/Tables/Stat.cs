/// <summary>
/// Holds one stat's id, trigger parameters, tracking end time and daily value.
/// </summary>
public class Stat
{
public long m_statId;
public long m_triggerParam0;
public long m_triggerParam1;
public long m_statTrackingEndTime; 
public long m_dailyValue;
}
