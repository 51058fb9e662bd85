/*
 * Shows the purchase confirmation popup for a shop item or for food. SetComponent finds children
 * by name, sends both the close button and the Blackfade backdrop to Close, and sets the footer
 * thank-you text. SetItem or SetSoftCurrency then shows the resources section, hides the boost
 * section and fills the icon and amount. Both setters dereference objects found in SetComponent,
 * so it has to run first.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME.INAPPPURCHASE;
using PROTOCOL.BASE;
using GAME;
using NGUI_COMMON;
using ENUM_UI_BUTTON_TYPE = NrTableUIButtonInfo.BUTTON_TYPE;


public class Shop_Purchase_UGUI : Form_UGUI
{
	UnityEngine.UI.Button		m_btnClose;
    UnityEngine.UI.Button m_btnBlackfade;
	UnityEngine.UI.Text		m_txtPurchaseDesc;
	
	GameObject	m_goItemDetail;
	GameObject	m_goBoostDetail;
	
	// Item 상세
	UnityEngine.UI.Image		m_imgItemIcon;
	UnityEngine.UI.Text		m_txtItemCount;
	UnityEngine.UI.Text		m_txtItemDesc;
	
	// Gold 상세
	UnityEngine.UI.Image		m_imgResourceIcon;
	UnityEngine.UI.Text		m_txtResourceDesc;

	long		m_mallIndex;
	
	public Shop_Purchase_UGUI()
	{
	}
	
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI/Shop/Purchase_other", FormLayer_UGUI.MAIN);
	}
	
	public override void SetComponent()
	{
		Transform[] trans = Panel.GetComponentsInChildren<Transform>(true);
		
		// Inactive descendants are matched too. A later child with a repeated name overwrites the
		// earlier match.
		foreach(Transform tr in trans)
		{
			switch (tr.name)
			{
     			case "Close" :
                    m_btnClose = tr.GetComponent<UnityEngine.UI.Button>();
                    break;
                case "Blackfade":
                    m_btnBlackfade = tr.GetComponent<UnityEngine.UI.Button>();
                    break;
   
				case "Resources" :
					m_goItemDetail = tr.gameObject;
					break;
				case "Boost" :
					m_goBoostDetail = tr.gameObject;
					break;
					
				case "img_rsrc" :
					m_imgItemIcon = tr.GetComponent<UnityEngine.UI.Image>();
                    break;
				case "txt_rsrc" :
					m_txtItemCount = tr.GetComponent<UnityEngine.UI.Text>();
                    break;
				
				case "txt_footer" :
					m_txtPurchaseDesc = tr.GetComponent<UnityEngine.UI.Text>();
                    break;
				case "lbl_rsrc" :
					m_txtItemDesc = tr.GetComponent<UnityEngine.UI.Text>();
					break;
					
				case "img_gold" :
					m_imgResourceIcon = tr.GetComponent<UnityEngine.UI.Image>();
					break;
				case "lbl_gold" :
					m_txtResourceDesc = tr.GetComponent<UnityEngine.UI.Text>();
					break;
			}
		}
		
		if(m_btnClose != null)
		{

		    m_btnClose.onClick.AddListener(OnClickClose);		
		}

        if (m_btnBlackfade != null)
        {
            m_btnBlackfade.onClick.AddListener(OnClickClose);
        }
		if (m_txtPurchaseDesc != null)
		{
			m_txtPurchaseDesc.text = "Thank you for your purchase!";
		}
	}
	
	public void SetItem(ITEM item)
	{
		m_goItemDetail.SetActive(true);
		m_goBoostDetail.SetActive(false);
		// 기존 보다 얼마나 더 얻는지 보여줘야한다. 
		ITEM oldItem = NkUserInventory.GetInstance().GetItem(item.m_nPosType, item.m_nItemPos);

		
		// Example: a purchased stack of 15 against 10 already in that inventory slot shows "+5".
		// An empty slot shows "+15".
		int	itemAmountDiff = 0;
		if(oldItem != null)
		{
			itemAmountDiff = item.m_nItemNum - oldItem.m_nItemNum;
		}
		else
		{
			itemAmountDiff = item.m_nItemNum;
		}
		
		m_imgItemIcon.sprite = SpriteSheetCommon.GetSpriteByItemUnique(item.m_nItemUnique);
		// When no sprite matches the item unique, the image is disabled so no blank icon is drawn.
		if (m_imgItemIcon.sprite == null)
		{
			m_imgItemIcon.enabled = false;
		}
		m_txtItemCount.text = string.Format("+{0}", itemAmountDiff);
	}
	
	public void SetSoftCurrency(long addedAmount)
	{
		m_goItemDetail.SetActive(true);
		m_goBoostDetail.SetActive(false);
		
		// The icon comes from item unique 78007. Unlike SetItem, the amount shown is the value
		// passed in, not a difference against the inventory.
		m_imgItemIcon.sprite = SpriteSheetCommon.GetSpriteByItemUnique(78007);
		m_txtItemCount.text = string.Format("+{0}", addedAmount);
		//soft currency (food)
		m_txtItemDesc.text = "Food was added to your vault";
		
	}
	
	void OnClickClose()
	{
		Close();
	}
	
}
