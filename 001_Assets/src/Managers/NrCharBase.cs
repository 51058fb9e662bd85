/*
 * Keeps one world character's ids, person data, movement and scene object. NrCharBase owns an
 * NkCharMove for the target and path, and an Nk3DChar for its GameObject. Position and active flag
 * live on the base class, so Reload3DModel can rebuild the scene object from them at any time.
 * NrCharObject and NrCharUser set their ids, type and step in their constructors, and the user
 * class adds guild, face, part, follow and sub-character data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum NrCharType
{
	NONE = 0,
	USER = 1,
	OBJECT = 2,
}

// The world-map mover of a character: path, target, speed, moving or not.
public class NkCharMove
{
	/// <summary>
	/// Points still to visit after the current target; each ProcessCharMove call takes the front
	/// point.
	/// </summary>
	private List<Vector3> m_kPath = new List<Vector3>();
	private Vector3 m_vTarget = Vector3.zero;
	private bool m_bMoving;
	private int m_nAutoMoveMapIndex;
	public float m_fSpeed;

	public Vector3 GetTargetPos() { return m_vTarget; }

	public void MoveTo(Vector3 target)
	{
		m_kPath.Clear();
		m_vTarget = target;
		m_bMoving = true;
	}

	public void ClearPath()
	{
		m_kPath.Clear();
	}

	public void AddPath(Vector3 pos)
	{
		m_kPath.Add(pos);
	}

	// moves on along the path: the target is the next point of it
	public void ProcessCharMove(bool bStart)
	{
		if (m_kPath.Count == 0)
		{
			return;
		}
		m_vTarget = m_kPath[0];
		m_kPath.RemoveAt(0);
		// A false bStart leaves the moving flag as it was, so stepping along the path never stops
		// a moving character.
		m_bMoving = bStart || m_bMoving;
	}

	// auto move to a cell (x, z) of a map
	public void AutoMoveTo(int mapIndex, short x, short z, bool bRun)
	{
		m_nAutoMoveMapIndex = mapIndex;
		MoveTo(new Vector3(x, 0f, z));
	}

	public void MoveStop(bool bArrived)
	{
		MoveStop(bArrived, true);
	}

	// bKeepPath false drops the rest of the path too
	public void MoveStop(bool bArrived, bool bKeepPath)
	{
		// The path is kept by default, so a later ProcessCharMove can resume from the next point.
		m_bMoving = false;
		if (!bKeepPath)
		{
			m_kPath.Clear();
		}
	}
}

// The scene object of a character (its 3D model).
public class Nk3DChar
{
	private GameObject m_goRoot;

	public Nk3DChar(string name)
	{
		// The new GameObject is named after the character, which is the name RefreshCharName also
		// writes.
		m_goRoot = new GameObject(name);
	}

	public GameObject GetRootGameObject() { return m_goRoot; }

	public void Release()
	{
		// The reference is set to null after destroying, so a second Release does nothing.
		if (m_goRoot != null)
		{
			UnityEngine.Object.Destroy(m_goRoot);
			m_goRoot = null;
		}
	}
}

// Ids of a character in the client: slot id, the server's char unique, world.
public class NkCharIDInfo
{
	public int m_nID;
	public int m_nCharUnique;
	public int m_nWorldID;
}

// A character of the game world.
public class NrCharBase
{
	public enum e3DCharStep
	{
		NONE,
		LOADING,
		READY,
		DIED,
	}

	protected NkCharIDInfo m_kIDInfo = new NkCharIDInfo();
	protected NrPersonInfoUser m_kPersonInfo = new NrPersonInfoUser();
	protected e3DCharStep m_e3DCharStep = e3DCharStep.NONE;
	protected long m_nCharState;
	protected string m_strChatText = string.Empty;
	protected bool m_bSitDown;
	protected bool m_bActive = true;
	protected NrCharType m_eCharType = NrCharType.USER;
	public NkCharMove m_kCharMove = new NkCharMove();
	public Nk3DChar m_k3DChar;

	public int GetID() { return m_kIDInfo.m_nID; }
	public short GetCharUnique() { return (short)m_kIDInfo.m_nCharUnique; }
	public NkCharIDInfo GetIDInfo() { return m_kIDInfo; }
	public NrPersonInfoUser GetPersonInfo() { return m_kPersonInfo; }
	public long GetPersonID() { return m_kPersonInfo.GetPersonID(); }
	public string GetCharName() { return m_kPersonInfo.GetCharName(); }
	public e3DCharStep Get3DCharStep() { return m_e3DCharStep; }

	public void SetCharState(long state) { m_nCharState = state; }
	public void SetCharState_ALL(long state) { m_nCharState = state; }
	/// <summary>
	/// This clears only the given bits: a state of 0b110 with 0b010 removed leaves 0b100.
	/// </summary>
	public void DelCharState(long state) { m_nCharState &= ~state; }

	public NrCharType GetCharType() { return m_eCharType; }

	public void SetPosition(Vector3 pos)
	{
		// The position is always stored in the person info, even with no scene object yet, and
		// Reload3DModel later places the new object there.
		m_kPersonInfo.SetCharPos(pos.x, pos.y, pos.z);
		if (IsReady3DModel())
		{
			m_k3DChar.GetRootGameObject().transform.position = pos;
		}
	}

	public bool IsReady3DModel()
	{
		return m_k3DChar != null && m_k3DChar.GetRootGameObject() != null;
	}

	// (re)makes the scene object at the person's position
	public void Reload3DModel()
	{
		if (m_k3DChar != null)
		{
			m_k3DChar.Release();
		}
		// Any old object is released first so only one GameObject exists per character; the stored
		// active flag is applied to the new one.
		m_k3DChar = new Nk3DChar(GetCharName());
		m_k3DChar.GetRootGameObject().transform.position = m_kPersonInfo.GetCharPos();
		m_k3DChar.GetRootGameObject().SetActive(m_bActive);
		m_e3DCharStep = e3DCharStep.READY;
	}

	public void Release3DModel()
	{
		if (m_k3DChar != null)
		{
			m_k3DChar.Release();
			m_k3DChar = null;
		}
		// The step becomes DIED even when there was no model to release.
		m_e3DCharStep = e3DCharStep.DIED;
	}

	public GameObject GetCharObject()
	{
		return IsReady3DModel() ? m_k3DChar.GetRootGameObject() : null;
	}

	public void SetActive(bool bActive)
	{
		// The flag is kept so a scene object made later by Reload3DModel starts with the same
		// visibility.
		m_bActive = bActive;
		if (IsReady3DModel())
		{
			m_k3DChar.GetRootGameObject().SetActive(bActive);
		}
	}

	public void SetSpeed(float speed) { m_kCharMove.m_fSpeed = speed; }

	public void MoveTo(Vector3 target)
	{
		// Any move ends sitting.
		m_bSitDown = false;
		m_kCharMove.MoveTo(target);
	}

	public void MoveTo(float x, float y, float z)
	{
		MoveTo(new Vector3(x, y, z));
	}

	// bRun false: the character walks there without the run animation
	public void MoveTo(float x, float y, float z, bool bRun)
	{
		MoveTo(new Vector3(x, y, z));
	}

	// jumps to start, then moves on to dest
	public void MoveToFast(Vector3 start, Vector3 dest)
	{
		// Setting the position first makes the move start from start and not from the old spot.
		SetPosition(start);
		MoveTo(dest);
	}

	public void SetLookAt(float x, float y, float z, bool bImmediate)
	{
		Vector3 pos = m_kPersonInfo.GetCharPos();
		// The direction is the raw offset from the stored position, not normalized: from (1,0,1)
		// toward (4,0,5) it is (3,0,4).
		m_kPersonInfo.SetDirection(x - pos.x, y - pos.y, z - pos.z);
	}

	public void SitDown(bool bSit, Vector3 lookAt)
	{
		// The one-argument MoveStop keeps the remaining path.
		m_kCharMove.MoveStop(true);
		m_bSitDown = bSit;
		SetLookAt(lookAt.x, lookAt.y, lookAt.z, true);
	}

	public void ClearReservedMoveTarget()
	{
		// This also drops the remaining path, but the current target is left as it was.
		m_kCharMove.MoveStop(false, false);
	}

	// the speech bubble text over the character
	public void MakeChatText(string text, bool bShow = true)
	{
		m_strChatText = bShow ? text : string.Empty;
	}
}

// An object character of the world (eco objects, monsters) of a character kind.
public class NrCharObject : NrCharBase
{
	private int m_nCharKind;

	public NrCharObject(int id, int charUnique, int charKind)
	{
		m_kIDInfo.m_nID = id;
		m_kIDInfo.m_nCharUnique = charUnique;
		m_nCharKind = charKind;
		m_eCharType = NrCharType.OBJECT;
		// The step is READY, but m_k3DChar stays null until Reload3DModel runs, so GetCharObject
		// returns null until then.
		m_e3DCharStep = e3DCharStep.READY;
	}

	public NrCharKindInfo GetCharKindInfo()
	{
		return NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(m_nCharKind);
	}

	public void MakeMonsterAnimation()
	{
		GameObject root = GetCharObject();
		// With no scene object or no Animator, nothing is triggered.
		Animator animator = root == null ? null : root.GetComponent<Animator>();
		if (animator != null)
		{
			animator.SetTrigger("Monster");
		}
	}
}

// A user character (the player's or another player's).
public class NrCharUser : NrCharBase
{
	private string m_strGuildName = string.Empty;
	private long m_nGuildPortraitID;
	private long m_nGuildID;

	public NrCharUser(int id, int charUnique)
	{
		m_kIDInfo.m_nID = id;
		m_kIDInfo.m_nCharUnique = charUnique;
		m_e3DCharStep = e3DCharStep.READY;
	}

	public void SetUserGuildName(string guildName, long guildPortraitID, long guildID)
	{
		m_strGuildName = guildName ?? string.Empty;
		m_nGuildPortraitID = guildPortraitID;
		m_nGuildID = guildID;
	}

	private int m_nFaceCharKind;
	private byte m_nFaceGrade;
	private object m_kPartInfo;
	private bool m_bPartReady;
	private long m_nFollowPersonID;
	private string m_strFollowName = string.Empty;
	private List<int> m_kSubCharKind = new List<int>();

	// the leader survivor the character shows as
	public void ChangeCharModel(int faceCharKind, byte faceGrade)
	{
		m_nFaceCharKind = faceCharKind;
		m_nFaceGrade = faceGrade;
		// With no scene object the face values are only stored for the next reload.
		if (IsReady3DModel())
		{
			Reload3DModel();
		}
	}

	public void SetClassChange(int charKind)
	{
		ChangeCharModel(charKind, m_nFaceGrade);
	}

	public void ChangeCharPartInfo(object partInfo, bool bReload, bool bReady)
	{
		m_kPartInfo = partInfo;
		m_bPartReady = bReady;
		if (bReload && IsReady3DModel())
		{
			Reload3DModel();
		}
	}

	public void SetReadyPartInfo()
	{
		m_bPartReady = true;
	}

	public void SetFollowCharPersonID(long personID, string name)
	{
		m_nFollowPersonID = personID;
		m_strFollowName = name ?? string.Empty;
	}

	public void SetSubCharKind(int charKind, int index)
	{
		// The list is padded with 0 up to the index: an empty list with index 2 becomes [0, 0,
		// charKind].
		while (m_kSubCharKind.Count <= index)
		{
			m_kSubCharKind.Add(0);
		}
		m_kSubCharKind[index] = charKind;
	}

	// the sub characters the server lists (one kind a slot, 0 = none)
	public void SetSubCharKindFromList(int charKind)
	{
		// This replaces the whole list with a single kind at index 0.
		m_kSubCharKind.Clear();
		m_kSubCharKind.Add(charKind);
	}

	public void DeleteSubChar(int index)
	{
		if (index >= 0 && index < m_kSubCharKind.Count)
		{
			// The slot is set to 0, not removed, so the indices of later slots stay the same; an
			// out-of-range index is ignored.
			m_kSubCharKind[index] = 0;
		}
	}

	public void DeleteSubCharAll()
	{
		m_kSubCharKind.Clear();
	}
}
