/*
 * Drives a popup tooltip that shows four stealable resource amounts for one world-map player
 * entry. InitializeComponent loads the prefab and fetches its controls component. SetComponent
 * fills the header and sets the amounts to zero, and SetData later overwrites the amounts from the
 * given player info. The other methods let a caller place the tooltip, measure its on-screen size
 * and test whether a clicked object belongs to it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityForms;

public class AbundantResourcesTooltipDlg_UGUI : Form_UGUI
{
	private AbundantResourcesTooltipDlg_Controls m_controls;
	/// <summary>
	/// Cached in SetComponent, and GetPosition and GetDimensions read it, so they need SetComponent
	/// to have run first.
	/// </summary>
	private GameObject m_contents;
	private GAME.WORLDMAP_TERRITORY_PLAYER_INFO m_playerInfo;
	
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Main/Player_Supply_Tooltip", FormLayer_UGUI.MAIN);

		ShowSceneType = FormsManager.FORM_TYPE_POPUP;
		
		m_controls = Panel.GetComponent<AbundantResourcesTooltipDlg_Controls>();
	}
	
	public override void SetComponent()
	{
		m_controls.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99027").ToUpper();
		
		m_controls.m_txtAmountAmmo.text = 0.ToString();
		m_controls.m_txtAmountArmor.text = 0.ToString();
		m_controls.m_txtAmountMeds.text = 0.ToString();
		m_controls.m_txtAmountExplosives.text = 0.ToString();

		// Cache contents adjustment.
		m_contents = Panel.transform.Find("content").gameObject;
	}

	public void SetData(GAME.WORLDMAP_TERRITORY_PLAYER_INFO playerInfo)
	{
		m_playerInfo = playerInfo;

		m_controls.m_txtAmountAmmo.text = TextHelper.Display(m_playerInfo.i32StealableResource0);
		m_controls.m_txtAmountArmor.text = TextHelper.Display(m_playerInfo.i32StealableResource1);
		m_controls.m_txtAmountMeds.text = TextHelper.Display(m_playerInfo.i32StealableResource2);
		m_controls.m_txtAmountExplosives.text = TextHelper.Display(m_playerInfo.i32StealableResource3);
	}
	
	public void ActivatePanel()
	{
	}

	/// <summary>
	/// Reads the cached content child's world position, while SetPosition moves the panel root, so
	/// the two refer to different transforms.
	/// </summary>
	public Vector3 GetPosition()
	{
		return m_contents.transform.position;
	}

	public void SetPosition(Vector3 newPosition)
	{
		Panel.transform.position = newPosition;
	}

	//if you need the screen dimensions you use this function
	public Vector2 GetDimensions()
	{
		RectTransform rectTransform = m_contents.GetComponent<RectTransform>();

		Vector3 globalScale = rectTransform.localScale;
		// Folds in the scale of the content and of every ancestor, so a 200x100 rect under a
		// parent scaled 0.5 reports 100x50.
		for (Transform i_t = rectTransform.parent; i_t != null; i_t = i_t.parent)
		{
			globalScale.x *= i_t.localScale.x;
			globalScale.y *= i_t.localScale.y;
			globalScale.z *= i_t.localScale.z;
		}
		
		Vector2 m_window_size = new Vector2(0, 0);
		
		if (rectTransform != null)
		{
			m_window_size = rectTransform.rect.size;
			m_window_size.x *= globalScale.x;
			m_window_size.y *= globalScale.y;
		}
		return m_window_size;
	}
	
	public bool CheckIfObjectIsPartOfTooltip(GameObject objectToCheck)
	{
		Transform panelToCheck = objectToCheck.transform;
		// Stops at the nearest transform tagged Tooltip, which may be the object itself. The
		// result is true only if that transform is this panel, and false when there is no such
		// ancestor.
		while (panelToCheck != null && panelToCheck.tag != "Tooltip")
		{
			panelToCheck = panelToCheck.parent;
		}

		if (panelToCheck != null)
		{
			return panelToCheck.gameObject.Equals(Panel);
		}
		
		return false;
	}
}
