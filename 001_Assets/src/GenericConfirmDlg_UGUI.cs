/*
 * Builds a yes/no popup from a prefab and fills its title, body text and three buttons by looking
 * up child objects by name. The confirm button runs an optional callback and then closes the
 * popup. The cancel and close buttons only close it. SetComponent reads Panel, so it relies on
 * InitializeComponent having instantiated the prefab first. The text setters rely on SetComponent
 * having found their fields.
 */
using UnityEngine;
using UnityForms;
using UnityEngine.UI;

public class GenericConfirmDlg_UGUI : Form_UGUI
{
	public delegate void OnConfirmCallback();
	OnConfirmCallback m_confirmCallback;

	Text m_txt_title = null;
	Button m_btn_close = null;
	Button m_btn_confirm = null;
	Button m_btn_Cancel = null;
	Text m_txt_body = null;

	public override void InitializeComponent()
	{
		ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel( "Mobile/DLG_UGUI_NEW/Messages/Pop Up Yes No", FormLayer_UGUI.MAIN );
	}
	
	public override void SetComponent()
	{
		// Passing true includes inactive children, so buttons hidden at first are still found;
		// Panel's own transform is in the list too.
		Transform[] componentList = Panel.GetComponentsInChildren<Transform>( true );
		foreach ( Transform transResult in componentList )
		{
			switch ( transResult.name )
			{
			case	"txt_header" :
				m_txt_title = transResult.GetComponent<Text>();
				break;
			case	"BTN Close" :
				m_btn_close = transResult.GetComponent<Button>();
				break;
			case	"BTN Confirm" :
				m_btn_confirm = transResult.GetComponent<Button>();
				break;
			case	"BTN Cancel" :
				m_btn_Cancel = transResult.GetComponent<Button>();
				break;
			case	"txt_body"	:
				m_txt_body = transResult.GetComponent<Text>();
				break;
			}
		}
		// A child that was not found leaves its field null, so each listener is attached only when
		// its button exists.
		if( m_btn_close != null )
		{
			m_btn_close.onClick.AddListener( () => Close() );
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
	
	void OnConfirm()
	{
		// With no callback set, confirming behaves like cancelling and just closes.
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
		// Throws NullReferenceException if no "txt_header" child was found or SetComponent has not
		// run yet.
		m_txt_title.text = _text;
	}
	
	public void SetBodyText( string _text )
	{
		m_txt_body.text = _text;
	}
}
