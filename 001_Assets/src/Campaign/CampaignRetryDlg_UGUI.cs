/*
 * Runs the dialog that offers to retry the current campaign battle for an energy cost.
 * InitializeComponent loads the panel and must run before SetComponent, which reads its controls.
 * SetComponent wires the buttons, sets the localized texts and reads the cost of the mission named
 * by Battle's category, chapter and mission IDs. UpdateEnergy shows the enabled OK button only
 * when PVE energy covers that cost. Otherwise it shows a disabled twin that opens the low-currency
 * shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class CampaignRetryDlg_UGUI : Form_UGUI
{
    CampaignRetryDlg_Controls m_controls;
    /// <summary>
    /// Stays 0 when the mission lookup fails, so the enabled OK button is then always shown.
    /// </summary>
    int m_energyCost;
    /// <summary>
    /// Set on the first OK click and never cleared, so each dialog instance sends at most one retry
    /// request even if OK is tapped repeatedly.
    /// </summary>
    bool m_bHasRequestedRetry = false;

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Main/Campaign_Retry", FormLayer_UGUI.MAIN);
        m_controls = Panel.GetComponent<CampaignRetryDlg_Controls>();
    }

    public override void SetComponent()
    {
        m_controls.m_btnOK.onClick.AddListener(OnClickOK);
        m_controls.m_btnOKDisabled.onClick.AddListener(OnClickOKDisabled);
        m_controls.m_btnCancel.onClick.AddListener(Close);
        m_controls.m_btnClose.onClick.AddListener(Close);
        m_controls.m_lblHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33440");
        m_controls.m_lblBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33441");
        m_controls.m_lblEnergyCost.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33442");
        m_controls.m_btnOK.transform.Find("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("10").ToUpper();
        m_controls.m_btnOKDisabled.transform.Find("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("10").ToUpper();
        m_controls.m_btnCancel.transform.Find("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("11").ToUpper();

        Mission pMission = MissionDataContainer.MissionDataInstance.m_campaign.GetMissionInfo(Battle.CategoryID, Battle.ChapterID, Battle.MissionID);
        if (pMission != null)
        {
            m_energyCost = pMission.m_energyCost;
            m_controls.m_txtEnergyCost.text = TextHelper.Display(pMission.m_energyCost);
        }

        // Called last so the button choice uses m_energyCost as just set.
        UpdateEnergy();
    }

    void OnClickOK()
    {
        if (!m_bHasRequestedRetry)
        {
            m_bHasRequestedRetry = true;
            NrTSingleton<BattleRetryHelper>.Instance.RequestBattleRetry(Battle.CategoryID, Battle.ChapterID, Battle.MissionID);
        }
    }

    void OnClickOKDisabled()
    {
        Shop_LowCurrency_UGUI pShop_Dlg = (Shop_LowCurrency_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG);
        pShop_Dlg.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE, 1337973, 0, 0);
    }

    /// <summary>
    /// Public so it can be re-run when energy changes while the dialog is open.
    /// </summary>
    public void UpdateEnergy()
    {
        NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        long pveEnergy = charInfo.GetPVEEnergy();
        long maxPVEEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", charInfo.GetLevel());
        m_controls.m_pveEnergy.UpdateEnergy(pveEnergy, maxPVEEnergy, charInfo.GetPercentPVERecharge(), false);

        // Example: with 4 energy and a cost of 6, only the disabled OK is shown; at 6 or more, the
        // normal OK is shown.
        if (pveEnergy < m_energyCost)
        {
            m_controls.m_btnOK.gameObject.SetActive(false);
            m_controls.m_btnOKDisabled.gameObject.SetActive(true);
        }
        else
        {
            m_controls.m_btnOK.gameObject.SetActive(true);
            m_controls.m_btnOKDisabled.gameObject.SetActive(false);
        }
    }
}
