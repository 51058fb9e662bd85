/*
 * Builds a tactics message box from a prefab, binds its buttons, toggle, slider and labels by
 * child name, and shows the slider value in a label. InitializeComponent loads the panel and
 * SetComponent wires it. Confirm runs the yes callback and closes unless told not to. Cancel and
 * the auto-close timer run the no callback and then close. Closing reactivates the object passed
 * to SetActiveOnCloseObject.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

using Teldetec.Framework.Stage;
using Teldetec.UI_UGUI;

using jsonObj = System.Collections.Generic.Dictionary<string, object>;
using System.Collections.Generic;


//확인/취소 버튼
public class SurvivorTacticsDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// When false, confirming runs the yes callback but leaves the dialog open.
	/// </summary>
	bool m_bOkEventImmediatelyClose = true;
	
	YesDelegate m_YesDelegate;
	NoDelegate m_NoDelegate;
	
	object m_oYesObject;
	object m_oNoObject;
	
	protected Button m_btnExit;
	Button m_btnOK;
	Button m_btnCancel;
	
	Toggle m_cbUseSpecial;
	Text m_txtAggressiveness;
	Text m_txtAggroValue;
	Slider m_sliderAggressiveness;
	
	GameObject m_setActiveOnClose = null;
	/// <summary>
	/// Compared against Time.time, so this is a moment on that clock and not a duration; zero turns
	/// auto-close off.
	/// </summary>
	float m_fAutoCloseTime;
	
	public SurvivorTacticsDlg_UGUI ()
	{
		
	}
	
	public float AutoCloseTime{ set{ m_fAutoCloseTime = value;} get{ return m_fAutoCloseTime;} }
	public bool OkEventImmediatelyClose { set{ m_bOkEventImmediatelyClose = value;} }
	
	public override void InitializeComponent()
	{
		m_YesDelegate = null;
		m_oYesObject = null;
		
		m_YesDelegate = null;
		m_oNoObject = null;
		
		InstantiatePanel("Mobile/DLG_UGUI/Soldier/msgbox_tactics", FormLayer_UGUI.MESSAGEBOX);
	}
	
	public override void SetComponent()
	{
		// Passing true includes inactive children; if a name occurs more than once, the last match
		// wins.
		Transform[] tfArr = Panel.GetComponentsInChildren<Transform>(true);
		
		foreach(Transform tf in tfArr)
		{
			switch(tf.name)
			{
			case "Blackfade":				m_btnExit = tf.GetComponent<Button>();					break;
			case "ConfirmButton":			m_btnOK = tf.GetComponent<Button>();					break;
			case "CancelButton":			m_btnCancel = tf.GetComponent<Button>();				break;
			
			case "Toggle":					m_cbUseSpecial = tf.GetComponent<Toggle>();				break;
			case "Text":					m_txtAggressiveness = tf.GetComponent<Text>();			break;
			case "Slider":					m_sliderAggressiveness = tf.GetComponent<Slider>();		break;
			case "AggroValue":				m_txtAggroValue = tf.GetComponent<Text>();				break;
			}
		}
		
		if(m_btnExit != null)
		{
			// The backdrop closes directly, without running the no callback.
			m_btnExit.onClick.AddListener(Close);
		}
		
		if(m_btnOK != null)
		{
			m_btnOK.onClick.AddListener(BtnMsg_OK);
		}
		
		if(m_btnCancel != null)
		{
			m_btnCancel.onClick.AddListener(BtnMsg_Cancel);
		}
		
		if(m_cbUseSpecial != null)
		{
		}
		
		if(m_txtAggressiveness != null)
		{
		}
		
		if(m_sliderAggressiveness != null)
		{
			m_sliderAggressiveness.onValueChanged.AddListener(OnSliderChanged);
			m_sliderAggressiveness.value = 50;
		}
		
		if(m_txtAggroValue != null)
		{
			// Set directly because assigning a slider value equal to the current one raises no
			// change event.
			m_txtAggroValue.text = "50";
		}
		
		Initialize();
	}
	
	public void Initialize()
	{
		
	}
	
	
	public void OnSliderChanged(float val)
	{
		if(m_txtAggroValue != null)
		{
			// The cast truncates, so 73.9 shows as 73.
			m_txtAggroValue.text = ((int)val).ToString();
		}
	}
	
	private void BtnMsg_OK()
	{
		if(null != m_YesDelegate)
			m_YesDelegate(m_oYesObject);
		
		if(true == m_bOkEventImmediatelyClose)
		{
			Close();
		}
	}
	
	private void BtnMsg_Cancel()
	{
		if(null != m_NoDelegate)
			m_NoDelegate(m_oNoObject);
		
		Close();
	}
	
	public void SetActiveOnCloseObject(GameObject obj)
	{
		m_setActiveOnClose = obj;
	}
	
	public override void OnClose()
	{
		if(m_setActiveOnClose != null)
		{
			m_setActiveOnClose.SetActive(true);
		}
	}
	
	public override void Update()
	{
		if( 0 < m_fAutoCloseTime && m_fAutoCloseTime <= Time.time )
		{
			// Cleared first so the timeout fires only once.
			m_fAutoCloseTime = 0.0f;
			BtnMsg_Cancel();
		}
	}
	
}
