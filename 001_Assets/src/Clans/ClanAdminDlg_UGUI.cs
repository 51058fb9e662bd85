/*
 * Builds the clan admin popup from its panel prefab. It binds buttons, labels and flag images by
 * child name and gates each action on the local character's clan rank, read from the guild
 * manager. Invite opens a search dialog whose callback sends a character search request.
 * SetCharacterList takes search results and shows either a player list or an error. Leave and
 * disband each go through a yes/no message box whose callback sends the request, then closes this
 * dialog and the clan dialog. SetComponent must run before RefreshApplicationCount, which uses the
 * fields it fills without null checks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityForms;
using PROTOCOL;
using PROTOCOL.GAME;

public class ClanAdminDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Each control field is set only by the name matching in SetComponent, so it stays null when
	/// the prefab has no child with the matching name; SetComponent and SetClanFlag test for null
	/// before use.
	/// </summary>
	protected Button m_btnClose;

	protected Button m_btnLeave;

	protected Button m_btnInvite;

	protected Button m_btnApplications;

	protected Button m_btnClanMail;

	protected Button m_btnEmblem;

	protected Button m_btnDisband;

	protected Button m_btnCancel;

	protected Text m_txtLeaveOrDisband;

	protected Text m_txtAppCount;

	private Image m_imgClanFlagFrame;

	private Image m_imgClanFlagDesign;

	private Image m_imgClanFlagBackground1;

	private Image m_imgClanFlagBackground2;

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI/Clans/Clan_AdminPanel", FormLayer_UGUI.MAIN);
		ShowSceneType = FormsManager.FORM_TYPE_POPUP;
	}

	public override void SetComponent()
	{
		// Passing true also returns inactive children, so controls under hidden objects are still
		// bound.
		Transform[] componentsInChildren = Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			// Each child's name is compared in turn against fixed names. For example, "Blackfade"
			// is stored in m_btnClose, "Close" in m_btnLeave, and "btn_leave" in m_btnDisband; the
			// "btn_txt" child of "btn_leave" supplies m_txtLeaveOrDisband.
			string name = transform.name;
			if (name != null)
			{
				if (!(name == "Blackfade"))
				{
					if (!(name == "Close"))
					{
						if (!(name == "txt_clan_name"))
						{
							// The clan name and the local character's rank text are written once
							// here; nothing in this class rewrites them later.
							if (!(name == "txt_clan_name 1"))
							{
								if (!(name == "btn_invite"))
								{
									if (!(name == "btn_request"))
									{
										if (!(name == "notif_#"))
										{
											if (!(name == "btn_mail"))
											{
												if (!(name == "btn_emblem"))
												{
													if (!(name == "btn_leave"))
													{
														if (!(name == "CancelButton2"))
														{
															if (!(name == "background_1"))
															{
																if (!(name == "background_2"))
																{
																	if (!(name == "design"))
																	{
																		if (name == "frame")
																		{
																			m_imgClanFlagFrame = transform.GetComponent<Image>();
																		}
																	}
																	else
																	{
																		m_imgClanFlagDesign = transform.GetComponent<Image>();
																	}
																}
																else
																{
																	m_imgClanFlagBackground2 = transform.GetComponent<Image>();
																}
															}
															else
															{
																m_imgClanFlagBackground1 = transform.GetComponent<Image>();
															}
														}
														else
														{
															m_btnCancel = transform.GetComponent<Button>();
														}
													}
													else
													{
														m_btnDisband = transform.GetComponent<Button>();
														m_txtLeaveOrDisband = transform.Find("btn_txt").GetComponent<Text>();
													}
												}
												else
												{
													m_btnEmblem = transform.GetComponent<Button>();
												}
											}
											else
											{
												m_btnClanMail = transform.GetComponent<Button>();
											}
										}
										else
										{
											m_txtAppCount = transform.GetComponent<Text>();
										}
									}
									else
									{
										m_btnApplications = transform.GetComponent<Button>();
									}
								}
								else
								{
									m_btnInvite = transform.GetComponent<Button>();
								}
							}
							else
							{
								transform.GetComponent<Text>().text = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID).GetRankText();
							}
						}
						else
						{
							transform.GetComponent<Text>().text = NrTSingleton<NewGuildManager>.Instance.GetGuildName();
						}
					}
					else
					{
						m_btnLeave = transform.GetComponent<Button>();
					}
				}
				else
				{
					m_btnClose = transform.GetComponent<Button>();
				}
			}
		}
		if (m_btnClose != null)
		{
			m_btnClose.onClick.AddListener(Close);
		}
		if (m_btnLeave != null)
		{
			// The button bound from the child named "Close" only closes the dialog. The leave or
			// disband flow is wired to m_btnDisband further down.
			m_btnLeave.onClick.AddListener(Close);
		}
		if (m_btnInvite != null)
		{
			m_btnInvite.onClick.AddListener(OnClickInvite);
		}
		if (m_btnApplications != null)
		{
			// With no applicants, the button still gets its listener but is made non-interactable
			// and the badge holding the count is hidden. This matches RefreshApplicationCount's
			// zero case, so a later refresh can re-enable the button without adding a second
			// listener.
			if (NrTSingleton<NewGuildManager>.Instance.GetApplicantCount() > 0)
			{
				m_btnApplications.onClick.AddListener(OnClickApplications);
			}
			else
			{
				m_btnApplications.onClick.AddListener(OnClickApplications);
				m_btnApplications.interactable = false;
				m_txtAppCount.gameObject.transform.parent.gameObject.SetActive(false);
			}
		}
		if (m_btnClanMail != null)
		{
			if (NrTSingleton<NewGuildManager>.Instance.IsOfficer(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID))
			{
				m_btnClanMail.interactable = false;
			}
			else
			{
				m_btnClanMail.onClick.AddListener(OnClickClanMail);
			}
		}
		if (m_btnEmblem != null)
		{
			if (NrTSingleton<NewGuildManager>.Instance.IsOfficer(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID))
			{
				m_btnEmblem.interactable = false;
			}
			else
			{
				m_btnEmblem.onClick.AddListener(OnClickEmblem);
			}
		}
		if (m_btnDisband != null)
		{
			// One button serves both ranks. The clan master gets the disband confirmation and its
			// label; any other member gets the leave confirmation and its label.
			// m_txtLeaveOrDisband must have been found alongside m_btnDisband.
			if (NrTSingleton<NewGuildManager>.Instance.IsMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID))
			{
				m_btnDisband.onClick.AddListener(OnClickDisband);
				m_txtLeaveOrDisband.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19");
			}
			else
			{
				m_btnDisband.onClick.AddListener(OnClickLeave);
				m_txtLeaveOrDisband.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("592");
			}
		}
		if (m_btnCancel != null)
		{
			m_btnCancel.onClick.AddListener(Close);
		}
		if (m_txtAppCount != null)
		{
			m_txtAppCount.text = NrTSingleton<NewGuildManager>.Instance.GetApplicantCount().ToString();
		}
		// The flag images are filled last, after every control has been bound.
		SetClanFlag();
	}

	/// <summary>
	/// Callback for the search dialog. obj must be a string, because any other type gives null
	/// here. The name is lowercased before it is copied into the request's fixed character field.
	/// </summary>
	private void SearchForPlayer(object obj)
	{
		string szCharName = obj as string;
		GS_MULTIPLE_CHAR_SEARCH_REQ req = new GS_MULTIPLE_CHAR_SEARCH_REQ();
		TKString.StringChar(szCharName.ToLower(), ref req.szCharName);
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_MULTIPLE_CHAR_SEARCH_REQ, req);
	}

	private void OnClickInvite()
	{
		// The search dialog receives SearchForPlayer as its callback and this dialog's form id.
		GenericSearchDlg_UGUI searchDlg = (GenericSearchDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.GENERIC_SEARCH_DLG);
		if (searchDlg != null)
		{
			searchDlg.SetData(SearchForPlayer, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19962"), G_ID_UGUI.CLAN_ADMIN_DLG);
		}
	}

	private void ViewPlayerProfileByID(object obj)
	{
		GenericSelectionInfo selectionInfo = obj as GenericSelectionInfo;
	}

	/// <summary>
	/// Turns charCount search results into player list entries. charInfo must hold at least
	/// charCount elements. For example, charCount 3 copies charInfo[0..2] field by field,
	/// converting the name strings, into 3 new GenericPlayerInfo objects.
	/// </summary>
	public void SetCharacterList(int charCount, ref GAME.CHAR_SEARCH_INFO[] charInfo)
	{
		if (charCount > 0)
		{
			GenericPlayerListDlg_UGUI playerListDlg = (GenericPlayerListDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.GENERIC_PLAYER_LIST_DLG);
			if (playerListDlg != null)
			{
				GenericPlayerInfo[] playerInfos = new GenericPlayerInfo[charCount];
				for (int i = 0; i < charCount; i++)
				{
					playerInfos[i] = new GenericPlayerInfo();
					playerInfos[i].i64PersonID = charInfo[i].i64CharPersonID;
					playerInfos[i].i32CharLevel = charInfo[i].i32CharLevel;
					playerInfos[i].sCharName = TKString.NEWString(charInfo[i].szCharName);
					playerInfos[i].sClanName = TKString.NEWString(charInfo[i].szGuildName);
					playerInfos[i].ui8ClanRank = charInfo[i].ui8GuildRank;
					playerInfos[i].ui8ClanFrameID = charInfo[i].ui8GuildFrameID;
					playerInfos[i].ui8ClanFrameColorID = charInfo[i].ui8GuildFrameColorID;
					playerInfos[i].ui8ClanBackgroundID = charInfo[i].ui8GuildBackgroundID;
					playerInfos[i].ui8ClanBackgroundPriColorID = charInfo[i].ui8GuildBackgroundPrimaryColorID;
					playerInfos[i].ui8ClanBackgroundSecColorID = charInfo[i].ui8GuildBackgroundSecondaryColorID;
					playerInfos[i].ui8ClanDecalID = charInfo[i].ui8GuildDecalID;
					playerInfos[i].ui8ClanDecalColorID = charInfo[i].ui8GuildDecalColorID;
				}
				playerListDlg.OkEventImmediatelyClose = false;
				playerListDlg.SetData(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20232"), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19963"), ViewPlayerProfileByID, charCount, ref playerInfos, G_ID_UGUI.CLAN_ADMIN_DLG, false);
			}
		}
		else
		{
			GenericSearchDlg_UGUI searchDlg = (GenericSearchDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.GENERIC_SEARCH_DLG);
			if (searchDlg != null)
			{
				searchDlg.SetError(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203093"));
			}
		}
	}

	private void OnClickApplications()
	{
		ClanRequestsDlg_UGUI requestsDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CLAN_REQUESTS_DLG) as ClanRequestsDlg_UGUI;
	}

	private void OnClickClanMail()
	{
		MailSendDlg_UGUI mailDlg = (MailSendDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MAIL_SEND_DLG);
		if (mailDlg != null)
		{
			mailDlg.SetMode(MailSendDlg_UGUI.eMAILSEND_MODE.CLAN);
		}
	}

	private void OnClickEmblem()
	{
		GS_NEWGUILD_EMBLEM_UNLOCKS_GET_REQ req = new GS_NEWGUILD_EMBLEM_UNLOCKS_GET_REQ();
		req.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_EMBLEM_UNLOCKS_GET_REQ, req);
	}

	/// <summary>
	/// LeaveClan is passed as the message box's first callback, so nothing is sent until the user
	/// confirms.
	/// </summary>
	private void OnClickLeave()
	{
		MsgBoxDlg_UGUI msgBox = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
		msgBox.SetMsg(LeaveClan, null, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19973"), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19974"), eMsgType.YES_NO);
	}

	private void LeaveClan(object obj)
	{
		// The request is sent before either dialog closes. This dialog closes first, and then the
		// clan dialog is closed if it is open, because it would still show the clan being left.
		SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_MEMBER_LEAVE_REQ);
		Close();
		ClanDlg_UGUI clanDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
		if (clanDlg != null)
		{
			clanDlg.Close();
		}
	}

	private void OnClickDisband()
	{
		// The master check is repeated here even though SetComponent only wires this handler for
		// the master, so the current rank is used at click time.
		if (NrTSingleton<NewGuildManager>.Instance.IsMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID))
		{
			MsgBoxDlg_UGUI msgBox = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_DLG) as MsgBoxDlg_UGUI;
			msgBox.SetMsg(DisbandClan, null, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19975"), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19976"), eMsgType.YES_NO);
		}
	}

	private void DisbandClan(object obj)
	{
		// Same order as LeaveClan: send the delete request, close this dialog, then close the clan
		// dialog if it is open.
		SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_NEWGUILD_DELETE_REQ);
		Close();
		ClanDlg_UGUI clanDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
		if (clanDlg != null)
		{
			clanDlg.Close();
		}
	}

	/// <summary>
	/// Syncs the count text and badge with the guild manager's current applicant count. For
	/// example, a change from 0 to 2 sets the text to "2", makes the button interactable and shows
	/// the badge again; a count of 0 or less reverses this.
	/// </summary>
	public void RefreshApplicationCount()
	{
		m_txtAppCount.text = NrTSingleton<NewGuildManager>.Instance.GetApplicantCount().ToString();
		if (NrTSingleton<NewGuildManager>.Instance.GetApplicantCount() <= 0)
		{
			m_btnApplications.interactable = false;
			m_txtAppCount.gameObject.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			m_btnApplications.interactable = true;
			m_txtAppCount.gameObject.transform.parent.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Layers the guild flag from four images. The frame and decal take their sprites from the
	/// flags sheet, and the decal is also tinted. The first background only takes the secondary
	/// colour; the second takes the background sprite and the primary colour. Images not found in
	/// the prefab are skipped.
	/// </summary>
	public void SetClanFlag()
	{
		NewGuildEmblemFlag guildFlag = NrTSingleton<NewGuildManager>.Instance.GetGuildFlag();
		if (m_imgClanFlagFrame != null)
		{
			m_imgClanFlagFrame.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite((int)guildFlag.GetFrame(), SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
		}
		if (m_imgClanFlagDesign != null)
		{
			m_imgClanFlagDesign.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite((int)guildFlag.GetDecal(), SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
			m_imgClanFlagDesign.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(guildFlag.GetDecalColor());
		}
		if (m_imgClanFlagBackground1 != null)
		{
			m_imgClanFlagBackground1.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(guildFlag.GetBackgroundSecondaryColor());
		}
		if (m_imgClanFlagBackground2 != null)
		{
			m_imgClanFlagBackground2.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite((int)guildFlag.GetBackground(), SpriteSheetManager.SourceFile.GZ_Texture_512_Flags);
			m_imgClanFlagBackground2.color = NrTSingleton<NewGuildManager>.Instance.GetEmblemColorByIndex(guildFlag.GetBackgroundPrimaryColor());
		}
	}

	public override void OnClose()
	{
		base.OnClose();
	}

	public override void Close()
	{
		base.Close();
	}
}
