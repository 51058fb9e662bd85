/*
 * Lists pending clan join requests and lets the player accept or reject each one. SetComponent
 * binds named child objects, wires both close buttons and sets up scroll-edge fade gradients. It
 * then calls SetData(), which clones a hidden row template once per applicant known to
 * NewGuildManager and records each row and its person id in two parallel arrays. Accept and Reject
 * each send a GS_NEWGUILD_MEMBER_JOIN_REQ packet. SetData(long, bool) finds a row by person id and
 * replaces its buttons with a coloured result message. Closing the dialog refreshes the clan admin
 * form and re-requests guild info when the clan form is open.
 */
using UnityEngine;
using UnityEngine.UI;
using PROTOCOL.GAME;

public class ClanRequestsDlg_UGUI : Form_UGUI
{
	protected UnityEngine.UI.Button m_btnClose;
	protected UnityEngine.UI.Button m_btnCancel;
	protected UnityEngine.UI.ScrollRect m_scrollView;
	protected GameObject m_goFadeBottom;
	protected GameObject m_goFadeTop;
	protected UnityEngine.UI.Text m_txtHeader;
	protected UnityEngine.UI.Text m_txtAmount;
	protected UnityEngine.UI.Text m_txtMessage;
	protected UnityEngine.UI.Button m_btnSort;
	protected UnityEngine.UI.Text m_lblSort;
	protected GameObject m_goApplicant;
	
	/// <summary>
	/// Parallel arrays filled by SetData(): index i holds the person id and the row object of
	/// applicant i, in the order the manager returns them.
	/// </summary>
	protected long[] m_nPersonId = null;
	protected GameObject[] m_goApplicants = null;
	
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI/Clans/Clan_Requests", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_POPUP;
	}

	public override void SetComponent()
	{
		Transform[] objs = Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform trans in objs)
		{
			switch (trans.name)
			{
				// The full-screen Blackfade object carries a Button, so tapping outside the panel
				// closes the dialog just like x_button.
				case "Blackfade":
					m_btnClose = trans.GetComponent<Button>();
					break;

				case "x_button":
					m_btnCancel = trans.GetComponent<Button>();
					break;

				case "ScrollView":
					m_scrollView = trans.GetComponent<ScrollRect>();
					break;

				case "gradient_fade_bottom":
					m_goFadeBottom = trans.gameObject;
					break;

				case "gradient_fade_top":
					m_goFadeTop = trans.gameObject;
					break;

				case "txt_header":
					m_txtHeader = trans.GetComponent<Text>();
					break;

				case "txt_footer_amount":
					m_txtAmount = trans.GetComponent<Text>();
					break;

				case "label_error":
					m_txtMessage = trans.GetComponent<Text>();
					break;

				case "btn_sort":
					m_btnSort = trans.GetComponent<Button>();
					break;

				case "label_sort":
					m_lblSort = trans.GetComponent<Text>();
					break;

				case "player_request":
					m_goApplicant = trans.gameObject;
					break;
			}
		}

		if (null != m_btnClose)
		{
			m_btnClose.onClick.AddListener(Close);
		}

		if (null != m_btnCancel)
		{
            m_btnCancel.onClick.AddListener(Close);
        }

		// Both gradients start hidden; the scroll listener below decides when to show them.
		if (null != m_goFadeTop)
		{
			m_goFadeTop.SetActive(false);
		}

		if (null != m_goFadeBottom)
		{
			m_goFadeBottom.SetActive(false);
		}

        if (null != m_txtHeader)
        {
            // The header keeps its prefab text when the guild name is null or empty.
            string strGuildName = NrTSingleton<NewGuildManager>.Instance.GetGuildName();
            if (!string.IsNullOrEmpty(strGuildName))
            {
                m_txtHeader.text = strGuildName;
            }
        }

        // The scroll listener is installed only when both gradients were found.
        if (null != m_goFadeTop && null != m_goFadeBottom)
        {
            m_goFadeTop.SetActive(false);
            m_goFadeBottom.SetActive(false);

            m_scrollView.onValueChanged.AddListener((vec2) =>
            {
                // GetComponentInParent checks the object itself first, so this resolves to the
                // scroll view's own RectTransform, which serves as the viewport height.
                RectTransform scrollRect = m_scrollView.GetComponentInParent<RectTransform>();

                float fMinValue = 0.01f;

                if (null != scrollRect && null != m_scrollView.content)
                {
                    // Fades change only when the content is taller than the view; otherwise
                    // whatever state they already have is kept.
                    if (scrollRect.rect.height < m_scrollView.content.rect.height)
                    {
                        // A normalized y of 1 is the top and 0 is the bottom, with 0.01 as the
                        // tolerance. Near the top only the bottom fade shows, near the bottom only
                        // the top fade shows, and in between both show; for example, y = 0.995
                        // counts as the top.
                        if (vec2.y > 1 - fMinValue)
                        {
                            m_goFadeTop.SetActive(false);
                            m_goFadeBottom.SetActive(true);
                        }
                        else if (vec2.y < fMinValue)
                        {
                            m_goFadeTop.SetActive(true);
                            m_goFadeBottom.SetActive(false);
                        }
                        else
                        {
                            m_goFadeBottom.SetActive(true);
                            m_goFadeTop.SetActive(true);
                        }
                    }
                }
            });
            // Applies the rule once straight away with y = 0, which falls into the bottom case
            // when the content overflows.
            m_scrollView.onValueChanged.Invoke(new Vector2(0f, 0f));
        }
    
		// Builds the applicant rows; this depends on m_goApplicant having been found above.
		SetData();
	}

	/// <summary>
	/// Marks one applicant's row as decided. It locates the row by person id, removes its click
	/// handlers, hides Accept and Cancel, and shows the approved or rejected message. It relies on
	/// SetData() having filled m_nPersonId and m_goApplicants first.
	/// </summary>
	public void SetData(long nPersonId, bool bApprove)
	{
		int nIndex = 0;
		// Linear search; for example, with ids {11, 42, 7} and nPersonId 42 the loop stops at
		// index 1.
		for (; nIndex < m_nPersonId.Length; ++nIndex)
		{
			if (m_nPersonId[nIndex] == nPersonId)
			{
				break;
			}
		}
		// When the id is not listed the loop ends at Length, and the method returns without
		// touching the UI.
		if (nIndex == m_nPersonId.Length)
		{
			return;
		}

		GameObject goSelectLineUI = m_goApplicants[nIndex];
		if (null == goSelectLineUI)
		{
			return;
		}

		Button lineButton = null;

		Button btnCancel = null;
		Button btnConfirm = null;
		Text txtRequestMsg = null;

        lineButton = goSelectLineUI.GetComponent<Button>();
		if (null != lineButton)
		{
			lineButton.onClick.RemoveAllListeners();
		}

        Transform[] objs = goSelectLineUI.GetComponentsInChildren<Transform>(true);
        foreach (Transform trans in objs)
        {
            switch (trans.name)
            {
                case "CancelButton":
                    btnCancel = trans.GetComponent<Button>();
                    break;
                case "ConfirmButton":
                    btnConfirm = trans.GetComponent<Button>();
                    break;
                case "txt_request_msg":
                    txtRequestMsg = trans.GetComponent<Text>();
                    break;
            }
        }

		// With listeners removed and both buttons hidden, the row offers no way to send a second
		// decision.
		if (null != btnCancel)
		{
			btnCancel.onClick.RemoveAllListeners();
			btnCancel.gameObject.SetActive(false);
		}

		if (null != btnConfirm)
		{
			btnConfirm.onClick.RemoveAllListeners();
			btnConfirm.gameObject.SetActive(false);
		}

		if (null != txtRequestMsg)
		{
			txtRequestMsg.gameObject.SetActive(true);
			// An approval shows text 19932 in green; a rejection shows text 19933 in red.
			if (bApprove)
			{
				txtRequestMsg.color = GAME.CommonDefine.UGUI_COLOR_GREEN;
				txtRequestMsg.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19932");
			}
			else
			{
				txtRequestMsg.color = GAME.CommonDefine.UGUI_COLOR_RED;
				txtRequestMsg.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19933");
			}
		}

		// The footer count is reread from the manager, so it reflects whatever count the manager
		// holds at this moment.
		if (null != m_txtAmount)
		{
			if (NrTSingleton<NewGuildManager>.Instance.GetApplicantCount() > 0)
			{
				string strText = string.Empty;
				// ReplaceParam fills the "amount" placeholder of template text 19930 with the
				// applicant count and writes the result into strText.
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strText, new object[] { NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19930"), "amount", NrTSingleton<NewGuildManager>.Instance.GetApplicantCount() });
				m_txtAmount.text = strText;
			}
			else
			{
				m_txtAmount.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19934");
			}
		}
	}

	/// <summary>
	/// Rebuilds the whole list from NewGuildManager. It sets the empty-list message and the footer
	/// count, clears old rows, then clones the template once per applicant.
	/// </summary>
	public void SetData()
	{
		int nApplicantCount = NrTSingleton<NewGuildManager>.Instance.GetApplicantCount();
		if (null != m_txtMessage)
		{
			// The error label is shown, with text 19931, only when there are no applicants.
			if (nApplicantCount > 0)
			{
				m_txtMessage.gameObject.SetActive(false);
			}
			else
			{
				m_txtMessage.gameObject.SetActive(true);
				m_txtMessage.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19931");
			}
		}

		if (null != m_txtAmount)
		{
			if (nApplicantCount > 0)
			{
				string strText = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strText, new object[] { NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19930"), "amount", NrTSingleton<NewGuildManager>.Instance.GetApplicantCount() });
				m_txtAmount.text = strText;
			}
			else
			{
				m_txtAmount.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("19934");
			}
		}

		if (null != m_goApplicant)
		{
			// The template is hidden first so that the sweep below, which destroys every active
			// sibling under the same parent, removes rows from an earlier call but keeps the
			// template.
			m_goApplicant.SetActive(false);
			// Destroy takes effect at the end of the frame, so destroying siblings while iterating
			// over the parent does not disturb the loop.
			foreach (Transform tr in m_goApplicant.transform.parent)
			{
				if (tr.gameObject.activeSelf)
					Destroy(tr.gameObject);
			}

			// The arrays are reallocated only when there is at least one applicant; with zero
			// applicants the loop below does not run and the arrays keep their earlier contents.
			if (nApplicantCount > 0)
			{
				m_nPersonId = new long[nApplicantCount];
				m_goApplicants = new GameObject[nApplicantCount];
			}

			NewGuildApplicant t_NewGuildApplicant = null;
			for (int i = 0; i < nApplicantCount; ++i)
			{
				m_goApplicants[i] = null;

				t_NewGuildApplicant = NrTSingleton<NewGuildManager>.Instance.GetApplicantInfoFromIndex(i);
				// When the manager has no applicant at index i, the row slot stays null and no row
				// is created for it.
				if (null == t_NewGuildApplicant)
				{
					continue;
				}

				m_nPersonId[i] = t_NewGuildApplicant.GetPersonID();
				GameObject goSelectLineUI = (GameObject)Instantiate(m_goApplicant);
				if (null != goSelectLineUI)
				{
					// SetParent keeps the world transform by default, which can change the local
					// scale under a scaled canvas, so the scale is reset to 1 afterwards.
					goSelectLineUI.transform.SetParent(m_goApplicant.transform.parent);
					goSelectLineUI.transform.localScale = new Vector3(1f, 1f, 1f);
					goSelectLineUI.SetActive(true);
					m_goApplicants[i] = goSelectLineUI;

					Button lineButton = null;

					Button btnInfo = null;
					Text txtCharName = null;
					Text txtCharLvl = null;
					Button btnCancel = null;
					Button btnConfirm = null;
					Text txtRequestMsg = null;

					lineButton = goSelectLineUI.GetComponent<Button>();
					if (null != lineButton)
					{
						lineButton.onClick.AddListener(delegate ()
						{
						});
					}

					Transform[] objs = goSelectLineUI.GetComponentsInChildren<Transform>(true);
					foreach (Transform trans in objs)
					{
						switch (trans.name)
						{
							case "btn_info":
								btnInfo = trans.GetComponent<Button>();
								break;
							case "txt_player_name":
								txtCharName = trans.GetComponent<Text>();
								break;
							case "txt_lvl":
								txtCharLvl = trans.GetComponent<Text>();
								break;
							case "CancelButton":
								btnCancel = trans.GetComponent<Button>();
								break;
							case "ConfirmButton":
								btnConfirm = trans.GetComponent<Button>();
								break;
							case "txt_request_msg":
								txtRequestMsg = trans.GetComponent<Text>();
								break;
						}
					}

					if (null != txtCharName)
					{
						txtCharName.text = t_NewGuildApplicant.GetCharName();
					}

					if (null != txtCharLvl)
					{
						txtCharLvl.text = t_NewGuildApplicant.GetLevel().ToString();
					}

					Text tmpRequestMsg = txtRequestMsg;
					// This is a local declared inside the loop, so each delegate captures this
					// applicant's id rather than one shared variable.
					long nPersonId = t_NewGuildApplicant.GetPersonID();
					if (null != btnInfo)
					{
						btnInfo.onClick.AddListener(delegate ()
						{
							OnClickInfo(nPersonId);
						});
					}

					if (null != btnCancel)
					{
						btnCancel.onClick.AddListener(delegate ()
						{
							OnClickReject(nPersonId);
						});
					}

					if (null != btnConfirm)
					{
						btnConfirm.onClick.AddListener(delegate ()
						{
							OnClickAccept(nPersonId);
						});
					}

					// The result message stays hidden until SetData(long, bool) records a decision
					// for this row.
					if (null != txtRequestMsg)
					{
						txtRequestMsg.gameObject.SetActive(false);
					}
				}
			}
			// The template is hidden again so that only the cloned rows are visible.
			m_goApplicant.SetActive(false);
		}
	}

	void OnClickInfo(long nPersonId)
	{

	}

	/// <summary>
	/// Sends a rejection for the applicant. The row itself is not changed here; SetData(long, bool)
	/// does that for a given person id.
	/// </summary>
	void OnClickReject(long nPersonId)
	{
		Debug.Log("CLANS: rejecting " + nPersonId);
		NewGuildApplicant t_NewGuildApplicant = NrTSingleton<NewGuildManager>.Instance.GetApplicantInfoFromPersonID(nPersonId);
		// Returns without sending when the manager no longer lists this person.
		if (null == t_NewGuildApplicant)
		{
			return;
		}

		Debug.Log("CLANS: found " + nPersonId);

		GS_NEWGUILD_MEMBER_JOIN_REQ kPacket = new GS_NEWGUILD_MEMBER_JOIN_REQ();
		kPacket.bApprove = false;
		kPacket.i64PersonID_NewMember = t_NewGuildApplicant.GetPersonID();
		kPacket.i16Level = t_NewGuildApplicant.GetLevel();
		// TKString.StringChar writes the character name into the packet's name field through the
		// ref argument.
		TKString.StringChar(t_NewGuildApplicant.GetCharName(), ref kPacket.strName_NewMember);
		PROTOCOL.SendPacket.GetInstance().SendObject((ushort)PROTOCOL.GAME.GS2C_PROTOCOL.GS_NEWGUILD_MEMBER_JOIN_REQ, kPacket);
	}

	void OnClickAccept(long nPersonId)
	{
		NewGuildApplicant t_NewGuildApplicant = NrTSingleton<NewGuildManager>.Instance.GetApplicantInfoFromPersonID(nPersonId);
		if (null == t_NewGuildApplicant)
		{
			return;
		}

		// When the manager reports that no member can be added, the player sees notify text 316 as
		// an important message and nothing is sent.
		if (!NrTSingleton<NewGuildManager>.Instance.IsAddMember())
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("316"), SYSTEM_MESSAGE_TYPE.IMPORTANT_MSG);
			return;
		}

		// Built the same way as the rejection packet, except that bApprove is true.
		GS_NEWGUILD_MEMBER_JOIN_REQ kPacket = new GS_NEWGUILD_MEMBER_JOIN_REQ();
		kPacket.bApprove = true;
		kPacket.i64PersonID_NewMember = t_NewGuildApplicant.GetPersonID();
		kPacket.i16Level = t_NewGuildApplicant.GetLevel();
		TKString.StringChar(t_NewGuildApplicant.GetCharName(), ref kPacket.strName_NewMember);
		PROTOCOL.SendPacket.GetInstance().SendObject((ushort)PROTOCOL.GAME.GS2C_PROTOCOL.GS_NEWGUILD_MEMBER_JOIN_REQ, kPacket);
	}

	public override void OnClose()
	{
		base.OnClose();

	}

	/// <summary>
	/// Before closing, refreshes the applicant count on the clan admin form if that form exists.
	/// </summary>
	public override void Close()
	{
		ClanAdminDlg_UGUI clanAdminDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_ADMIN_DLG) as ClanAdminDlg_UGUI;
		if (clanAdminDlg != null)
		{
			clanAdminDlg.RefreshApplicationCount();
		}

		ClanDlg_UGUI clanDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.CLAN_DLG) as ClanDlg_UGUI;
        if (clanDlg != null)
        {
            // Requests fresh guild info only while the clan form exists.
            NrTSingleton<NewGuildManager>.Instance.Send_GS_NEWGUILD_INFO_REQ(1);
        }

        base.Close();
	}
}
