/*
 * Prefab component for one cloned reward bracket row.
 */
using UnityEngine;
using UnityEngine.UI;
using GAME;

public class LeaderboardRewardsTemplate : MonoBehaviour
{
	public GameObject[] m_objSpoils;
	public Text m_txtRank;

	void Start ()
	{	
	}

	void Update ()
	{	
	}
}
