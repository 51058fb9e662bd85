using System.Collections.Generic;
using TsLibs;

// The BASE_BATTLE_PLATE table: battle plates (buff/debuff cells) of each plate layout, the skill unique of each grid cell.
public class BASE_BATTLE_PLATE_Manager : NrTableBase
{
	private Dictionary<short, Dictionary<short, int>> m_kLayouts = new Dictionary<short, Dictionary<short, int>>();

	private static BASE_BATTLE_PLATE_Manager s_kInstance = null;

	private BASE_BATTLE_PLATE_Manager(string strFilePath)
		: base(strFilePath)
	{
	}

	public static BASE_BATTLE_PLATE_Manager GetInstance()
	{
		if (s_kInstance == null)
		{
			s_kInstance = new BASE_BATTLE_PLATE_Manager(CDefinePath.BASE_BATTLE_PLATE_URL);
		}
		return s_kInstance;
	}

	// grid cell -> plate skill unique; empty for a layout the table does not have
	public Dictionary<short, int> GetPlateLayout(short layoutID)
	{
		Dictionary<short, int> layout;
		if (!m_kLayouts.TryGetValue(layoutID, out layout))
		{
			layout = new Dictionary<short, int>();
		}
		return layout;
	}

	public override bool ParseDataFromNDT(TsDataReader dr)
	{
		m_kLayouts.Clear();
		foreach (TsDataReader.Row row in dr)
		{
			short layoutID = (short)row.getInt("LAYOUT_ID");
			Dictionary<short, int> layout;
			if (!m_kLayouts.TryGetValue(layoutID, out layout))
			{
				layout = new Dictionary<short, int>();
				m_kLayouts[layoutID] = layout;
			}
			layout[(short)row.getInt("GRID_POS")] = row.getInt("SKILL_UNIQUE");
		}
		return true;
	}
}
