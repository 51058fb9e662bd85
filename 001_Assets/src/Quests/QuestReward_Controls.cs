using UnityEngine;
using UnityEngine.UI;
using UnitySlots;

/// <summary>
/// Inspector reference to the root object of the spoil rewards animation.
/// </summary>
public class QuestReward_Controls : MonoBehaviour {

	public GameObject m_rootSpoilRewardsAnimator;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
