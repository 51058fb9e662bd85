/*
 * Stores a trigger GameObject reference behind a get/set property; its lifecycle methods are
 * empty.
 */
using UnityEngine;

public class BoxColliderTriggerContainer : MonoBehaviour 
{
	private GameObject m_TriggerObject = null;
	public GameObject colliderTrigger{
		get{ return m_TriggerObject;	}
		set{ m_TriggerObject = value;	}
	}
	void Start () {
	
	}
	
	void Awake () {
	
	}
	void Update () {
	

	}

}
