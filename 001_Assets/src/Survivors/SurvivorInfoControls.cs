/*
 * Exposes inspector fields for a portrait, power, class and rank images, a level text and a new
 * marker; it has no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;


public class SurvivorInfoControls : MonoBehaviour {

	public RawImage imgPortrait;
	public Image imgPower;
	public Image imgClass;
	public Image imgRank;
	public Text txtLevel;
	public GameObject goNew;
	
	void Start()
	{
		
	}
	
	void Update ()
	{
		
	}
}
