/*
 * Colours one button per palette entry from NewGuildManager and marks the current colour in
 * SetData. A click hands both the colour and its index to the open emblem dialog, then closes the
 * picker.
 */
using GAME;
using UnityEngine;
using UnityEngine.UI;

// Colour picker of the clan emblem editor: one button per emblem colour; the choice goes back to ClanEmblemDlg_UGUI.SetColor.
public class ClanEmblemColorDlg_UGUI : Form_UGUI
{
	private const int COLOR_COUNT = 11;

	private Text m_txtHeader;
	private Button m_btnClose;
	private Transform m_trColors;
	private byte m_ui8SelectedColorID;

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI/Clans/Clan Emblem Color", FormLayer_UGUI.MAIN);
	}

	public override void SetComponent()
	{
		foreach (Transform child in Panel.GetComponentsInChildren<Transform>(true))
		{
			switch (child.name)
			{
			case "txt_header":
				m_txtHeader = child.GetComponent<Text>();
				break;
			case "x_button":
				m_btnClose = child.GetComponent<Button>();
				m_btnClose.onClick.AddListener(Close);
				break;
			case "colors":
				m_trColors = child;
				break;
			}
		}

		// Stops at whichever is smaller, the 11 colours or the panel's buttons.
		for (int i = 0; i < COLOR_COUNT && i < m_trColors.childCount; i++)
		{
			// Copied on each pass because the lambda would otherwise capture the one shared i, and
			// every button would see its final value.
			byte index = (byte)i;
			Transform trColor = m_trColors.GetChild(i);
			trColor.GetComponent<Image>().color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(index);
			trColor.GetComponent<Button>().onClick.AddListener(() => OnClickColor(index));
		}
	}

	public void SetData(string strHeader, byte ui8ColorID)
	{
		m_txtHeader.text = strHeader;
		m_ui8SelectedColorID = ui8ColorID;
		for (int i = 0; i < m_trColors.childCount; i++)
		{
			Transform trSelected = m_trColors.GetChild(i).Find("selected");
			if (trSelected != null)
			{
				// Only the child at the selected index shows its 'selected' mark.
				trSelected.gameObject.SetActive(i == m_ui8SelectedColorID);
			}
		}
	}

	private void OnClickColor(byte index)
	{
		ClanEmblemDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_EMBLEM_DLG) as ClanEmblemDlg_UGUI;
		// With no emblem dialog open the choice is dropped, though the picker still closes.
		if (dlg != null)
		{
			dlg.SetColor(NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(index), index);
		}
		Close();
	}
}
