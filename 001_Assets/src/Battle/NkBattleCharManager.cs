using System.Collections.Generic;

// Every character of the running battle, by battle unique id (BUID).
public class NkBattleCharManager : NrTSingleton<NkBattleCharManager>
{
	private List<NkBattleChar> m_kChars = new List<NkBattleChar>();

	private NkBattleCharManager()
	{
	}

	public void AddChar(NkBattleChar battleChar)
	{
		m_kChars.RemoveAll(c => c.GetBUID() == battleChar.GetBUID());
		m_kChars.Add(battleChar);
	}

	public NkBattleChar GetCharByBUID(short buid)
	{
		return m_kChars.Find(c => c.GetBUID() == buid);
	}

	// the side's characters in the order they were placed
	public List<NkBattleChar> GetChars(eBATTLE_ALLY ally)
	{
		return m_kChars.FindAll(c => c.Ally == ally);
	}

	public NkBattleChar[] GetCharArray()
	{
		return m_kChars.ToArray();
	}

	public List<NkBattleChar> GetAllyCharList(int ally)
	{
		return GetChars((eBATTLE_ALLY)ally);
	}

	// a wave is cleared: its dead characters leave the battle
	public void DeleteDeadChar()
	{
		m_kChars.RemoveAll(c => c.IsDead());
	}

	public void DeleteAll()
	{
		m_kChars.Clear();
	}
}
