/*
 * Runs the clan emblem editor popup. It builds three scrollable pickers (frame, background, decal)
 * from the guild manager's emblem tables, keeps a working copy of the emblem's item IDs and color
 * IDs, shows that copy in a preview, and sends it as a packet on save. SetComponent binds the
 * panel's named children, loads the stored seen keys, builds the pickers, copies the guild's
 * current flag into the working fields, tints the options and then stores the current unlock keys
 * as seen. Picker toggles and color choices update the working fields and the preview. Clicking a
 * locked option shows its description in red until Update restores the header, and sends an unlock
 * request. Color edits go through OpenColorSelector, which records the target component that
 * SetColor later reads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib.Zip;

public class ClanEmblemDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Selects which part of the emblem SetColor recolors; END is the idle value, and under it
	/// SetColor changes nothing.
	/// </summary>
	enum COLOR_COMPONENT {FRAME=0, BG_PRIMARY, BG_SECONDARY, DECAL, END};

	/// <summary>
	/// Seconds that a locked option's red description stays in its header before Update restores
	/// the default text.
	/// </summary>
	const float PERSIST_TIME = 3f;

	protected Button m_btnClose;
	protected Button m_btnSave;
	protected Button m_btnDiscard;
	/// <summary>
	/// Color buttons; the Image on each one's first child serves as a swatch, tinted by SetColor
	/// and SetClanFlag.
	/// </summary>
	protected Button m_btnBGPrimaryColor;
	protected Button m_btnBGSecondaryColor;
	protected Button m_btnDesignColor;

	private ScrollRect m_srFrame;
	/// <summary>
	/// Edge fade overlays of the frame scroll view, shown or hidden by its scroll listener to hint
	/// at content hidden on that side.
	/// </summary>
	private GameObject m_FrameLeft;
	private GameObject m_FrameRight;
	private ScrollRect m_srBackground;
	private GameObject m_BackgroundLeft;
	private GameObject m_BackgroundRight;
	private ScrollRect m_srDecal;
	private GameObject m_DecalLeft;
	private GameObject m_DecalRight;

	/// <summary>
	/// Preview layers; the background sprite goes on the primary image, while the secondary image
	/// only gets a color.
	/// </summary>
	protected Image m_imgFrame;
	protected Image m_imgBackgroundSecondary;
	protected Image m_imgBackgroundPrimary; 
	protected Image m_imgDecal;

	/// <summary>
	/// Working emblem: filled from the guild flag by SetClanFlag, changed by the pickers and
	/// SetColor, and sent as-is by OnSave.
	/// </summary>
	private byte m_ui8DecalID;
	private byte m_ui8DecalColorID;
	private byte m_ui8FrameColorID;
	private byte m_ui8FrameID;
	private byte m_ui8BackgroundID;
	private byte m_ui8BackgroundPrimaryColorID;
	private byte m_ui8BackgroundSecondaryColorID;

	/// <summary>
	/// Set by OpenColorSelector and read by SetColor, so a picked color lands on the component
	/// whose button was pressed last.
	/// </summary>
	COLOR_COMPONENT eColorComponent = COLOR_COMPONENT.END;

	/// <summary>
	/// Picker panels, each carrying the ToggleGroup its options join, and the hidden template item
	/// cloned once per option.
	/// </summary>
	private GameObject m_goFramePannel;
	private GameObject m_goFrame;
	private GameObject m_goBackgrounPannel;
	private GameObject m_goBackground;
	private GameObject m_goDesignPannel;
	private GameObject m_goDesign;

	/// <summary>
	/// Option images retinted whenever the matching color changes; only unlocked options are added,
	/// and nothing here clears these lists.
	/// </summary>
	private List<Image> BGPrimaryOptions = new List<Image>();
	private List<Image> BGSecondaryOptions = new List<Image>();
	private List<Image> decalOptions = new List<Image>();

	private Text m_txtFrameHeader;
	private Text m_txtBackgroundHeader;
	private Text m_txtDecalHeader;
	/// <summary>
	/// Time.time of the last locked-option click in each picker; 0 means no message is showing.
	/// </summary>
	private float m_fFrameStartTime;
	private float m_fBackgroundStartTime;
	private float m_fDecalStartTime;

	/// <summary>
	/// Unlock keys as stored when the editor last opened, used to tell new options from seen ones;
	/// they stay 1 when nothing has been stored.
	/// </summary>
	private long m_EmblemFrameSeenKey = 1;
	private long m_EmblemBackgroundSeenKey = 1;
	private long m_EmblemDecalSeenKey = 1;

	/// <summary>
	/// Loads the editor panel prefab on the main layer and marks the form as a popup.
	/// </summary>
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI/Clans/Clan Emblem Editor", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_POPUP;
	}

	public override void SetComponent()
	{
		// Passing true includes inactive children, so the hidden item templates are found too.
		Transform[] components = Panel.GetComponentsInChildren<Transform>(true);
		foreach(Transform transform in components)
		{
			// Children are matched by name alone; if a name repeats, the last one visited wins.
			switch(transform.name)
			{
			case "x_button":
				m_btnClose = transform.GetComponent<Button>();
				break;
			case "btn_save":
				m_btnSave = transform.GetComponent<Button>();
				// Button labels and headers are filled from interface text entries looked up by
				// ID.
				transform.Find("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20346");
				break;
			case "btn_discard":
				m_btnDiscard = transform.GetComponent<Button>();
				transform.Find("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20347");
				break;
			case "Scroll_Frame":
				GameObject goFrameScrollView = transform.Find("ScrollView").gameObject;
				m_srFrame = goFrameScrollView.GetComponent<ScrollRect>();
				m_FrameLeft = goFrameScrollView.transform.Find("gradient_fade_left").gameObject;
				m_FrameRight = goFrameScrollView.transform.Find("gradient_fade_right").gameObject;
				break;
			case "Content Frame":
				// The template item is hidden so that only its clones, built in SetFrames, show in
				// the panel.
				m_goFramePannel = transform.gameObject;
				m_goFrame = transform.Find("frame").gameObject;
				m_goFrame.SetActive(false);
				break;
			case "Scroll_Background":
				GameObject goBackgroundScrollView = transform.Find("ScrollView").gameObject;
				m_srBackground = goBackgroundScrollView.GetComponent<ScrollRect>();
				m_BackgroundLeft = goBackgroundScrollView.transform.Find("gradient_fade_left").gameObject;
				m_BackgroundRight = goBackgroundScrollView.transform.Find("gradient_fade_right").gameObject;
				m_btnBGPrimaryColor = transform.Find("btn_color_1").GetComponent<Button>();
				m_btnBGSecondaryColor = transform.Find("btn_color_2").GetComponent<Button>();
				break;
			case "Content Background":
				m_goBackgrounPannel = transform.gameObject;
				m_goBackground = transform.Find("background").gameObject;
				m_goBackground.SetActive(false);
				break;
			case "Scroll_Design":
				GameObject goDecalScrollView = transform.Find("ScrollView").gameObject;
				m_srDecal = goDecalScrollView.GetComponent<ScrollRect>();
				m_DecalLeft = goDecalScrollView.transform.Find("gradient_fade_left").gameObject;
				m_DecalRight = goDecalScrollView.transform.Find("gradient_fade_right").gameObject;
				m_btnDesignColor = transform.Find("btn_color").GetComponent<Button>();
				break;
			case "Content Design":
				m_goDesignPannel = transform.gameObject;
				m_goDesign = transform.Find("design").gameObject;
				m_goDesign.SetActive(false);
				break;
			case "Flag_Preview":
				m_imgFrame = transform.Find("frame").GetComponent<Image>();
				m_imgBackgroundSecondary = transform.Find("background_1").GetComponent<Image>();
				m_imgBackgroundPrimary = transform.Find("background_2").GetComponent<Image>();
				m_imgDecal = transform.Find("design").GetComponent<Image>();
				break;
			case "txt_header":
				transform.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20341");
				break;
			case "txt_header_frame":
				m_txtFrameHeader = transform.GetComponent<Text>();
				m_txtFrameHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20342");
				break;
			case "txt_header_backgrounds":
				m_txtBackgroundHeader = transform.GetComponent<Text>();
				m_txtBackgroundHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20343");
				break;
			case "txt_subHeader":
				m_txtDecalHeader = transform.GetComponent<Text>();
				m_txtDecalHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20344");
				break;
			case "label_preview":
				transform.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20345");
				break;
			case "txt_footer":
				transform.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20348");
				break;
			case "txt_color":
				transform.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20349");
				break;
			}
		}
		// Each listener is added only if its button was found, so a missing child leaves that
		// control without a handler.
		if(m_btnClose != null)
		{
			m_btnClose.onClick.AddListener(CloseFlagEditor);
		}

		if(m_btnSave != null)
		{
			m_btnSave.onClick.AddListener(OnSave);
		}

		if(m_btnDiscard != null)
		{
			m_btnDiscard.onClick.AddListener(CloseFlagEditor);
		}

		if(m_btnBGPrimaryColor != null)
		{
			// Each lambda binds its own component constant, so all three color buttons share
			// OpenColorSelector.
			m_btnBGPrimaryColor.onClick.AddListener(()=>OpenColorSelector(COLOR_COMPONENT.BG_PRIMARY));
		}

		if(m_btnBGSecondaryColor != null)
		{
			m_btnBGSecondaryColor.onClick.AddListener(()=>OpenColorSelector(COLOR_COMPONENT.BG_SECONDARY));
		}

		if(m_btnDesignColor != null)
		{
			m_btnDesignColor.onClick.AddListener(()=>OpenColorSelector(COLOR_COMPONENT.DECAL));
		}

		// The fade handler below is the same for all three scroll views. Before any scroll event
		// the view is taken to be at its left end: left fade off, right fade on.
		if(m_srFrame != null && m_FrameLeft != null && m_FrameRight != null)
		{
			m_FrameLeft.SetActive(false);
			m_FrameRight.SetActive(true);
			m_srFrame.onValueChanged.AddListener((Vector2 vec2) => {
				// GetComponentInParent checks the object itself first, so this is the scroll
				// view's own RectTransform, whose width is the visible width.
				var rect = m_srFrame.GetComponentInParent<RectTransform>();
				// Tolerance on the 0..1 horizontal position: x = 0.995 counts as the right end
				// (above 0.99), x = 0.004 as the left end, and x = 0.5 shows both fades.
				float fError = 0.01f;
				if(rect != null && m_srFrame.content != null)
				{
					// Only content wider than the view can scroll; otherwise both fades are
					// hidden.
					if(rect.rect.width < m_srFrame.content.rect.width)
					{
						if(vec2.x > 1f - fError)
						{
							m_FrameRight.SetActive(false);
							m_FrameLeft.SetActive(true);
						}
						else if(vec2.x < fError)
						{
							m_FrameLeft.SetActive(false);
							m_FrameRight.SetActive(true);
						}
						else
						{            
							m_FrameLeft.SetActive(true);
							m_FrameRight.SetActive(true);
						}
					}
					else
					{
						m_FrameLeft.SetActive(false);
						m_FrameRight.SetActive(false);
					}
				}
			});
		}

		// Same edge-fade logic as for the frame scroll view, applied to the background picker.
		if(m_srBackground != null && m_BackgroundLeft != null && m_BackgroundRight != null)
		{
			m_BackgroundLeft.SetActive(false);
			m_BackgroundRight.SetActive(true);
			m_srBackground.onValueChanged.AddListener((Vector2 vec2) => {
				var rect = m_srBackground.GetComponentInParent<RectTransform>();
				float fError = 0.01f;
				if(rect != null && m_srBackground.content != null)
				{
					if(rect.rect.width < m_srBackground.content.rect.width)
					{
						if(vec2.x > 1f - fError)
						{
							m_BackgroundRight.SetActive(false);
							m_BackgroundLeft.SetActive(true);
						}
						else if(vec2.x < fError)
						{
							m_BackgroundLeft.SetActive(false);
							m_BackgroundRight.SetActive(true);
						}
						else
						{            
							m_BackgroundLeft.SetActive(true);
							m_BackgroundRight.SetActive(true);
						}
					}
					else
					{
						m_BackgroundLeft.SetActive(false);
						m_BackgroundRight.SetActive(false);
					}
				}
			});
		}

		// Same edge-fade logic, applied to the decal picker.
		if(m_srDecal != null && m_DecalLeft != null && m_DecalRight != null)
		{
			m_DecalLeft.SetActive(false);
			m_DecalRight.SetActive(true);
			m_srDecal.onValueChanged.AddListener((Vector2 vec2) => {
				var rect = m_srDecal.GetComponentInParent<RectTransform>();
				float fError = 0.01f;
				if(rect != null && m_srDecal.content != null)
				{
					if(rect.rect.width < m_srDecal.content.rect.width)
					{
						if(vec2.x > 1f - fError)
						{
							m_DecalRight.SetActive(false);
							m_DecalLeft.SetActive(true);
						}
						else if(vec2.x < fError)
						{
							m_DecalLeft.SetActive(false);
							m_DecalRight.SetActive(true);
						}
						else
						{            
							m_DecalLeft.SetActive(true);
							m_DecalRight.SetActive(true);
						}
					}
					else
					{
						m_DecalLeft.SetActive(false);
						m_DecalRight.SetActive(false);
					}
				}
			});
		}

		// Order matters here: the seen keys must be read before the pickers are built, since they
		// sort options into new and seen, and must be overwritten only after.
		GetSeenKeys();

		// Building the pickers turns on the toggle of the guild's current items, which calls
		// SetFrame and its siblings; SetClanFlag then reloads all working fields from the flag.
		SetFrames();
		SetBackgrounds();
		SetDesigns();

		SetClanFlag();
		// Must follow both the picker builds, which fill the option image lists, and SetClanFlag,
		// which loads the color IDs used to tint them.
		SetColorsToMatchFlag();

		// Stores the current unlock keys, so options that are unlocked now count as seen the next
		// time the editor opens.
		SetSeenKeys();

	}

	/// <summary>
	/// Each header timer resets its header once more than PERSIST_TIME has passed. For example, a
	/// click at Time.time 10 restores the text on the first frame after 13, and zeroing the timer
	/// makes this happen once.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if(m_fFrameStartTime != 0f && m_fFrameStartTime + PERSIST_TIME < Time.time)
		{
			ResetFrameHeaderText();
			m_fFrameStartTime = 0f;
		}

		if(m_fBackgroundStartTime != 0f && m_fBackgroundStartTime + PERSIST_TIME < Time.time)
		{
			ResetBackgroundHeaderText();
			m_fBackgroundStartTime = 0f;
		}

		if(m_fDecalStartTime != 0f && m_fDecalStartTime + PERSIST_TIME < Time.time)
		{
			ResetDecalHeaderText();
			m_fDecalStartTime = 0f;
		}
	}

	/// <summary>
	/// Loads each seen key. When a key is absent it writes 1 and leaves the field at its default of
	/// 1. GetInt returns an int, which is widened to the long field.
	/// </summary>
	void GetSeenKeys()
	{
		if(PlayerPrefs.HasKey("EmblemFrameSeenKey"))
		{
			m_EmblemFrameSeenKey = PlayerPrefs.GetInt("EmblemFrameSeenKey");
		}
		else
		{
			PlayerPrefs.SetInt("EmblemFrameSeenKey", 1);
		}

		if(PlayerPrefs.HasKey("EmblemBackgroundSeenKey"))
		{
			m_EmblemBackgroundSeenKey = PlayerPrefs.GetInt("EmblemBackgroundSeenKey");
		}
		else
		{
			PlayerPrefs.SetInt("EmblemBackgroundSeenKey", 1);
		}

		if(PlayerPrefs.HasKey("EmblemDecalSeenKey"))
		{
			m_EmblemDecalSeenKey = PlayerPrefs.GetInt("EmblemDecalSeenKey");
		}
		else
		{
			PlayerPrefs.SetInt("EmblemDecalSeenKey", 1);
		}
	}

	/// <summary>
	/// The long unlock keys are cast to int, which keeps only their low 32 bits; that is also all
	/// GetSeenKeys can read back.
	/// </summary>
	void SetSeenKeys()
	{
		PlayerPrefs.SetInt("EmblemFrameSeenKey", (int)NrTSingleton<NewGuildManager>.Instance.GetFrameKey());
		PlayerPrefs.SetInt("EmblemBackgroundSeenKey", (int)NrTSingleton<NewGuildManager>.Instance.GetBackgroundKey());
		PlayerPrefs.SetInt("EmblemDecalSeenKey", (int)NrTSingleton<NewGuildManager>.Instance.GetDecalKey());
	}

	/// <summary>
	/// Clones the frame template once per frame entry, gives the clone its sprite, and sorts it
	/// into new, seen or locked. Unlocked clones become toggles in the panel's group. Locked clones
	/// become buttons that show the unlock description and request the unlock. Clones are parented
	/// new first, then seen, then locked, which sets their order as children.
	/// </summary>
	void SetFrames()
	{
		List<GameObject> lstNewOptions = new List<GameObject>();
		List<GameObject> lstSeenOptions = new List<GameObject>();
		List<GameObject> lstLockedOptions = new List<GameObject>();
		for(int i = 0; i < NrTSingleton<NewGuildManager>.Instance.GetEmblemFramesCount(); i++)
		{
			NewGuildEmblemData EmblemData = NrTSingleton<NewGuildManager>.Instance.GetEmblemFrameInfoFromIndex(i);
			// Cloning the inactive template yields an inactive clone, which stays hidden until it
			// is activated below.
			GameObject go = (GameObject)Instantiate(m_goFrame);
			// The byte index serves both as the sprite index in the flag sheet and as the ID
			// stored when this option is picked.
			byte bIndex = (byte)EmblemData.m_Index;
			Image imgDesign = null;
			Image imgLock = null;
			Image imgNew = null;
			GameObject goNew = null;
			GameObject goSelected = null;

			var components = go.GetComponentsInChildren<Transform>(true);
			foreach(var child in components)
			{
				switch(child.name)
				{
				case "frame":
					imgDesign = child.GetComponent<Image>();
					break;
				case "lock":
					imgLock = child.GetComponent<Image>();
					break;
				case "new":
					imgNew = child.GetComponent<Image>();
					goNew = child.gameObject;
					break;
				case "selected":
					goSelected = child.gameObject;
					break;
				}
			}

			if(imgDesign != null)
			{
				imgDesign.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(bIndex, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
			}

			// A clone without a lock child goes into no list, so it is never parented or shown.
			if(imgLock != null)
			{
				if(NrTSingleton<NewGuildManager>.Instance.HasFrameKeyUnlocked(EmblemData.m_unlockKey))
				{
					// Unlocked items that are not yet in the stored seen key count as new and keep
					// their new marker.
					if(NrTSingleton<NewGuildManager>.Instance.IsKeyUnlocked(m_EmblemFrameSeenKey, EmblemData.m_unlockKey))
					{
						goNew.SetActive(false);
						lstSeenOptions.Add(go);
					}
					else
					{
						lstNewOptions.Add(go);
					}
					imgLock.gameObject.SetActive(false);
					Toggle toggle = go.AddComponent<Toggle>();
					toggle.group = m_goFramePannel.GetComponent<ToggleGroup>();
					// The handler runs on selection and deselection alike; each time it sets the
					// selected marker to match and calls SetFrame with this option's index.
					toggle.onValueChanged.AddListener((arg0) => {
						goSelected.SetActive(arg0);
						SetFrame(bIndex);
					});

					// The listener is already attached, so turning on the guild's current frame
					// here runs it and fills the preview.
					if(bIndex == NrTSingleton<NewGuildManager>.Instance.GetGuildFlag().GetFrame())
					{
						toggle.isOn = true;
					}
				}
				else
				{
					lstLockedOptions.Add(go);
					imgLock.gameObject.SetActive(true);
					imgNew.gameObject.SetActive(false);

					// Locked options get a Button instead of a Toggle, so they join no group and
					// can't be selected.
					Button btn = go.AddComponent<Button>();
					btn.onClick.AddListener(() =>
					{
						// Starts the PERSIST_TIME countdown that Update uses to restore the
						// header.
						m_fFrameStartTime = Time.time;
						m_txtFrameHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(EmblemData.m_descIndex);
						m_txtFrameHeader.color = Color.red;

						// Checked again at click time because the listener is built once, while
						// the unlock state may change while the editor is open.
						if(!NrTSingleton<NewGuildManager>.Instance.HasFrameKeyUnlocked(EmblemData.m_unlockKey))
						{
							// ORs this option's unlock value into the current frame key; the
							// request carries this new frame key with the background and decal
							// keys unchanged.
							long keyNew = NrTSingleton<NewGuildManager>.Instance.GetFrameKey() | NrTSingleton<NewGuildManager>.Instance.GetUnlockKey(EmblemData.m_unlockKey);

							PROTOCOL.GAME.GS_NEWGUILD_EMBLEM_UNLOCKS_SET_REQ req = new PROTOCOL.GAME.GS_NEWGUILD_EMBLEM_UNLOCKS_SET_REQ();
							req.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
							req.i64FrameKey = keyNew;
							req.i64BackgroundKey = NrTSingleton<NewGuildManager>.Instance.GetBackgroundKey();
							req.i64DecalKey = NrTSingleton<NewGuildManager>.Instance.GetDecalKey();
							req.i32Index = bIndex;
							PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_EMBLEM_UNLOCKS_SET_REQ, req);

							Debug.LogError(keyNew.ToString());
						}
					});
				}
			}
		}

		// SetParent keeps the world transform by default, so the local scale is reset to 1 after
		// each clone is parented.
		foreach(GameObject goNewOption in lstNewOptions)
		{
			goNewOption.transform.SetParent(m_goFramePannel.transform);
			goNewOption.transform.localScale = new Vector3(1,1,1);
			goNewOption.SetActive(true);
		}

		foreach(GameObject goSeenOption in lstSeenOptions)
		{
			goSeenOption.transform.SetParent(m_goFramePannel.transform);
			goSeenOption.transform.localScale = new Vector3(1,1,1);
			goSeenOption.SetActive(true);
		}

		foreach(GameObject goLockedOption in lstLockedOptions)
		{
			goLockedOption.transform.SetParent(m_goFramePannel.transform);
			goLockedOption.transform.localScale = new Vector3(1,1,1);
			goLockedOption.SetActive(true);
		}
	}

	/// <summary>
	/// Builds the background picker the same way as SetFrames, with two differences. Only the top
	/// layer (background_2) gets the sprite. The top and bottom images of each unlocked option go
	/// into the primary and secondary lists, so color changes tint them.
	/// </summary>
	void SetBackgrounds()
	{
		List<GameObject> lstNewOptions = new List<GameObject>();
		List<GameObject> lstSeenOptions = new List<GameObject>();
		List<GameObject> lstLockedOptions = new List<GameObject>();
		for(int i = 0; i < NrTSingleton<NewGuildManager>.Instance.GetEmblemBackgroundsCount(); i++)
		{
			NewGuildEmblemData EmblemData = NrTSingleton<NewGuildManager>.Instance.GetEmblemBackgroundInfoFromIndex(i);
			GameObject go = (GameObject)Instantiate(m_goBackground);
			byte bIndex = (byte)EmblemData.m_Index;
			Image imgColorBottom = null;
			Image imgColorTop = null;
			Image imgLock = null;
			Image imgNew = null;
			GameObject goNew = null;
			GameObject goSelected = null;

			var components = go.GetComponentsInChildren<Transform>(true);
			foreach(var child in components)
			{
				switch(child.name)
				{
				case "background_1":
					imgColorBottom = child.GetComponent<Image>();
					break;
				case "background_2":
					imgColorTop = child.GetComponent<Image>();
					break;
				case "lock":
					imgLock = child.GetComponent<Image>();
					break;
				case "new":
					imgNew = child.GetComponent<Image>();
					goNew = child.gameObject;
					break;
				case "selected":
					goSelected = child.gameObject;
					break;
				}
			}
			if(imgColorTop != null)
			{
				imgColorTop.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(bIndex, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
			}

			if(imgLock != null)
			{
				if(NrTSingleton<NewGuildManager>.Instance.HasBackgroundKeyUnlocked(EmblemData.m_unlockKey))
				{
					if(NrTSingleton<NewGuildManager>.Instance.IsKeyUnlocked(m_EmblemBackgroundSeenKey, EmblemData.m_unlockKey))
					{
						goNew.SetActive(false);
						lstSeenOptions.Add(go);
					}
					else
					{
						lstNewOptions.Add(go);
					}
					imgLock.gameObject.SetActive(false);

					// Locked options are left out of the tint lists, so they keep the template's
					// colors.
					if(imgColorTop != null)
					{
						BGPrimaryOptions.Add(imgColorTop);
					}
					if(imgColorBottom != null)
					{
						BGSecondaryOptions.Add(imgColorBottom);
					}
					Toggle toggle = go.AddComponent<Toggle>();
					toggle.group = m_goBackgrounPannel.GetComponent<ToggleGroup>();
					toggle.onValueChanged.AddListener((arg0) => {
						goSelected.SetActive(arg0);
						SetBackground(bIndex);
					});

					if(bIndex == NrTSingleton<NewGuildManager>.Instance.GetGuildFlag().GetBackground())
					{
						toggle.isOn = true;
					}
				}
				else
				{
					lstLockedOptions.Add(go);
					imgLock.gameObject.SetActive(true);
					imgNew.gameObject.SetActive(false);

					Button btn = go.AddComponent<Button>();
					btn.onClick.AddListener(() =>
					{
						m_fBackgroundStartTime = Time.time;
						m_txtBackgroundHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(EmblemData.m_descIndex);
						m_txtBackgroundHeader.color = Color.red;

						if(!NrTSingleton<NewGuildManager>.Instance.HasBackgroundKeyUnlocked(EmblemData.m_unlockKey))
						{
							// Same merge as for frames, here into the background key.
							long keyNew = NrTSingleton<NewGuildManager>.Instance.GetBackgroundKey() | NrTSingleton<NewGuildManager>.Instance.GetUnlockKey(EmblemData.m_unlockKey);

							PROTOCOL.GAME.GS_NEWGUILD_EMBLEM_UNLOCKS_SET_REQ req = new PROTOCOL.GAME.GS_NEWGUILD_EMBLEM_UNLOCKS_SET_REQ();
							req.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
							req.i64FrameKey = NrTSingleton<NewGuildManager>.Instance.GetFrameKey();
							req.i64BackgroundKey = keyNew;
							req.i64DecalKey = NrTSingleton<NewGuildManager>.Instance.GetDecalKey();
							req.i32Index = bIndex;
							PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_EMBLEM_UNLOCKS_SET_REQ, req);

							Debug.LogError(keyNew.ToString());
						}
					});
				}
			}
		}

		foreach(GameObject goNewOption in lstNewOptions)
		{
			goNewOption.transform.SetParent(m_goBackgrounPannel.transform);
			goNewOption.transform.localScale = new Vector3(1,1,1);
			goNewOption.SetActive(true);
		}

		foreach(GameObject goSeenOption in lstSeenOptions)
		{
			goSeenOption.transform.SetParent(m_goBackgrounPannel.transform);
			goSeenOption.transform.localScale = new Vector3(1,1,1);
			goSeenOption.SetActive(true);
		}

		foreach(GameObject goLockedOption in lstLockedOptions)
		{
			goLockedOption.transform.SetParent(m_goBackgrounPannel.transform);
			goLockedOption.transform.localScale = new Vector3(1,1,1);
			goLockedOption.SetActive(true);
		}
	}

	/// <summary>
	/// Builds the decal picker like SetFrames, and also adds the decal image of each unlocked
	/// option to decalOptions for tinting.
	/// </summary>
	void SetDesigns()
	{
		List<GameObject> lstNewOptions = new List<GameObject>();
		List<GameObject> lstSeenOptions = new List<GameObject>();
		List<GameObject> lstLockedOptions = new List<GameObject>();
		for(int i = 0; i < NrTSingleton<NewGuildManager>.Instance.GetEmblemDecalsCount(); i++)
		{
			NewGuildEmblemData EmblemData = NrTSingleton<NewGuildManager>.Instance.GetEmblemDecalInfoFromIndex(i);
			GameObject go = (GameObject)Instantiate(m_goDesign);
			byte bIndex = (byte)EmblemData.m_Index;
			Image imgDecal = null;
			Image imgLock = null;
			Image imgNew = null;
			GameObject goNew = null;
			GameObject goSelected = null;
			var components = go.GetComponentsInChildren<Transform>(true);
			foreach(var child in components)
			{
				switch(child.name)
				{
				case "design":
					imgDecal = child.GetComponent<Image>();
					break;
				case "lock":
					imgLock = child.GetComponent<Image>();
					break;
				case "new":
					imgNew = child.GetComponent<Image>();
					goNew = child.gameObject;
					break;
				case "selected":
					goSelected = child.gameObject;
					break;
				}
			}
			if(imgDecal != null)
			{
				imgDecal.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(bIndex, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
			}

			if(imgLock != null)
			{
				if(NrTSingleton<NewGuildManager>.Instance.HasDecalKeyUnlocked(EmblemData.m_unlockKey))
				{
					if(NrTSingleton<NewGuildManager>.Instance.IsKeyUnlocked(m_EmblemDecalSeenKey, EmblemData.m_unlockKey))
					{
						goNew.SetActive(false);
						lstSeenOptions.Add(go);
					}
					else
					{
						lstNewOptions.Add(go);
					}
					imgLock.gameObject.SetActive(false);

					if(imgDecal != null)
					{
						decalOptions.Add(imgDecal);
					}

					Toggle toggle = go.AddComponent<Toggle>();
					toggle.group = m_goDesignPannel.GetComponent<ToggleGroup>();
					toggle.onValueChanged.AddListener((arg0) => {
						goSelected.SetActive(arg0);
						SetDecal(bIndex);
					});

					if(bIndex == NrTSingleton<NewGuildManager>.Instance.GetGuildFlag().GetDecal())
					{
						toggle.isOn = true;
					}
				}
				else
				{
					lstLockedOptions.Add(go);
					imgLock.gameObject.SetActive(true);
					imgNew.gameObject.SetActive(false);

					Button btn = go.AddComponent<Button>();
					btn.onClick.AddListener(() =>
					{
						m_fDecalStartTime = Time.time;
						m_txtDecalHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(EmblemData.m_descIndex);
						m_txtDecalHeader.color = Color.red;

						if(!NrTSingleton<NewGuildManager>.Instance.HasDecalKeyUnlocked(EmblemData.m_unlockKey))
						{
							// Same merge, here into the decal key.
							long keyNew = NrTSingleton<NewGuildManager>.Instance.GetDecalKey() | NrTSingleton<NewGuildManager>.Instance.GetUnlockKey(EmblemData.m_unlockKey);

							PROTOCOL.GAME.GS_NEWGUILD_EMBLEM_UNLOCKS_SET_REQ req = new PROTOCOL.GAME.GS_NEWGUILD_EMBLEM_UNLOCKS_SET_REQ();
							req.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
							req.i64FrameKey = NrTSingleton<NewGuildManager>.Instance.GetFrameKey();
							req.i64BackgroundKey = NrTSingleton<NewGuildManager>.Instance.GetBackgroundKey();
							req.i64DecalKey = keyNew;
							req.i32Index = bIndex;
							PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_EMBLEM_UNLOCKS_SET_REQ, req);

							Debug.LogError(keyNew.ToString());
						}
					});
				}
			}
		}

		foreach(GameObject goNewOption in lstNewOptions)
		{
			goNewOption.transform.SetParent(m_goDesignPannel.transform);
			goNewOption.transform.localScale = new Vector3(1,1,1);
			goNewOption.SetActive(true);
		}

		foreach(GameObject goSeenOption in lstSeenOptions)
		{
			goSeenOption.transform.SetParent(m_goDesignPannel.transform);
			goSeenOption.transform.localScale = new Vector3(1,1,1);
			goSeenOption.SetActive(true);
		}

		foreach(GameObject goLockedOption in lstLockedOptions)
		{
			goLockedOption.transform.SetParent(m_goDesignPannel.transform);
			goLockedOption.transform.localScale = new Vector3(1,1,1);
			goLockedOption.SetActive(true);
		}
	}

	/// <summary>
	/// Sends the working emblem, including the frame color ID loaded from the flag, then closes at
	/// once without waiting for a reply.
	/// </summary>
	void OnSave()
	{
		PROTOCOL.GAME.GS_NEWGUILD_EMBLEM_SET_REQ req = new PROTOCOL.GAME.GS_NEWGUILD_EMBLEM_SET_REQ();
		req.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		req.ui8DecalID = m_ui8DecalID;
		req.ui8DecalColorID = m_ui8DecalColorID;
		req.ui8FrameColorID = m_ui8FrameColorID;
		req.ui8FrameID = m_ui8FrameID;
		req.ui8BackgroundID = m_ui8BackgroundID;
		req.ui8BackgroundPrimaryColorID = m_ui8BackgroundPrimaryColorID;
		req.ui8BackgroundSecondaryColorID = m_ui8BackgroundSecondaryColorID;

		PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_EMBLEM_SET_REQ, req);

		CloseFlagEditor();
	}

	/// <summary>
	/// Records the target component first, because SetColor reads it, then opens the color dialog
	/// with that target's label and its current color ID. Any other component leaves the label
	/// empty and the ID at 0.
	/// </summary>
	void OpenColorSelector(COLOR_COMPONENT eComponent)
	{
		eColorComponent = eComponent;

		ClanEmblemColorDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CLAN_EMBLEM_COLOR_DLG) as ClanEmblemColorDlg_UGUI;
		string strTextIndex = string.Empty;
		byte ColorID = 0;
		switch(eColorComponent)
		{
		case COLOR_COMPONENT.BG_PRIMARY:
			strTextIndex = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20353");
			ColorID = m_ui8BackgroundPrimaryColorID;
			break;
		case COLOR_COMPONENT.BG_SECONDARY:
			strTextIndex = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20354");
			ColorID = m_ui8BackgroundSecondaryColorID;
			break;
		case COLOR_COMPONENT.DECAL:
			strTextIndex = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20355");
			ColorID = m_ui8DecalColorID;
			break;
		}
		dlg.SetData(strTextIndex, ColorID);
	}

	/// <summary>
	/// Applies a picked color to whichever component OpenColorSelector recorded last: the button
	/// swatch, the preview layer, the working color ID and every collected option image. Under
	/// FRAME only the ID is stored; under END nothing changes.
	/// </summary>
	public void SetColor(Color cSelectedColor, byte Index)
	{
		switch(eColorComponent)
		{
		case COLOR_COMPONENT.FRAME:
			m_ui8FrameColorID = Index;
			break;
		case COLOR_COMPONENT.BG_PRIMARY:
			((Button)m_btnBGPrimaryColor).transform.GetChild(0).GetComponent<Image>().color = cSelectedColor;
			m_imgBackgroundPrimary.color = cSelectedColor;
			m_ui8BackgroundPrimaryColorID = Index;
			foreach(Image imgDecal in BGPrimaryOptions)
			{
				imgDecal.color = cSelectedColor;
			}
			break;
		case COLOR_COMPONENT.BG_SECONDARY:
			((Button)m_btnBGSecondaryColor).transform.GetChild(0).GetComponent<Image>().color = cSelectedColor;
			m_imgBackgroundSecondary.color = cSelectedColor;
			m_ui8BackgroundSecondaryColorID = Index;
			foreach(Image imgDecal in BGSecondaryOptions)
			{
				imgDecal.color = cSelectedColor;
			}
			break;
		case COLOR_COMPONENT.DECAL:
			((Button)m_btnDesignColor).transform.GetChild(0).GetComponent<Image>().color = cSelectedColor;
			m_imgDecal.color = cSelectedColor;
			m_ui8DecalColorID = Index;
			// Get decal options
			foreach(Image imgDecal in decalOptions)
			{
				imgDecal.color = cSelectedColor;
			}
			break;
		}
	}

	/// <summary>
	/// Sets the working frame ID and shows its sprite in the preview; called from the frame
	/// toggles.
	/// </summary>
	public void SetFrame(byte Index)
	{
		m_ui8FrameID = Index;
		m_imgFrame.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(Index, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
	}

	/// <summary>
	/// The background sprite goes on the primary preview layer only; the secondary layer keeps its
	/// sprite and only has its color changed.
	/// </summary>
	public void SetBackground(byte Index)
	{
		m_ui8BackgroundID = Index;
		m_imgBackgroundPrimary.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(Index, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
	}

	public void SetDecal(byte Index)
	{
		m_ui8DecalID = Index;
		m_imgDecal.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(Index, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
	}

	/// <summary>
	/// Copies the guild's current flag into the working fields, then draws the preview layers and
	/// color swatches from them, turning each color ID into a color through GetEmblemColorByIndex.
	/// Each preview layer is updated only if it was found during SetComponent.
	/// </summary>
	public void SetClanFlag()
	{
		NewGuildEmblemFlag guildFlag = NrTSingleton<NewGuildManager>.Instance.GetGuildFlag();
		// Set local data not on index because this is the clan's emblem
		m_ui8FrameID = guildFlag.GetFrame();
		// The frame color ID is kept for OnSave; nothing in this method draws it.
		m_ui8FrameColorID = guildFlag.GetFrameColor();
		m_ui8BackgroundID = guildFlag.GetBackground();
		m_ui8BackgroundPrimaryColorID = guildFlag.GetBackgroundPrimaryColor();
		m_ui8BackgroundSecondaryColorID = guildFlag.GetBackgroundSecondaryColor();
		m_ui8DecalID = guildFlag.GetDecal();
		m_ui8DecalColorID = guildFlag.GetDecalColor();

		// Set UX
		if(m_imgFrame != null)
		{
			m_imgFrame.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(m_ui8FrameID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
		}

		if(m_imgDecal != null)
		{
			m_imgDecal.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(m_ui8DecalID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
			m_imgDecal.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_ui8DecalColorID);
			((Button)m_btnDesignColor).transform.GetChild(0).GetComponent<Image>().color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_ui8DecalColorID);
		}

		if(m_imgBackgroundSecondary != null)
		{
			m_imgBackgroundSecondary.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_ui8BackgroundSecondaryColorID);
			((Button)m_btnBGSecondaryColor).transform.GetChild(0).GetComponent<Image>().color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_ui8BackgroundSecondaryColorID);
		}

		if(m_imgBackgroundPrimary != null)
		{
			m_imgBackgroundPrimary.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(m_ui8BackgroundID, SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
			m_imgBackgroundPrimary.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_ui8BackgroundPrimaryColorID);
			((Button)m_btnBGPrimaryColor).transform.GetChild(0).GetComponent<Image>().color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_ui8BackgroundPrimaryColorID);
		}
	}

	/// <summary>
	/// Tints every collected option image with the working color IDs, so each picker shows its
	/// options in the clan's current colors.
	/// </summary>
	public void SetColorsToMatchFlag()
	{
		foreach(Image imgDecal in BGPrimaryOptions)
		{
			imgDecal.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_ui8BackgroundPrimaryColorID);
		}

		foreach(Image imgDecal in BGSecondaryOptions)
		{
			imgDecal.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_ui8BackgroundSecondaryColorID);
		}

		foreach(Image imgDecal in decalOptions)
		{
			imgDecal.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(m_ui8DecalColorID);
		}
	}

	/// <summary>
	/// The discard and close buttons both end here, so leaving without saving sends nothing.
	/// </summary>
	void CloseFlagEditor()
	{
		Close();
	}

	/// <summary>
	/// Restores the default frame header text and white color after a locked-option message; the
	/// background and decal versions below do the same for their own headers.
	/// </summary>
	void ResetFrameHeaderText()
	{
		m_txtFrameHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20342");
		m_txtFrameHeader.color = Color.white;
	}

	void ResetBackgroundHeaderText()
	{
		m_txtBackgroundHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20343");
		m_txtBackgroundHeader.color = Color.white;
	}

	void ResetDecalHeaderText()
	{
		m_txtDecalHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20344");
		m_txtDecalHeader.color = Color.white;
	}

}
