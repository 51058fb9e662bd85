/*
 * Runs a wallet bar that shows the player's owned counts of five resources, plus a warehouse
 * tooltip with stored amounts and a collect button. SetComponent wires the warehouse buttons, sets
 * the static texts and starting visibility, then refreshes both views. Update repeats both
 * refreshes every frame unless AutoUpdateValues is cleared, which lets values from
 * OverrideResourcesOwnedText stay on screen. Whether collecting is allowed depends on the stored
 * amounts, the territory view's attack flag and the WarehouseHelper cooldown. Collecting snapshots
 * resources and shards in StateTracker, then sends the collect request.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerWalletDlg_UGUI : Form_UGUI {

    private PlayerWalletDlg_Controls m_controls;
    /// <summary>
    /// When true, Update rewrites every label each frame. Set it to false to keep overridden values
    /// visible.
    /// </summary>
    private bool m_autoUpdateValues = true;

    public PlayerWalletDlg_UGUI()
    {
    }

    public bool AutoUpdateValues
    {
        get{ return m_autoUpdateValues; }
        set{ m_autoUpdateValues = value; }
    }

    public override void InitializeComponent()
    {
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
        InstantiatePanel("Mobile/GUI/Wallet", FormLayer_UGUI.MAIN2);
        m_controls = Panel.GetComponent<PlayerWalletDlg_Controls>();
    }

    public override void SetComponent()
    {
        m_controls.m_btnWarehouse.onClick.AddListener(OnClickWarehouse);
        m_controls.m_btnWarehouseDisabled.onClick.AddListener(OnClickWarehouseDisabled);
        m_controls.m_btnWarehouseTooltipCollect.onClick.AddListener(OnClickWarehouseCollect);
        m_controls.m_btnWarehouseTooltipCollectDisabled.onClick.AddListener(OnClickWarehouseCollectDisabled);

        m_controls.m_btnWarehouse.gameObject.SetActive(true);
        m_controls.m_btnWarehouseDisabled.gameObject.SetActive(false);
        m_controls.m_btnWarehouseTooltipCollect.gameObject.SetActive(true);
        m_controls.m_btnWarehouseTooltipCollectDisabled.gameObject.SetActive(false);
        m_controls.m_goWarehouseTooltip.SetActive(false);
        m_controls.m_lblWarehouseTooltipHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33299");
        m_controls.m_btnWarehouseTooltipCollect.transform.Find("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33311");
        m_controls.m_btnWarehouseTooltipCollectDisabled.transform.Find("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33311");
        m_controls.m_lblWarehouseTooltipCollectLocked.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33313");

        RefreshResourcesOwned();
        RefreshResourcesInWarehouse();
    }

    public override void Update()
    {
        if (m_autoUpdateValues)
        {
            RefreshResourcesOwned();
            RefreshResourcesInWarehouse();
        }
        base.Update();
    }

    public static void ShowWallet()
    {
        PlayerWalletDlg_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_WALLET_DLG) as PlayerWalletDlg_UGUI;
        // Does nothing when the manager has no wallet form; the "as" cast also yields null for a
        // form of another type.
        if (form != null)
        {
            // Owned counts are refreshed before Show, so the labels are current on the first
            // visible frame. Warehouse values wait for the next Update.
            form.RefreshResourcesOwned();
            form.Show();
        }
    }

    public static void HideWallet()
    {
        PlayerWalletDlg_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_WALLET_DLG) as PlayerWalletDlg_UGUI;
        if (form != null)
        {
            form.Hide();
        }
    }

    public override void Hide()
    {
        // Closing the tooltip here means the wallet reopens with it collapsed.
        m_controls.m_goWarehouseTooltip.SetActive(false);
        base.Hide();
    }

    public void RefreshResourcesOwned()
    {
        long ammo = GetResourceOwned(40001);
        long armor = GetResourceOwned(40002);
        long meds = GetResourceOwned(40003);
        long explosives = GetResourceOwned(40004);
        long rads = GetResourceOwned(40005);

        m_controls.m_txtOwnedAmmo.text = TextHelper.Display(ammo);
        m_controls.m_txtOwnedArmor.text = TextHelper.Display(armor);
        m_controls.m_txtOwnedMeds.text = TextHelper.Display(meds);
        m_controls.m_txtOwnedExplosives.text = TextHelper.Display(explosives);
        m_controls.m_txtOwnedRads.text = TextHelper.Display(rads);
    }

    /// <summary>
    /// Writes a given value to one owned label; ids other than 40001–40005 are ignored. The value
    /// lasts only while AutoUpdateValues is false, since the next refresh replaces it.
    /// </summary>
    public void OverrideResourcesOwnedText(int resourceUnique, long resourceOwned)
    {
        switch (resourceUnique)
        {
            case 40001:
                m_controls.m_txtOwnedAmmo.text = TextHelper.Display(resourceOwned);
                break;
            case 40002:
                m_controls.m_txtOwnedArmor.text = TextHelper.Display(resourceOwned);
                break;
            case 40003:
                m_controls.m_txtOwnedMeds.text = TextHelper.Display(resourceOwned);
                break;
            case 40004:
                m_controls.m_txtOwnedExplosives.text = TextHelper.Display(resourceOwned);
                break;
            case 40005:
                m_controls.m_txtOwnedRads.text = TextHelper.Display(resourceOwned);
                break;
        }
        return;
    }

    public void RefreshResourcesInWarehouse()
    {
        NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        // Each stored amount is stolen plus mined sub-data, for example 30 stolen and 20 mined
        // ammo show as 50. There is no rads entry in the warehouse.
        long ammo = charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.RESOURCE_STOLEN_AMMO) + charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.RESOURCE_MINED_AMMO);
        long armor = charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.RESOURCE_STOLEN_ARMOR) + charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.RESOURCE_MINED_ARMOR);
        long med = charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.RESOURCE_STOLEN_MED) + charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.RESOURCE_MINED_MED);
        long explo = charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.RESOURCE_STOLEN_EXPLO) + charInfo.GetCharSubData(GAME.eCHAR_SUBDATA.RESOURCE_MINED_EXPLO);

        m_controls.m_txtWarehouseTooltipAmmo.text = TextHelper.Display(ammo);
        m_controls.m_txtWarehouseTooltipArmor.text = TextHelper.Display(armor);
        m_controls.m_txtWarehouseTooltipMeds.text = TextHelper.Display(med);
        m_controls.m_txtWarehouseTooltipExplosives.text = TextHelper.Display(explo);

        bool hasWarehouseResources = false;
        if (ammo > 0 || armor > 0 || med > 0 || explo > 0)
            hasWarehouseResources = true;

        bool attacked = false;
        TerritoryViewDlg_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
        if (form != null && form.BaseUnderAttack)
            attacked = true;

        // Collect is enabled only when something is stored and the base is not under attack. A
        // missing territory view counts as not attacked.
        if (!hasWarehouseResources || attacked)
        {
            m_controls.m_btnWarehouseTooltipCollect.gameObject.SetActive(false);
            m_controls.m_btnWarehouseTooltipCollectDisabled.gameObject.SetActive(true);
        }
        else
        {
            m_controls.m_btnWarehouseTooltipCollect.gameObject.SetActive(true);
            m_controls.m_btnWarehouseTooltipCollectDisabled.gameObject.SetActive(false);
        }

        // The cooldown check runs last. While locked, it hides both buttons whatever was chosen
        // above and shows the time left until collecting opens.
        if (WarehouseHelper.CanCollectAfterCooldown())
        {
            m_controls.m_goWarehouseTooltipCollectLocked.SetActive(false);
        }
        else
        {
            m_controls.m_btnWarehouseTooltipCollect.gameObject.SetActive(false);
            m_controls.m_btnWarehouseTooltipCollectDisabled.gameObject.SetActive(false);
            m_controls.m_goWarehouseTooltipCollectLocked.SetActive(true);
            m_controls.m_txtWarehouseTooltipCollectLocked.text = WarehouseHelper.GetTimeUntilNextCollectString();
        }
    }

    /// <summary>
    /// Returns the first inventory count for the listed ids and 0 for any other id. 78007 is
    /// accepted here but shown on no label in this dialog.
    /// </summary>
    public long GetResourceOwned(int resourceItemUnique)
    {
        switch (resourceItemUnique)
        {
            //HON MEDAL
            case 78007:
                {
                    return NkUserInventory.GetInstance().Get_First_ItemCnt(78007);
                }
            case 40001:
                {
                    return NkUserInventory.GetInstance().Get_First_ItemCnt(40001);
                }
            case 40002:
                {
                    return NkUserInventory.GetInstance().Get_First_ItemCnt(40002);
                }
            case 40003:
                {
                    return NkUserInventory.GetInstance().Get_First_ItemCnt(40003);
                }
            case 40004:
                {
                    return NkUserInventory.GetInstance().Get_First_ItemCnt(40004);
                }
            case 40005:
                {
                    return NkUserInventory.GetInstance().Get_First_ItemCnt(40005);
                }
            default:
                return 0;
        }
    }

    private void OnClickAmmo()
    {
    }

    private void OnClickArmor()
    {
    }

    private void OnClickMeds()
    {
    }

    private void OnClickExplosives()
    {
    }

    private void OnClickRads()
    {
    }

    private void OnClickWarehouse()
    {
        bool current = m_controls.m_goWarehouseTooltip.activeSelf;
        // Toggles the tooltip; the enabled warehouse button opens and closes it.
        m_controls.m_goWarehouseTooltip.SetActive(!current);
    }

    private void OnClickWarehouseDisabled()
    {
    }

    private void OnClickWarehouseCollect()
    {
        // Both snapshots are taken before the request is sent, so StateTracker holds the amounts
        // from before the collect.
        NrTSingleton<StateTracker>.Instance.CacheResources();
        NrTSingleton<StateTracker>.Instance.CacheShards();

        PROTOCOL.GAME.GS_WAREHOUSE_COLLECT_REQ msg = new PROTOCOL.GAME.GS_WAREHOUSE_COLLECT_REQ();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_WAREHOUSE_COLLECT_REQ, msg);
    }

    private void OnClickWarehouseCollectDisabled()
    {
        // The disabled button explains itself: one notify text when the territory view reports an
        // attack, another otherwise.
        TerritoryViewDlg_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
        if (form != null && form.BaseUnderAttack)
        {
            Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5775"), SYSTEM_MESSAGE_TYPE.IMPORTANT_MESSAGE);
        }
        else
        {
            Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5785"), SYSTEM_MESSAGE_TYPE.IMPORTANT_MESSAGE);
        }
    }

    public void StartClosingWarehouseTooltip()
    {
        // The coroutine runs on the controls component, so Unity stops it if that object is
        // deactivated or destroyed. Each call starts its own 0.5-second timer.
        m_controls.StartCoroutine(CloseWarehouseTooltipAfterSeconds(0.5f));
    }

    private IEnumerator CloseWarehouseTooltipAfterSeconds(float secs)
    {
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the tooltip stays open.
        yield return new WaitForSeconds(secs);
        m_controls.m_goWarehouseTooltip.SetActive(false);
    }
}
