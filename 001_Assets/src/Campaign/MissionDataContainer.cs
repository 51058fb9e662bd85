/*
 * Reads the campaign table into Mission, Chapter and Category objects the first time
 * MissionDataInstance is used. CampaignData then finds a mission by three zero-based positions:
 * the category in file order, the chapter slot in the category line, and the mission slot in the
 * chapter line. Names link the lines while parsing, so a chapter must come after its missions and
 * a category after its chapters; a name that does not resolve leaves a null slot.
 * CategoryDifficultyValue lets the several difficulty enums compare by integer value, and
 * MissionFloor derives an enemy count and a main type from the floor's enemy list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// A category's difficulty; the screens compare it with their own difficulty enums.
public struct CategoryDifficultyValue
{
	private readonly int m_value;

	public CategoryDifficultyValue(int value)
	{
		m_value = value;
	}

	public bool IsHard
	{
		// Any nonzero value counts as hard, not only 1.
		get { return m_value != 0; }
	}

	/// <summary>
	/// The enums convert by integer value, so MissionDifficulty.Hard equals
	/// SCAVENGE_CATEGORY_TYPE.SCAT_CHALLENGE, since both are 1.
	/// </summary>
	public static implicit operator CategoryDifficultyValue(MissionDifficulty value) { return new CategoryDifficultyValue((int)value); }
	public static implicit operator CategoryDifficultyValue(SCAVENGE_CATEGORY_TYPE value) { return new CategoryDifficultyValue((int)value); }
	public static implicit operator CategoryDifficultyValue(CategoryInfo.CategoryDifficulty value) { return new CategoryDifficultyValue((int)value); }
	/// <summary>
	/// The integer is cast unchecked, so a value outside Category_Type still converts.
	/// </summary>
	public static explicit operator Category_Type(CategoryDifficultyValue value) { return (Category_Type)value.m_value; }

	public static bool operator ==(CategoryDifficultyValue a, CategoryDifficultyValue b) { return a.m_value == b.m_value; }
	public static bool operator !=(CategoryDifficultyValue a, CategoryDifficultyValue b) { return a.m_value != b.m_value; }

	public override bool Equals(object obj)
	{
		return obj is CategoryDifficultyValue && ((CategoryDifficultyValue)obj).m_value == m_value;
	}

	public override int GetHashCode()
	{
		// The value itself, which keeps it consistent with Equals.
		return m_value;
	}
}

// The enemy side of a mission.
public class MissionFloor
{
	public int m_squadPower;
	public int m_hardSquadPower;
	public int m_rps;
	public int[] m_enemyRPS = new int[0];

	public int CalculateEnemyCount()
	{
		return m_enemyRPS.Length;
	}

	// The type most of the enemies have; the floor's own type when it has none.
	public GAME.eCharRPSType CalculateRPS()
	{
		Dictionary<int, int> counts = new Dictionary<int, int>();
		// Ties go to the type that reached the top count first, because only a strictly larger
		// count replaces it: {2, 1, 1, 2} gives 1. An empty list returns m_rps.
		int best = m_rps;
		int bestCount = 0;
		foreach (int rps in m_enemyRPS)
		{
			int count;
			counts.TryGetValue(rps, out count);
			counts[rps] = ++count;
			if (count > bestCount)
			{
				best = rps;
				bestCount = count;
			}
		}
		return (GAME.eCharRPSType)best;
	}
}

public class MissionFloorRef
{
	public MissionFloor m_floor = new MissionFloor();
}

public class Mission
{
	public string m_name;
	public string m_tkName;
	public string m_tkHeader;
	public string m_tkDesc;
	public int m_energyCost;
	public int m_hardEnergyCost;
	public string m_bgImage;
	public string m_patchImg;
	public int m_plateLayoutID;
	public MissionFloorRef m_floor = new MissionFloorRef();

	// the mission's name text key and energy cost as the mission lists name them
	public string MISSION_TEXT
	{
		get { return m_tkName; }
	}

	public int ENERGY
	{
		get { return m_energyCost; }
	}

	// the mission's place in the table: the index of its art in the campaign atlas
	public int MISSION_ART_POSITION { get; set; }

	// the mission's stage in its chapter, 1 for the first
	public int MISSION_LEVEL { get; set; }
}

public class MissionRef
{
	public Mission m_mission;
}

public class Chapter
{
	public string m_name;
	public string m_tkName;
	public string m_tkDesc;
	public MissionRef[] m_missions = new MissionRef[0];
}

public class ChapterRef
{
	public Chapter m_chapter;
}

public class Category
{
	public string m_name;
	public string m_tkName;
	public CategoryDifficultyValue m_categoryDifficulty;
	public ChapterRef[] m_chapters = new ChapterRef[0];

	public Chapter GetChapterInfo(int chapterID)
	{
		// Null for an out-of-range id and for a slot whose chapter name did not resolve.
		if (chapterID < 0 || chapterID >= m_chapters.Length)
			return null;
		return m_chapters[chapterID].m_chapter;
	}
}

public class CampaignData
{
	public List<Category> m_categories = new List<Category>();

	public Category GetCategoryInfo(int categoryID)
	{
		if (categoryID < 0 || categoryID >= m_categories.Count)
			return null;
		return m_categories[categoryID];
	}

	public Chapter GetChapterInfo(int categoryID, int chapterID)
	{
		Category category = GetCategoryInfo(categoryID);
		return category == null ? null : category.GetChapterInfo(chapterID);
	}

	public Mission GetMissionInfo(int categoryID, int chapterID, int missionID)
	{
		Chapter chapter = GetChapterInfo(categoryID, chapterID);
		// The mission slot itself may also hold null, for a '-' or an unknown name.
		if (chapter == null || missionID < 0 || missionID >= chapter.m_missions.Length)
			return null;
		return chapter.m_missions[missionID].m_mission;
	}
}

// The campaign table (Resources/TableData/CAMPAIGN): lines of tab-separated fields, '#' starts a comment.
//   MISSION  name tkName tkHeader tkDesc energy hardEnergy bgImage patchImg squadPower hardSquadPower rps enemyRPS(a,b,..) plateLayoutID
//   CHAPTER  name tkName tkDesc missionNames(a,b,..; "-" = empty slot)
//   CATEGORY name tkName difficulty(0 normal, 1 hard) chapterNames(a,b,..)
// Categories are numbered in the order they are written.
public class MissionDataContainer
{
	private static MissionDataContainer s_instance;

	public CampaignData m_campaign = new CampaignData();
	public Dictionary<string, Mission> m_missionsMap = new Dictionary<string, Mission>();
	private Dictionary<string, Chapter> m_chaptersMap = new Dictionary<string, Chapter>();

	public static MissionDataContainer MissionDataInstance
	{
		get
		{
			if (s_instance == null)
			{
				// s_instance is set only after Parse returns, so a parse exception leaves it null
				// and the next access tries again; a missing asset caches an empty container.
				MissionDataContainer container = new MissionDataContainer();
				TextAsset asset = Resources.Load<TextAsset>("TableData/CAMPAIGN");
				if (asset != null)
					container.Parse(asset.text);
				s_instance = container;
			}
			return s_instance;
		}
	}

	public void Parse(string text)
	{
		foreach (string rawLine in text.Split('\n'))
		{
			// Splitting on '\n' and trimming '\r' reads files with either line ending; only a '#'
			// in the first column marks a comment.
			string line = rawLine.TrimEnd('\r');
			if (line.Trim().Length == 0 || line.StartsWith("#"))
				continue;

			// A line with fewer fields than its kind needs throws IndexOutOfRangeException, and a
			// non-numeric number field throws FormatException.
			string[] f = line.Split('\t');
			switch (f[0])
			{
			case "MISSION":
				{
					Mission mission = new Mission();
					mission.m_name = f[1];
					mission.m_tkName = f[2];
					mission.m_tkHeader = f[3];
					mission.m_tkDesc = f[4];
					mission.m_energyCost = int.Parse(f[5]);
					mission.m_hardEnergyCost = int.Parse(f[6]);
					mission.m_bgImage = f[7];
					mission.m_patchImg = f[8];
					mission.m_floor.m_floor.m_squadPower = int.Parse(f[9]);
					mission.m_floor.m_floor.m_hardSquadPower = int.Parse(f[10]);
					mission.m_floor.m_floor.m_rps = int.Parse(f[11]);
					mission.m_floor.m_floor.m_enemyRPS = ParseInts(f[12]);
					mission.m_plateLayoutID = int.Parse(f[13]);
					// The count of distinct mission names read so far, so the first mission gets
					// 0; a repeated name replaces the earlier entry and the mission after it gets
					// the same number.
					mission.MISSION_ART_POSITION = m_missionsMap.Count;
					m_missionsMap[mission.m_name] = mission;
				}
				break;

			case "CHAPTER":
				{
					Chapter chapter = new Chapter();
					chapter.m_name = f[1];
					chapter.m_tkName = f[2];
					chapter.m_tkDesc = f[3];
					string[] names = f[4].Split(',');
					chapter.m_missions = new MissionRef[names.Length];
					for (int i = 0; i < names.Length; ++i)
					{
						chapter.m_missions[i] = new MissionRef();
						Mission mission;
						// An empty slot keeps its position: 'm1,-,m3' puts m3 at index 2 with
						// MISSION_LEVEL 3, and a mission listed in two chapters keeps the later
						// chapter's level.
						if (m_missionsMap.TryGetValue(names[i].Trim(), out mission))
						{
							chapter.m_missions[i].m_mission = mission;
							mission.MISSION_LEVEL = i + 1;
						}
					}
					m_chaptersMap[chapter.m_name] = chapter;
				}
				break;

			case "CATEGORY":
				{
					Category category = new Category();
					category.m_name = f[1];
					category.m_tkName = f[2];
					// Stored as read: 0 is normal and any other value reads as hard.
					category.m_categoryDifficulty = new CategoryDifficultyValue(int.Parse(f[3]));
					string[] names = f[4].Split(',');
					category.m_chapters = new ChapterRef[names.Length];
					for (int i = 0; i < names.Length; ++i)
					{
						category.m_chapters[i] = new ChapterRef();
						Chapter chapter;
						if (m_chaptersMap.TryGetValue(names[i].Trim(), out chapter))
							category.m_chapters[i].m_chapter = chapter;
					}
					m_campaign.m_categories.Add(category);
				}
				break;

			default:
				throw new FormatException("CAMPAIGN: unknown line kind " + f[0]);
			}
		}
	}

	private static int[] ParseInts(string field)
	{
		// A blank field gives no enemies; '1, 2,3' gives {1, 2, 3}, and an empty element such as
		// '1,,2' throws.
		if (field.Trim().Length == 0)
			return new int[0];
		string[] parts = field.Split(',');
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; ++i)
			values[i] = int.Parse(parts[i].Trim());
		return values;
	}
}
