/*
 * Main auction screen for one room: it shows up to five bid levels, a progress slider, the current
 * bid, a countdown and whether the local player leads. SetAuctionData is fed from the enter
 * acknowledgement and reads one level record per entry. It must run before UpdateAuction,
 * CalculateLevel or the slider math, because all of them index m_auctionInfos. Later bids arrive
 * through UpdateBidData, which redraws the screen and closes any open bid dialog. The bid button
 * opens GachaAuction_Bid_UGUI with this room's data, and closing this form sends a leave notice
 * for the room.
 */
using UnityEngine;
using UnityEngine.UI;
using PROTOCOL;
using PROTOCOL.GAME;

public class GachaAuction_Main_UGUI : Form_UGUI
{
    /// <summary>
    /// Size of each per-level widget array and of the slider stop table; level index 0 is the
    /// starting level.
    /// </summary>
    const int MAX_BID_LEVELS = 5;

    Button m_btnBlackfade = null;
    Button m_btnClose = null;
    Button m_btnBid = null;
    GameObject m_goAuctionImage = null;
    Text m_txtTitle = null;
    Text m_txtDesc = null;
    Slider m_sldBidMeter = null;
    GameObject[] m_imgStarFill = null;
    Toggle[] m_togLevelInfo = null;
    Text[] m_txtLevelDesc = null;
    Text[] m_txtLevelReq = null;
    GameObject[] m_goStarAnim = null;
    Text m_txtTimeRemaining = null;
    Text m_txtCurrBid = null;
    Text m_txtCurrHC = null;
    Button m_btnBuyHC = null;
    Text m_txtAuctionStatus = null;
    GameObject m_goInfo = null;
    Text m_txtInfoName = null;
    Text m_txtInfoLongDesc = null;
    Text m_txtInfoStatus = null;
    Button m_btnInfoClose = null;
    Animator m_animStatic = null;

    /// <summary>
    /// Level records read in packet order. CalculateLevel and CalculateLevelSliderPos assume the
    /// thresholds rise with the index.
    /// </summary>
    GS_GACHA_AUCTION_INFO[] m_auctionInfos = null;
    int m_timeRemaining = 0;
    float m_secondTimer = 0f;
    int m_currBid = 0;
    /// <summary>
    /// Level drawn last time; UpdateAuction compares against it so that a flare plays only when the
    /// level changes.
    /// </summary>
    int m_currLevel = 0;
    int m_auctionRoomIdx = 0;

    public GachaAuction_Main_UGUI()
            : base()
    {

    }

    public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI/Shop/Auction", FormLayer_UGUI.MAIN);
	}

	public override void SetComponent()
	{
        m_imgStarFill = new GameObject[MAX_BID_LEVELS];
        m_togLevelInfo = new Toggle[MAX_BID_LEVELS];
        m_txtLevelDesc = new Text[MAX_BID_LEVELS];
        m_txtLevelReq = new Text[MAX_BID_LEVELS];
        m_goStarAnim = new GameObject[MAX_BID_LEVELS];
        Transform[] allChildren = Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in allChildren)
		{
			switch (child.name)
			{
                case "Blackfade":               m_btnBlackfade = child.GetComponent<Button>();              break;
                case "Close":                   m_btnClose = child.GetComponent<Button>();                  break;
                case "btn_bid":                 m_btnBid = child.GetComponent<Button>();                    break;
                case "img_event":               m_goAuctionImage = child.gameObject;                        break;
                case "txt_pack":                m_txtTitle = child.GetComponent<Text>();                    break;
                case "label_desc":              m_txtDesc = child.GetComponent<Text>();                     break;
                case "Slider":                  m_sldBidMeter = child.GetComponent<Slider>();               break;
                case "txt_time":                m_txtTimeRemaining = child.GetComponent<Text>();            break;
                case "txt_bid":                 m_txtCurrBid = child.GetComponent<Text>();                  break;
                case "gold_txt_current":        m_txtCurrHC = child.GetComponent<Text>();                   break;
                case "btn_add":                 m_btnBuyHC = child.GetComponent<Button>();                  break;
                // Level index and name suffix run in opposite directions for the info widgets:
                // index 0 binds star_1 and flare_1 but btn_info_5, txt_goal_5 and txt_subtext_5.
                case "star_1_fill":             m_imgStarFill[0] = child.gameObject;         break;
                case "btn_info_5":              m_togLevelInfo[0] = child.GetComponent<Toggle>();           break;
                case "txt_goal_5":              m_txtLevelDesc[0] = child.GetComponent<Text>();             break;
                case "txt_subtext_5":           m_txtLevelReq[0] = child.GetComponent<Text>();              break;
                case "flare_1":                 m_goStarAnim[0] = child.gameObject;                         break;
                case "star_2_fill":             m_imgStarFill[1] = child.gameObject;         break;
                case "btn_info_4":              m_togLevelInfo[1] = child.GetComponent<Toggle>();           break;
                case "txt_goal_4":              m_txtLevelDesc[1] = child.GetComponent<Text>();             break;
                case "txt_subtext_4":           m_txtLevelReq[1] = child.GetComponent<Text>();              break;
                case "flare_2":                 m_goStarAnim[1] = child.gameObject;                         break;
                case "star_3_fill":             m_imgStarFill[2] = child.gameObject;         break;
                case "btn_info_3":              m_togLevelInfo[2] = child.GetComponent<Toggle>();           break;
                case "txt_goal_3":              m_txtLevelDesc[2] = child.GetComponent<Text>();             break;
                case "txt_subtext_3":           m_txtLevelReq[2] = child.GetComponent<Text>();              break;
                case "flare_3":                 m_goStarAnim[2] = child.gameObject;                         break;
                case "star_4_fill":             m_imgStarFill[3] = child.gameObject;         break;
                case "btn_info_2":              m_togLevelInfo[3] = child.GetComponent<Toggle>();           break;
                case "txt_goal_2":              m_txtLevelDesc[3] = child.GetComponent<Text>();             break;
                case "txt_subtext_2":           m_txtLevelReq[3] = child.GetComponent<Text>();              break;
                case "flare_4":                 m_goStarAnim[3] = child.gameObject;                         break;
                case "star_5_fill":             m_imgStarFill[4] = child.gameObject;         break;
                case "btn_info_1":              m_togLevelInfo[4] = child.GetComponent<Toggle>();           break;
                case "txt_goal_1":              m_txtLevelDesc[4] = child.GetComponent<Text>();             break;
                case "txt_subtext_1":           m_txtLevelReq[4] = child.GetComponent<Text>();              break;
                case "flare_5":                 m_goStarAnim[4] = child.gameObject;                         break;
                case "txt_price":               m_txtAuctionStatus = child.GetComponent<Text>();            break;
                case "Info":                    m_goInfo = child.gameObject;                                break;
                case "txt_infoHeader":          m_txtInfoName = child.GetComponent<Text>();                 break;
                case "txt_content":             m_txtInfoLongDesc = child.GetComponent<Text>();             break;
                case "txt_status":              m_txtInfoStatus = child.GetComponent<Text>();               break;
                case "ConfirmButton":           m_btnInfoClose = child.GetComponent<Button>();              break;
                case "Static_Transition":       m_animStatic = child.GetComponent<Animator>();              break;
			}
		}

		if (m_btnBlackfade != null) m_btnBlackfade.onClick.AddListener(OnClickClose);
		if (m_btnClose != null) m_btnClose.onClick.AddListener(OnClickClose);
        if (m_btnBid != null) m_btnBid.onClick.AddListener(OnClickBid);
        if (m_btnInfoClose != null) m_btnInfoClose.onClick.AddListener(OnClickInfoClose);
        if (m_goInfo != null) m_goInfo.SetActive(false);
        for(int i = 0; i < MAX_BID_LEVELS; i++)
        {
            int currIdx = i; //get a copy...l;ambda closure always passes in highest value
            if(m_togLevelInfo[i] != null)
            {
                m_togLevelInfo[i].isOn = false; //object start in a bad position from selecting toggle in editor
                // Turning a level toggle on or off shows or hides the shared Info panel for that
                // level.
                m_togLevelInfo[i].onValueChanged.AddListener((bool isSelected) => 
                {
                    OnClickLevelInfo(currIdx, isSelected);
                }); //lamda exp
            }
        }
        // The static loop keeps playing until the auction image finishes loading and
        // FinishImgStatic switches to the end clip.
        StartImgStatic();
	}

    private void StartImgStatic()
    {
        m_animStatic.gameObject.SetActive(true);
        m_animStatic.Play("Static_loop", -1, 0f);
    }

    private void FinishImgStatic(bool isSuccessful)
    {
        // Called by URLTexture_UGUI when the image load completes; the flag is not read, so the
        // end clip plays either way.
        m_animStatic.Play("Static_Loop_End", -1, 0f);
    }

    public void SetAuctionData(GS_GACHA_AUCTION_ENTER_ACK ACK, NkDeserializePacket kDeserializePacket)
    {
        // The count must not exceed MAX_BID_LEVELS, because the level text arrays are indexed with
        // the same i. Records are read from the deserializer one after another in packet order.
        m_auctionInfos = new GS_GACHA_AUCTION_INFO[ACK.i32AuctionInfoCount];
        for(int i = 0; i < ACK.i32AuctionInfoCount; i++)
        {
            m_auctionInfos[i] = kDeserializePacket.GetPacket<GS_GACHA_AUCTION_INFO>();
            if(m_txtLevelDesc[i] != null)
            {
                m_txtLevelDesc[i].text = NrTSingleton<NrTextMgr>.Instance.GetTextFromGachaAuction(m_auctionInfos[i].contentsDescCode);
            }
        }
        m_currBid = ACK.i32CurrentBid;
        // Because m_currLevel is set before UpdateAuction, the first draw sees no level change and
        // plays no flare for levels already reached.
        m_currLevel = CalculateLevel(m_currBid);
        m_auctionRoomIdx = ACK.i32AuctionRoomIdx;
        UpdateAuction(m_currBid, ACK.i64PersonID);
        if (m_txtCurrHC != null)
        {
            // Shows the player's current count of item 70000 next to the buy button.
            int currHC = NkUserInventory.GetInstance().Get_First_ItemCnt(70000);
            m_txtCurrHC.text = TextHelper.Display(currHC);
        }
		if (m_txtTimeRemaining != null)
		{
			m_timeRemaining = ACK.i32SecondsRemaining - 1; //server started timer while packet was in flight
			m_secondTimer = 0f;
			UpdateTimer();
		}
    }

    public void UpdateBidData(int newBidAmount, long highestBidPersonID)
    {
        m_currBid = newBidAmount;
        UpdateAuction(m_currBid, highestBidPersonID);
        // When a new bid arrives, an open bid dialog receives the new value and is then closed.
        GachaAuction_Bid_UGUI dialog = (GachaAuction_Bid_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.GACHAAUCTION_BID_DLG);
        if(dialog != null)
        {
            dialog.UpdateBidData(m_currBid);
            dialog.Close();
        }
    }

    public override void Update()
    {
        m_secondTimer += Time.deltaTime;
        // Same one-second tick as the bid dialog, but here the count is clamped at 0 and the bid
        // button is disabled once it reaches 0.
        if(m_secondTimer > 1f)
        {
            m_secondTimer -= 1;
            m_timeRemaining -= 1;
            m_timeRemaining = Mathf.Max(0, m_timeRemaining);

            if(m_timeRemaining == 0)
            {
                m_btnBid.interactable = false;
            }
            UpdateTimer();
        }
    }

	private void UpdateTimer()
	{
		int seconds = m_timeRemaining;
		m_txtTimeRemaining.text = TextHelper.SecondsToTimeLeft(seconds, false);
	}

    public override void OnClose()
    {
        // Tells the server that this room's screen is being left, using the index stored by
        // SetAuctionData.
        GS_GACHA_AUCTION_LEAVE_NFY nfy = new GS_GACHA_AUCTION_LEAVE_NFY();
        nfy.i32AuctionRoomIdx = m_auctionRoomIdx;
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_GACHA_AUCTION_LEAVE_NFY, nfy);
    }

    private void UpdateAuction(int currentBid, long highestBidPersonID)
    {
        // The level chooses the image, title and description. For example, thresholds 0, 100, 200,
        // 300, 400 and a bid of 250 give level 2.
        int currentLevel = CalculateLevel(currentBid);
        if(currentLevel != m_currLevel)
        {
            m_currLevel = currentLevel;
            // Only the flare of the newly reached level is turned on; flares turned on earlier
            // stay as they are.
            m_goStarAnim[currentLevel].SetActive(true);
        }
        if (m_goAuctionImage != null)
        {
            // A new URLTexture_UGUI is added on each call and loads the current level's image,
            // with FinishImgStatic as its completion callback.
            URLTexture_UGUI tex = m_goAuctionImage.AddComponent<URLTexture_UGUI>();
            if (tex != null)
            {
                tex.LoadImage(new string(m_auctionInfos[currentLevel].szImageURL), FinishImgStatic);
            }
        }
        if (m_txtTitle != null)
        {
            m_txtTitle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromGachaAuction(m_auctionInfos[currentLevel].titleCode);
        }
        if (m_txtDesc != null)
        {
            m_txtDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromGachaAuction(m_auctionInfos[currentLevel].descCode);
        }
        // Row 0 always reads 'Auction Start!' and its star is never set here. Reached rows show a
        // filled star and 'Goal Met!', later rows show their threshold. Rows below the current
        // level are greyed and lose their info toggle, the current row is highlighted, and higher
        // rows stay white.
        for(int i = 0; i < m_auctionInfos.Length; i++)
        {
            if(i == 0) m_txtLevelReq[i].text = "Auction Start!";
            else if(i <= currentLevel)
            {
                m_imgStarFill[i].SetActive(true);
                m_txtLevelReq[i].text = "Goal Met!";
            } 
            else 
            {
                m_imgStarFill[i].SetActive(false);
                m_txtLevelReq[i].text = string.Format("Unlocked at {0} gold", m_auctionInfos[i].i32BidThreshold);
            }
            if(i < currentLevel)
            {
                m_txtLevelDesc[i].color = Color.gray;
                m_txtLevelReq[i].color = Color.gray;
                m_togLevelInfo[i].gameObject.SetActive(false);
            }
            else if (i == currentLevel)
            {
                m_txtLevelDesc[i].color = new Color(236f / 255, 205f / 255, 41f / 255);
                m_txtLevelReq[i].color = Color.green;
                m_togLevelInfo[i].gameObject.SetActive(true);
            }
            else
            {
                m_txtLevelDesc[i].color = Color.white;
                m_txtLevelReq[i].color = Color.gray;
                m_togLevelInfo[i].gameObject.SetActive(true);
            }
        }
        // The leader is the player whose person ID matches the character that GetChar(1) returns;
        // the leader cannot open the bid dialog.
        bool isHighestBidder = NrTSingleton<NkCharManager>.Instance.GetChar(1).GetPersonID() == highestBidPersonID;
        if(isHighestBidder)
        {
            m_btnBid.interactable = false;
        }
        else
        {
            m_btnBid.interactable = true;
        }
        if (m_sldBidMeter != null)
        {
            m_sldBidMeter.value = (float)CalculateLevelSliderPos(currentBid);
        }
        if (m_txtCurrBid != null)
        {
            m_txtCurrBid.text = currentBid.ToString();
        }
        if(m_txtAuctionStatus != null)
        {
            int maxBid = m_auctionInfos[m_auctionInfos.Length - 1].i32BidThreshold;
            // The status text stays hidden while the bid is 0; otherwise it reports either leading
            // or outbid.
            if(currentBid == 0)
            {
                m_txtAuctionStatus.gameObject.SetActive(false);
                m_txtAuctionStatus.color = Color.gray;
            }
            else if (isHighestBidder)
            {
                m_txtAuctionStatus.gameObject.SetActive(true);
                m_txtAuctionStatus.text = "You're the highest bidder";
                m_txtAuctionStatus.color = Color.green;
            }
            else
            {
                m_txtAuctionStatus.gameObject.SetActive(true);
                m_txtAuctionStatus.text = "You've been outbid";
                m_txtAuctionStatus.color = Color.red;
            }
        }
    }

    /// <summary>
    /// Maps a bid to the slider stops 0, 15, 25, 40, 50. It finds the first level i whose threshold
    /// is at or above the bid and interpolates between stops i-1 and i. With thresholds 0, 100,
    /// 200, 300, 400, a bid of 150 stops at i = 2 and gives 15 + (25 - 15) * 50 / 100 = 20. A bid
    /// above the last threshold returns 50, and the result is truncated to an int.
    /// </summary>
    private int CalculateLevelSliderPos(int bidAmount)
    {
        int[] levels = new int[MAX_BID_LEVELS]
        {
            0, 15, 25, 40, 50
        };

        int sliderVal = levels[MAX_BID_LEVELS-1];
        // Starts at 1 because level 0 has no lower threshold to interpolate from; a bid at or
        // below threshold 1 scales up from stop 0.
        for(int i = 1; i < m_auctionInfos.Length; i++)
        {
            if (bidAmount <= m_auctionInfos[i].i32BidThreshold)
            {
                sliderVal = levels[i - 1];

                // bidThreshold[i] - bidThreshold[i-1]                              The gap between two pips converted to slider value
                // =                                                    *(levels[i] - levels[i-1]) 
                // bidThreshold[i] - bid[i]                                         
                float maxGap = m_auctionInfos[i].i32BidThreshold - m_auctionInfos[i - 1].i32BidThreshold;
                float currentGap = maxGap - (m_auctionInfos[i].i32BidThreshold - bidAmount);
                float gapScale = currentGap / maxGap;

                sliderVal += (int)((levels[i] - levels[i-1]) * gapScale); 
                break;
            }
        }
        return sliderVal;
    }

    /// <summary>
    /// Returns the highest index whose threshold is at or below the bid and stops at the first
    /// higher threshold. A bid below every threshold gives 0, and a bid equal to a threshold
    /// reaches that level.
    /// </summary>
    private int CalculateLevel(int bidAmount)
    {
        int level = 0;
        for(int i = 0; i < m_auctionInfos.Length; i++)
        {
            if(m_auctionInfos[i].i32BidThreshold > bidAmount)
            {
                break;
            }
            else
            {
                level = i;
            }
        }
        return level;
    }

    private void OnClickClose()
    {
        Close();
    }

    private void OnClickBid()
    {
        // The last level's threshold is passed to the dialog as the maximum bid.
        int maxBid = m_auctionInfos[m_auctionInfos.Length - 1].i32BidThreshold;

        GachaAuction_Bid_UGUI dialog = (GachaAuction_Bid_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.GACHAAUCTION_BID_DLG);
        if(dialog != null)
        {
            dialog.InitBidData(m_auctionRoomIdx, m_currBid, maxBid, m_timeRemaining);
        }
    }

    private void OnClickInfoClose()
    {
        m_goInfo.SetActive(false);
        // Setting isOn to false fires onValueChanged for any toggle that was on, which calls
        // OnClickLevelInfo with false and hides the panel again.
        foreach(Toggle t in m_togLevelInfo)
        {
            t.isOn = false;
        }
    }

    private void OnClickLevelInfo(int idx, bool isSelected)
    {
        // All toggles share one Info panel: the last toggle turned on fills it, and turning any
        // toggle off hides it.
        if(isSelected)
        {
            m_goInfo.SetActive(true);
            m_txtInfoName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromGachaAuction(m_auctionInfos[idx].contentsDescCode);
            // Literal backslash-n sequences in the long text become real line breaks.
            m_txtInfoLongDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromGachaAuction(m_auctionInfos[idx].contentsDescLongCode).Replace("\\n", "\n");
            // The status mirrors the row's requirement text and colour as UpdateAuction last set
            // them.
            m_txtInfoStatus.text = m_txtLevelReq[idx].text;
            m_txtInfoStatus.color = m_txtLevelReq[idx].color;
        }
        else
        {
            m_goInfo.SetActive(false);
        }
    }
}
