/*
 * Reports the end of the reward animation through a callback, passing true; with no callback set,
 * nothing happens.
 */
using UnityEngine;


public class SpoilsAnimation_Controls : MonoBehaviour {

	public delegate void SpoilsAnimationCallback(bool enableExit);
	
	public SpoilsAnimationCallback m_rewardAnimationCallback;
	
	void Start()
	{
		
	}
	
	void Update ()
	{
		
	}
	
	void TriggerEndOfRewardAnimation()
	{
		if(m_rewardAnimationCallback != null)
			m_rewardAnimationCallback(true);
	}
}
