using System.Collections.Generic;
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

// Loads the 3D model of a survivor for the survivor screens; one model is shown at a time. The model's bundle comes
// in later (the next frame), as the bundle service delivers it.
public static class SurvivorHelper
{
	public delegate void funcLoadSurvivorCallBack(GameObject loadedSurvivorObj, SurvivorPositioningSetCharInfo setCharInfo);

	private class Request
	{
		public string m_strBundlePath;
		public SurvivorPositioningSetCharInfo m_setCharInfo;
		public funcLoadSurvivorCallBack m_callback;
	}

	private static List<Request> s_pending = new List<Request>();
	private static GameObject s_goLoader = null;
	private static GameObject s_lastSurvivor = null;
	private static int s_nNextObjectID = 1;

	// bundlePath: "char/player/<bundle>" or "characters/<bundle>"
	public static void RequestLoadSurvivor(string bundlePath, SurvivorPositioningSetCharInfo setCharInfo, funcLoadSurvivorCallBack callback)
	{
		Request request = new Request();
		request.m_strBundlePath = bundlePath;
		request.m_setCharInfo = setCharInfo;
		request.m_callback = callback;
		s_pending.Add(request);
		if (s_goLoader == null)
		{
			s_goLoader = new GameObject("SurvivorLoader");
			Object.DontDestroyOnLoad(s_goLoader);
			s_goLoader.AddComponent<SurvivorLoader>();
		}
	}

	// charFile: the bundle path of the char kind ("characters/<bundle>")
	public static void RequestLoadSurvivorByCharKind(string charFile, SurvivorPositioningSetCharInfo setCharInfo, funcLoadSurvivorCallBack callback)
	{
		RequestLoadSurvivor(charFile, setCharInfo, callback);
	}

	// the model of a char kind at a rank, for a screen that shows it in its own viewer
	public static void RequestLoadSurvivorByCharKind(int charKind, byte rank, long solID, funcLoadSurvivorCallBack callback)
	{
		NrCharKindInfo info = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(charKind);
		if (info == null)
		{
			return;
		}
		SurvivorPositioningSetCharInfo setCharInfo = new SurvivorPositioningSetCharInfo();
		setCharInfo.m_goCharRoot = new GameObject(charKind.ToString());
		setCharInfo.m_CharKind = charKind;
		setCharInfo.m_SolGrade = rank;
		setCharInfo.m_SolID = solID;
		string bundlePath = (info.IsATB(1L) ? "Char/Player/" : "characters/") + info.GetBundlePath();
		RequestLoadSurvivorByCharKind(bundlePath.ToLower(), setCharInfo, callback);
	}

	public static void UnloadLastSurvivor()
	{
		if (s_lastSurvivor != null)
		{
			Object.Destroy(s_lastSurvivor);
		}
		s_lastSurvivor = null;
	}

	// the bundles that came in: put each model under its root and hand it to the screen
	public static void DeliverPending()
	{
		Request[] requests = s_pending.ToArray();
		s_pending.Clear();
		foreach (Request request in requests)
		{
			if (request.m_setCharInfo.m_goCharRoot == null)
			{
				continue;
			}
			UnloadLastSurvivor();
			TsBundle.ResourceItem item = new TsBundle.ResourceItem(request.m_strBundlePath, typeof(GameObject));
			GameObject prefab = item.mainAsset as GameObject;
			GameObject survivor = (prefab != null) ? (GameObject)Object.Instantiate(prefab) : new GameObject(request.m_strBundlePath);
			survivor.transform.parent = request.m_setCharInfo.m_goCharRoot.transform;
			survivor.transform.localPosition = Vector3.zero;
			request.m_setCharInfo.m_nObjectid = s_nNextObjectID++;
			s_lastSurvivor = survivor;
			if (request.m_callback != null)
			{
				request.m_callback(survivor, request.m_setCharInfo);
			}
		}
	}
}

// Hands the loaded survivor models to the screens once a frame.
public class SurvivorLoader : MonoBehaviour
{
	private void Update()
	{
		SurvivorHelper.DeliverPending();
	}
}
