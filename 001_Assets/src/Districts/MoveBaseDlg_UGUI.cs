/*
 * Runs the dialog that moves the player's base to a new position index, either free once every 24
 * hours or for a price in item 70000 taken from a common constant. The caller sets the target with
 * SetNewPositionIndex before the player confirms. SetComponent wires the buttons and texts, and
 * Update then checks every frame whether a free move is open, switching between the free OK button
 * and the paid button with a countdown. Both confirm paths log a purchase with StateTracker, then
 * send the move request and close. If the player holds too few items, the low-currency shop opens
 * instead.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class MoveBaseDlg_UGUI : Form_UGUI {

    private MoveBaseDlg_Controls m_controls;
    /// <summary>
    /// Target slot, null until SetNewPositionIndex runs. RequestBaseMove sends nothing while it is
    /// still null.
    /// </summary>
    private byte? m_newPositionIndex = null;

    public MoveBaseDlg_UGUI()
    {
    }

    public override void InitializeComponent()
    {
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
        InstantiatePanel("Mobile/GUI/Main/Base_Swap", FormLayer_UGUI.MAIN);
        m_controls = Panel.GetComponent<MoveBaseDlg_Controls>();
    }

    public override void SetComponent()
    {
        m_controls.m_btnClose.onClick.AddListener(OnClickClose);
        m_controls.m_btnOK.onClick.AddListener(OnClickOK);
        m_controls.m_btnCancel.onClick.AddListener(OnClickCancel);
        m_controls.m_btnPaidOK.onClick.AddListener(OnClickPaidOK);

        m_controls.m_lblHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33295");
        m_controls.m_lblBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33296");
        m_controls.m_lblOnceADayFree.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33297");
        m_controls.m_lblNextFreeMoveTime.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33298");

        m_controls.m_btnOK.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("320").ToUpper();
        m_controls.m_btnCancel.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("321").ToUpper();

        // Sets button visibility first. The price label on the paid button is written only if the
        // dialog opens while no free move is available.
        UpdateFreeMove();
        if(CanDoFreeMove() == false)
        {
            int moveCoinCost = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.HORLOGEMOVEPRICE);
            m_controls.m_btnPaidOK.transform.FindChild("btn_txt").GetComponent<Text>().text = TextHelper.Display(moveCoinCost);
        }
    }

    public override void Update()
    {
        // Runs every frame, so the countdown ticks and the view flips to the free button once the
        // window has passed while the dialog is open.
        UpdateFreeMove();

        base.Update();
    }

    private void UpdateFreeMove()
    {
        if(CanDoFreeMove())
        {
            //show free time
            m_controls.m_btnOK.gameObject.SetActive(true);
            m_controls.m_btnPaidOK.gameObject.SetActive(false);
            m_controls.m_lblOnceADayFree.gameObject.SetActive(true);
            m_controls.m_goNextFreeMoveTime.SetActive(false);
        }
        else
        {
            //show paid option
            m_controls.m_btnOK.gameObject.SetActive(false);
            m_controls.m_btnPaidOK.gameObject.SetActive(true);
            m_controls.m_lblOnceADayFree.gameObject.SetActive(false);
            m_controls.m_goNextFreeMoveTime.SetActive(true);

            NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
            long lastFreeMoveTime = charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.BASE_MOVEMENT);
            long currentTime = PROTOCOL.PublicMethod.GetCurTime();
            // Seconds left in the 86400-second window. For example, a last move at 1000 and a
            // current time of 51000 give 86400 - 50000 = 36400; a result below zero is clamped to
            // 0 below.
            long timeSinceLastMove = 60 * 60 * 24 - (currentTime - lastFreeMoveTime);
            if(timeSinceLastMove < 0)
            {
                timeSinceLastMove = 0;
            }

            m_controls.m_txtNextFreeMoveTime.text = TextHelper.SecondsToTimeLeft((int)timeSinceLastMove, false);
        }
    }

    private void OnClickClose()
    {
        Close();
    }

    private void OnClickOK()
    {
        int itemCnt = (int)NkUserInventory.instance.Get_First_ItemCnt(70000); //horloge item
        // Logs the free move with the current count of item 70000 and a cost of 0, before the
        // request goes out.
        NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_MOVE_BASE, itemCnt, 0, 70000, "player_warehouse", false, true, false);

        RequestBaseMove();
        Close();
    }

    private void OnClickCancel()
    {
        Close();
    }

    private void OnClickPaidOK()
    {
        int moveCoinCost = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.HORLOGEMOVEPRICE);
        int itemCnt = (int)NkUserInventory.instance.Get_First_ItemCnt(70000); //horloge item

        // Client-side balance check. With a price of 50, holding 60 logs the purchase and requests
        // the move; holding 40 opens the mini-shop with the held count and the price instead.
        if(itemCnt >= moveCoinCost)
        {
            NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_MOVE_BASE, itemCnt, moveCoinCost, 70000, "player_warehouse", false, false, false);

            RequestBaseMove();
            Close();
        }
        else
        {
            // This dialog closes on both branches, so after buying in the shop the player has to
            // open it again to move.
            Shop_LowCurrency_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
            dlg.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_HC, 70000, itemCnt, moveCoinCost);
            Close();
        }
    }

    private void RequestBaseMove()
    {
        if(m_newPositionIndex.HasValue == true)
        {
            PROTOCOL.GAME.GS_WORLDMAP_TERRITORY_MOVE_BASE_REQ req = new PROTOCOL.GAME.GS_WORLDMAP_TERRITORY_MOVE_BASE_REQ();
            req.ui8NewPositionIndex = m_newPositionIndex.Value;

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_WORLDMAP_TERRITORY_MOVE_BASE_REQ, req);
        }
    }

    /// <summary>
    /// True only when more than 86400 seconds have passed since the stored last free move. Exactly
    /// 86400 gives false and 86401 gives true; if the current time is at or before the stored time,
    /// elapsed stays 0 and the result is false.
    /// </summary>
    private bool CanDoFreeMove()
    {
        NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        long lastFreeMoveTime = charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.BASE_MOVEMENT);
        long currentTime = PROTOCOL.PublicMethod.GetCurTime();
        long timeSinceLastMove = 0;
        if(currentTime > lastFreeMoveTime)
        {
            timeSinceLastMove = currentTime - lastFreeMoveTime;
        }

        if(timeSinceLastMove > (60 * 60 * 24))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Must be called before the player confirms. Otherwise both confirm paths still log the
    /// purchase and close, but no move request is sent.
    /// </summary>
    public void SetNewPositionIndex(byte newPosIndex)
    {
        m_newPositionIndex = newPosIndex;
    }
}
