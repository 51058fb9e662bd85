/*
 * Popup that lists territory search results as rows cloned from a hidden template. Callers add
 * entries with AddTerritory, set the header with SetSearchTerm, then call DisplayResults, which
 * builds one row per stored entry and shows the form. Picking a row or pressing the close button
 * closes it. SetComponent must have found the named children before any of this.
 */
using UnityEngine;
using System.Collections.Generic;
using SERVER;
using GAME;
using UnityEngine.UI;
using UnityForms;
using System;
using NTemplate;
using UnityEngine.UI.Extensions;

public class TerritorySearchResultDlg_UGUI : Form_UGUI
{
	Button m_btnClose;
	Text m_txtHeader;
	ScrollRect m_scrollView;
	GameObject m_goContentPanel;
	GameObject m_goScrollFadeTop;
	GameObject m_goScrollFadeBottom;
	GameObject m_goTerritory;

	private List<GAME.WORLDMAP_TERRITORY_INFO> m_liTerritories = new List<GAME.WORLDMAP_TERRITORY_INFO>();

	public TerritorySearchResultDlg_UGUI()
	{

	}

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI/Territory/Territory Search Result", FormLayer_UGUI.MAIN);
		ShowSceneType = FormsManager.FORM_TYPE_POPUP;
	}

	public override void SetComponent()
	{
		Transform[] objs = this.Panel.GetComponentsInChildren<Transform>(true);

		foreach (Transform t in objs)
		{
			switch (t.name)
			{
				case "btn_back":
					m_btnClose = t.Find("x_button").GetComponent<Button>();
					break;
				case "txt_header":
					m_txtHeader = t.GetComponent<Text>();
					break;
				case "ScrollView":
					m_scrollView = t.GetComponent<ScrollRect>();
					m_goContentPanel = t.Find("Content Panel").gameObject;
					m_goTerritory = t.Find("Content Panel/Territory").gameObject;
					// The template stays hidden; only its clones are shown.
					m_goTerritory.SetActive(false);
					break;
				case "gradient_fade_top":
					m_goScrollFadeTop = t.gameObject;
					break;
				case "gradient_fade_bottom":
					m_goScrollFadeBottom = t.gameObject;
					break;
			}
		}

		m_btnClose.onClick.AddListener(() => { Close(); });
		if (m_scrollView != null && m_goScrollFadeTop != null && m_goScrollFadeBottom != null)
		{
			m_goScrollFadeTop.SetActive(false);
			m_scrollView.onValueChanged.AddListener((vec2) =>
			{
				// GetComponentInParent checks the scroll view's own object first, so this is the
				// scroll view's own rect, which is compared with the content height.
				RectTransform scollRectTr = m_scrollView.GetComponentInParent<RectTransform>();
				float _tolerance = 0.01f;
				// Fades change only when the content is taller than the view. Normalized y is 1 at
				// the top and 0 at the bottom, with 0.01 of slack at each end.
				if (scollRectTr != null && m_scrollView.content != null &&
					scollRectTr.rect.height < m_scrollView.content.rect.height)
				{
					if (vec2.y > 1 - _tolerance) //상단 도달
					{
						m_goScrollFadeTop.SetActive(false);
					}
					else if (vec2.y < _tolerance) // 하단 도달
					{
						m_goScrollFadeBottom.SetActive(false);
					}
					else // 중간
					{
						m_goScrollFadeBottom.SetActive(true);
						m_goScrollFadeTop.SetActive(true);
					}
				}
			});
		}
	}

	public void AddTerritory(GAME.WORLDMAP_TERRITORY_INFO _info)
	{
		m_liTerritories.Add(_info);
	}

	public void DisplayResults()
	{
		// Entries are not removed here, so each call builds a row for every entry added so far.
		for(int i = 0; i < m_liTerritories.Count; i++)
		{
			// Copied into a per-iteration local so each row's click handler captures its own
			// entry.
			GAME.WORLDMAP_TERRITORY_INFO currTerrInfo = m_liTerritories[i];
			GameObject goTerrDisplay = null;
			goTerrDisplay = UnityEngine.Object.Instantiate(m_goTerritory);

			if (m_goContentPanel != null)
			{
				goTerrDisplay.transform.SetParent(m_goContentPanel.transform);
				// SetParent keeps world scale by default, so local scale is reset to 1 under the
				// content panel.
				goTerrDisplay.transform.localScale = new Vector3(1f, 1f, 1f);
				goTerrDisplay.SetActive(true);
			}

			var btn = goTerrDisplay.GetComponent<Button>();
			btn.onClick.AddListener(() => {
				// The name is stored as a char array and converted to a string here and for
				// display.
				SetTerritoryFilter(currTerrInfo.nTerritoryID, new string(currTerrInfo.szName));
			});

			Transform[] childs = goTerrDisplay.GetComponentsInChildren<Transform>(true);

			foreach (Transform child in childs)
			{
				switch (child.name)
				{
					case "txt_territory_name":
						Text txt = child.GetComponent<Text>();
						txt.text = new string(currTerrInfo.szName);
						break;
					case "txt_avg_lvl":
						Text avgLvl = child.GetComponent<Text>();
						avgLvl.text = currTerrInfo.nAverageLevel.ToString();
						break;
					case "txt_popu":
						Text pop = child.GetComponent<Text>();
						pop.text = currTerrInfo.nPopulation.ToString();
						break;
				}
			}
		}

		Show();
	}

	private void SetTerritoryFilter(long TerritoryID, string TerritoryName)
	{
		Close();
	}

	public void SetSearchTerm(string searchString)
	{
		string formatText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32313");
		string newText = string.Empty;
		// Puts the search string into the searchterm parameter of the interface text template and
		// writes the result to newText.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref newText, new object[] { formatText, "searchterm", searchString });

		m_txtHeader.text = newText;
	}
}
