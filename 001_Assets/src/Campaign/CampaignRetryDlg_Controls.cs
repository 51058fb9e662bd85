/*
 * Holds the Inspector references for the campaign retry dialog. CampaignRetryDlg_UGUI fills these
 * texts and shows only one of the two OK buttons at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class CampaignRetryDlg_Controls : MonoBehaviour {
    public Button m_btnOK;
    public Button m_btnOKDisabled;
    public Button m_btnCancel;
    public Button m_btnClose;
    public Text m_lblHeader;
    public Text m_lblBody;
    public Text m_lblEnergyCost;
    public Text m_txtEnergyCost;
    public EnergyDlg_ControlData m_pveEnergy;

    void Start()
    {
    }

    void Update()
    {
    }
}
