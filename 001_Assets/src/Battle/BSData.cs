// One active effect of a skill on a character (a slot of BattleCharSkillHandler).
public class BSData
{
	public short m_nBUID;
	public int m_nSkillUnique;
	public NkBattleChar m_pCaster;
	public NkBattleChar m_pTarget;
	public ABILITY_STAT m_pStatParam;
	public ABILITY_STAT m_pParamBehavior;
	public int m_nTurnCountdown;
	public int m_nUsedTurnCountdown;
	public float m_fUsedValue;

	/// <summary>
	/// Clears every field back to zero or null, emptying the slot.
	/// </summary>
	public void Init()
	{
		m_nBUID = 0;
		m_nSkillUnique = 0;
		m_pCaster = null;
		m_pTarget = null;
		m_pStatParam = null;
		m_pParamBehavior = null;
		m_nTurnCountdown = 0;
		m_nUsedTurnCountdown = 0;
		m_fUsedValue = 0f;
	}

	/// <summary>
	/// Sets up the slot for a new effect: one stat object fills both m_pStatParam and
	/// m_pParamBehavior, and both countdowns start at turnCount. m_fUsedValue is left untouched, so
	/// only Init clears it.
	/// </summary>
	public void Set(short buid, int skillUnique, NkBattleChar caster, NkBattleChar target, ABILITY_STAT stat, int turnCount)
	{
		m_nBUID = buid;
		m_nSkillUnique = skillUnique;
		m_pCaster = caster;
		m_pTarget = target;
		m_pStatParam = stat;
		m_pParamBehavior = stat;
		m_nTurnCountdown = turnCount;
		m_nUsedTurnCountdown = turnCount;
	}
}
