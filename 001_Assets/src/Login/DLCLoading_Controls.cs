/*
 * Holds inspector references to the download screen's percentage text, label text and progress
 * slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class DLCLoading_Controls : MonoBehaviour 
{
    public Text m_txtLoadingPercentage;
    public Text m_txtLoadingLabel;
    public Slider m_sliderLoading;

	void Start () 
    {
	
	}
	
	void Update () 
    {
	    
	}

}
