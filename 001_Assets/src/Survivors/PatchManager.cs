using System.Collections.Generic;

// The survivors' patches: what each patch is (the PATCH_INFO table), the player's collection (filled by
// GS_PLAYER_PATCH_GET_ACK) and which soldier wears each patch (kept by the patch-set acks).
public class PatchManager
{
	private Dictionary<int, PLAYER_PATCH_INFO> m_dicPlayerPatch = new Dictionary<int, PLAYER_PATCH_INFO>();
	private Dictionary<int, long> m_dicEquipped = new Dictionary<int, long>();

	private PatchManager()
	{
	}

	public List<PATCH_INFO> GetPatchList()
	{
		List<PATCH_INFO> list = NrTSingleton<NrBaseTableManager>.Instance.GetList<PATCH_INFO>();
		list.Sort(delegate(PATCH_INFO a, PATCH_INFO b) { return a.PATCH_ID.CompareTo(b.PATCH_ID); });
		return list;
	}

	public PATCH_INFO GetPatchInfo(int patchID)
	{
		return NrTSingleton<NrBaseTableManager>.Instance.GetData<PATCH_INFO>(patchID.ToString());
	}

	public void AddPlayerPatchInfo(PLAYER_PATCH_INFO info)
	{
		m_dicPlayerPatch[info.i32PatchID] = info;
	}

	// null when the player does not own the patch
	public PLAYER_PATCH_INFO GetPlayerPatchInfo(int patchID)
	{
		PLAYER_PATCH_INFO info;
		if (m_dicPlayerPatch.TryGetValue(patchID, out info))
		{
			return info;
		}
		return null;
	}

	public void SetPatchEquipped(long solID, int patchID)
	{
		if (patchID <= 0)
		{
			return;
		}
		m_dicEquipped[patchID] = solID;
	}

	public void UnequipPatch(int patchID)
	{
		m_dicEquipped.Remove(patchID);
	}

	public bool PatchEquipped(int patchID)
	{
		return m_dicEquipped.ContainsKey(patchID);
	}

	// 0 when no soldier wears the patch
	public long GetEquippedSoldier(int patchID)
	{
		long solID;
		if (m_dicEquipped.TryGetValue(patchID, out solID))
		{
			return solID;
		}
		return 0L;
	}
}
