/*
 * Popup form that explains a soldier's rock-paper-scissors type. It shows the type, which type it
 * beats, which type beats it, and the percentage damage change for each, taken from battle
 * constants. TooltipManager fills it with SetSoldierStats and positions it through the same
 * GetPosition, GetDimensions and SetPosition methods as the other tooltip forms.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityForms;
using GAME;

/// <summary>
/// Holds the prefab's references for this form. The component is read from the Panel in
/// InitializeComponent, and its Start and Update do nothing.
/// </summary>
public class TooltipRPSDlg_Controls : MonoBehaviour
{
	public GameObject m_contents;
	public Text m_txtRPSType;
	public Text m_txtEffective;
	public Text m_txtEffectiveAgainst;
	public Text m_txtIneffective;
	public Text m_txtIneffectiveAgainst;
	private void Start() {}
	private void Update() {}
}

public class TooltipRPSDlg_UGUI : Form_UGUI
{
	private TooltipRPSDlg_Controls m_Controls;
	private GameObject m_tooltipContent;

	#region Unity
	public TooltipRPSDlg_UGUI() : base()
	{
	}

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/RPS_Tooltip", FormLayer_UGUI.MAIN);

		ShowSceneType = FormsManager.FORM_TYPE_POPUP;

		m_Controls = Panel.GetComponent<TooltipRPSDlg_Controls>();
		m_tooltipContent = Panel.transform.Find("content").gameObject;
	}

	public override void SetComponent()
	{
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
	/// scales from the contents up to the root.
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
	public void SetSoldierStats(NkSoldierInfo solInfo)
	{
		// Rock beats scissor, scissor beats paper, and any other value is handled as paper, which
		// beats rock and loses to scissor.
		eCharRPSType rpsType = solInfo.GetRPS();

		eCharRPSType rpsEffectiveType;
		eCharRPSType rpsIneffectiveType;
		if(rpsType == eCharRPSType.eCharRPSType_ROCK)
		{
			rpsEffectiveType = eCharRPSType.eCharRPSType_SCISSOR;
			rpsIneffectiveType = eCharRPSType.eCharRPSType_PAPER;
		}
		else if(rpsType == eCharRPSType.eCharRPSType_SCISSOR)
		{
			rpsEffectiveType = eCharRPSType.eCharRPSType_PAPER;
			rpsIneffectiveType = eCharRPSType.eCharRPSType_ROCK;
		}
		else
		{
			rpsEffectiveType = eCharRPSType.eCharRPSType_ROCK;
			rpsIneffectiveType = eCharRPSType.eCharRPSType_SCISSOR;
		}

		float effectiveMultiplier = BATTLE_CONSTANT_Manager.GetInstance().GetValue(eBATTLE_CONSTANT.BC_RPS_EFFECTIVE_MULTIPLIER);
		float ineffectiveMultiplier = BATTLE_CONSTANT_Manager.GetInstance().GetValue(eBATTLE_CONSTANT.BC_RPS_INEFFECTIVE_MULTIPLIER);

		// The multipliers become signed percentages. For example, 1.25 becomes 25 and shows "25%
		// DMG", and 0.8 becomes -20 and shows "-20% DMG". The 0.## format keeps at most two
		// decimals and drops trailing zeros.
		effectiveMultiplier = (effectiveMultiplier * 100.0f) - 100.0f;
		ineffectiveMultiplier = (ineffectiveMultiplier * 100.0f) - 100.0f;

		m_Controls.m_txtRPSType.text = TextHelper.GetTextFromRPS(rpsType);
		m_Controls.m_txtEffective.text = string.Format("{0:0.##}", effectiveMultiplier) + "% DMG";
		m_Controls.m_txtEffectiveAgainst.text = "vs. " + TextHelper.GetTextFromRPS(rpsEffectiveType);
		m_Controls.m_txtIneffective.text = string.Format("{0:0.##}", ineffectiveMultiplier) + "% DMG";
		m_Controls.m_txtIneffectiveAgainst.text = "vs. " + TextHelper.GetTextFromRPS(rpsIneffectiveType);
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
