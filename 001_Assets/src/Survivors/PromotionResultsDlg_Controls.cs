using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fields are never set in code; wire them on the panel prefab.
/// </summary>
public class PromotionResultsDlg_Controls : MonoBehaviour 
{
	public Button m_btnClose;

    public Text m_txtCharacterName;

    public Text m_lblPromotedTo;
    public Text m_lblRank;
    public Text m_txtRank;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
