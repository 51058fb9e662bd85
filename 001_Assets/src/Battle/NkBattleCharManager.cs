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

	public void DeleteChar(NkBattleChar battleChar)
	{
		battleChar.Get3DChar().Release();
		m_kChars.Remove(battleChar);
	}

	// a wave is cleared: its dead characters leave the battle
	public void DeleteDeadChar()
	{
		foreach (NkBattleChar battleChar in m_kChars.FindAll(c => c.IsDead))
		{
			battleChar.Get3DChar().Release();
		}
		m_kChars.RemoveAll(c => c.IsDead);
	}

	// the turn's start effects wait for the HUD's turn banner; hits wait for them
	public bool NeedsTurnVFX;

	// the banner is gone: the hits that waited are shown
	public void ShowTurnVFX()
	{
		NeedsTurnVFX = false;
		Battle.BATTLE.HitText.PlayQueuedHits();
	}

	public void DeleteAll()
	{
		foreach (NkBattleChar battleChar in m_kChars)
		{
			battleChar.Get3DChar().Release();
		}
		m_kChars.Clear();
	}
}
