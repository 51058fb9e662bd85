/*
 * Shows a confirmation popup for challenging a baron node and, on confirm, sends the
 * challenge-start request to the game server. SetComponent finds the four buttons by name among
 * all descendants, inactive ones included. It wires close, backdrop and cancel to simply close the
 * popup, and sets the title, body and button labels from fixed child paths. SetData stores the
 * node and territory IDs that OnConfirm copies into the request, so it has to be called before the
 * player confirms; until then both IDs are 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaronNode_Challenge_ConfirmationDlg_UGUI : Form_UGUI
{
	private Button	m_btnConfirm;
	private Button	m_btnCancel;
	private Button	m_btnClose;
	private Button	m_btnBlack;

	private long	m_nBaronNodeID;
	private long	m_nTerritoryID;

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI_NEW/Messages/baron issue challenge", FormLayer_UGUI.MAIN);
	}

	public override void SetComponent()
	{
		Transform[] trs = Panel.GetComponentsInChildren<Transform>(true);

		foreach (Transform t in trs)
		{
			// If several descendants share one of these names, the last one visited wins.
			switch (t.name)
			{
			case "BTN Close"   : m_btnClose = t.GetComponent<Button>(); break;
			case "BTN Confirm" : m_btnConfirm = t.GetComponent<Button>(); break;
			case "BTN Cancel"  : m_btnCancel = t.GetComponent<Button>(); break;
			case "Black"	   : m_btnBlack = t.GetComponent<Button>(); break;
			}
		}

		// Each button is optional, and one missing from the prefab just gets no listener.
		if (m_btnClose != null)
		{
			m_btnClose.onClick.AddListener(()=>{
				Close();
			});
		}

		if (m_btnBlack != null)
		{
			m_btnBlack.onClick.AddListener(()=>{
				Close();
			});
		}

		if (m_btnCancel != null)
		{
			m_btnCancel.onClick.AddListener(() =>
			{
				Close();
			});
		}

		if (m_btnConfirm != null)
		{
			m_btnConfirm.onClick.AddListener(() =>
			{
				OnConfirm();
			});
		}

		// These child paths must exist in the prefab, because the found transforms are used
		// directly.
		Transform tmpTitleTrans = Panel.transform.Find("Content/Base/txt_header");
		Text tmpTitle = tmpTitleTrans.GetComponent<Text>();
		tmpTitle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32219");

		Transform tmpDescriptionTrans = Panel.transform.Find("Content/txt_body");
		Text tmpDescription = tmpDescriptionTrans.GetComponent<Text>();
		tmpDescription.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32220");

		Transform tmpConfirmTrans = Panel.transform.Find("Content/BTN Confirm/Button/txt");
		Text tmpConfirmText = tmpConfirmTrans.GetComponent<Text>();
		tmpConfirmText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32221");

		Transform tmpCancelTrans = Panel.transform.Find("Content/BTN Cancel/Button/txt");
		Text tmpCancelText = tmpCancelTrans.GetComponent<Text>();
		tmpCancelText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32222");
	}

	public void SetData(long BaronNodeID, long TerritoryID)
	{
		m_nBaronNodeID = BaronNodeID;
		m_nTerritoryID = TerritoryID;
	}
	

	private void OnConfirm()
	{
		PROTOCOL.GAME.GS_BARONNODE_CHALLENGE_START_REQ req = new PROTOCOL.GAME.GS_BARONNODE_CHALLENGE_START_REQ();
		req.i64BaronNodeID = m_nBaronNodeID;
		req.i64TerritoryID = m_nTerritoryID;

		PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_BARONNODE_CHALLENGE_START_REQ, req);

		// Closes right after sending, without waiting for a reply.
		Close();
	}
}
