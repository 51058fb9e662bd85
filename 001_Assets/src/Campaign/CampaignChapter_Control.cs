/*
 * Holds inspector references to a chapter's previous, next and locked-next buttons and its number,
 * name and description texts; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CampaignChapter_Control : MonoBehaviour 
{
	public DalvovioButton m_btnPrev;
	public DalvovioButton m_btnNext;

	public DalvovioButton m_btnNextLocked;
	
	public Text m_txtChapterNumber;
	public Text m_txtChapterName;
	public Text m_txtChapterDescription;

	void Start()
	{
	}

	void Update()
	{
	}
}
