using System.Collections.Generic;

// The player's base buildings (the vault is entity 2) as the ENTITY_INFO table describes their levels.
public class NrBaseEntityInfoManager
{
	private NrBaseEntityInfoManager()
	{
	}

	// the highest level the table has for the building (1 when it has no upgrade)
	public int GetBaseEntityMaxLevel(int entityType)
	{
		int maxLevel = 1;
		foreach (ENTITY_INFO info in NrTSingleton<NrBaseTableManager>.Instance.GetList<ENTITY_INFO>())
		{
			if (info.ENTITY_TYPE == entityType && info.LEVEL > maxLevel)
			{
				maxLevel = info.LEVEL;
			}
		}
		return maxLevel;
	}
}
