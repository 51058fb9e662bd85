/*
 * Popup form for the general tooltip. It loads the Tooltip prefab and hides every optional
 * element, then lets a caller fill and show the two headers, the body, the divider and cloned
 * ability icons. TooltipManager places it by reading GetPosition and GetDimensions and writing the
 * result through SetPosition. It also asks CheckIfObjectIsPartOfTooltip whether a touched object
 * belongs to this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityForms;

public class TooltipDlg_UGUI : Form_UGUI
{
	private TooltipDlg_Controls m_Controls;
	private GameObject m_tooltipContent;

	#region Unity
	public TooltipDlg_UGUI() : base()
	{
	}

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Tooltip", FormLayer_UGUI.MAIN);

		ShowSceneType = FormsManager.FORM_TYPE_POPUP;

		m_Controls = Panel.GetComponent<TooltipDlg_Controls>();
		m_tooltipContent = Panel.transform.Find("content").gameObject;
	}

	/// <summary>
	/// Hides every optional element, so only the parts later filled by the Set methods or
	/// AddAbilityStat appear. Elements the prefab leaves unassigned are skipped.
	/// </summary>
	public override void SetComponent()
	{
		if (m_Controls.m_txtHeader1 != null)
		{
				m_Controls.m_txtHeader1.gameObject.SetActive(false);
		}

		if (m_Controls.m_txtHeader2 != null)
		{
				m_Controls.m_txtHeader2.gameObject.SetActive(false);
		}

		if (m_Controls.m_txtBody != null)
		{
				m_Controls.m_txtBody.gameObject.SetActive(false);
		}

		if (m_Controls.m_icon != null)
		{
			m_Controls.m_icon.SetActive(false);
		}

		if (m_Controls.m_stats != null)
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

	/// <summary>
	/// Unlike SetComponent, the setters and Deactivate methods here do not check for an unassigned
	/// control, so the prefab must provide the headers, body and divider before they are called.
	/// </summary>
	public void SetHeader1(string txt)
	{
		m_Controls.m_txtHeader1.text = txt;
		m_Controls.m_txtHeader1.gameObject.SetActive(true);
	}

	public void DeactivateHeader1()
	{
		m_Controls.m_txtHeader1.gameObject.SetActive(false);
	}

	public void SetHeader2(string txt)
	{
		m_Controls.m_txtHeader2.text = txt;
		m_Controls.m_txtHeader2.gameObject.SetActive(true);
	}

	public void DeactivateHeader2()
	{
		m_Controls.m_txtHeader2.gameObject.SetActive(false);
	}

	public void SetBody(string txt)
	{
		m_Controls.m_txtBody.text = txt;
		m_Controls.m_txtBody.gameObject.SetActive(true);
	}

	public void DeactivateBody()
	{
		m_Controls.m_txtBody.gameObject.SetActive(false);
	}

	public void ActivateDivider(bool enableDivider)
	{
		m_Controls.m_divider.SetActive(enableDivider);
	}

	public void SetPosition(Vector3 position)
	{
		Panel.transform.position = position;
	}

	/// <summary>
	/// Converts the content rectangle to world units by multiplying its size by the product of
	/// local scales from the contents up to the root. For example, a 200 by 100 rect under a parent
	/// scaled 0.01 gives 2 by 1, the same units as Panel.transform.position.
	/// </summary>
	public Vector2 GetDimensions()
	{
		Vector2 dimensions = new Vector2(0, 0);

		RectTransform contents = (RectTransform)m_Controls.m_contents.transform;

		Vector3 scale = contents.localScale;
		Transform parent = contents.parent;
		while (parent != null)
		{
			scale.x *= parent.localScale.x;
			scale.y *= parent.localScale.y;
			scale.z *= parent.localScale.z;
			parent = parent.parent;
		}

		if (contents != null)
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
	/// Clones the icon template beside itself. The clone copies the template's active state, which
	/// SetComponent turned off, so it is shown only when the sprite is found. Each call adds one
	/// more icon.
	/// </summary>
	public void AddAbilityStat(ABILITY_NOTIF abilityNotif)
	{
		GameObject newObj = GameObject.Instantiate(m_Controls.m_icon) as GameObject;
		newObj.transform.SetParent(m_Controls.m_icon.transform.parent);

		Image icon = newObj.GetComponent<Image>();
		Sprite abilSprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(abilityNotif.m_szIcon, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
		if (abilSprite != null)
		{
			icon.sprite = abilSprite;
			newObj.SetActive(true);
		}
	}

	/// <summary>
	/// Walks up from the object, itself included, to the nearest ancestor tagged Tooltip. Returns
	/// true only when that ancestor is this form's Panel, and false when no ancestor has the tag.
	/// The object must not be null.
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
