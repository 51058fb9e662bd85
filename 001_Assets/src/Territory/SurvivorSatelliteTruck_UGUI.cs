/*
 * Runs the satellite truck gacha shop dialog. SetComponent binds the named children, wires the
 * buttons, shows the no-event panel, writes the currency counts and starts a looping static
 * animation. Server replies come in through SetEventBanners, which reads the event packets one by
 * one and switches the panel to the auction view when an auction event arrives. The gold survivor
 * button sends a gacha request for pool 1, and the results dialog's buy button calls the same
 * method. When an event banner's image finishes loading, the static loop plays its end clip.
 */
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SurvivorSatelliteTruck_UGUI : Form_UGUI
{
	public override void InitializeComponent()
	{
		base.InstantiatePanel("Mobile/DLG_UGUI/Shop/Satellite Truck", FormLayer_UGUI.MAIN);
	}

	public override void SetComponent()
	{
		// Passing true includes inactive children, so every panel can be bound. Any name that is
		// not found leaves its field null.
		Transform[] componentsInChildren = this.Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			if (transform.name != null)
			{
				if (transform.name == "x_button")
				{
					this.btnClose = transform.GetComponent<Button>();
				}
				else if (transform.name == "EventBanner")
				{
					this.goEventBanner = transform.gameObject;
				}
				else if (transform.name == "btn_1survivor")
				{
					this.btnGoldSurvivor = transform.GetComponent<Button>();
				}
				else if (transform.name == "btn_1weapon")
				{
					this.btnGoldWeapon = transform.GetComponent<Button>();
				}
				else if (transform.name == "btn_5weapons")
				{
					this.btnCheat = transform.GetComponent<Button>();
				}
				else if (transform.name == "btn_1sc")
				{
					this.btnSilverBoth = transform.GetComponent<Button>();
				}
				else if (transform.name == "btn_event")
				{
					this.btnEvent = transform.GetComponent<Button>();
				}
				else if (transform.name == "btn_shop")
				{
					this.btnGoToShop = transform.GetComponent<Button>();
				}
				else if (transform.name == "btn_event_txt")
				{
					this.txtBtnEvent = transform.GetComponent<Text>();
				}
				else if (transform.name == "txt_name_survivor")
				{
					this.txtGoldSurvivor = transform.GetComponent<Text>();
				}
				else if (transform.name == "txt_name_weapon")
				{
					this.txtGoldWeapon = transform.GetComponent<Text>();
				}
				else if (transform.name == "txt_name_sc")
				{
					this.txtSilverBoth = transform.GetComponent<Text>();
				}
				else if (transform.name == "txt_cost_1survivor")
				{
					this.txtGoldSurvivorCost = transform.GetComponent<Text>();
				}
				else if (transform.name == "txt_cost_1weapon")
				{
					this.txtGoldWeaponCost = transform.GetComponent<Text>();
				}
				else if (transform.name == "txt_cost_1sc")
				{
					this.txtSilverBothCost = transform.GetComponent<Text>();
				}
				else if (transform.name == "gold_txt_current")
				{
					this.txtGoldCurrentNum = transform.GetComponent<Text>();
				}
				else if (transform.name == "food_txt_current")
				{
					this.txtFoodCurrentNum = transform.GetComponent<Text>();
				}
				else if (transform.name == "Auction")
				{
					this.goEventAuction = transform.gameObject;
				}
				else if (transform.name == "NoEvent")
				{
					this.goEventNoEvent = transform.gameObject;
				}
				else if (transform.name == "BoxGacha")
				{
					this.goEventBoxGacha = transform.gameObject;
				}
				else if (transform.name == "EventGacha")
				{
					this.goEventGacha = transform.gameObject;
				}
				else if (transform.name == "Static_Transition")
				{
					this.m_animStatic = transform.GetComponent<Animator>();
				}
			}
		}
		if (this.btnClose != null)
		{
			this.btnClose.onClick.AddListener(new UnityAction(this.OnClose));
		}
		if (this.btnGoldSurvivor != null)
		{
			this.btnGoldSurvivor.onClick.AddListener(new UnityAction(this.OnClickGoldSurvivor));
		}
		if (this.btnSilverBoth != null)
		{
			this.btnSilverBoth.onClick.AddListener(new UnityAction(this.OnClickSilverBoth));
		}
		if (this.btnCheat != null)
		{
			this.btnCheat.onClick.AddListener(new UnityAction(this.OnClickCheat));
		}
		if (this.btnEvent != null)
		{
			// The event button stays hidden until SetupEventBannerAuctionEvent shows it.
			this.btnEvent.gameObject.SetActive(false);
			this.btnEvent.onClick.AddListener(new UnityAction(this.OnCheckEvent));
		}
		if (this.btnGoToShop != null)
		{
			this.btnGoToShop.onClick.AddListener(new UnityAction(this.OnClickGoToShop));
		}
		// The panels start with only the no-event view showing.
		if (this.goEventNoEvent != null)
		{
			this.goEventNoEvent.SetActive(true);
		}
		if (this.goEventAuction != null)
		{
			this.goEventAuction.SetActive(false);
		}
		if (this.goEventBoxGacha != null)
		{
			this.goEventBoxGacha.SetActive(false);
		}
		if (this.goEventGacha != null)
		{
			this.goEventGacha.SetActive(false);
		}
		this.SetCurrencyText();
		this.StartImgStatic();
	}

	private void StartImgStatic()
	{
		this.m_animStatic.gameObject.SetActive(true);
		// A layer of -1 with normalized time 0 restarts the state from its start each time the
		// dialog is set up.
		this.m_animStatic.Play("Static_loop", -1, 0f);
	}

	private void FinishImgStatic(bool isSuccessful)
	{
		// Plays the end clip whatever the value of the load flag.
		this.m_animStatic.Play("Static_Loop_End", -1, 0f);
	}

	private void OnClose()
	{
		this.Close();
	}

	private void SetupEventBannerItemEvent(GS_GACHA_EVENT_INFO eventInfo)
	{
		// Each call creates a new banner under goEventBanner on this dialog's layer.
		GameObject banner = NrTSingleton<FormsManager_UGUI>.Instance.CreateUIFromResource("Mobile/DLG_UGUI/Shop/Satellite Event Banner", this.GetLayer());
		banner.transform.SetParent(this.goEventBanner.transform, false);
		Text amountText = null;
		GameObject imageObj = null;
		Transform[] componentsInChildren = banner.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			if (transform.name != null)
			{
				if (transform.name == "txt_amount")
				{
					amountText = transform.GetComponent<Text>();
				}
				else if (transform.name == "source")
				{
					imageObj = transform.gameObject;
				}
			}
		}
		if (amountText != null)
		{
			// When the tally is full the event is shown as over. Otherwise the remaining count is
			// shown, so a max of 10 with a current tally of 3 gives "7/10 Left!".
			if (eventInfo.i32MaxTally == eventInfo.i32CurrTally)
			{
				amountText.text = "This event is over!";
			}
			else
			{
				amountText.text = string.Format("{0}/{1} Left!", eventInfo.i32MaxTally - eventInfo.i32CurrTally, eventInfo.i32MaxTally);
			}
		}
		if (imageObj != null)
		{
			URLTexture_UGUI urlTexture = imageObj.AddComponent<URLTexture_UGUI>();
			if (urlTexture != null)
			{
				// The image URL is built from the packet's char array, and FinishImgStatic runs as
				// the load callback.
				urlTexture.LoadImage(new string(eventInfo.szImageURL), new URLTexture_UGUI.TextureLoadedDelegate(this.FinishImgStatic));
			}
		}
	}

	private void SetupEventBannerAuctionEvent(GS_GACHA_EVENT_INFO eventInfo)
	{
		// Shows the event button with an "Auction" label and swaps the no-event panel for the
		// auction panel.
		this.btnEvent.gameObject.SetActive(true);
		this.txtBtnEvent.text = "Auction";
		this.goEventAuction.SetActive(true);
		this.goEventNoEvent.SetActive(false);
	}

	public void SetCurrencyText()
	{
		if (this.txtGoldCurrentNum != null)
		{
			// Shows the inventory count of each listed item, formatted by TextHelper.Display.
			this.txtGoldCurrentNum.text = TextHelper.Display(NkUserInventory.GetInstance().Get_First_ItemCnt(70000));
		}
		if (this.txtFoodCurrentNum != null)
		{
			this.txtFoodCurrentNum.text = TextHelper.Display(NkUserInventory.GetInstance().Get_First_ItemCnt(78007));
		}
	}

	public void SetGachaPools(GS_GACHA_INFO_ACK ACK, NkDeserializePacket kDeserializePacket)
	{
	}

	public void SetEventBanners(GS_GACHA_EVENT_INFO_ACK ACK, NkDeserializePacket kDeserializePacket)
	{
		// Reads exactly i32EventCount packets in order. Every packet is read even when its type is
		// not auction, so the reader stays in step, and a count of 0 changes nothing.
		for (int i = 0; i < ACK.i32EventCount; i++)
		{
			GS_GACHA_EVENT_INFO packet = kDeserializePacket.GetPacket<GS_GACHA_EVENT_INFO>();
			eEVENT_TYPE eventType = (eEVENT_TYPE)packet.i8EventType;
			if (eventType == eEVENT_TYPE.EVENT_AUCTION)
			{
				this.SetupEventBannerAuctionEvent(packet);
			}
		}
	}

	public void OnClickGoldSurvivor()
	{
		GS_GACHA_DATA_REQ req = new GS_GACHA_DATA_REQ();
		// Requests pool 1. The results dialog's buy button also calls this method for another
		// survivor pull.
		req.i32PoolID = 1;
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_GACHA_DATA_REQ, req);
	}

	public void OnClickSilverBoth()
	{
	}

	public void OnClickCheat()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CHARACTER_CHEAT_DLG);
	}

	private void OnCheckEvent()
	{
		// Sends the auction entry request with an empty request object.
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_GACHA_AUCTION_ENTER_REQ, new GS_GACHA_AUCTION_ENTER_REQ());
	}

	private void OnGachaResult(object obj)
	{
	}

	private void DisplayConfirmPurchaseDLG(string textID, GACHA_POOL_INFO poolInfo)
	{
	}

	private void OnClickGoToShop()
	{
		// This dialog closes before the main shop dialog is loaded.
		this.Close();
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_MAIN_DLG);
	}

	private GameObject goEventBanner;

	private GameObject goEventNoEvent;

	private GameObject goEventAuction;

	private GameObject goEventBoxGacha;

	private GameObject goEventGacha;

	private Button btnEvent;

	private Button btnAdPrevious;

	private Button btnAdNext;

	private Button btnClose;

	private Button btnGoldSurvivor;

	private Button btnGoldWeapon;

	private Button btnSilverBoth;

	private Button btnGoldSurvivorX5;

	private Button btnGoldWeaponX5;

	private Button btnSilverBothX5;

	private Button btnGoToShop;

	private Button btnCheat;

	private Text txtBtnEvent;

	private Text txtGoldSurvivor;

	private Text txtGoldWeapon;

	private Text txtSilverBoth;

	private Text txtGoldSurvivorCost;

	private Text txtGoldWeaponCost;

	private Text txtSilverBothCost;

	private Text txtGoldCurrentNum;

	private Text txtFoodCurrentNum;

	private Animator m_animStatic;

	private int[] m_gachaPrice = new int[3];

	private GACHA_POOL_INFO hcSurvivor;

	private GACHA_POOL_INFO hcWeapon;

	private GACHA_POOL_INFO scSurvivor;

	private GACHA_POOL_INFO hcItem;
}
