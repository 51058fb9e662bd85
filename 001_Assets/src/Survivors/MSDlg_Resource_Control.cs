/*
 * Shows a resource cost as up to six icon-and-amount slots. Setup writes the six amounts into a
 * table whose icons and colors are filled on first use, counts the positive amounts to decide how
 * many rows to show, then packs the positive costs into the slots in table order. Zero or negative
 * costs leave no gaps between shown slots. Locked costs get grey amount text, and open costs get
 * white.
 */
using UnityEngine;
using UnityEngine.UI;

public class MSDlg_Resource_Control : MonoBehaviour
{
	private enum eResourceType
	{
		ERT_SOFT_CURRENCY = 0,
		ERT_AMMO,
		ERT_ARMOR,
		ERT_MEDS,
		ERT_TNT,
		ERT_RADS,
		ERT_COUNT
	}

	/// <summary>
	/// Makes the table fill happen once. The colors are read at the first Setup, so later inspector
	/// changes to them do not apply.
	/// </summary>
	bool isFilledOut = false;

	public GameObject m_objTopRow;
	public GameObject m_objBotRow;
	/// <summary>
	/// Display slots, filled front to back; the index is the display position, not the resource
	/// type.
	/// </summary>
	public GameObject[] m_vObjResources = new GameObject[6];

	public Color m_clrSoftCurrency;
	public Color m_clrAmmo;
	public Color m_clrArmor;
	public Color m_clrMeds;
	public Color m_clrTnt;
	public Color m_clrRads;

	Color m_clrOpen = new Color(1f, 1f, 1f);
	Color m_clrLocked = new Color(0.36f, 0.36f, 0.36f);

	class ResourceItem
	{
		public string resourceIcon = null;
		public long resourceAmount = 0;
		public Color resourceColor = Color.white;
	}

	/// <summary>
	/// One entry per resource type, indexed by eResourceType, holding an icon name, a color and the
	/// latest amount.
	/// </summary>
	ResourceItem[] m_vResourceCost = new ResourceItem[(int)eResourceType.ERT_COUNT];

	public void Start()
	{

	}

	public void Update()
	{

	}

	void FillOutResourceList()
	{
		if(isFilledOut == true)
			return;

		for(int i = 0; i < m_vResourceCost.Length; ++i)
		{
			m_vResourceCost[i] = new ResourceItem();
		}

		m_vResourceCost[(int)eResourceType.ERT_SOFT_CURRENCY].resourceIcon = "SoC_rsrc_sc";
		m_vResourceCost[(int)eResourceType.ERT_AMMO].resourceIcon = "SoC_rsrc_ammo";
		m_vResourceCost[(int)eResourceType.ERT_ARMOR].resourceIcon = "SoC_rsrc_armor";
		m_vResourceCost[(int)eResourceType.ERT_MEDS].resourceIcon = "SoC_rsrc_meds";
		m_vResourceCost[(int)eResourceType.ERT_TNT].resourceIcon = "SoC_rsrc_tnt";
		m_vResourceCost[(int)eResourceType.ERT_RADS].resourceIcon = "SoC_rsrc_rads";

		m_vResourceCost[(int)eResourceType.ERT_SOFT_CURRENCY].resourceColor = m_clrSoftCurrency;
		m_vResourceCost[(int)eResourceType.ERT_AMMO].resourceColor = m_clrAmmo;
		m_vResourceCost[(int)eResourceType.ERT_ARMOR].resourceColor = m_clrArmor;
		m_vResourceCost[(int)eResourceType.ERT_MEDS].resourceColor = m_clrMeds;
		m_vResourceCost[(int)eResourceType.ERT_TNT].resourceColor = m_clrTnt;
		m_vResourceCost[(int)eResourceType.ERT_RADS].resourceColor = m_clrRads;
		isFilledOut = true;
	}

	public void Setup(long costSC, long costAmmo, long costArmor, long costMeds, long costTnt, long costRads, bool isLocked = false)
	{
		FillOutResourceList();

		int cost_count = 0;
		m_vResourceCost[(int)eResourceType.ERT_SOFT_CURRENCY].resourceAmount = costSC;
		m_vResourceCost[(int)eResourceType.ERT_AMMO].resourceAmount = costAmmo;
		m_vResourceCost[(int)eResourceType.ERT_ARMOR].resourceAmount = costArmor;
		m_vResourceCost[(int)eResourceType.ERT_MEDS].resourceAmount = costMeds;
		m_vResourceCost[(int)eResourceType.ERT_TNT].resourceAmount = costTnt;
		m_vResourceCost[(int)eResourceType.ERT_RADS].resourceAmount = costRads;

		for(int i = 0; i < m_vResourceCost.Length; ++i)
		{
			// Only positive amounts count; zero and negative amounts are neither counted nor
			// shown.
			if(m_vResourceCost[i].resourceAmount > 0)
				cost_count++;
		}

		// Up to three costs fit the top row, and four or more need both rows. Costs only in ammo
		// and meds give a count of 2 and show only the top row.
		if(cost_count == 0)
		{
			m_objTopRow.SetActive(false);
			m_objBotRow.SetActive(false);
		}
		else if(cost_count < 4)
		{
			m_objTopRow.SetActive(true);
			m_objBotRow.SetActive(false);
		}
		else
		{
			m_objTopRow.SetActive(true);
			m_objBotRow.SetActive(true);
		}

		for(int i = 0; i < m_vResourceCost.Length; ++i)
		{
			// Every slot is hidden first so slots shown by an earlier Setup with more costs go
			// away.
			m_vObjResources[i].SetActive(false);
		}
		
		int display_point = 0;
		for(int i = 0; i < m_vResourceCost.Length; ++i)
		{
			if(m_vResourceCost[i].resourceAmount <= 0)
				continue;
			
			// display_point advances only for shown costs. With costs only in ammo and tnt, ammo
			// goes in slot 0 and tnt in slot 1.
			m_vObjResources[display_point].SetActive(true);
			
			Image image = m_vObjResources[display_point].transform.FindChild("icon").GetComponent<Image>();
			image.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(m_vResourceCost[i].resourceIcon, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);
			image.color = m_vResourceCost[i].resourceColor;
			
			Text text = m_vObjResources[display_point].transform.FindChild("amount_txt").GetComponent<Text>();
			text.text = TextHelper.Display(m_vResourceCost[i].resourceAmount);

			if(isLocked)
				text.color = m_clrLocked;
			else
				text.color = m_clrOpen;

			display_point++;
		}
	}
}
