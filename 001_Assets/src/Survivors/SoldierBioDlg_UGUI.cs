/*
 * Displays one soldier's biography: portrait, gang patch, name, gang name and profile text fields.
 * SoldierBioDlg_Controls holds the widgets assigned on the prefab. SoldierBioDlg_UGUI loads the
 * panel in InitializeComponent, sets the header and close button in SetComponent, and fills the
 * widgets when a caller passes a soldier to SetInfo.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plain holder of references set on the panel prefab; its Start and Update do nothing.
/// </summary>
public class SoldierBioDlg_Controls : MonoBehaviour {
	public Text m_txtHeader;
	public Button m_btnClose;

	public RawImage m_imgPortrait;
	public RawImage m_imgGang;
	public Text m_txtSoldierName;
	public Text m_txtGangName;

	public Text m_txtBirthdate;
	public Text m_txtHeight;
	public Text m_txtWeight;
	public Text m_txtBloodType;
	public Text m_txtDescription;

	public GameObject m_objInfo;

	public Text m_txtAlliesLbl;
	public RawImage m_imgAlly1;
	public Text m_txtAlly1Name;
	public Text m_txtAlly1Gang;

	public RawImage m_imgAlly2;
	public Text m_txtAlly2Name;
	public Text m_txtAlly2Gang;

	public Text m_txtRivalsLbl;
	public RawImage m_imgRival1;
	public Text m_txtRival1Name;
	public Text m_txtRival1Gang;

	public RawImage m_imgRival2;
	public Text m_txtRival2Name;
	public Text m_txtRival2Gang;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}
}


public class SoldierBioDlg_UGUI : Form_UGUI 
{
	SoldierBioDlg_Controls m_control;

	public override void InitializeComponent ()
	{
		InstantiatePanel("Mobile/GUI/Survivors/Soldier_Bio", FormLayer_UGUI.MAIN);

		m_control = Panel.GetComponent<SoldierBioDlg_Controls>();
	}

	public override void SetComponent ()
	{
		m_control.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32909"); // BIO
		m_control.m_btnClose.onClick.AddListener( OnClickClose );
	}

	/// <summary>
	/// Needs InitializeComponent to have run so m_control is set. Portrait and gang images get an
	/// ItemTexture_UGUI added only when one is absent, so repeated calls reuse it. Profile fields
	/// come from GetTextFromCharInfo with keys from the kind's CHARKIND_INFO, and m_objInfo is
	/// hidden at the end.
	/// </summary>
	public void SetInfo(NkSoldierInfo solInfo)
	{
		// Survivor Image
		m_control.m_txtSoldierName.text = solInfo.GetName().ToUpper();

		ItemTexture_UGUI Survivor_Portrait = m_control.m_imgPortrait.gameObject.GetComponent<ItemTexture_UGUI>();
		if(null == Survivor_Portrait)
		{
			Survivor_Portrait = m_control.m_imgPortrait.gameObject.AddComponent<ItemTexture_UGUI>();
		}
		Survivor_Portrait.SetSolImageTexture(UnityForms.eCharImageType.FACE, solInfo.GetCharKind(), 
			solInfo.GetRank(), false, null);


		// Gang Image
		ItemTexture_UGUI Gang_Portrait = m_control.m_imgGang.gameObject.GetComponent<ItemTexture_UGUI>();
		if(null == Gang_Portrait)
		{
			Gang_Portrait = m_control.m_imgGang.gameObject.AddComponent<ItemTexture_UGUI>();
		}
		// The kind's GANG string is used both as the patch image key here and, upper-cased, as the
		// displayed gang name.
		Gang_Portrait.SetGangPatchImageTexture(solInfo.GetCharKindInfo().GetCHARKIND_INFO().GANG);

		CHARKIND_INFO charKindInfo = solInfo.GetCharKindInfo().GetCHARKIND_INFO();

		m_control.m_txtGangName.text = charKindInfo.GANG.ToUpper();
		m_control.m_txtBirthdate.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(charKindInfo.TEXTKEY_DOB);
		m_control.m_txtHeight.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(charKindInfo.TEXTKEY_HEIGHT);
		m_control.m_txtWeight.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(charKindInfo.TEXTKEY_WEIGHT);
		m_control.m_txtBloodType.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(charKindInfo.TEXTKEY_BLOOD);
		m_control.m_txtDescription.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(charKindInfo.TEXTKEY_DESC);

		m_control.m_objInfo.SetActive(false);
	}

	void OnClickClose()
	{
		Close();
	}
}
