using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fields are never set in code; wire them on the Promotion_success prefab.
/// </summary>
public class PromotionSuccessDlg_Controls : MonoBehaviour 
{
    public Text m_txtHeader;
    public Text m_txtUnlocked;

    public Button m_btnClose;
    public Text m_txtSkillName;
    public Text m_txtSkillDesc;
    public Text m_lblTapAnywhere;

    // Use this for initialization
    void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
