/*
 * Builds a popup asking the player to confirm spending gold, showing a title, description, current
 * gold and required amount. It uses the same name-based child lookup as the plain confirm dialog,
 * but has only confirm and cancel buttons. Confirm runs an optional callback and then closes;
 * cancel only closes. Each setter writes to a field filled in SetComponent, so it needs the
 * matching child to exist and SetComponent to have run.
 */
using UnityEngine;
using UnityForms;
using UnityEngine.UI;

public class GenericGoldConfirmDlg_UGUI : Form_UGUI
{
	public delegate void OnConfirmCallback();
	OnConfirmCallback m_confirmCallback;
	
	Text m_txt_title = null;
	Text m_txt_desc = null;
	Button m_btn_confirm = null;
	Button m_btn_Cancel = null;
	
	Text m_txt_gold_current = null;
	Text m_txt_req_amount = null;
	
	public override void InitializeComponent()
	{
		ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel( "Mobile/DLG_UGUI/Main/MSG_Gold_Prompt", FormLayer_UGUI.MAIN );
	}
	
	public override void SetComponent()
	{
		// True also picks up inactive children, so parts of the prefab hidden at first still get
		// bound.
		Transform[] componentList = Panel.GetComponentsInChildren<Transform>( true );
		foreach ( Transform transResult in componentList )
		{
			switch ( transResult.name )
			{
			case	"TitleText" :
				m_txt_title = transResult.GetComponent<Text>();
				break;
			case	"ConfirmButton" :
				m_btn_confirm = transResult.GetComponent<Button>();
				break;
			case	"CancelButton" :
				m_btn_Cancel = transResult.GetComponent<Button>();
				break;
			case	"gold_txt_current" :
				m_txt_gold_current = transResult.GetComponent<Text>();
				break;
			case	"txt_amount" :
				m_txt_req_amount = transResult.GetComponent<Text>();
				break;
			case	"txt_desc" :
				m_txt_desc = transResult.GetComponent<Text>();
				break;
			}
		}
	
		if( m_btn_confirm != null )
		{
			m_btn_confirm.onClick.AddListener( () => OnConfirm() );
		}
		if( m_btn_Cancel != null )
		{
			m_btn_Cancel.onClick.AddListener( () => OnCancel() );
		}
	}
	
	public override void Update()
	{
	}
	
	public void SetOnConfirm( OnConfirmCallback _callback )
	{
		m_confirmCallback = _callback;
	}
	
	/// <summary>
	/// The callback runs before Close, so it still sees the popup open; a null callback just
	/// closes.
	/// </summary>
	void OnConfirm()
	{
		if( m_confirmCallback != null )
			m_confirmCallback();
		
		Close();
	}
	
	void OnCancel()
	{
		Close();
	}
	
	public void SetTitleText( string _text )
	{
		m_txt_title.text = _text;
	}
	
	public void SetDescText( string _text )
	{
		m_txt_desc.text = _text;
	}
	
	public void SetCurrentGold( long _gold )
	{
		// The pattern groups digits using the current culture's separator and keeps at least one
		// digit, so 1234567 shows as "1,234,567" and 0 shows as "0".
		m_txt_gold_current.text = string.Format( "{0:###,###,###,##0}", _gold );
	}
	
	public void SetRequiredGold( int _gold )
	{
		// The int amount goes through the same grouping pattern as the long current-gold value, so
		// both numbers display alike.
		m_txt_req_amount.text = string.Format( "{0:###,###,###,##0}", _gold );
	}
}
