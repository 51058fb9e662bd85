/*
 * Shows a contract mission's reward in a dialog, then on a click plays a reward effect and closes
 * shortly after. SetComponent caches child objects by name, SetReward fills the title and item
 * icon, and the click handler picks an effect from the stored item id and sets a close time that
 * Update polls. SetComponent must run before SetReward, which uses the cached text and template
 * objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContractMissionRewardDlg_UGUI : Form_UGUI
{
    private const float SECS_BEFORE_CLOSING = 1.25f;
    
    private int m_rewardItemUnique;

	private Button m_btnClose;
    private GameObject m_goReward;
    private Text m_txtMissionName;

    private RectTransform m_xformFx;

    private GameObject m_goRewardFx;
    private GameObject m_goRewardFxGold;
    private GameObject m_goRewardFxFood;
    private GameObject m_goRewardFxWood;
    private GameObject m_goRewardFxGrain;
    private GameObject m_goRewardFxOre;
    private GameObject m_goRewardFxRoots;
    private GameObject m_goRewardFxDarkMatter;

    /// <summary>
    /// A negative value means no close is pending; Update closes only once this is positive and
    /// reached.
    /// </summary>
    private float m_fCloseTime = -1;
    
    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/DLG_UGUI/Hordes/Contract Reward", FormLayer_UGUI.MAIN2);
    }

    public override void SetComponent()
    {
        // Passing true includes inactive children, so effect objects hidden at start are still
        // found.
        Transform[] objs = Panel.GetComponentsInChildren<Transform>(true);
        foreach (Transform trans in objs)
        {
			switch (trans.name)
			{
				case "itemTemplate":
					m_goReward = trans.gameObject;
					break;
				case "txt_horde_name":
					m_txtMissionName = trans.GetComponent<Text>();
					break;
                case "fx_ui_reward_gold":
                    m_goRewardFxGold = trans.gameObject;
                    break;
                case "fx_ui_reward_food":
                    m_goRewardFxFood = trans.gameObject;
                    break;
                case "fx_ui_reward_wood":
                    m_goRewardFxWood = trans.gameObject;
                    break;
                case "fx_ui_reward_water":
                    m_goRewardFxGrain = trans.gameObject;
                    break;
                case "fx_ui_reward_ore":
                    m_goRewardFxOre = trans.gameObject;
                    break;
                case "fx_ui_reward_oil":
                    m_goRewardFxRoots = trans.gameObject;
                    break;
                case "fx_ui_reward_darkmatter":
                    m_goRewardFxDarkMatter = trans.gameObject;
                    break;
            }
        }

        // The button is on the panel root, so clicking the panel itself starts the close; with no
        // button there, the close timer is never set.
        m_btnClose = Panel.GetComponent<Button>();
        if (m_btnClose != null)
            m_btnClose.onClick.AddListener(() => { OnClickClose(); });
    }

    public override void Update()
    {
        base.Update();

        // Example: a click at Time.time 10.0 sets the close time to 11.25, and Close runs on the
        // first frame at or after 11.25.
        if (m_fCloseTime > 0 && Time.time >= m_fCloseTime)
        {
            Close();
        }
    }
    
    public void SetReward(string titleTxtCode, int rewardItemUnique, int rewardQty)
    {
        m_rewardItemUnique = rewardItemUnique;

        m_txtMissionName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromContractMission(titleTxtCode);

        // Each call adds another icon component to the same template object.
        GenericInventoryIcon_UGUI rewardItem2 = m_goReward.AddComponent<GenericInventoryIcon_UGUI>();
        rewardItem2.InitIconFromData(m_goReward, rewardItemUnique, rewardQty);
        rewardItem2.SetHeaderTextActive(false);
    }

    private void PlayRewardEffect()
    {
        // An item id with no case leaves the previous choice, which is null unless set before, so
        // no effect plays.
        switch (m_rewardItemUnique)
        {
            case 70000:
                m_goRewardFx = m_goRewardFxGold;
                break;
            case 78007:
                m_goRewardFx = m_goRewardFxFood;
                break;
            case 40001:
                m_goRewardFx = m_goRewardFxWood;
                break;
            case 40003:
                m_goRewardFx = m_goRewardFxGrain;
                break;
            case 40002:
                m_goRewardFx = m_goRewardFxOre;
                break;
            case 40004:
                m_goRewardFx = m_goRewardFxRoots;
                break;
            case 40005:
                m_goRewardFx = m_goRewardFxDarkMatter;
                break;
        }

        if (m_goRewardFx != null)
            m_goRewardFx.SetActive(true);
    }
    
    private void OnClickClose()
    {
        PlayRewardEffect();

        // The delay lets the effect show before the dialog closes; a second click pushes the close
        // time back.
        m_fCloseTime = Time.time + SECS_BEFORE_CLOSING;
    }
}
