/*
 * Builds the donation popup, and SetComponent finds its texts and buttons by child name. SetData
 * stores the donor's soldier and the target soldier and person, fills the body and shows the
 * popup; it writes m_txtBody, so it needs SetComponent to have run first. OK records the purchase
 * with StateTracker, sends GS_SOLDIER_DONATION_REQ and closes at once without waiting for a reply.
 */
using PROTOCOL;
using PROTOCOL.GAME.ID;
using UnityEngine;
using UnityEngine.UI;

// Confirms a shard donation asked for in the clan chat: OK gives one shard of the survivor to the member who asked.
public class ClanDonationDlg_UGUI : Form_UGUI
{
	private Text m_txtHeader;
	private Text m_txtBody;
	private long m_i64FromSolID;
	private long m_i64ToSolID;
	private long m_i64ToPersonID;
	private string m_strToPersonName = string.Empty;

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Clans/Clan_Donation", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_POPUP;
	}

	public override void SetComponent()
	{
		foreach (Transform child in Panel.GetComponentsInChildren<Transform>(true))
		{
			switch (child.name)
			{
			case "txt_header":
				m_txtHeader = child.GetComponent<Text>();
				break;
			case "txt_body":
				m_txtBody = child.GetComponent<Text>();
				break;
			case "x_button":
			case "btn_cancel":
				// The corner button and cancel only close; nothing is sent.
				child.GetComponent<Button>().onClick.AddListener(Close);
				break;
			case "btn_ok":
				child.GetComponent<Button>().onClick.AddListener(OnClickDonate);
				break;
			}
		}
		m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("204006");
	}

	public void SetData(long fromSolID, long toSolID, long toPersonID, string toPersonName, int donationCharKind)
	{
		m_i64FromSolID = fromSolID;
		m_i64ToSolID = toSolID;
		m_i64ToPersonID = toPersonID;
		m_strToPersonName = toPersonName;

		string survivorName = string.Empty;
		NrCharKindInfo kindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(donationCharKind);
		if (kindInfo != null)
		{
			survivorName = kindInfo.GetName();
		}
		string body = string.Empty;
		// Fills the 'survivor' and 'targetname' parameters of the interface text; an unknown char
		// kind leaves the survivor name empty.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref body, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("204007"), "survivor", survivorName, "targetname", toPersonName);
		m_txtBody.text = body;
		Show();
	}

	private void OnClickDonate()
	{
		NrTSingleton<StateTracker>.Instance.PushPurchaseRequest(ePurchaseType.ePurchaseType_DONATION_SEND, 0, 1, 0, m_strToPersonName, true, false, false);

		GS_SOLDIER_DONATION_REQ req = new GS_SOLDIER_DONATION_REQ();
		req.i64SolID = m_i64FromSolID;
		req.i64ToSolID = m_i64ToSolID;
		req.i64ToPersonID = m_i64ToPersonID;
		SendPacket.GetInstance().SendObject((int)eGAME_PACKET_ID.GS_SOLDIER_DONATION_REQ, req);
		Close();
	}
}
