using UnityEngine;
using UnityEngine.Events;
using QuestSystem;

public class PerspTouchCameraEvent : UnityEvent<PerspTouch> {
	//unity event class wrapping
}

public class PerspTouch {

	public Vector3 position;	// model position, not projected onto the screen like raycast hit position
	public CandidateCallback callback;
	/// <summary>
	/// Untyped payload, so listeners must cast it to the type they expect.
	/// </summary>
	public object obj;
	
	public AttachPointType vehicleType;
	public bool sendReward;

	public delegate void CandidateCallback(object obj);
}
