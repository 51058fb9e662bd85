/*
 * Fills the starter-pack purchase result popup. SetComponent finds children by name and wires the
 * close button. SetHCAmount, SetWeapon and SetSurvivor each fill one part and succeed only on
 * their first call, returning false afterwards. The weapon and survivor icons are built by adding
 * a GenericInventoryIcon_UGUI to the matching child, so SetComponent must have found those
 * children first.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME.INAPPPURCHASE;
using PROTOCOL.BASE;
using GAME;
using NGUI_COMMON;
using ENUM_UI_BUTTON_TYPE = NrTableUIButtonInfo.BUTTON_TYPE;

public class Shop_Purchase_Starter_UGUI : Form_UGUI
{                        
	UnityEngine.UI.Button		m_btnClose;
	GameObject	m_goSurvivorIcon;
	GameObject	m_goWeaponIcon;
	UnityEngine.UI.Text		m_txtGoldAmt;
	UnityEngine.UI.Button		m_btnSurvivorpedia;
	UnityEngine.UI.Button		m_btnWeaponpedia;
	
	/// <summary>
	/// Once-only flags. Each one is set before its part is filled, so SetHCAmount still returns
	/// true and blocks later calls even if the gold text was not found.
	/// </summary>
	bool		m_bGoldSet;
	bool		m_bWeaponSet;
	bool		m_bSurvivorSet;
	
	long		m_weaponItemID;
	long		m_solID;
	
	public Shop_Purchase_Starter_UGUI()
	{

	}
	
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI/Shop/Purchase_featured", FormLayer_UGUI.MAIN);
	}
	
	public override void SetComponent()
	{
		Transform[] trans = Panel.GetComponentsInChildren<Transform>(true);
		
		// If several children share a name, the last one visited overwrites the earlier match.
		foreach(Transform tr in trans)
		{
			switch (tr.name)
			{
			case "Close" :
				m_btnClose = tr.GetComponent<UnityEngine.UI.Button>();
				break;
			case "weapon" :
				m_goWeaponIcon = tr.gameObject;
				break;
			case "survivor" :
				m_goSurvivorIcon = tr.gameObject;
				break;
			case "txt_rsrc" :
				m_txtGoldAmt = tr.GetComponent<UnityEngine.UI.Text>();
                break;
			case "btn_weapon" :
				m_btnWeaponpedia = tr.GetComponent<UnityEngine.UI.Button>();
				break;
			case "btn_survivor" :
				m_btnSurvivorpedia = tr.GetComponent<UnityEngine.UI.Button>();
				break;
			}
		}
		
		if(m_btnClose != null)
		{

			m_btnClose.onClick.AddListener(OnClickClose);		
		}
	}
	
	
	public bool SetHCAmount(int hcAmount)
	{
		if (m_bGoldSet)
		{
			return false;
		}
		
		m_bGoldSet = true;
		
		if (m_txtGoldAmt != null)
		{
			// Example: an amount of 500 shows "+500".
			m_txtGoldAmt.text = string.Format("+{0}", hcAmount);
		}
		
		return true;
	}
	
	public bool SetWeapon(GAME.ITEM weapon)
	{
		if (m_bWeaponSet)
		{
			return false;
		}
		
		m_bWeaponSet = true;
		
		// The flag check above stops a second call from adding another icon component to the same
		// child.
		GenericInventoryIcon_UGUI weaponIcon = m_goWeaponIcon.AddComponent<GenericInventoryIcon_UGUI>();
		weaponIcon.InitIconFromData(m_goWeaponIcon, weapon, 1);
		
		m_weaponItemID = weapon.m_nItemID;
		
		return true;
	}
	
	
	public bool SetSurvivor(SOLDIER_INFO solInfo)
	{
		if (m_bSurvivorSet)
		{
			return false;
		}
		
		m_bSurvivorSet = true;
		
		GenericInventoryIcon_UGUI survivorIcon = m_goSurvivorIcon.AddComponent<GenericInventoryIcon_UGUI>();
		survivorIcon.InitIconFromData(m_goSurvivorIcon, solInfo);
		
		m_solID = solInfo.SolID;
		
		return true;
	}

	
	void OnClickClose()
	{
		Close();
	}
	
	
}
