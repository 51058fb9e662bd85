/*
 * Loads the header panel on the main layer, finds the close button and title by child name, and
 * sets the title to Survivorpedia. Clicking the close button closes the panel, and
 * AddOnCloseListener adds more actions to that same click.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

using Teldetec.Framework.Stage;
using Teldetec.UI_UGUI;

using jsonObj = System.Collections.Generic.Dictionary<string, object>;
using System.Collections.Generic;


//헤더, 닫기 버튼
public class SurvivorHeaderDlg_UGUI : Form_UGUI
{		
	Button m_btnClose;
	Text m_txtHeader;
	
	public SurvivorHeaderDlg_UGUI ()
	{
		
	}
	
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI/Soldier/header", FormLayer_UGUI.MAIN);
	}
	
	public override void SetComponent()
	{
		Transform[] tfArr = Panel.GetComponentsInChildren<Transform>(true);
		
		foreach(Transform tf in tfArr)
		{
			switch(tf.name)
			{
			case "x_button":				m_btnClose = tf.GetComponent<Button>();					break;
			case "txt_header":				m_txtHeader = tf.GetComponent<Text>();					break;
			}
		}
		
		if(m_btnClose != null)
		{
			m_btnClose.onClick.AddListener(Close);
		}
		
		if(m_txtHeader != null)
		{
			m_txtHeader.text = "Survivorpedia";
		}
	}
	
	public void AddOnCloseListener(UnityAction callback)
	{
		// Relies on the button found in SetComponent, so call this only after SetComponent has
		// found x_button.
		m_btnClose.onClick.AddListener(callback);
	}
	
	public override void Hide()
	{
		base.Hide ();
	}
	
	public override void Show()
	{
		base.Show ();
	}
	
	public override void Update()
	{
		if(Scene.CurScene != Scene.Type.BARRACK )
			return ;
	}
	
}
