/*
 * Shows a main-layer clan benefits panel whose OK and close buttons both just close it; the
 * buttons come from a MonoBehaviour on the prefab root.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityForms;

public class ClanBenefitsDlg_Controls : MonoBehaviour
{
	public Button m_btnOk;
	public Button m_btnClose;
	private void Start()
	{
	}

	private void Update()
	{
	}
}

public class ClanBenefitsDlg_UGUI : Form_UGUI
{
	private ClanBenefitsDlg_Controls m_controls;

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Clans/Clan_Benefits", FormLayer_UGUI.MAIN);
		ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		m_controls = Panel.GetComponent<ClanBenefitsDlg_Controls>();
	}

	public override void SetComponent()
	{
		m_controls.m_btnClose.onClick.AddListener(OnClickClose);
		m_controls.m_btnOk.onClick.AddListener(OnClickClose);
	}

	private void OnClickClose()
	{
		Close();
	}
}
