using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Holds the prefab's references. Both item templates stay inactive and are only cloned.
/// </summary>
public class GearItemSelectorDlg_Controls : MonoBehaviour
{
    public Button m_btnClose;
    public Text m_lblHeader;

    public GameObject m_goItemTemplate;
    public GameObject m_goItemTemplateNotOwned;

    public GameObject m_goItemRemove;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
