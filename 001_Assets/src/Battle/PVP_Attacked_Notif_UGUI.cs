/*
 * Shows a side panel telling the player they were attacked in PvP. The accept button sends a
 * request for battle records and closes the panel. The ignore button only closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PVP_Attacked_Notif_UGUI : Form_UGUI
{
	private Button m_btnViewRecords;
	private Button m_btnIgnore;

	public PVP_Attacked_Notif_UGUI()
	{
	}

	public override void InitializeComponent()
	{
		this.InstantiatePanel("Mobile/DLG_UGUI/PVP/SidePanel_Attacked", FormLayer_UGUI.MAIN);
	}

	public override void SetComponent()
	{
		Transform[] componentsInChildren = this.Panel.GetComponentsInChildren<Transform>(true);

		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			switch (componentsInChildren[i].name)
			{
			case "btn_accept":

				m_btnViewRecords = componentsInChildren[i].GetComponent<Button>();
				break;

			case "btn_ignore":
				m_btnIgnore = componentsInChildren[i].GetComponent<Button>();
				break;

			}
		}

		// A button is wired only if a child with that name exists, so a missing button leaves the
		// panel without that action.
		if (m_btnViewRecords != null)
		{
			m_btnViewRecords.onClick.AddListener(OnClickViewRecords);
		}

		if (m_btnIgnore != null)
		{
			m_btnIgnore.onClick.AddListener(OnClickIgnore);
		}
	}

	void OnClickViewRecords()
	{
		// 나의 기준으로만 검색 요청 하므로, 1
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);

		// The request carries the person ID of character slot 1 and is sent to the game server.
		PROTOCOL.GAME.GS_INFIBATTLE_RECORD_REQ sendInfamyRecords = new PROTOCOL.GAME.GS_INFIBATTLE_RECORD_REQ();
		sendInfamyRecords.i64PersonID = charPersonInfo.GetPersonID();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_INFIBATTLE_RECORD_REQ, sendInfamyRecords);

		// The panel closes right after sending and does not wait for the reply.
		Close();
	}

	void OnClickIgnore()
	{
		Close();
	}

}
