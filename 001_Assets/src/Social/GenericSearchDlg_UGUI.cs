/*
 * Drives a text-entry popup used to search by a typed string of at least three characters. Each
 * frame, Update enables the confirm button only while no search is pending and the input is long
 * enough, and it copies the touch keyboard's text into the display. OnSearch passes the text to
 * the callback and blocks further searches until SetError reports a failure, reopens the keyboard
 * and shows the message.
 */
using UnityEngine;
using GAME;
using System;
using UnityEngine.UI;
using UnityForms;

/////////////////////////////////////////////////////
// Controls
public class GenericSearchDlg_Controls : MonoBehaviour
{
	// -- GameObjects
	public GameObject m_objInputField;
	
	// -- Text
	public Text m_txtTitle;
	public Text m_txtMinCharacters;
	public Text m_txtInput;
	public Text m_txtError;
	
	// -- InputField (PC Fallback)
	public InputField m_inputField;
	
	// -- Button
	public Button m_btnConfirm;
	public Button m_btnConfirmDisabled;

	void Start()
	{

	}

	void Update()
	{
	
	}
}

/////////////////////////////////////////////////////
// Main Logic
public class GenericSearchDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Inputs shorter than 3 characters keep the disabled confirm button showing and are ignored by
	/// OnSearch.
	/// </summary>
	private const int MINIMUM_NUM_CHARACTERS = 3;

	// -- Controls class
	private GenericSearchDlg_Controls m_control = null;

	
	// -- callback
	private YesDelegate	m_SearchDelegate;
	
	// -- Flags
	private bool m_error = false;
	/// <summary>
	/// Set by OnSearch once the callback runs, and cleared only by SetError.
	/// </summary>
	private bool m_searching = false;

	// -- Touch screen keyboard
	private TouchScreenKeyboard m_keyboard;

	G_ID_UGUI m_showOnClose;
	
	public GenericSearchDlg_UGUI( )
	{
	}

	public override void InitializeComponent()
	{
		// -- Ensure we clear this out.
		m_SearchDelegate = null;

		// -- Open the dialog canvas prefab.
		InstantiatePanel("Mobile/GUI/FTUE/Enter_Name", FormLayer_UGUI.MAIN);

		m_control = Panel.GetComponent<GenericSearchDlg_Controls>();

		ShowSceneType = FormsManager.FORM_TYPE_POPUP;

		m_control.m_txtError.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203090");

		m_control.m_inputField.keyboardType = TouchScreenKeyboardType.NamePhonePad; // This allows backspaces....
	}

	public override void SetComponent()
	{
		m_control.m_btnConfirm.onClick.AddListener(OnSearch);
	}
	
	// -- On close events.
	public override void OnClose()
	{
		if(m_showOnClose != G_ID_UGUI.NONE)
		{
			NrTSingleton<FormsManager_UGUI>.Instance.Show(m_showOnClose);
		}

		base.OnClose();
	}


	public override void Update()
	{	

		// -- Button checking
		bool bCanConfirm = !m_searching && !(m_control.m_txtInput.text.Length < MINIMUM_NUM_CHARACTERS);
		m_control.m_btnConfirm.gameObject.SetActive(bCanConfirm);
		m_control.m_btnConfirmDisabled.gameObject.SetActive(!bCanConfirm);	// btnConfirm와 btnConfirmDisabled로 가능여부가 결정됨
		
		if(m_keyboard != null)
		{
			m_control.m_txtInput.text = m_keyboard.text;
			m_control.m_inputField.text = m_keyboard.text;
		}
	}

	public void SetData(YesDelegate a_deSearch, string title, G_ID_UGUI id)
	{
		if(a_deSearch != null)
		{
			// Added with +=, so every callback passed since InitializeComponent receives the
			// search text.
			m_SearchDelegate += new YesDelegate(a_deSearch);
		}

		m_control.m_txtTitle.text = title;

		m_showOnClose = id;

		OpenKeyboard();

		m_control.m_txtMinCharacters.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("20050");
		

		// -- Show the prefab.
		Show();
	}

	public void OpenKeyboard()
	{
		m_keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.NamePhonePad, false);
	}

	// -- Error case, reopen the keyboard and show message
	public void SetError(string errorText)
	{
		OpenKeyboard();
		
		m_searching = false;
		m_error = true;
		// The error label is shown only for a non-empty message; an empty string hides it.
		m_control.m_txtError.gameObject.SetActive(0 < errorText.Length);
		if (0 < errorText.Length)
			m_control.m_txtError.text = errorText;
	}

	public void SetShowOnClose(G_ID_UGUI id)
	{
		m_showOnClose = id;
	}

	public override void Close()
	{
		base.Close();
	}
	
	private void OnSearch()
	{	
		if (m_searching)
			return;
		
		string id = m_control.m_txtInput.text;
		if (m_SearchDelegate != null && id.Length >= MINIMUM_NUM_CHARACTERS)
		{
			m_SearchDelegate(id);

			// Set only after a call that passes the length check, so a too-short input leaves
			// searching possible.
			m_searching = true;
		}
		
		m_error = false;
		m_control.m_txtError.gameObject.SetActive(false);
	}
}
