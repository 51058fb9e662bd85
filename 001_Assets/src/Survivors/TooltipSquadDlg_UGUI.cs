/*
 * Popup form that lists a squad, one cloned row per soldier, with class icon, combat power and
 * rock-paper-scissors text. TooltipManager fills it with SetSoldierStats and positions it through
 * the same GetPosition, GetDimensions and SetPosition methods as the other tooltip forms.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityForms;
using System.Collections.Generic;

public class TooltipSquadDlg_Controls : MonoBehaviour
{
	public GameObject m_contents;
	public GameObject m_goSoldier;
	private void Start() {}
	private void Update() {}
}

public class TooltipSquadDlg_UGUI : Form_UGUI
{
	private TooltipSquadDlg_Controls m_Controls;
	private GameObject m_tooltipContent;

	#region Unity
	public TooltipSquadDlg_UGUI() : base()
	{
	}

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Gang_Tooltip", FormLayer_UGUI.MAIN);

		ShowSceneType = FormsManager.FORM_TYPE_POPUP;

		m_Controls = Panel.GetComponent<TooltipSquadDlg_Controls>();
		m_tooltipContent = Panel.transform.Find("content").gameObject;
	}

	/// <summary>
	/// Hides the row template so that only filled clones show.
	/// </summary>
	public override void SetComponent()
	{
		m_Controls.m_goSoldier.SetActive(false);
	}

	public override void Update()
	{
		base.Update();
	}
	#endregion

	public void SetPosition(Vector3 position)
	{
		Panel.transform.position = position;
	}

	/// <summary>
	/// Returns the content size in world units by multiplying the rect size by the product of local
	/// scales up to the root.
	/// </summary>
	public Vector2 GetDimensions()
	{
		Vector2 dimensions = new Vector2(0.0f, 0.0f);
		RectTransform contents = (RectTransform)m_Controls.m_contents.transform;
		
		Vector3 scale = contents.localScale;
		Transform parent = contents.parent;
		while(parent != null)
		{
			scale.x *= parent.localScale.x;
			scale.y *= parent.localScale.y;
			scale.z *= parent.localScale.z;
			parent = parent.parent;
		}

		if(contents != null)
		{
			dimensions = contents.rect.size;
			dimensions.x *= scale.x;
			dimensions.y *= scale.y;
		}
		
		return dimensions;
	}

	public Vector3 GetPosition()
	{
		Vector3 position = Panel.transform.position;
		
		return position;
	}

	public void ActivatePanel()
	{
	}

	#region SpecificTooltipFunctions
	/// <summary>
	/// Rows follow the dictionary's enumeration order. Entries that are null or have a SolID of
	/// zero or less are skipped. An empty map therefore leaves an empty list.
	/// </summary>
	public void SetSoldierStats(Dictionary<int, NkSoldierInfo> squadMap)
	{
		foreach(KeyValuePair<int, NkSoldierInfo> item in squadMap)
		{
			NkSoldierInfo aData = item.Value;
			if(aData != null && aData.GetSolID() > 0)
			{
				GameObject newObj = GameObject.Instantiate(m_Controls.m_goSoldier) as GameObject;
				// Passing false keeps the template's local layout values rather than its world
				// position.
				newObj.transform.SetParent(m_Controls.m_goSoldier.transform.parent, false);

				// The template must contain children named img_class, ovr_txt and rps_txt, or Find
				// returns null and the row fails.
				Image imgIcon = newObj.transform.Find("img_class").GetComponent<Image>();
				imgIcon.sprite = SpriteSheetCommon.GetClassSprite(aData.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE);

				Text txtOVR = newObj.transform.Find("ovr_txt").GetComponent<Text>();
				txtOVR.text = TextHelper.Display(aData.ComputeCombatPower());

				Text txtRPS = newObj.transform.Find("rps_txt").GetComponent<Text>();
				txtRPS.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromRPS(aData.GetRPS());

				newObj.SetActive(true);
			}
		}
	}
	#endregion

	/// <summary>
	/// Finds the nearest ancestor tagged Tooltip, starting with the object itself, and returns true
	/// only when it is this form's Panel. The object must not be null.
	/// </summary>
	public bool CheckIfObjectIsPartOfTooltip(GameObject objectToCheck)
	{
		Transform trans = objectToCheck.transform;
		while(trans != null)
		{
			if(trans.tag == "Tooltip")
			{
				break;
			}

			trans = trans.parent;
		}

		if(trans != null)
		{
			return trans.gameObject.Equals(Panel);
		}
		else
		{
			return false;
		}
	}
}
