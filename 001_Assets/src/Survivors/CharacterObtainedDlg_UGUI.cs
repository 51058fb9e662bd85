/*
 * Shows a newly obtained character in a dialog, filling in its name, role and subclass, quote,
 * class color and a five-star rank row. Setting up or showing the dialog registers an
 * ObjectRotationDlg_Input layer with the main input manager, and hiding or closing it removes that
 * layer. A null m_input means no layer is held. Through ObjectRotationDlg_Interface, that input
 * object can read the touch area and store or read a selected transform. Closing first notifies
 * any open black market or manage-characters dialog, then releases input.
 */
using UnityEngine;
using UnityForms;

public class CharacterObtainedDlg_UGUI : Form_UGUI, ObjectRotationDlg_Interface
{
	CharacterObtainedDlg_Controls m_controls;
	GameObject m_goGachaSceneRoot;
	public ObjectRotationDlg_Input m_input;
	Transform m_selectedTransform;

	public CharacterObtainedDlg_UGUI()
	{
	}

	/// <summary>
	/// Later members dereference m_controls, so they depend on this finding the component on the
	/// instantiated panel.
	/// </summary>
	public override void InitializeComponent()
	{
		ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel("Mobile/GUI/Shop/Soldier_Obtained", FormLayer_UGUI.MAIN);

		m_controls = Panel.GetComponent<CharacterObtainedDlg_Controls>();
	}

	public override void SetComponent()
	{
		m_controls.m_lblNewRecruit.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33160");
		m_controls.m_lblExitButton.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33161");

		m_controls.m_btnExit.onClick.AddListener(OnClickClose);

		// This registers a layer without checking m_input. Show only adds one when m_input is
		// null, so showing straight after setup adds no second layer.
		m_input = new ObjectRotationDlg_Input(this);
		NrTSingleton<NrMainSystem>.Instance.GetInputManager().AddInputCommandLayer(m_input);
	}

	public override void Hide()
	{
		base.Hide();

		// The null check lets Hide and OnClose both run without removing the layer twice. Clearing
		// m_input lets a later Show register a fresh layer.
		if(m_input != null)
		{
			NrTSingleton<NrMainSystem>.Instance.GetInputManager().RemoveInputCommandLayer(m_input); 
			m_input = null; 
		}
	}
	
	public override void Show()
	{
		base.Show();
		
		if(m_input == null)
		{		
			m_input = new ObjectRotationDlg_Input(this);
			NrTSingleton<NrMainSystem>.Instance.GetInputManager().AddInputCommandLayer(m_input); 
		}
	}


	/// <summary>
	/// Other dialogs are notified before the input layer is removed and before base.OnClose runs.
	/// </summary>
	public override void OnClose()
	{
		// if black market, when closed this dialog, go to next step.
		BlackMarketDlg_UGUI blackMarketDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BLACK_MARKET_DLG ) as BlackMarketDlg_UGUI;
		// The "as" cast gives null when the form isn't found or has another type, and then the
		// notification is skipped.
		if( blackMarketDlg != null )
		{
			blackMarketDlg.OnClickTapToContinue();
		}

		ManageCharactersDlg_UGUI charDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG ) as ManageCharactersDlg_UGUI;
		if( charDlg != null )
		{
			charDlg.OnCharacterObtainedClosed();
		}
		
		if(m_input != null)
		{
			NrTSingleton<NrMainSystem>.Instance.GetInputManager().RemoveInputCommandLayer(m_input); 
			m_input = null; 
		}
		
		base.OnClose();
	}

	void OnClickClose()
	{
		Close();
	}

	public void SetCharacterInfo(int charKind, byte rank)
	{
		// pCharKindInfo is used without a check, so charKind must resolve to a known kind.
		NrCharKindInfo pCharKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(charKind);

		m_controls.m_txtCharacterName.text = pCharKindInfo.GetName();

		string roleClass = NrTSingleton<NrTextMgr>.Instance.GetTextFromRPS(pCharKindInfo.GetCHARKIND_INFO().nRPSType);
		string subClass = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(pCharKindInfo.GetCHARKIND_INFO().TEXTKEY_SUBCLASS);
		// Role text and subclass text are joined by one space, so "A" and "B" give "A B".
		string combine = roleClass + " " + subClass;

		m_controls.m_txtCharacterClass.text = combine;

		m_controls.m_txtCharacterQuote.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(pCharKindInfo.GetCHARKIND_INFO().TEXTKEY_QUOTE);

		string className = pCharKindInfo.GetCHARKIND_CLASSINFO().CLASSCODE;

		// This one class color tints both the class text and every lit star.
		Color starColor = SpriteSheetCommon.GetClassColor(className);

		m_controls.m_txtCharacterClass.color = starColor;

		// Rank N lights stars 1 to N in starColor and grays the rest. For example, rank 3 colors
		// star_1 to star_3 and grays star_4 and star_5. A rank of 0 or above 5 matches no case and
		// leaves the stars as they were.
		switch(rank)
		{
		case 1:
			// FindChild looks stars up by name, so m_goRank needs children named star_1 to star_5.
			m_controls.m_goRank.transform.FindChild("star_1").GetComponent<UnityEngine.UI.Image>().color = starColor;
			m_controls.m_goRank.transform.FindChild("star_2").GetComponent<UnityEngine.UI.Image>().color = Color.gray;
			m_controls.m_goRank.transform.FindChild("star_3").GetComponent<UnityEngine.UI.Image>().color = Color.gray;
			m_controls.m_goRank.transform.FindChild("star_4").GetComponent<UnityEngine.UI.Image>().color = Color.gray;
			m_controls.m_goRank.transform.FindChild("star_5").GetComponent<UnityEngine.UI.Image>().color = Color.gray;
			break;
		case 2:
			m_controls.m_goRank.transform.FindChild("star_1").GetComponent<UnityEngine.UI.Image>().color = starColor;
			m_controls.m_goRank.transform.FindChild("star_2").GetComponent<UnityEngine.UI.Image>().color = starColor;
			m_controls.m_goRank.transform.FindChild("star_3").GetComponent<UnityEngine.UI.Image>().color = Color.gray;
			m_controls.m_goRank.transform.FindChild("star_4").GetComponent<UnityEngine.UI.Image>().color = Color.gray;
			m_controls.m_goRank.transform.FindChild("star_5").GetComponent<UnityEngine.UI.Image>().color = Color.gray;
			break;
		case 3:
			m_controls.m_goRank.transform.FindChild("star_1").GetComponent<UnityEngine.UI.Image>().color = starColor;
			m_controls.m_goRank.transform.FindChild("star_2").GetComponent<UnityEngine.UI.Image>().color = starColor;
			m_controls.m_goRank.transform.FindChild("star_3").GetComponent<UnityEngine.UI.Image>().color = starColor;
			m_controls.m_goRank.transform.FindChild("star_4").GetComponent<UnityEngine.UI.Image>().color = Color.gray;
			m_controls.m_goRank.transform.FindChild("star_5").GetComponent<UnityEngine.UI.Image>().color = Color.gray;
			break;
		case 4:
			m_controls.m_goRank.transform.FindChild("star_1").GetComponent<UnityEngine.UI.Image>().color = starColor;
			m_controls.m_goRank.transform.FindChild("star_2").GetComponent<UnityEngine.UI.Image>().color = starColor;
			m_controls.m_goRank.transform.FindChild("star_3").GetComponent<UnityEngine.UI.Image>().color = starColor;
			m_controls.m_goRank.transform.FindChild("star_4").GetComponent<UnityEngine.UI.Image>().color = starColor;
			m_controls.m_goRank.transform.FindChild("star_5").GetComponent<UnityEngine.UI.Image>().color = Color.gray;
			break;
		case 5:
			m_controls.m_goRank.transform.FindChild("star_1").GetComponent<UnityEngine.UI.Image>().color = starColor;
			m_controls.m_goRank.transform.FindChild("star_2").GetComponent<UnityEngine.UI.Image>().color = starColor;
			m_controls.m_goRank.transform.FindChild("star_3").GetComponent<UnityEngine.UI.Image>().color = starColor;
			m_controls.m_goRank.transform.FindChild("star_4").GetComponent<UnityEngine.UI.Image>().color = starColor;
			m_controls.m_goRank.transform.FindChild("star_5").GetComponent<UnityEngine.UI.Image>().color = starColor;
			break;
		}
	}

	//-----------------------------------------
	// ObjectRotationDlg_Interface Methods
	//-----------------------------------------
	public RectTransform GetRectTouch()
	{
		return m_controls.m_rectTouch;
	}
	
	public void SetSelectedTransform(Transform xformSelected)
	{
		// Stored only for GetSelectedTransform to return. It stays null until set.
		m_selectedTransform = xformSelected;
	}
	
	public Transform GetSelectedTransform()
	{
		return m_selectedTransform;
	}
}
