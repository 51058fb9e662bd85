using UnityEngine;

// Where a survivor model loaded for a screen goes, and whose it is.
public class SurvivorPositioningSetCharInfo
{
	public GameObject m_goCharRoot;
	public long m_SolID;
	public long m_FriendPersonID;
	public int m_FriendCharKind;
	public int m_CharKind;
	public int m_SolGrade;
	public int m_nObjectid;

	// forget the root the model was loaded under (the screen keeps only whose model it shows)
	public void Init()
	{
		m_goCharRoot = null;
	}
}

// Loads the 3D model of a survivor for the survivor screens; one model is shown at a time.
public static class SurvivorHelper
{
	public delegate void funcLoadSurvivorCallBack(GameObject loadedSurvivorObj, SurvivorPositioningSetCharInfo setCharInfo);

	private static GameObject s_lastSurvivor = null;
	private static int s_nNextObjectID = 1;

	// bundlePath: "char/player/<bundle>" or "characters/<bundle>"
	public static void RequestLoadSurvivor(string bundlePath, SurvivorPositioningSetCharInfo setCharInfo, funcLoadSurvivorCallBack callback)
	{
		UnloadLastSurvivor();
		TsBundle.ResourceItem item = new TsBundle.ResourceItem(bundlePath, typeof(GameObject));
		GameObject prefab = item.mainAsset as GameObject;
		GameObject survivor = (prefab != null) ? (GameObject)Object.Instantiate(prefab) : new GameObject(bundlePath);
		if (setCharInfo.m_goCharRoot != null)
		{
			survivor.transform.parent = setCharInfo.m_goCharRoot.transform;
			survivor.transform.localPosition = Vector3.zero;
		}
		setCharInfo.m_nObjectid = s_nNextObjectID++;
		s_lastSurvivor = survivor;
		if (callback != null)
		{
			callback(survivor, setCharInfo);
		}
	}

	// charFile: the bundle path of the char kind ("characters/<bundle>")
	public static void RequestLoadSurvivorByCharKind(string charFile, SurvivorPositioningSetCharInfo setCharInfo, funcLoadSurvivorCallBack callback)
	{
		RequestLoadSurvivor(charFile, setCharInfo, callback);
	}

	public static void UnloadLastSurvivor()
	{
		if (s_lastSurvivor != null)
		{
			Object.Destroy(s_lastSurvivor);
		}
		s_lastSurvivor = null;
	}
}
