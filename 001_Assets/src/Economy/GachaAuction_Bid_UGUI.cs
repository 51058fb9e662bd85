/*
 * Dialog for entering and sending a bid in one auction room. SetComponent binds widgets by child
 * name and wires the buttons and the input field. A caller then supplies the room, current bid and
 * remaining time through InitBidData, and can push later bids through UpdateBidData. A typed
 * amount passes through OnEndEditBidAmount, which copies it into the two bid labels only if it is
 * accepted. OnClickPlaceBid reads the amount back from the cost label and sends it with the room
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaAuction_Bid_UGUI : Form_UGUI
{
    Button m_btnBlackfade = null;
    Button m_btnClose = null;
    Text m_txtCurrBid = null;
    Text m_txtTimeRemaining = null;
    InputField m_inpBidAmount = null;
    Text m_txtYourBid = null;
    Button m_btnPlaceBid = null;
    Text m_txtPlaceBidAmt = null;

    int m_currentBid = 0;
    int m_maxBid = 0;
    int m_auctionRoomIdx = 0;
    int m_timeRemaining = 0;
    /// <summary>
    /// Fractional seconds since the last countdown tick; Update carries the remainder over instead
    /// of resetting it.
    /// </summary>
    float m_secondTimer = 0f;

    public GachaAuction_Bid_UGUI()
            : base()
    {

    }

    public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI/Shop/Bid", FormLayer_UGUI.MAIN2);
	}

	public override void SetComponent()
	{
		Transform[] allChildren = Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in allChildren)
		{
			switch (child.name)
			{
                case "Blackfade":       m_btnBlackfade = child.GetComponent<Button>();              break;
                case "Close":           m_btnClose = child.GetComponent<Button>();                  break;
                case "txt_current":     m_txtCurrBid = child.GetComponent<Text>();                  break;
                case "txt_time":        m_txtTimeRemaining = child.GetComponent<Text>();            break;
                case "Enter_recipient": m_inpBidAmount = child.GetComponent<InputField>();          break;
                case "txt_you":         m_txtYourBid = child.GetComponent<Text>();                  break;
                case "btn_PlaceBid":    m_btnPlaceBid = child.GetComponent<Button>();               break;
                case "txt_cost":        m_txtPlaceBidAmt = child.GetComponent<Text>();              break;
			}
		}

		if (m_btnBlackfade != null) m_btnBlackfade.onClick.AddListener(OnClickClose);
		if (m_btnClose != null) m_btnClose.onClick.AddListener(OnClickClose);
        if (m_btnPlaceBid != null) m_btnPlaceBid.onClick.AddListener(OnClickPlaceBid);
        if (m_inpBidAmount != null) m_inpBidAmount.onEndEdit.AddListener(OnEndEditBidAmount);
        // '-' is a placeholder that OnClickPlaceBid cannot parse as an int, so no bid is sent
        // until an amount has been accepted.
        if(m_txtYourBid != null) m_txtYourBid.text = "-";
        if(m_txtPlaceBidAmt != null) m_txtPlaceBidAmt.text = "-";
	}

    public void InitBidData(int auctionRoomIdx, int currentBid, int maxBid, int timeRemaining)
    {
        m_maxBid = maxBid;
        m_timeRemaining = timeRemaining;
        m_auctionRoomIdx = auctionRoomIdx;
        // Redraws the countdown at once instead of waiting a second for Update.
        UpdateTimer();
        UpdateBidData(currentBid);
    }

    public void UpdateBidData(int bidAmount)
    {
        m_currentBid = bidAmount;
        if (m_txtCurrBid != null) m_txtCurrBid.text = m_currentBid.ToString();
    }

    public override void Update()
    {
        m_secondTimer += Time.deltaTime;
        // Ticks once per whole second of frame time: at 1.02 the counter drops by one and 0.02
        // stays in m_secondTimer.
        if(m_secondTimer > 1f)
        {
            m_secondTimer -= 1;
            m_timeRemaining -= 1;
            UpdateTimer();
        }
    }

    private void UpdateTimer()
    {
        int seconds = m_timeRemaining;
        m_txtTimeRemaining.text = TextHelper.SecondsToTimeLeft(seconds, false);
    }

    private void OnClickClose()
    {
        Close();
    }

    private void OnClickPlaceBid()
    {
        int val;
        // The amount comes from the label, not the input field, because OnEndEditBidAmount clears
        // the field and copies only validated amounts into the label.
        if (int.TryParse(m_txtPlaceBidAmt.text, out val) == false) return;

        PROTOCOL.GAME.GS_GACHA_AUCTION_PLACE_BID_REQ req = new PROTOCOL.GAME.GS_GACHA_AUCTION_PLACE_BID_REQ();
        req.i32Amount = val;
        req.i32AuctionRoomIdx = m_auctionRoomIdx;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_GACHA_AUCTION_PLACE_BID_REQ, req);
    }

    private void OnEndEditBidAmount(string param1)
    {
        int val;
        if (int.TryParse(param1, out val) == false) return;
        // The field is cleared whether or not the amount is accepted.
        if (m_inpBidAmount != null) m_inpBidAmount.text = string.Empty;
        // A bid equal to the current bid is also rejected. With a current bid of 50, 50 fails here
        // and 51 goes on to the inventory check.
        if(val <= m_currentBid)
        {
            Main_UI_SystemMessage_UGUI.ADDMessage("New bid must be greater than current bid!", SYSTEM_MESSAGE_TYPE.NOTICE_MSG);
            return;
        }
        else if(NkUserInventory.GetInstance().Get_First_ItemCnt(70000) < val)
        {
            Main_UI_SystemMessage_UGUI.ADDMessage("You cannot bid more than you have!", SYSTEM_MESSAGE_TYPE.NOTICE_MSG);

            // Opens the low-currency dialog and passes it the held count of item 70000 and the
            // requested amount.
            Shop_LowCurrency_UGUI dialog = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
            dialog.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_HC, 70000, 
                                    NkUserInventory.GetInstance().Get_First_ItemCnt(70000), val); //HC
            return;
        }
        // Reached only when the amount beats the current bid and the count of item 70000 covers
        // it.
        if(m_txtYourBid != null) m_txtYourBid.text = param1;
        if(m_txtPlaceBidAmt != null) m_txtPlaceBidAmt.text = param1;
    }
}
