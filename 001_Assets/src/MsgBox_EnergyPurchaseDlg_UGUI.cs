/*
 * Lets the player refill PvE or PvP energy, spending either item 70005 or item 70000 at a
 * configured cost. SetComponent binds widgets by name and path, fills the labels from the
 * message-box text table and the cost constants, and wires each button to a handler. Every handler
 * first refuses when that energy is already at its maximum. It then checks the inventory and sends
 * one GS_CHAR_RECHARGE_ENERGY_REQ, whose UseHC flag marks the item 70000 path. Update polls the
 * inventory to refresh both count labels and keeps the PvE countdown and its stored deadline
 * moving.
 */
using UnityEngine;
using UnityEngine.UI;
using GAME;
using PROTOCOL.GAME;

public class MsgBox_EnergyPurchaseDlg_UGUI : Form_UGUI
{
    /// <summary>
    /// Codes sent as the request's EnergyType; RecoverAllEnergy treats any value other than
    /// EnergyTypePVE as PvP.
    /// </summary>
    private const int EnergyTypePVE = 1;
    private const int EnergyTypePVP = 2;
    /// <summary>
    /// The initializer runs at construction, so this starts as the inventory count then, and
    /// UpdateFuelCountText compares later counts against it.
    /// </summary>
    private int currentFuelCount = NkUserInventory.GetInstance().Get_First_ItemCnt(70005);

    protected Button m_btnExit;

    private Button btnClose;
    private Text txtTitle;
    private Text txtNote;
    private Text txtPvEEnergy;
    private Text txtPvPEnergy;
    private Text txtNextPvEChargeIn;
    private Text txtNextPvPChargeIn;
    private Text txtPvEFuelCount;
    private Text txtPvPFuelCount;
    private Text txtPvEGoldCost;
    private Text txtPvPGoldCost;
    private Button btnRechargePvEViaFuel;
    private Button btnRechargePvEViaGold;
    private Button btnRechargePvPViaFuel;
    private Button btnRechargePvPViaGold;
    
    /// <summary>
    /// Realtime timestamp before which Update skips rewriting the PvE countdown; starting at zero
    /// makes the first Update write it.
    /// </summary>
    float m_fPVERechargeTime = 0.0f;

    public MsgBox_EnergyPurchaseDlg_UGUI()
    {}

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/DLG_UGUI_NEW/Main/Purchase Energy", FormLayer_UGUI.MAIN);
    }

    public override void SetComponent()
    {
        // Passing true includes inactive children, so named objects are found even while hidden;
        // if two share a name, the later one in the list wins.
        Transform[] trList = Panel.GetComponentsInChildren<Transform>(true);
        foreach( Transform t in trList )
        {
            switch(t.name)
            {
            case "Black":            m_btnExit = t.GetComponent<Button>(); break;
            case "BTN Close":       btnClose = t.GetComponent<Button>(); break;
            case "txt_header":      txtTitle = t.GetComponent<Text>(); break;
            case "txt_body":        txtNote = t.GetComponent<Text>(); break;
            }
        }

        // Unlike the name scan above, these paths must exist in the prefab: Find returns null for
        // a missing path, and the chained GetComponent call would then throw.
        txtPvEEnergy = Panel.transform.Find("Content/Mission/lbl_name").GetComponent<Text>();
        txtPvPEnergy = Panel.transform.Find("Content/Raid/lbl_name").GetComponent<Text>();

        txtNextPvEChargeIn = Panel.transform.Find("Content/Mission/txt_time").GetComponent<Text>(); 
        txtNextPvPChargeIn = Panel.transform.Find("Content/Raid/txt_time").GetComponent<Text>();

        btnRechargePvEViaFuel = Panel.transform.Find("Content/Mission/BTN_Fuel").GetComponent<Button>();
        // GetComponentInChildren searches the button itself and then its children, and the first
        // Text it finds becomes the count label.
        txtPvEFuelCount = Panel.transform.Find("Content/Mission/BTN_Fuel").GetComponentInChildren<Text>();

        btnRechargePvPViaFuel = Panel.transform.Find("Content/Raid/BTN_Fuel").GetComponent<Button>();
        txtPvPFuelCount = Panel.transform.Find("Content/Raid/BTN_Fuel").GetComponentInChildren<Text>();

        btnRechargePvEViaGold = Panel.transform.Find("Content/Mission/BTN_Gold").GetComponent<Button>();
        txtPvEGoldCost = Panel.transform.Find("Content/Mission/BTN_Gold").GetComponentInChildren<Text>();

        btnRechargePvPViaGold = Panel.transform.Find("Content/Raid/BTN_Gold").GetComponent<Button>();
        txtPvPGoldCost = Panel.transform.Find("Content/Raid/BTN_Gold").GetComponentInChildren<Text>();    


        // Each widget is null-checked, so one missing from the prefab is left unwired instead of
        // stopping the rest of the setup.
        if (m_btnExit != null)
        {
            m_btnExit.onClick.AddListener(delegate () { Close(); });
        }

        if (btnClose != null)
        {
            btnClose.onClick.AddListener(delegate() { Close(); });
        }

        if (txtTitle != null)
        {
            txtTitle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("429");
        }

        if (txtNote != null)
        {
            txtNote.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("430");
        }

        if (txtPvEEnergy != null)
        {
            txtPvEEnergy.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("431");
        }

        if (txtPvPEnergy != null)
        {
            txtPvPEnergy.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("432");
        }

        if (txtPvEFuelCount != null)
        {
            // Both fuel labels show the same count of item 70005 with an "x" prefix, e.g. 3
            // becomes "x3".
            txtPvEFuelCount.text = "x" + NkUserInventory.GetInstance().Get_First_ItemCnt(70005).ToString();
        }

        if ( txtPvPFuelCount != null )
        {
            txtPvPFuelCount.text = "x" + NkUserInventory.GetInstance().Get_First_ItemCnt(70005).ToString();
        }

        if (txtPvEGoldCost != null)
        {
            // The gold labels show the same constants that RecoverAllEnergy later compares against
            // the item 70000 count.
            txtPvEGoldCost.text = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVERECHARGEHC).ToString();
        }

        if (txtPvPGoldCost != null)
        {
            txtPvPGoldCost.text = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVPRECHARGEHC).ToString();
        }

        if (btnRechargePvEViaFuel != null)
        {
            btnRechargePvEViaFuel.onClick.AddListener(delegate() { OnRecoverPvEByFuel(); });
        }

        if (btnRechargePvEViaGold != null)
        {
            btnRechargePvEViaGold.onClick.AddListener(delegate () { OnRecoverPvEByGold(); });
        }

        if (btnRechargePvPViaFuel != null)
        {
            btnRechargePvPViaFuel.onClick.AddListener(delegate() { OnRecoverPvPByFuel(); });
        }

        if (btnRechargePvPViaGold != null)
        {
            btnRechargePvPViaGold.onClick.AddListener(delegate () { OnRecoverPvPByGold(); });
        }
    }

        //PVE는 Fuel 사용
        private void OnRecoverPvEByFuel()
        {
            // 최대 충전해있는 상태인지 체크
            if (!IsPvEEnergyCharge())
            {
                // IsPvEEnergyCharge has already shown the notice and opened the shop form when it
                // returns false.
                return;
            }

            RecoverEnergy(EnergyTypePVE);
        }
        //PVE는 Gold 사용
        private void OnRecoverPvEByGold()
        {
            // 최대 충전해있는 상태인지 체크
            if (!IsPvEEnergyCharge())
            {
                return;
            }

            RecoverAllEnergy(EnergyTypePVE);
        }
        //PVP는 Fuel 사용
        private void OnRecoverPvPByFuel()
        {
            // 최대 충전해있는 상태인지 체크
            if (!IsPvPEnergyCharge())
            {
                return;
            }

            RecoverEnergy(EnergyTypePVP);
        }
        //PVP는 ByGold 사용
        private void OnRecoverPvPByGold()
        {
            // 최대 충전해있는 상태인지 체크
            if (!IsPvPEnergyCharge())
            {
                return;
            }

            RecoverAllEnergy(EnergyTypePVP);
        }

        private void RecoverEnergy(int type)
        {
            // 최대 충전해있는 상태인지 체크
            if (EnergyTypePVE == type && !IsPvEEnergyCharge())
            {
                return;
            }

            int itemCount = NkUserInventory.GetInstance().Get_First_ItemCnt(70005);

            // The fuel path needs at least one item 70005 and does not compare against any cost;
            // zero shows notify text 722 and sends nothing.
            if ( 0 >= itemCount )
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("722"), SYSTEM_MESSAGE_TYPE.QUEST_MESSAGE);
                return;
            }

            // UseHC false marks the item 70005 path.
            SendRechargeEnergyReq(type, false);
        }

        private void RecoverAllEnergy(int type)
        {
            // Both branches below overwrite this, so the -1 never reaches the comparison.
            int GoldCost = -1;

            //타입별로 회복 필요 비용을 가져온다.
            if (EnergyTypePVE == type) //EnergyTypePVE
            {
                GoldCost = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVERECHARGEHC);
            }
            else //EnergyTypePVP
            {
                GoldCost = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVPRECHARGEHC);
            }

            int nInvenHeartCount = NkUserInventory.GetInstance().Get_First_ItemCnt(70000);

            // 충분한 Gold가 존재하는지 체크
            if (nInvenHeartCount < GoldCost)
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("721"), SYSTEM_MESSAGE_TYPE.QUEST_MESSAGE);
                return;
            }

            // UseHC true marks the item 70000 path.
            SendRechargeEnergyReq(type, true);
        }


        private void SendRechargeEnergyReq(int energyType, bool useHC)
        {
            // Nothing here changes energy or inventory locally; the labels change only when Update
            // later reads new values.
            GS_CHAR_RECHARGE_ENERGY_REQ sendPak = new GS_CHAR_RECHARGE_ENERGY_REQ();

            sendPak.EnergyType = energyType;
            sendPak.UseHC = useHC;			

            PROTOCOL.SendPacket.GetInstance().SendObject(ID.eGAME_PACKET_ID.GS_CHAR_RECHARGE_ENERGY_REQ, sendPak);
        }

        // 최대 충전해있는 상태인지 체크
        private bool IsPvEEnergyCharge()
        {
            // Returns true when recharge is allowed, that is, current PvE energy is below the max.
            // At 30 of 30 it returns false, shows notify text 135 and opens the low-currency shop
            // form in battle mode, passing the max and the current energy.
            int chargeCount = (int)NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nMaxPVEEnergy;

            if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetPVEEnergy() >= chargeCount)
            {

                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("135"), SYSTEM_MESSAGE_TYPE.QUEST_MESSAGE);

                Shop_LowCurrency_UGUI kLowDLG = (NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG)) as Shop_LowCurrency_UGUI;
                kLowDLG.SetMiniShopType( Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE, 1337973, chargeCount, NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetPVEEnergy());
                return false;
            }

            return true;
        }

        // 최대 충전해있는 상태인지 체크
        private bool IsPvPEnergyCharge()
        {
            // Same test for PvP energy with its own max and shop id; this variant opens the shop
            // form before posting notice 135.
            int chargeCount = (int)NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nMaxPVPEnergy;

            if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetPVPEnergy() >= chargeCount)
            {
                Shop_LowCurrency_UGUI kLowDLG = (NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG)) as Shop_LowCurrency_UGUI;
                kLowDLG.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE, 1337979, chargeCount, NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetPVPEnergy());

                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("135"), SYSTEM_MESSAGE_TYPE.QUEST_MESSAGE);
                return false;
            }
            return true;
        }

    public override void Update()
    {
        // Runs before the character null check, so the fuel labels refresh even without character
        // info.
        UpdateFuelCountText();

        NrMyCharInfo kMyChar = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        if( kMyChar == null )
            return;

        COMMON_CONSTANT_Manager kConstant = COMMON_CONSTANT_Manager.GetInstance();


        // 충전 시간보다 큰 경우
        if (Time.realtimeSinceStartup >= kMyChar.m_fCurrentPVERechargeTime && 0 != kMyChar.m_fCurrentPVERechargeTime)
        {
            float nRechargeTime = 600;

            if (kConstant != null)
            {
                nRechargeTime = (float)kConstant.GetValue(eCOMMON_CONSTANT.PVE_REFILL_TIME) * 60;
            }

            kMyChar.m_fCurrentPVERechargeTime += nRechargeTime; 

        }

        long nCurrEnergy = kMyChar.GetPVEEnergy();

        // 에너지 충전 시간 문자열 갱신은 1초마다 한 번
        if (m_fPVERechargeTime < Time.realtimeSinceStartup)
        {
            // The max is cast to int and then widened to long for the comparison.
            long chargeCount = (int)NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nMaxPVEEnergy;

            // 최대 충전 상태가 아닌 경우
            if (nCurrEnergy <= chargeCount)
            {
                string strEnergy = string.Empty;

                // Hours are computed but only minutes and seconds reach the text. For example,
                // 3725 seconds left gives nHour 1, nMin 2, nSec 5, so it shows "02" and "05".
                float fTime = kMyChar.m_fCurrentPVERechargeTime - Time.realtimeSinceStartup;
                int nHour = (int)(fTime / 3600.0f);
                int nMin = (int)((fTime - (nHour * 3600.0f)) / 60.0f);
                int nSec = (int)(((fTime - (nHour * 3600.0f)) - (nMin * 60.0f))%60.0f);

                // Fills the "min" and "sec" placeholders of interface text 89 into strEnergy.
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strEnergy, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("89"), "min", nMin.ToString("00"), "sec", nSec.ToString("00"));
                txtNextPvEChargeIn.text = strEnergy;
            }

            // Throttles the rewrite to at most once per second of realtime.
            m_fPVERechargeTime = Time.realtimeSinceStartup + 1.0f;
        }
    }

    private void UpdateFuelCountText()
    {
        int nFuelCount = NkUserInventory.GetInstance().Get_First_ItemCnt(70005);

        // Labels are rewritten only when the count differs from the last one seen, so an unchanged
        // inventory builds no new strings each frame.
        if (currentFuelCount != nFuelCount)
        {
            currentFuelCount = nFuelCount;
            txtPvEFuelCount.text = "x" + nFuelCount.ToString();
            txtPvPFuelCount.text = "x" + nFuelCount.ToString();
        }
    }
}
