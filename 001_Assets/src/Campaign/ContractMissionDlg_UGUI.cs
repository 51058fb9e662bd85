/*
 * Fills a contract mission dialog that has two views, one for an active contract and one for a
 * completed contract. SetComponent finds child objects by name and wires the start button and both
 * close buttons. It must run before SetActive or SetCompleted, because those methods use the found
 * references directly. SetActive shows one view and hides the other, then fills in the title,
 * description, wave count, difficulty label and a reward icon. SetCompleted does the reverse: it
 * fills in the title and a reward icon, and shows a countdown to the next local midnight.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContractMissionDlg_UGUI : Form_UGUI
{
    private GameObject m_goActiveContract;
    private GameObject m_goCompletedContract;
    private Text m_txtMissionName;
    private Text m_txtMissionDesc;
    private Text m_txtNumWaves;
    private Text m_txtDifficulty;
    private Text m_txtMissionName2;
    private Button m_btnStart;
    private Button m_btnClose;
	private Button m_btnCompletedClose;
	private GameObject m_goReward;
    private GameObject m_goReward2;
    private Text m_txtNextMissionTimer;
    
    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/DLG_UGUI/Hordes/Contract Mission", FormLayer_UGUI.MAIN);
    }

    public override void SetComponent()
    {
        // Passing true includes inactive children, so objects under whichever view is currently
        // hidden are found too.
        Transform[] objs = Panel.GetComponentsInChildren<Transform>(true);
        foreach (Transform trans in objs)
        {
            // Any name the prefab lacks leaves its field null; afterwards only the three buttons
            // and the timer text are checked for null.
            switch (trans.name)
            {
                case "Active Contract":
                    m_goActiveContract = trans.gameObject;
                    break;
                case "Completed Contract":
                    m_goCompletedContract = trans.gameObject;
                    break;
                case "txt_horde_name":
                    m_txtMissionName = trans.GetComponent<Text>();
                    break;
                case "txt_horde_desc":
                    m_txtMissionDesc = trans.GetComponent<Text>();
                    break;
                case "txt_waves":
                    m_txtNumWaves = trans.GetComponent<Text>();
                    break;
                case "txt_difficulty":
                    m_txtDifficulty = trans.GetComponent<Text>();
                    break;
                case "txt_horde_name2":
                    m_txtMissionName2 = trans.GetComponent<Text>();
                    break;
                case "btn_scavenge":
                    m_btnStart = trans.GetComponent<Button>();
                    break;
                case "Close":
                    m_btnClose = trans.GetComponent<Button>();
                    break;
				case "CancelButton2":
					m_btnCompletedClose = trans.GetComponent<Button>();
					break;
				case "itemTemplate":
                    m_goReward = trans.gameObject;
                    break;
                case "itemTemplate2":
                    m_goReward2 = trans.gameObject;
                    break;
                case "txt_next_mission":
                    m_txtNextMissionTimer = trans.GetComponent<Text>();
                    break;
            }
        }
        
        // Both close buttons, on the active view and on the completed view, lead to the same
        // OnClickClose handler.
        if(m_btnStart != null)
            m_btnStart.onClick.AddListener(() => { OnClickStart(); });
        
		if (m_btnClose != null)
			m_btnClose.onClick.AddListener(() => { OnClickClose(); });

		if (m_btnCompletedClose != null)
			m_btnCompletedClose.onClick.AddListener(() => { OnClickClose(); });
	}

    public void SetCompleted(string titleTxtCode, string descTxtCode, byte numWaves, byte difficulty, int rewardItemUnique, int rewardQty)
    {
        // The two views are toggled opposite to each other, so exactly one of them is visible
        // after this call.
        m_goActiveContract.SetActive(false);
        m_goCompletedContract.SetActive(true);
        
        m_txtMissionName2.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromContractMission(titleTxtCode);
        // A GenericInventoryIcon_UGUI is added to the reward template and initialised from the
        // item id and quantity, with its header text turned off.
        GenericInventoryIcon_UGUI rewardItem2 = m_goReward2.AddComponent<GenericInventoryIcon_UGUI>();
        rewardItem2.InitIconFromData(m_goReward2, rewardItemUnique, rewardQty);
        rewardItem2.SetHeaderTextActive(false);

        // The countdown is shown only if the prefab has a txt_next_mission object.
        if (m_txtNextMissionTimer != null)
        {
            System.DateTime dateTime = System.DateTime.Now;

            // Counts down to the next local midnight, for example at 10:30 the hours are 24 - 10 =
            // 14 and the minutes are 30; because the minutes are not zero one hour is borrowed,
            // giving 13h:30m.
            int nextMissionHours = 24 - dateTime.Hour;
            // The % 60 turns minute 0 into 0 rather than 60, so at 10:00 the result is 14h:00m
            // with no hour borrowed.
            int nextMissionMinutes = (60 - dateTime.Minute) % 60;
            if(nextMissionMinutes != 0)
            {
                nextMissionHours -= 1;
            }
            // D2 pads each part to two digits, for example 05h:07m.
            m_txtNextMissionTimer.text = string.Format("Next Mission in {0}h:{1}m", nextMissionHours.ToString("D2"), nextMissionMinutes.ToString("D2"));
        }
    }
    public void SetActive(string titleTxtCode, string descTxtCode, byte numWaves, byte difficulty, int rewardItemUnique, int rewardQty)
    {
        m_goActiveContract.SetActive(true);
        m_goCompletedContract.SetActive(false);

        m_txtMissionName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromContractMission(titleTxtCode);
        m_txtMissionDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromContractMission(descTxtCode);
        m_txtNumWaves.text = numWaves.ToString();
        m_txtDifficulty.text = GetDifficultyString(difficulty);

        // Same icon setup as in SetCompleted, but on the template for the active view.
        GenericInventoryIcon_UGUI rewardItem = m_goReward.AddComponent<GenericInventoryIcon_UGUI>();
        rewardItem.InitIconFromData(m_goReward, rewardItemUnique, rewardQty);
        rewardItem.SetHeaderTextActive(false);
    }

    /// <summary>
    /// Maps 0 to NORMAL, 1 to HARD and 2 to IMPOSSIBLE; any other byte falls back to NORMAL.
    /// </summary>
    private string GetDifficultyString(byte difficulty)
    {
        switch(difficulty)
        {
            case 0:
                return "NORMAL";
            case 1:
                return "HARD";
            case 2:
                return "IMPOSSIBLE";
            default:
                return "NORMAL";
        }
    }

    private void OnClickStart()
    {
    }
    
    private void OnClickClose()
    {
        Close();
    }
}
