/*
 * Holds inspector-set references for a character selector panel: its close and sort buttons, its
 * labels, two item templates, and colors for lit and unlit rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectorDlg_Controls : MonoBehaviour
{
    public Button m_btnClose;
    public Button m_btnCycleSortType;

    public Text m_lblSortBy;
    public Text m_txtHeader;
    public Text m_txtSelectedSortType;

    public GameObject m_goCharacterTemplate;
    public GameObject m_goCharacterShardTemplate;

    public Color m_clrRankOn;
    public Color m_clrRankOff;

    // Use this for initialization
    void Start ()
    {
        
    }

    // Update is called once per frame
    void Update ()
    {
        
    }
}
