using UnityEngine;
using UnityEngine.UI;
using UnitySlots;

/// <summary>
/// Inspector references for the base-changed banner and its three variant objects.
/// </summary>
public class BaseChangedDlg_Controls : MonoBehaviour {
	public Animator m_introAnimator;
	public GameObject m_objBaseLost;
	public GameObject m_objBaseSwap;
	public GameObject m_objEmptyBase;
	public Text m_txtHeader;
	public Text m_txtDesc;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
