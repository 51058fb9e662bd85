/*
 * A message-of-the-day dialog that builds a list of up to three pages and shows one page at a
 * time. SetComponent binds the prefab's widgets by name, then SetMessages adds local auction and
 * leaderboard entries, the server's messages and possibly a survivor spotlight, sorts them by
 * priority, fills each page and opens page 0. Auction and leaderboard contents come from
 * SetAuctionData and SetLeaderboardData, which take the acknowledgements to the requests
 * SetMessages sends. Arrows, swipes and page pips all go through SetPage, which shares
 * m_dataArray, m_currPageIdx and the 3D viewer canvas with the rest of the class; OnClose destroys
 * that canvas and leaves any auction room entered.
 */
using System;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using UnityEngine.UI;
using UnityForms;

public class MOTDMainDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Orders entries by ascending i8Priority, so lower values come first and are kept when
	/// SetMessages trims to MAX_PAGES. Equal priorities compare as 0, and List.Sort is not stable,
	/// so the order among ties is not fixed.
	/// </summary>
	public class MOTDComparer : IComparer<MOTD_DATA>
	{
		public int Compare(MOTD_DATA a, MOTD_DATA b)
		{
			if (a.i8Priority > b.i8Priority)
			{
				return 1;
			}
			if (a.i8Priority < b.i8Priority)
			{
				return -1;
			}
			return 0;
		}
	}

	/// <summary>
	/// SetComponent clears this flag, so each later InitializeComponent closes at once. No code in
	/// this class sets it back to true.
	/// </summary>
	public static bool bDoShow = true;

	/// <summary>
	/// Static, so one spotlight pick lasts across dialog instances. It stays empty when
	/// GetRandomSpotlightChar finds no candidate, and the pick is then retried on the next
	/// SetMessages.
	/// </summary>
	private static string m_randomSpotlightChar = string.Empty;

	/// <summary>
	/// Matches the three pip images named "1", "2" and "3", and caps m_dataArray in SetMessages.
	/// </summary>
	private const int MAX_PAGES = 3;

	private Button m_btnClose;

	private GameObject m_goSurvivorWeaponPage;

	private GameObject m_goSalePage;

	private GameObject m_goMaintenancePage;

	private GameObject m_goAuctionPage;

	private GameObject m_goCrossPromoPage;

	private GameObject m_goLeaderboardsPage;

	private Animator m_animStatic;

	private Button m_btnArrowLeft;

	private Button m_btnArrowRight;

	private Image[] m_imgPagePips;

	private Text m_txtPageName;

	private RectTransform m_rtTouchRect;

	private ScrollRect m_srSwipeRect;

	private GameObject m_goCrossPromoImage;

	private GameObject m_goSaleImage;

	private Text m_txtSaleTitle;

	private Text m_txtSaleDesc;

	private Text m_txtSaleBefore;

	private Text m_txtSaleAfter;

	private Button m_btnSaleShop;

	private Text m_txtMntTime;

	private GameObject m_goAuctionImage;

	private Text m_txtAuctionTitle;

	private Text m_txtAuctionDesc;

	private Text m_txtAuctionLongDesc;

	private Text m_txtAuctionTimeLeft;

	private Text m_txtAuctionCurrBid;

	private Button m_btnAuctionBid;

	private GameObject m_goSurvWeapPortrait;

	private GameObject m_goSurvStatPanel;

	private GameObject m_goWeapStatPanel;

	private Image m_imgSurvWeapTypeIcon;

	private Text m_txtSurvWeapType;

	private Text m_txtSurvWeapName;

	private Text m_txtSurvWeapDesc;

	private Text m_txtSurvAtk;

	private Text m_txtSurvDef;

	private Text m_txtSurvHP;

	private Text m_txtSurvSP;

	private Text m_txtWeapAtk;

	private Text m_txtWeapDef;

	private Text m_txtWeapCrit;

	private Text m_txtWeapSP;

	private GameObject m_goSurvWeapSkill;

	private Image m_imgSurvWeapSkill;

	private Text m_txtSurvWeapSkillName;

	private Text m_txtSurvWeapSkillDesc;

	private Button m_btnSurvWeapGotoGacha;

	private Text m_txtLeaderboardTitle;

	private Text m_txtLeaderboardDesc;

	private Text m_txtLeaderboardDisclaimer;

	private Text m_txtLeaderboardClanTitle;

	private Text m_txtLeaderboardClan1stName;

	private Text m_txtLeaderboardClan1stScore;

	private Text m_txtLeaderboardClan2ndName;

	private Text m_txtLeaderboardClan2ndScore;

	private Text m_txtLeaderboardClan3rdName;

	private Text m_txtLeaderboardClan3rdScore;

	private Text m_txtLeaderboardPlayerTitle;

	private Text m_txtLeaderboardPlayer1stName;

	private Text m_txtLeaderboardPlayer1stScore;

	private Text m_txtLeaderboardPlayer2ndName;

	private Text m_txtLeaderboardPlayer2ndScore;

	private Text m_txtLeaderboardPlayer3rdName;

	private Text m_txtLeaderboardPlayer3rdScore;

	/// <summary>
	/// Page list in display order, so an index into it is the page index used by SetPage and the
	/// pips.
	/// </summary>
	private List<MOTD_DATA> m_dataArray;

	private int m_currPageIdx;

	/// <summary>
	/// Tiers read in packet order; CalculateAuctionLevel picks one of them by comparing each tier's
	/// bid threshold with the current bid.
	/// </summary>
	private GS_GACHA_AUCTION_INFO[] m_auctionInfos;

	/// <summary>
	/// Counted down once a second in Update and clamped at 0.
	/// </summary>
	private int m_auctionTimeRemaining;

	private float m_secondTimer;

	/// <summary>
	/// -1 means no auction room was entered; OnClose sends the leave notice only when this is 0 or
	/// more.
	/// </summary>
	private int m_auctionRoomIdx = -1;

	private ViewerCanvas_UGUI m_viewerCanvas;

	/// <summary>
	/// Local position of the crate under a support survivor, set in OnLoadCrate after parenting.
	/// </summary>
	private readonly Vector3 CubeOffset = new Vector3(0f, -0.296f, -0.295f);

	private readonly Vector3 CubeScale = new Vector3(0.6060793f, 0.6060793f, 0.6060793f);

	/// <summary>
	/// The arrow handlers set this to 1 and Update lowers it each frame. OnSwipe ignores swipes
	/// while it is above 0, so one drag turns at most one page per second.
	/// </summary>
	private float m_swipeTimer;

	/// <summary>
	/// Holds the x position of the swipe content from the previous OnSwipe call, so each call can
	/// compute how far it moved.
	/// </summary>
	private float m_lastSwipePosX;

	private int m_newSurvCharkind;

	private int m_newWeapUnique;

	private int m_survSpotlightCharKind;

	/// <summary>
	/// Builds the panel only on the first showing; after that bDoShow is false and the dialog
	/// closes itself instead.
	/// </summary>
	public override void InitializeComponent()
	{
		if (!bDoShow)
		{
			Close();
			return;
		}
		InstantiatePanel("Mobile/DLG_UGUI_NEW/Social/MOTD", FormLayer_UGUI.MAIN);
	}

	public override void SetComponent()
	{
		// Allocated before the scan because the "1" to "3" cases write into it.
		m_imgPagePips = new Image[MAX_PAGES];
		// Passing true includes inactive children, so pages that start hidden are still found.
		Transform[] componentsInChildren = Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			// Matches by object name only. If two children share a name, the later one in the
			// traversal overwrites the earlier one.
			switch (transform.name)
			{
			case "BTN_Close":
				m_btnClose = transform.GetComponent<Button>();
				break;
			case "Static_Transition":
				m_animStatic = transform.GetComponent<Animator>();
				break;
			case "left_arrow":
				m_btnArrowLeft = transform.GetComponent<Button>();
				break;
			case "right_arrow":
				m_btnArrowRight = transform.GetComponent<Button>();
				break;
			case "1":
				m_imgPagePips[0] = transform.GetComponent<Image>();
				break;
			case "2":
				m_imgPagePips[1] = transform.GetComponent<Image>();
				break;
			case "3":
				m_imgPagePips[2] = transform.GetComponent<Image>();
				break;
			case "txt_header":
				m_txtPageName = transform.GetComponent<Text>();
				break;
			case "img_viewer":
				m_rtTouchRect = transform.GetComponent<RectTransform>();
				break;
			case "SwipeRect":
				m_srSwipeRect = transform.GetComponent<ScrollRect>();
				break;
			case "lbl_footer":
				transform.GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMOTD("1");
				break;
			// Each FindChild path must exist under this node, because its result is dereferenced
			// without a check.
			case "SurvivorWeapon":
				m_goSurvivorWeaponPage = transform.gameObject;
				m_goSurvStatPanel = transform.FindChild("Panel/Stats").gameObject;
				m_goWeapStatPanel = transform.FindChild("Panel/Stats-weapon").gameObject;
				m_goSurvWeapPortrait = transform.FindChild("Panel/Survivor/Portrait").gameObject;
				m_imgSurvWeapTypeIcon = transform.FindChild("Panel/Survivor/Portrait/Class").GetComponent<Image>();
				m_txtSurvWeapType = transform.FindChild("Panel/Survivor/Portrait/txt_class").GetComponent<Text>();
				m_txtSurvWeapName = transform.FindChild("Panel/txt_name").GetComponent<Text>();
				m_txtSurvWeapDesc = transform.FindChild("Panel/txt_info").GetComponent<Text>();
				m_txtSurvAtk = transform.FindChild("Panel/Stats/Atk/txt_name").GetComponent<Text>();
				m_txtSurvDef = transform.FindChild("Panel/Stats/Def/txt_name").GetComponent<Text>();
				m_txtSurvHP = transform.FindChild("Panel/Stats/HP/txt_name").GetComponent<Text>();
				m_txtSurvSP = transform.FindChild("Panel/Stats/SP/txt_name").GetComponent<Text>();
				m_txtWeapAtk = transform.FindChild("Panel/Stats-weapon/Atk/txt_name").GetComponent<Text>();
				m_txtWeapDef = transform.FindChild("Panel/Stats-weapon/Def/txt_name").GetComponent<Text>();
				m_txtWeapSP = transform.FindChild("Panel/Stats-weapon/SP/txt_name").GetComponent<Text>();
				m_txtWeapCrit = transform.FindChild("Panel/Stats-weapon/Crit/txt_name").GetComponent<Text>();
				m_goSurvWeapSkill = transform.FindChild("Panel/Skill").gameObject;
				m_imgSurvWeapSkill = transform.FindChild("Panel/Skill/img_skill/atlas_skill").GetComponent<Image>();
				m_txtSurvWeapSkillName = transform.FindChild("Panel/Skill/txt_skill_name").GetComponent<Text>();
				m_txtSurvWeapSkillDesc = transform.FindChild("Panel/Skill/txt_skill_info").GetComponent<Text>();
				m_btnSurvWeapGotoGacha = transform.FindChild("Panel/BTN_Recruit").GetComponent<Button>();
				break;
			case "Sales":
				m_goSalePage = transform.gameObject;
				m_goSaleImage = transform.FindChild("Image").gameObject;
				m_txtSaleTitle = transform.FindChild("txt_name").GetComponent<Text>();
				m_txtSaleDesc = transform.FindChild("txt_info").GetComponent<Text>();
				m_txtSaleBefore = transform.FindChild("txt_before").GetComponent<Text>();
				m_txtSaleAfter = transform.FindChild("txt_after").GetComponent<Text>();
				m_btnSaleShop = transform.FindChild("BTN_Shop").GetComponent<Button>();
				break;
			case "Maintenance":
				m_goMaintenancePage = transform.gameObject;
				m_txtMntTime = transform.FindChild("txt_time").GetComponent<Text>();
				break;
			case "Auction":
				m_goAuctionPage = transform.gameObject;
				m_goAuctionImage = transform.FindChild("img_event").gameObject;
				m_txtAuctionTitle = transform.FindChild("txt_name").GetComponent<Text>();
				m_txtAuctionDesc = transform.FindChild("txt_subname").GetComponent<Text>();
				m_txtAuctionLongDesc = transform.FindChild("txt_info").GetComponent<Text>();
				m_txtAuctionTimeLeft = transform.FindChild("Time/txt_time").GetComponent<Text>();
				m_txtAuctionCurrBid = transform.FindChild("Bid/txt_bid").GetComponent<Text>();
				m_btnAuctionBid = transform.FindChild("BTN_Bid").GetComponent<Button>();
				break;
			case "CrossPromo":
				m_goCrossPromoPage = transform.gameObject;
				m_goCrossPromoImage = transform.FindChild("Image").gameObject;
				break;
			case "LeaderBoards":
				m_goLeaderboardsPage = transform.gameObject;
				m_txtLeaderboardTitle = transform.FindChild("txt_title").GetComponent<Text>();
				m_txtLeaderboardDesc = transform.FindChild("txt_winners").GetComponent<Text>();
				m_txtLeaderboardDisclaimer = transform.FindChild("lbl_disclaimer").GetComponent<Text>();
				m_txtLeaderboardClanTitle = transform.FindChild("Clan/txt_title").GetComponent<Text>();
				m_txtLeaderboardClan1stName = transform.FindChild("Clan/Layout/First/txt_clan").GetComponent<Text>();
				m_txtLeaderboardClan1stScore = transform.FindChild("Clan/Layout/First/txt_score").GetComponent<Text>();
				m_txtLeaderboardClan2ndName = transform.FindChild("Clan/Layout/Second/txt_clan").GetComponent<Text>();
				m_txtLeaderboardClan2ndScore = transform.FindChild("Clan/Layout/Second/txt_score").GetComponent<Text>();
				m_txtLeaderboardClan3rdName = transform.FindChild("Clan/Layout/Third/txt_clan").GetComponent<Text>();
				m_txtLeaderboardClan3rdScore = transform.FindChild("Clan/Layout/Third/txt_score").GetComponent<Text>();
				m_txtLeaderboardPlayerTitle = transform.FindChild("Players/txt_title").GetComponent<Text>();
				m_txtLeaderboardPlayer1stName = transform.FindChild("Players/Layout/First/txt_player").GetComponent<Text>();
				m_txtLeaderboardPlayer1stScore = transform.FindChild("Players/Layout/First/txt_score").GetComponent<Text>();
				m_txtLeaderboardPlayer2ndName = transform.FindChild("Players/Layout/Second/txt_player").GetComponent<Text>();
				m_txtLeaderboardPlayer2ndScore = transform.FindChild("Players/Layout/Second/txt_score").GetComponent<Text>();
				m_txtLeaderboardPlayer3rdName = transform.FindChild("Players/Layout/Third/txt_player").GetComponent<Text>();
				m_txtLeaderboardPlayer3rdScore = transform.FindChild("Players/Layout/Third/txt_score").GetComponent<Text>();
				break;
			}
		}
		// Listeners are attached only for buttons that were found, so a missing button is skipped
		// rather than throwing.
		if (m_btnClose != null)
		{
			m_btnClose.onClick.AddListener(OnClickClose);
		}
		if (m_btnArrowLeft != null)
		{
			m_btnArrowLeft.onClick.AddListener(OnClickArrowLeft);
		}
		if (m_btnArrowRight != null)
		{
			m_btnArrowRight.onClick.AddListener(OnClickArrowRight);
		}
		if (m_btnAuctionBid != null)
		{
			m_btnAuctionBid.onClick.AddListener(OnClickAuctionBid);
		}
		if (m_btnSurvWeapGotoGacha != null)
		{
			m_btnSurvWeapGotoGacha.onClick.AddListener(OnClickGotoGacha);
		}
		// The viewer canvas is created once per dialog instance and is destroyed in OnClose.
		if (m_viewerCanvas == null)
		{
			m_viewerCanvas = ViewerCanvas_UGUI.CreateViewerCanvas(null);
			m_viewerCanvas.SetRotateSpeed(45f);
		}
		if (m_srSwipeRect != null)
		{
			m_srSwipeRect.onValueChanged.AddListener(OnSwipe);
		}
		// Cleared here, after the panel has been built, so any later creation of this dialog
		// closes in InitializeComponent.
		bDoShow = false;
	}

	public override void Update()
	{
		m_secondTimer += Time.deltaTime;
		// Subtracting 1 rather than resetting keeps the fraction: 1.25 s accumulated becomes 0.25
		// after the tick. Only one second is counted per frame, even when a long frame adds more.
		if (m_secondTimer > 1f)
		{
			m_secondTimer -= 1f;
			m_auctionTimeRemaining--;
			m_auctionTimeRemaining = Mathf.Max(0, m_auctionTimeRemaining);
			m_txtAuctionTimeLeft.text = TextHelper.SecondsToTimeLeft(m_auctionTimeRemaining, false);
		}
		// No lower bound is set; OnSwipe only checks whether the value is above zero.
		m_swipeTimer -= Time.deltaTime;
	}

	/// <summary>
	/// Shows only the 3D viewer; the active page is handled by SetPage.
	/// </summary>
	public virtual void Show()
	{
		m_viewerCanvas.Show();
	}

	public virtual void Hide()
	{
		m_viewerCanvas.Hide();
	}

	/// <summary>
	/// Destroys the viewer canvas that SetComponent created for this dialog, and logs an error if
	/// it is already gone.
	/// </summary>
	public override void OnClose()
	{
		if ((bool)m_viewerCanvas && (bool)m_viewerCanvas.gameObject)
		{
			UnityEngine.Object.Destroy(m_viewerCanvas.gameObject);
		}
		else
		{
			Debug.LogError("m_viewerCanvas was unexpectedly bad");
		}
		// Sends the leave notice only after SetAuctionData has stored a room index.
		if (m_auctionRoomIdx >= 0)
		{
			GS_GACHA_AUCTION_LEAVE_NFY nfy = new GS_GACHA_AUCTION_LEAVE_NFY();
			nfy.i32AuctionRoomIdx = m_auctionRoomIdx;
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_GACHA_AUCTION_LEAVE_NFY, nfy);
		}
	}

	/// <summary>
	/// Reads i32AuctionInfoCount tier records from kDeserializePacket right after the
	/// acknowledgement, so the stream must be positioned at the first record. It then shows the
	/// tier that matches the current bid.
	/// </summary>
	public void SetAuctionData(GS_GACHA_AUCTION_ENTER_ACK ACK, NkDeserializePacket kDeserializePacket)
	{
		m_auctionRoomIdx = ACK.i32AuctionRoomIdx;
		m_auctionTimeRemaining = ACK.i32SecondsRemaining;
		m_auctionInfos = new GS_GACHA_AUCTION_INFO[ACK.i32AuctionInfoCount];
		for (int i = 0; i < ACK.i32AuctionInfoCount; i++)
		{
			m_auctionInfos[i] = kDeserializePacket.GetPacket<GS_GACHA_AUCTION_INFO>();
		}
		UpdateAuctionData(ACK.i32CurrentBid);
	}

	/// <summary>
	/// Picks the tier for currBid, starts loading that tier's image and fills in the title, the
	/// descriptions and the bid amount. Each call adds another URLTexture_UGUI to the image object.
	/// </summary>
	private void UpdateAuctionData(int currBid)
	{
		int auctionLevel = CalculateAuctionLevel(currBid);
		if (m_goAuctionImage != null)
		{
			URLTexture_UGUI urlTexture = m_goAuctionImage.AddComponent<URLTexture_UGUI>();
			if (urlTexture != null)
			{
				urlTexture.LoadImage(new string(m_auctionInfos[auctionLevel].szImageURL), FinishImgStatic);
			}
		}
		if (m_txtAuctionTitle != null)
		{
			m_txtAuctionTitle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromGachaAuction(m_auctionInfos[auctionLevel].titleCode);
		}
		if (m_txtAuctionDesc != null)
		{
			m_txtAuctionDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromGachaAuction(m_auctionInfos[auctionLevel].descCode);
		}
		if (m_txtAuctionLongDesc != null)
		{
			// The text data holds the two characters backslash and n, which are turned into real
			// line breaks here.
			m_txtAuctionLongDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromGachaAuction(m_auctionInfos[auctionLevel].contentsDescLongCode).Replace("\\n", "\n");
		}
		if (m_txtAuctionCurrBid != null)
		{
			m_txtAuctionCurrBid.text = currBid.ToString();
		}
	}

	/// <summary>
	/// Fills the three clan rows and three player rows. Names come from character arrays through
	/// TKString.NEWString, and scores are formatted by TextHelper.Display.
	/// </summary>
	public void SetLeaderboardData(GS_LEADERBOARD_MOTD_ACK ACK)
	{
		m_txtLeaderboardTitle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32204");
		m_txtLeaderboardDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32205");
		m_txtLeaderboardDisclaimer.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32208");
		m_txtLeaderboardClanTitle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32207");
		m_txtLeaderboardClan1stName.text = TKString.NEWString(ACK.szClan1Name);
		m_txtLeaderboardClan1stScore.text = TextHelper.Display(ACK.i64Clan1Score);
		m_txtLeaderboardClan2ndName.text = TKString.NEWString(ACK.szClan2Name);
		m_txtLeaderboardClan2ndScore.text = TextHelper.Display(ACK.i64Clan2Score);
		m_txtLeaderboardClan3rdName.text = TKString.NEWString(ACK.szClan3Name);
		m_txtLeaderboardClan3rdScore.text = TextHelper.Display(ACK.i64Clan3Score);
		m_txtLeaderboardPlayerTitle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32206");
		m_txtLeaderboardPlayer1stName.text = TKString.NEWString(ACK.szPlayer1Name);
		m_txtLeaderboardPlayer1stScore.text = TextHelper.Display(ACK.i64Player1Score);
		m_txtLeaderboardPlayer2ndName.text = TKString.NEWString(ACK.szPlayer2Name);
		m_txtLeaderboardPlayer2ndScore.text = TextHelper.Display(ACK.i64Player2Score);
		m_txtLeaderboardPlayer3rdName.text = TKString.NEWString(ACK.szPlayer3Name);
		m_txtLeaderboardPlayer3rdScore.text = TextHelper.Display(ACK.i64Player3Score);
	}

	public void SetMessages(MOTD_DATA[] dataArray, bool isAuctionAvailable, bool isLeaderboardOver)
	{
		m_dataArray = new List<MOTD_DATA>();
		// The auction page gets priority 0, so it sorts first. Its contents arrive later through
		// SetAuctionData, in reply to the enter request sent here.
		if (isAuctionAvailable)
		{
			MOTD_DATA auctionData = new MOTD_DATA();
			auctionData.i8Priority = 0;
			auctionData.i8Type = 3;
			m_dataArray.Add(auctionData);
			GS_GACHA_AUCTION_ENTER_REQ auctionReq = new GS_GACHA_AUCTION_ENTER_REQ();
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_GACHA_AUCTION_ENTER_REQ, auctionReq);
		}
		// The leaderboard page gets priority 1, and its contents are filled by SetLeaderboardData
		// once the request sent here is answered.
		if (isLeaderboardOver)
		{
			MOTD_DATA leaderboardData = new MOTD_DATA();
			leaderboardData.i8Priority = 1;
			leaderboardData.i8Type = 6;
			m_dataArray.Add(leaderboardData);
			GS_LEADERBOARD_MOTD_REQ leaderboardReq = new GS_LEADERBOARD_MOTD_REQ();
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_LEADERBOARD_MOTD_REQ, leaderboardReq);
		}
		// AddRange throws on a null array, so callers must pass an empty array when there are no
		// messages.
		m_dataArray.AddRange(dataArray);
		// A spotlight page is added only while there are fewer than three pages. For example,
		// auction plus one server message gives 2, so the spotlight makes 3. Its priority of 100
		// places it after the other pages.
		if (m_dataArray.Count < MAX_PAGES)
		{
			MOTD_DATA spotlightData = new MOTD_DATA();
			spotlightData.i8Priority = 100;
			spotlightData.i8Type = 4;
			if (string.IsNullOrEmpty(m_randomSpotlightChar))
			{
				m_randomSpotlightChar = GetRandomSpotlightChar();
			}
			if (!string.IsNullOrEmpty(m_randomSpotlightChar))
			{
				// Copies the character kind's digits into szParamLarge, which must hold at least
				// that many characters. With no candidate, no spotlight page is added.
				Array.Copy(m_randomSpotlightChar.ToCharArray(), spotlightData.szParamLarge, m_randomSpotlightChar.Length);
				m_dataArray.Add(spotlightData);
			}
		}
		MOTDComparer comparer = new MOTDComparer();
		// Sorting before trimming keeps the lowest priorities. For example, priorities 0, 1, 2 and
		// 3 keep the first three and drop the page with priority 3.
		m_dataArray.Sort(comparer);
		if (m_dataArray.Count > MAX_PAGES)
		{
			m_dataArray.RemoveRange(MAX_PAGES, m_dataArray.Count - MAX_PAGES);
		}
		// Only pages whose contents are already known are filled here. Auction and leaderboard
		// pages are filled by their own Set methods when data arrives.
		foreach (MOTD_DATA item in m_dataArray)
		{
			switch ((GAME.eMOTD_TYPE)item.i8Type)
			{
			case GAME.eMOTD_TYPE.CrossPromo:
				SetMessageCrossPromo(item);
				break;
			case GAME.eMOTD_TYPE.Sale:
				SetMessageSale(item);
				break;
			case GAME.eMOTD_TYPE.Maintenance:
				SetMessageMaintenance(item);
				break;
			case GAME.eMOTD_TYPE.NewSurv:
				SetMessageNewSurvivor(item);
				break;
			case GAME.eMOTD_TYPE.SurvSpotlight:
				SetMessageSurvivorSpotlight(item);
				break;
			}
		}
		// With no pages at all, the dialog closes; otherwise it opens on the first
		// (lowest-priority) page.
		if (m_dataArray.Count == 0)
		{
			Close();
			return;
		}
		SetPage(0);
	}

	/// <summary>
	/// Collects the distinct character kinds from index 4000 up that have attribute 2 and whose
	/// code maps back to a kind of 4000 or more. It drops every kind for which the codex lookup
	/// returns true and returns a random remaining kind as a decimal string, or an empty string
	/// when none remain. A table with 4000 or fewer entries gives an empty result.
	/// </summary>
	private string GetRandomSpotlightChar()
	{
		string result = null;
		HashSet<int> charKinds = new HashSet<int>();
		NrCharKindInfo[] charKindInfos = NrTSingleton<NrCharKindInfoManager>.Instance.m_kCharKindInfo;
		int firstCharKind = 4000;
		for (int i = firstCharKind; i < charKindInfos.Length; i++)
		{
			if (charKindInfos[i] == null)
			{
				continue;
			}
			int charKindByCode = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindByCode(charKindInfos[i].GetCode());
			if (charKindInfos[i].IsATB(2L) && charKindByCode >= firstCharKind && !charKinds.Contains(charKindByCode))
			{
				charKinds.Add(charKindByCode);
			}
		}
		// Copying into a list allows indexing by the random index below; the HashSet has already
		// removed duplicates.
		List<int> unownedCharKinds = new List<int>(charKinds);
		for (int j = firstCharKind; j < charKindInfos.Length; j++)
		{
			if (charKindInfos[j] != null)
			{
				byte codexValue;
				int charKindByCode2 = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindByCode(charKindInfos[j].GetCode());
				bool codexValueForChar = NrTSingleton<NkCharManager>.Instance.m_kCodexData.GetCodexValueForChar(charKindInfos[j].GetCharKind(), out codexValue);
				if (codexValueForChar && unownedCharKinds.Contains(charKindByCode2))
				{
					unownedCharKinds.Remove(charKindByCode2);
				}
			}
		}
		if (unownedCharKinds.Count == 0)
		{
			return string.Empty;
		}
		// The int overload of Random.Range excludes its maximum, so the index runs from 0 to Count
		// - 1.
		int index = UnityEngine.Random.Range(0, unownedCharKinds.Count);
		result = unownedCharKinds[index].ToString();
		return result;
	}

	/// <summary>
	/// Loads the promo image from the URL in szParamLarge. The static animation plays until the
	/// load callback reports success.
	/// </summary>
	private void SetMessageCrossPromo(MOTD_DATA data)
	{
		if (m_goCrossPromoImage != null)
		{
			URLTexture_UGUI urlTexture = m_goCrossPromoImage.AddComponent<URLTexture_UGUI>();
			if (urlTexture != null)
			{
				urlTexture.LoadImage(new string(data.szParamLarge), FinishImgStatic);
			}
			StartImgStatic();
		}
	}

	/// <summary>
	/// Loads the sale image, looks up the title and description text by numeric keys and shows the
	/// before and after prices. A price that fails to parse leaves its text unchanged, and each
	/// call adds another shop-button listener.
	/// </summary>
	private void SetMessageSale(MOTD_DATA data)
	{
		if (m_goSaleImage != null)
		{
			URLTexture_UGUI urlTexture = m_goSaleImage.AddComponent<URLTexture_UGUI>();
			if (urlTexture != null)
			{
				urlTexture.LoadImage(new string(data.szParamLarge), FinishImgStatic);
			}
			StartImgStatic();
		}
		// int.Parse throws FormatException on a non-numeric value; the parse and ToString round
		// trip normalises the key, so "007" looks up "7".
		int key = int.Parse(data.param01);
		if (m_txtSaleTitle != null)
		{
			m_txtSaleTitle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMOTD(key.ToString());
		}
		key = int.Parse(data.param02);
		if (m_txtSaleDesc != null)
		{
			m_txtSaleDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMOTD(key.ToString());
		}
		float result;
		if (m_txtSaleBefore != null && float.TryParse(data.param03, out result))
		{
			// Formats as currency with two decimals in the current culture, for example 4.5 with a
			// dollar culture shows as $4.50.
			m_txtSaleBefore.text = $"{result:C2}";
		}
		if (m_txtSaleAfter != null && float.TryParse(data.param04, out result))
		{
			m_txtSaleAfter.text = $"{result:C2}";
		}
		if (m_btnSaleShop != null)
		{
			m_btnSaleShop.onClick.AddListener(OnClickSaleShop);
		}
	}

	/// <summary>
	/// Reads the year from paramLarge and the month, day and hour from param01 to param03. Bad
	/// numbers throw from int.Parse, and out-of-range values throw from the DateTime constructor.
	/// </summary>
	private void SetMessageMaintenance(MOTD_DATA data)
	{
		int year = int.Parse(data.paramLarge);
		int month = int.Parse(data.param01);
		int day = int.Parse(data.param02);
		int hour = int.Parse(data.param03);
		DateTime dateTime = new DateTime(year, month, day, hour, 0, 0);
		// Prints the weekday name, month name and two-digit day, the literal AT, the 12-hour hour,
		// the culture's time separator with literal zeros and the AM or PM designator.
		m_txtMntTime.text = dateTime.ToString("dddd, MMMM dd AT h:00tt");
	}

	private void SetMessageNewSurvivor(MOTD_DATA data)
	{
		// On failure, TryParse sets the field to 0, so the page is later built for character kind
		// 0.
		if (!int.TryParse(data.paramLarge, out m_newSurvCharkind))
		{
			Debug.LogError("MOTDMainDlg_UGUI: Bad Message Param - " + data.paramLarge);
		}
	}

	private void SetMessageSurvivorSpotlight(MOTD_DATA data)
	{
		if (!int.TryParse(data.paramLarge, out m_survSpotlightCharKind))
		{
			Debug.LogError("MOTDMainDlg_UGUI: Bad Message Param - " + data.paramLarge);
		}
	}

	/// <summary>
	/// Builds a throwaway rank 1, level 1 soldier record to read the name, description, class and
	/// stats. It asks for the 3D model to load asynchronously, and OnLoadedSurvivor places it once
	/// loaded. The survivor stat panel is shown and the weapon one hidden.
	/// </summary>
	private void ShowMessageSurvivor(int charKind)
	{
		m_viewerCanvas.ClearViewObject();
		byte rank = 1;
		NkSoldierInfo nkSoldierInfo = new NkSoldierInfo();
		nkSoldierInfo.SetCharKind(charKind);
		nkSoldierInfo.SetRank(rank);
		nkSoldierInfo.SetLevel(1);
		nkSoldierInfo.SetSolID(0L);
		nkSoldierInfo.SetFriendPersonID(0L);
		SurvivorHelper.RequestLoadSurvivorByCharKind(charKind, rank, 0, OnLoadedSurvivor);
		m_txtSurvWeapName.text = nkSoldierInfo.GetName();
		m_txtSurvWeapDesc.text = nkSoldierInfo.GetCharKindInfo().GetDetail();
		m_imgSurvWeapTypeIcon.sprite = SpriteSheetCommon.GetClassSprite(nkSoldierInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE);
		m_txtSurvWeapType.text = GetClassName(nkSoldierInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE);
		// Each call adds another ItemTexture_UGUI component to the portrait object.
		ItemTexture_UGUI portraitTexture = m_goSurvWeapPortrait.AddComponent<ItemTexture_UGUI>();
		portraitTexture.SetSolImageTexture(eCharImageType.SMALL, nkSoldierInfo.GetCharKind(), nkSoldierInfo.GetRank());
		m_txtSurvAtk.text = nkSoldierInfo.ComputeATK().ToString();
		m_txtSurvDef.text = nkSoldierInfo.ComputeDEF().ToString();
		m_txtSurvHP.text = nkSoldierInfo.ComputeHP().ToString();
		m_txtSurvSP.text = nkSoldierInfo.ComputeABLPWR().ToString();
		m_goSurvStatPanel.SetActive(true);
		m_goWeapStatPanel.SetActive(false);
	}

	/// <summary>
	/// Maps the four known class codes to interface text keys; any other code looks up an empty
	/// key.
	/// </summary>
	public static string GetClassName(string classCode)
	{
		string textKey = string.Empty;
		switch (classCode)
		{
		case "CLS_GZ_TANK":
			textKey = "32019";
			break;
		case "CLS_GZ_FIGHTER":
			textKey = "32018";
			break;
		case "CLS_GZ_SUPPORT":
			textKey = "32020";
			break;
		case "CLS_GZ_SPECIALIST":
			textKey = "32021";
			break;
		default:
			textKey = string.Empty;
			break;
		}
		return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(textKey);
	}

	/// <summary>
	/// Support-class survivors get a crate loaded first, with the survivor passed as the context
	/// object for OnLoadCrate. The other classes go into the viewer at once, lowered by 0.3.
	/// </summary>
	private void OnLoadedSurvivor(GameObject loadedSurvivorObj, SurvivorPositioningSetCharInfo batchSetCharInfo)
	{
		if (NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(batchSetCharInfo.m_CharKind).GetCHARKIND_CLASSINFO().CLASSCODE == "CLS_GZ_SUPPORT")
		{
			string assetBundleName = string.Empty;
			assetBundleName = "Char/Item/gz_crate/crate_mobile";
			NrTSingleton<NkBundleCallBack>.Instance.RequestBundleCallBackRunTime(assetBundleName, NkBundleCallBack.NPCBundleStackName, OnLoadCrate, loadedSurvivorObj, true);
			return;
		}
		Vector3 viewObjOffset = new Vector3(0f, -0.3f, 0f);
		m_viewerCanvas.SetViewObject(loadedSurvivorObj, viewObjOffset, 2f);
		m_viewerCanvas.PlayAnimation("BStay1");
	}

	/// <summary>
	/// Returns without showing anything if either the survivor or the loaded prefab is missing.
	/// Otherwise the crate joins the viewer's layer, including all its children, so the viewer
	/// camera draws it.
	/// </summary>
	private void OnLoadCrate(ref TsBundle.IDownloadedItem wItem, object obj)
	{
		GameObject survivorObj = obj as GameObject;
		if (survivorObj == null)
		{
			return;
		}
		GameObject cratePrefab = wItem.mainAsset as GameObject;
		if (cratePrefab == null)
		{
			return;
		}
		GameObject crate = UnityEngine.Object.Instantiate(cratePrefab);
		crate.layer = LayerMask.NameToLayer("SURVIVOR_VIEWER");
		NkUtil.SetAllChildLayer(crate, LayerMask.NameToLayer("SURVIVOR_VIEWER"));
		if (TsPlatform.IsMobile && TsPlatform.IsEditor)
		{
			NrTSingleton<NkClientLogic>.Instance.SetEditorShaderConvert(ref crate);
		}
		Transform parent = survivorObj.transform;
		Quaternion localRotation = survivorObj.transform.localRotation;
		// Parenting comes first so that the offset, rotation and scale set next are relative to
		// the survivor. The survivor is then raised by 0.3 in the viewer, unlike the -0.3 used
		// without a crate.
		crate.transform.parent = parent;
		crate.transform.localPosition = CubeOffset;
		crate.transform.localRotation = localRotation;
		crate.transform.localScale = CubeScale;
		Vector3 viewObjOffset = new Vector3(0f, 0.3f, 0f);
		m_viewerCanvas.SetViewObject(survivorObj, viewObjOffset, 2f);
		m_viewerCanvas.PlayAnimation("BStay1");
	}

	/// <summary>
	/// Called by SetPage before it turns one page back on. It also hides the viewer, which only the
	/// survivor pages show again.
	/// </summary>
	private void HideAllPages()
	{
		m_goSurvivorWeaponPage.SetActive(false);
		m_goSalePage.SetActive(false);
		m_goMaintenancePage.SetActive(false);
		m_goAuctionPage.SetActive(false);
		m_goCrossPromoPage.SetActive(false);
		m_goLeaderboardsPage.SetActive(false);
		m_viewerCanvas.Hide();
	}

	private void StartImgStatic()
	{
		m_animStatic.gameObject.SetActive(true);
		// Restarts the loop from time 0 on the default layer, even if it is already playing.
		m_animStatic.Play("Static_loop", -1, 0f);
	}

	/// <summary>
	/// Only a successful load ends the static; a failed load leaves the loop running.
	/// </summary>
	private void FinishImgStatic(bool isSuccessful)
	{
		if (isSuccessful)
		{
			m_animStatic.Play("Static_Loop_End", -1, 0f);
		}
	}

	/// <summary>
	/// Image and data pages keep the static running until their own loads finish, while the others
	/// end it at once. Arrow handlers call FinishImgStatic after SetPage, so on page turns the end
	/// clip plays either way.
	/// </summary>
	private void SetPage(int index)
	{
		bool keepStatic = false;
		m_currPageIdx = index;
		SetPagePips(index);
		HideAllPages();
		switch ((GAME.eMOTD_TYPE)m_dataArray[index].i8Type)
		{
		case GAME.eMOTD_TYPE.CrossPromo:
			keepStatic = true;
			m_goCrossPromoPage.SetActive(true);
			m_txtPageName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMOTD("2");
			break;
		case GAME.eMOTD_TYPE.Sale:
			keepStatic = true;
			m_goSalePage.SetActive(true);
			m_txtPageName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMOTD("3");
			break;
		case GAME.eMOTD_TYPE.Maintenance:
			m_goMaintenancePage.SetActive(true);
			m_txtPageName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMOTD("4");
			break;
		case GAME.eMOTD_TYPE.Auction:
			keepStatic = true;
			m_goAuctionPage.SetActive(true);
			m_txtPageName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMOTD("5");
			break;
		case GAME.eMOTD_TYPE.NewSurv:
			m_goSurvivorWeaponPage.SetActive(true);
			ShowMessageSurvivor(m_newSurvCharkind);
			m_txtPageName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMOTD("7");
			// HideAllPages hid the viewer, so the survivor pages show it again here.
			m_viewerCanvas.Show();
			break;
		case GAME.eMOTD_TYPE.SurvSpotlight:
			m_goSurvivorWeaponPage.SetActive(true);
			ShowMessageSurvivor(m_survSpotlightCharKind);
			m_txtPageName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMOTD("6");
			m_viewerCanvas.Show();
			break;
		case GAME.eMOTD_TYPE.Leaderboard:
			keepStatic = true;
			m_goLeaderboardsPage.SetActive(true);
			m_txtPageName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMOTD("9");
			break;
		}
		// The left arrow is hidden on the first page and the right arrow on the last. With two
		// pages, page 0 shows only the right arrow and page 1 shows only the left.
		if (m_currPageIdx == 0)
		{
			m_btnArrowLeft.gameObject.SetActive(false);
		}
		else
		{
			m_btnArrowLeft.gameObject.SetActive(true);
		}
		if (m_currPageIdx >= m_dataArray.Count - 1)
		{
			m_btnArrowRight.gameObject.SetActive(false);
		}
		else
		{
			m_btnArrowRight.gameObject.SetActive(true);
		}
		if (!keepStatic)
		{
			FinishImgStatic(isSuccessful: true);
		}
	}

	/// <summary>
	/// Pips past the page count are hidden, and the current page's pip gets the selected sprite.
	/// With two pages at index 1, pip 0 is default, pip 1 is selected and pip 2 is hidden.
	/// </summary>
	private void SetPagePips(int index)
	{
		if (m_imgPagePips == null)
		{
			Debug.LogError("m_imgPagePips was unexpectedly bad");
			return;
		}
		for (int i = 0; i < m_imgPagePips.Length; i++)
		{
			if (i >= m_dataArray.Count)
			{
				m_imgPagePips[i].gameObject.SetActive(false);
				continue;
			}
			m_imgPagePips[i].gameObject.SetActive(true);
			if (i == index)
			{
				m_imgPagePips[i].sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("Slideshow Selected", SpriteSheetManager.SourceFile.GZ_Texture_2_2048);
			}
			else
			{
				m_imgPagePips[i].sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("Slideshow Default", SpriteSheetManager.SourceFile.GZ_Texture_2_2048);
			}
		}
	}

	/// <summary>
	/// Returns the last tier, counting from the first, whose threshold is at most the bid; the scan
	/// stops at the first threshold above the bid, so the tiers must be in ascending order. With
	/// thresholds 0, 100 and 500 and a bid of 250, the result is 1. It returns 0 when no data is
	/// loaded or when even the first threshold is too high.
	/// </summary>
	private int CalculateAuctionLevel(int bidAmount)
	{
		int result = 0;
		if (m_auctionInfos == null)
		{
			return result;
		}
		for (int i = 0; i < m_auctionInfos.Length && m_auctionInfos[i].i32BidThreshold <= bidAmount; i++)
		{
			result = i;
		}
		return result;
	}

	private void PlaySoundClick()
	{
	}

	private void OnClickClose()
	{
		PlaySoundClick();
		Close();
	}

	private void OnClickArrowLeft()
	{
		// Set before the bounds check, so even a click that cannot turn the page still blocks
		// swipes for a second.
		m_swipeTimer = 1f;
		if (m_currPageIdx <= 0)
		{
			return;
		}
		PlaySoundClick();
		SetPage(m_currPageIdx - 1);
		FinishImgStatic(isSuccessful: true);
	}

	private void OnClickArrowRight()
	{
		m_swipeTimer = 1f;
		if (m_currPageIdx >= m_dataArray.Count - 1)
		{
			return;
		}
		PlaySoundClick();
		SetPage(m_currPageIdx + 1);
		FinishImgStatic(isSuccessful: true);
	}

	/// <summary>
	/// Opens the shop form on top and leaves this dialog open.
	/// </summary>
	private void OnClickSaleShop()
	{
		PlaySoundClick();
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_MAIN_DLG);
	}

	/// <summary>
	/// Closes this dialog, then sends a fresh enter request for the auction.
	/// </summary>
	private void OnClickAuctionBid()
	{
		PlaySoundClick();
		Close();
		GS_GACHA_AUCTION_ENTER_REQ req = new GS_GACHA_AUCTION_ENTER_REQ();
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_GACHA_AUCTION_ENTER_REQ, req);
	}

	/// <summary>
	/// Sends both gacha requests and leaves this dialog open.
	/// </summary>
	private void OnClickGotoGacha()
	{
		PlaySoundClick();
		GS_GACHA_INFO_REQ gachaInfoReq = new GS_GACHA_INFO_REQ();
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_GACHA_INFO_REQ, gachaInfoReq);
		GS_GACHA_EVENT_INFO_REQ eventInfoReq = new GS_GACHA_EVENT_INFO_REQ();
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_GACHA_EVENT_INFO_REQ, eventInfoReq);
	}

	private void OnSwipe(Vector2 moveVec)
	{
		// The content's first child moving left gives a positive delta. For example, a last x of 0
		// and a new x of -40 give 40, which turns to the next page.
		float swipeDelta = m_lastSwipePosX - m_srSwipeRect.transform.GetChild(0).localPosition.x;
		m_lastSwipePosX = m_srSwipeRect.transform.GetChild(0).localPosition.x;
		// Swipes are ignored during the cooldown and while the viewer has input, so rotating the
		// model does not turn pages. The position is still recorded above, so the next delta
		// starts from the current spot.
		if (!(m_swipeTimer > 0f) && !m_viewerCanvas.HasCurrentInput())
		{
			// A delta of exactly zero counts as a swipe to the previous page.
			if (swipeDelta <= 0f)
			{
				OnClickArrowLeft();
			}
			else if (swipeDelta > 0f)
			{
				OnClickArrowRight();
			}
		}
	}
}
