using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// References set in the Inspector for the character-obtained dialog; Start and Update do nothing.
/// </summary>
public class CharacterObtainedDlg_Controls : MonoBehaviour 
{
	public Text			m_lblNewRecruit = null;		// new recruit header
	public Text			m_lblExitButton = null;		// Exit

	public Text			m_txtCharacterName = null;  // Character Name
	public Text			m_txtCharacterClass = null; // Character Class
	public Text			m_txtCharacterQuote = null; // Character Profile

	public Button		m_btnExit = null;			// Exit
	public GameObject	m_goRank = null;			// Character Rank

	public RectTransform m_rectTouch = null;		// screen touch event;

	void Start () 
	{
	}
	
	void Update () 
	{
	}
}
