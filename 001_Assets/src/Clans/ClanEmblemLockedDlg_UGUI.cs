/*
 * A popup shows one clan emblem part with its name and unlock description. InitializeComponent
 * loads the panel and marks it as a popup. SetComponent then finds the named child widgets and
 * wires the close buttons. SetClanFlag must run after SetComponent, because it writes to the
 * images and texts found there without checking them for null. The emblem's type decides which
 * single flag layer gets the sprite and which of the other layers are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityForms;

public class ClanEmblemLockedDlg_UGUI : Form_UGUI
{
	private Button m_btnBlackfade;
	private Button m_btnClose;

	private Text m_txtName;
	private Text m_txtHowToUnlock;
	private Text m_txtUnlockDescription;
	private Image m_imgClanFlagFrame;
	private Image m_imgClanFlagDesign;
	private Image m_imgClanFlagBackground1;
	private Image m_imgClanFlagBackground2;

	public ClanEmblemLockedDlg_UGUI()
	{
	}
	
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI/Clans/Clan Flag Info", FormLayer_UGUI.MAIN);
		ShowSceneType = FormsManager.FORM_TYPE_POPUP;
	}

	public override void SetComponent()
	{
		// The true argument includes inactive children, so layers hidden by an earlier SetClanFlag
		// call are still found. If two children share a name, the later one in the array
		// overwrites the field. A name that is not found leaves its field null.
		Transform[] comps = Panel.GetComponentsInChildren<Transform>(true);
		foreach(Transform comp in comps)
		{
			switch (comp.name)
			{
				case "Blackfade":
					m_btnBlackfade = comp.GetComponent<Button>();
					break;

				case "CancelButton2":
					m_btnClose = comp.GetComponent<Button>();
					break;
				
				case "FlagName":
					m_txtName = comp.GetComponent<Text>();
					break;

				case "label_unlock":
					m_txtHowToUnlock = comp.GetComponent<Text>();
					break;

				case "ItemDesc":
					m_txtUnlockDescription = comp.GetComponent<Text>();
					break;

				case "background_1":
					m_imgClanFlagBackground1 = comp.GetComponent<Image>();
					break;

				case "background_2":
					m_imgClanFlagBackground2 = comp.GetComponent<Image>();
					break;

				case "design":
					m_imgClanFlagDesign = comp.GetComponent<Image>();
					break;

				case "frame":
					m_imgClanFlagFrame = comp.GetComponent<Image>();
					break;
			}
		}

		// Tapping the fade overlay behind the popup closes it, the same as the cancel button. Both
		// are null-guarded because the panel may lack either child.
		if (m_btnBlackfade != null)
			m_btnBlackfade.onClick.AddListener(() => Close());

		if (m_btnClose != null)
			m_btnClose.onClick.AddListener(() => Close());

		if( m_txtHowToUnlock != null )
			m_txtHowToUnlock.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20338");
	}

	/// <summary>
	/// The name and description come from text indices stored on the emblem data. The sprite lookup
	/// uses m_Index in the same sheet for all three types. For example, a "DECAL" emblem puts its
	/// sprite on the design image and hides both backgrounds, leaving the frame as it was. A type
	/// outside the three cases changes only the two texts.
	/// </summary>
	public void SetClanFlag( NewGuildEmblemData EmblemData )
	{
		m_txtName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface( EmblemData.m_nameIndex );
		m_txtUnlockDescription.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface( EmblemData.m_descIndex );
		switch( EmblemData.m_type )
		{
			case "FRAME":
				m_imgClanFlagFrame.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite( EmblemData.m_Index, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags );
				m_imgClanFlagBackground1.gameObject.SetActive( false );
				m_imgClanFlagBackground2.gameObject.SetActive( false );
				m_imgClanFlagDesign.gameObject.SetActive( false );
				break;

			case "BACKGROUND":
				m_imgClanFlagBackground2.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite( EmblemData.m_Index, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags );
				m_imgClanFlagDesign.gameObject.SetActive( false );
				break;

			case "DECAL":
				m_imgClanFlagDesign.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite( EmblemData.m_Index, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags );
				m_imgClanFlagBackground1.gameObject.SetActive( false );
				m_imgClanFlagBackground2.gameObject.SetActive( false );
				break;
		}
	}
}
