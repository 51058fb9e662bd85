using System.Collections;
using System.Collections.Generic;
using QuestSystem;
using UnityEngine;

// The reward vehicles on the map (GS_REWARD_VEHICLE_INFO_ACK after entering, GS_REWARD_VEHICLE_NFY when more come):
// the scene's MovingReward of each vehicle type shows as many as the server says are out.
public partial class TerritoryViewDlg_UGUI
{
	private Dictionary<AttachPointType, int> m_rewardVehicles = new Dictionary<AttachPointType, int>();
	private bool m_rewardVehicleInfoReceived = false;

	// the first count after entering the district sets the vehicles out
	public bool ExpectingRewardVehicleInfoAck()
	{
		return !m_rewardVehicleInfoReceived;
	}

	public void ReceivedRewardVehicleInfoAck()
	{
		m_rewardVehicleInfoReceived = true;
	}

	public void SetCurrentActiveVehicles(AttachPointType type, int count, bool panToVehicle)
	{
		m_rewardVehicles[type] = Mathf.Max(0, count);
		ShowRewardVehicles(type);
	}

	public void InstantiateRewardVehicle(AttachPointType type, int delta, bool panToVehicle)
	{
		int count;
		m_rewardVehicles.TryGetValue(type, out count);
		SetCurrentActiveVehicles(type, count + delta, panToVehicle);
	}

	public int GetRewardVehicleCount(AttachPointType type)
	{
		int count;
		return m_rewardVehicles.TryGetValue(type, out count) ? count : 0;
	}

	private void ShowRewardVehicles(AttachPointType type)
	{
		GameObject vehicles = GameObject.Find("vehicles");
		if (null == vehicles)
		{
			return;
		}
		foreach (MovingReward reward in vehicles.GetComponentsInChildren<MovingReward>())
		{
			if (reward.GetAttachPointType() == type)
			{
				reward.StartCoroutine(ShowRewardVehiclesWhenReady(reward, type));
			}
		}
	}

	// the vehicles are made once the map is built
	private IEnumerator ShowRewardVehiclesWhenReady(MovingReward reward, AttachPointType type)
	{
		while (!reward.IsValid())
		{
			yield return null;
		}
		reward.SetNumberOfVisibleVehicles(GetRewardVehicleCount(type));
	}
}
