/*
 * Shows the PvP accolades dialog, with one row per accolade. InitializeComponent loads the panel
 * prefab and the sprites. SetComponent finds the close button and the two row templates by child
 * name and hides the templates. SetAccolades then clones a template for indices 1 to 13, fills in
 * each row's text and icon, and sets up the horizontal scroll fades. SetComponent must run before
 * SetAccolades, because SetAccolades clones the templates it stores and parents the clones under
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

public class PVP_AccoladesDlg_UGUI : Form_UGUI
{
	private Button m_btnClose;
	private GameObject m_goEarnedTemplate;
	private GameObject m_goLockedTemplate;

	private SpriteManager m_spriteManager = new SpriteManager();

	public PVP_AccoladesDlg_UGUI()
	{
	}

	public override void InitializeComponent()
	{
		this.InstantiatePanel("Mobile/DLG_UGUI/PvP/Accolades", FormLayer_UGUI.MAIN);

		m_spriteManager.LoadSprites(null);
	}

	public override void SetComponent()
	{
		// Passing true includes inactive children, so the templates are found even if the prefab
		// stores them disabled.
		Transform[] componentsInChildren = this.Panel.GetComponentsInChildren<Transform>(true);

		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			switch (componentsInChildren[i].name)
			{
			case "btn_close":

				m_btnClose = componentsInChildren[i].GetComponent<Button>();
				break;

			case "Accolade_Obtained":
				m_goEarnedTemplate = componentsInChildren[i].gameObject;
				break;

			case "Accolade_Locked":
				m_goLockedTemplate = componentsInChildren[i].gameObject;
				break;
			}
		}

		m_btnClose.onClick.AddListener( () => {
			this.Close();
		} );

		// The templates stay hidden and serve only as sources to clone, so only the filled-in
		// copies are visible.
		m_goEarnedTemplate.SetActive(false);
		m_goLockedTemplate.SetActive(false);
	}

	public override void Update()
	{
		base.Update();
	}

	void SetScrollRect(ScrollRect rect, GameObject fadeLeftGO, GameObject fadeRightGO)
	{
		if (rect == null || fadeLeftGO == null || fadeRightGO == null)
			return;

		fadeLeftGO.SetActive(false);
		fadeRightGO.SetActive(false);
		rect.onValueChanged.RemoveAllListeners();

		// GetComponentsInParent includes the object itself first, so element 0 is the scroll
		// view's own RectTransform, which is used as the visible width.
		RectTransform[] transformRects = rect.GetComponentsInParent<RectTransform>(true);
		RectTransform rectPanel = transformRects[0];

		// If the content is narrower than the view, scrolling is switched off and both fades stay
		// hidden.
		if (rect.content.rect.width < rectPanel.rect.width)
		{
			fadeRightGO.SetActive(false);
			fadeLeftGO.SetActive(false);
			rect.enabled = false;
		}
		else
		{
			fadeRightGO.SetActive(true);
			fadeLeftGO.SetActive(true);
			rect.enabled = true;
		}

		rect.onValueChanged.AddListener((Vector2 vec2) =>
		{
			// With offset 0.01, a normalized x above 0.99 counts as the right end: the right fade
			// hides and the left one shows. Below 0.01 is the left end, and anything between shows
			// both fades.
			float offset = 0.01f;
			if (rectPanel != null && rect.content != null)
			{
				if (rectPanel.rect.width < rect.content.rect.width)
				{
					if (vec2.x > 1.0f - offset)
					{
						fadeRightGO.SetActive(false);
						fadeLeftGO.SetActive(true);
					}
					else if (vec2.x < offset)
					{
						fadeLeftGO.SetActive(false);
						fadeRightGO.SetActive(true);
					}
					else
					{
						fadeRightGO.SetActive(true);
						fadeLeftGO.SetActive(true);
					}
				}
			}
		});
	}

	public void SetAccolades(byte[] i8NumTimesEarned)
	{
		int itemCount = 0;
		// Index 0 is skipped, so the array needs at least 14 entries, and entries 1 to 13 are
		// read.
		for (int i = 1; i < 14; i++)
		{
			GameObject goAccolade = null;
			byte numTimesEarned = i8NumTimesEarned[i];
			// A count of zero picks the locked template, and any count above zero picks the earned
			// one.
			if (numTimesEarned > 0)
			{
				goAccolade = GameObject.Instantiate(m_goEarnedTemplate);
			}
			else
			{
				goAccolade = GameObject.Instantiate(m_goLockedTemplate);
			}

			// Both kinds of clone go under the earned template's parent, so earned and locked rows
			// share one list container.
			goAccolade.transform.parent = m_goEarnedTemplate.transform.parent;
			goAccolade.SetActive(true);

			Text title = null, desc = null, amount = null;
			Image icon = null;
			Transform[] components = goAccolade.GetComponentsInChildren<Transform>(true);
			foreach(Transform t in components)
			{
				switch(t.name)
				{
				case "icon":
					icon = t.GetComponent<Image>();
					break;

				case "txt_name":
					title = t.GetComponent<Text>();
					break;

				case "txt_desc":
					desc = t.GetComponent<Text>();
					break;

				case "txt_amount":
					amount = t.GetComponent<Text>();
					break;
				}
			}

			PVP_ACCOLADE_INFO accoladeInfo = NrTSingleton<NrBaseTableManager>.Instance.GetAccoladeInfo(i);
			// When the table has no entry for an index, the title and description keep the
			// template's text.
			if (accoladeInfo != null)
			{
				string keyCode = accoladeInfo.GetTitleCode();
				title.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromPVPAccolades(keyCode);

				keyCode = accoladeInfo.GetDescCode();
				desc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromPVPAccolades(keyCode);
			}

			// The count is shown even for locked rows, where it is 0.
			amount.text = TextHelper.Display(numTimesEarned);
			icon.sprite = m_spriteManager.GetPvPAccoladeSprite(i);
		
			itemCount++;
		}

		ScrollRect rect = Panel.transform.FindChild("Listgroup/Panel/ScrollView").GetComponent<ScrollRect>();
		GameObject fadeLeftGO = Panel.transform.transform.FindChild("Listgroup/Panel/ScrollView/gradient_fade_left").gameObject;
		GameObject fadeRightGO = Panel.transform.transform.FindChild("Listgroup/Panel/ScrollView/gradient_fade_right").gameObject;
		
		SetScrollRect(rect, fadeLeftGO, fadeRightGO);
	}
}
