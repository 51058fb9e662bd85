/*
 * Popup form that shows a soldier's six computed combat stats. It uses the same control layout
 * class as the general tooltip, but loads the Survivors OVR_Tooltip prefab. TooltipManager fills
 * it with SetSoldierStats and positions it through the same GetPosition, GetDimensions and
 * SetPosition methods as the other tooltip forms.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityForms;

public class TooltipOVRDlg_UGUI : Form_UGUI
{
	private TooltipDlg_Controls m_Controls;
	private GameObject m_tooltipContent;

	#region Unity
	public TooltipOVRDlg_UGUI() : base()
	{
	}

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Survivors/OVR_Tooltip", FormLayer_UGUI.MAIN);

		ShowSceneType = FormsManager.FORM_TYPE_POPUP;

		m_Controls = Panel.GetComponent<TooltipDlg_Controls>();
		m_tooltipContent = Panel.transform.Find("content").gameObject;
	}

	/// <summary>
	/// Hides the shared layout's optional elements. This prefab only reveals the stats group again,
	/// in SetSoldierStats.
	/// </summary>
	public override void SetComponent()
	{
		if(m_Controls.m_txtHeader1 != null)
		{
			m_Controls.m_txtHeader1.gameObject.SetActive(false);
		}

		if(m_Controls.m_txtHeader2 != null)
		{
			m_Controls.m_txtHeader2.gameObject.SetActive(false);
		}

		if(m_Controls.m_txtBody != null)
		{
			m_Controls.m_txtBody.gameObject.SetActive(false);
		}

		if(m_Controls.m_icon != null)
		{
			m_Controls.m_icon.SetActive(false);
		}

		if(m_Controls.m_stats != null)
		{
			m_Controls.m_stats.SetActive(false);
		}
		
		if(m_Controls.m_arrow != null)
		{
			m_Controls.m_arrow.SetActive(false);
		}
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
	/// scales up to the root. For example, 300 by 200 under a parent scaled 0.01 gives 3 by 2.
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

	/// <summary>
	/// Each stat is looked up from StatInfo_Manager by the soldier's character kind, rank, level
	/// and enhance level, and written as an integer string. The stats group that SetComponent hid
	/// is then shown, so this must run after setup.
	/// </summary>
	public void SetSoldierStats(NkSoldierInfo solInfo)
	{
		short rank = solInfo.GetRank();
		short level = solInfo.GetLevel();
		short enhanceLevel = solInfo.GetEnhanceLevel();
		
		StatInfo_Manager.CHARKIND_STATINFO_WEIGHT statsWeight = NrTSingleton<StatInfo_Manager>.Instance.GetSurvivorStatsWeight(solInfo.GetCharKind());
		
		int atk = NrTSingleton<StatInfo_Manager>.Instance.GetATK(solInfo.GetCharKind(), rank, level, enhanceLevel);
		m_Controls.m_attack.text = atk.ToString();
		
		int def = NrTSingleton<StatInfo_Manager>.Instance.GetDEF(solInfo.GetCharKind(), rank, level, enhanceLevel);
		m_Controls.m_defense.text = def.ToString();
		
		int hp = NrTSingleton<StatInfo_Manager>.Instance.GetHP(solInfo.GetCharKind(), rank, level, enhanceLevel);
		m_Controls.m_hp.text = hp.ToString();
		
		int ablPwr = NrTSingleton<StatInfo_Manager>.Instance.GetABLPWR(solInfo.GetCharKind(), rank, level, enhanceLevel);
		m_Controls.m_specialAttack.text = ablPwr.ToString();
		
		int ablDef = NrTSingleton<StatInfo_Manager>.Instance.GetABLDEF(solInfo.GetCharKind(), rank, level, enhanceLevel);
		m_Controls.m_specialDefense.text = ablDef.ToString();
		
		int critChance = NrTSingleton<StatInfo_Manager>.Instance.GetCRITCHANCE(solInfo.GetCharKind(), rank, level, enhanceLevel);
		m_Controls.m_crit.text = critChance.ToString();
		
		m_Controls.m_stats.SetActive(true);
	}

	/// <summary>
	/// Finds the nearest ancestor tagged Tooltip, starting with the object itself, and returns true
	/// only when it is this form's Panel. It returns false when no ancestor has the tag. The object
	/// must not be null.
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
