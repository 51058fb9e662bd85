using System.Collections;
using System.Collections.Generic;
using GAME;
using PROTOCOL.GAME;
using UnityEngine;

// Base swaps (GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY): the players trade places at once, the cinematics of the
// scene's BuildingVFX play one swap after the other.
public partial class TerritoryViewDlg_UGUI
{
	private Queue<GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY> m_baseSwapQueue = new Queue<GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY>();
	private GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY m_currentBaseSwap;

	// person 1 takes the base of person 2, who gets person 1's
	public void UpdatePlayerBases(GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY nfy)
	{
		WORLDMAP_TERRITORY_PLAYER_INFO player1 = GetPlayerInfoByPositionIndex(nfy.i32Person1Index);
		WORLDMAP_TERRITORY_PLAYER_INFO player2 = GetPlayerInfoByPositionIndex(nfy.i32Person2Index);
		m_players.Remove(nfy.i32Person1Index);
		m_players.Remove(nfy.i32Person2Index);
		m_enemyBaseCampIndices.Remove(nfy.i32Person1Index);
		m_enemyBaseCampIndices.Remove(nfy.i32Person2Index);
		if (m_playerBaseCampIndex == nfy.i32Person1Index || m_playerBaseCampIndex == nfy.i32Person2Index)
		{
			m_playerBaseCampIndex = -1;
		}
		if (null != player1)
		{
			player1.nPosIndex = nfy.i32Person2Index;
			InstantiateBaseCamp(player1);
		}
		if (null != player2)
		{
			player2.nPosIndex = nfy.i32Person1Index;
			InstantiateBaseCamp(player2);
		}
		m_baseSwapQueue.Enqueue(nfy);
		if (null == m_currentBaseSwap)
		{
			ServiceBaseSwapQueue();
		}
	}

	// plays the next queued swap
	public void ServiceBaseSwapQueue()
	{
		m_currentBaseSwap = (m_baseSwapQueue.Count > 0) ? m_baseSwapQueue.Dequeue() : null;
		GameObject effects = GameObject.Find("GlobalScripts");
		BuildingVFX vfx = (null != effects) ? effects.GetComponent<BuildingVFX>() : null;
		if (null == m_currentBaseSwap)
		{
			return;
		}
		if (null == vfx)
		{
			// no cinematics in the scene: just show the bases' new owners
			m_baseSwapQueue.Clear();
			m_currentBaseSwap = null;
			InfoReceived();
			return;
		}
		GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY nfy = m_currentBaseSwap;
		long me = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
		IEnumerator swap;
		if (nfy.i64Person1ID == me)
		{
			swap = vfx.DoWinBaseSwap(nfy, this);
		}
		else if (nfy.i64Person2ID == me)
		{
			swap = vfx.DoLoseBaseSwap(nfy.i32Person2Index, this);
		}
		else
		{
			swap = vfx.DoObserverBaseSwap(nfy, this);
		}
		vfx.StartCoroutine(PlayBaseSwap(nfy, swap));
	}

	// the win cinematic services the queue itself; the others are followed here
	private IEnumerator PlayBaseSwap(GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY nfy, IEnumerator swap)
	{
		yield return swap;
		if (m_currentBaseSwap == nfy)
		{
			ServiceBaseSwapQueue();
		}
	}

	public GameObject GetPersonTag(int baseIndex)
	{
		return GetBaseBuildingUI(baseIndex);
	}

	// puts a name tag on top of a building (scene units: the tags stand in the world, turned to the camera by UpdateTags)
	public void PositionObject(GameObject tag, TerritoryBuildingObject building)
	{
		if (null != tag && null != building)
		{
			tag.transform.position = building.m_pos * 0.01f + new Vector3(0.0f, building.m_dim.y * 0.01f, 0.0f);
		}
	}

	// the sphere of influence around a base (none for null)
	public void SetHomeBase(TerritoryBuildingObject building)
	{
		m_influenceSelect.Select(building);
	}

	public void EnableMapInputs(bool enable)
	{
		if (null != m_touchCamera)
		{
			m_touchCamera.EnableInputOutsideGUI(enable);
		}
	}

	// after a swap: the tags show the players of their new bases again, the sphere stands around the home base
	public void ValidateStartupPanels()
	{
		m_influenceSelect.Select(m_influenceSelect.GetHomeBase());
		foreach (int baseIndex in new List<int>(m_players.Keys))
		{
			UpdatePlayerTag(baseIndex);
		}
	}
}
