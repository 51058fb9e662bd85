/*
 * Lists every item of the consume-skill part for the user's own soldier and lets the user pick one
 * or clear the slot. InitializeComponent loads the panel and fetches its controls. SetComponent
 * then wires those controls, and RefreshGear builds one row per item from either the owned or the
 * not-owned template. Only an item that is in the inventory and not worn in the head, left or
 * right slot gets a row that reports its ID through the selected callback; other rows post a
 * message. Selecting or removing runs the callback set by SetCallbacks and then closes the form,
 * and m_gearMap keeps each row by item ID for GetGearButton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class GearItemSelectorDlg_UGUI : Form_UGUI
{
	//---------------------------------------------------------------------------
	#region Control References
    private GearItemSelectorDlg_Controls m_controls;
	
	#endregion Control References
	//---------------------------------------------------------------------------

	#region Callbacks
	public delegate void OnGearItemSelectedCallback(int itemUnique);
	/// <summary>
	/// Null until SetCallbacks is called; OnClickGearItem skips it when it is null but still closes
	/// the form.
	/// </summary>
	private OnGearItemSelectedCallback m_onGearItemSelectedCallback = null;

	public delegate void OnClickRemoveGearItemCallback();
	private OnClickRemoveGearItemCallback m_onClickRemoveGearItemCallback = null;

	#endregion Callbacks 

	/// <summary>
	/// Form_UGUI messages.
	/// </summary>
	#region Form_UGUI messages
	    public override void InitializeComponent ()
	    {
	        // setup some general properties
			ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;

	        // Must run before SetComponent, which reads m_controls.
	        InstantiatePanel("Mobile/GUI/Survivors/Gear_List", FormLayer_UGUI.MAIN);		
	        m_controls = Panel.GetComponent<GearItemSelectorDlg_Controls>();

	    } // InitializeComponent()
	
	public override void SetComponent()
	{
        //	Control Events
        m_controls.m_btnClose.onClick.AddListener(OnClickClose);

        // Text
        m_controls.m_lblHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33250");

        // Templates
        m_controls.m_goItemTemplate.SetActive(false);
        // The templates stay hidden; only their clones are shown as rows.
        m_controls.m_goItemTemplateNotOwned.SetActive(false);

        // Remove
        m_controls.m_goItemRemove.GetComponent<Button>().onClick.AddListener(OnClickRemove);
        
        // Rows are built once here, so later inventory or equipment changes do not appear until
        // RefreshGear runs again.
        RefreshGear();
	}

    /// <summary>
    /// Close button was touched
    /// </summary>
    private void OnClickClose()
    {	
        Close();
    }

    private void OnClickRemove()
    {
        // Invoke callback.
        if (m_onClickRemoveGearItemCallback != null)
        {
            m_onClickRemoveGearItemCallback.Invoke();
        }

        // Don't forget to close.
        Close();
    }

	#endregion Form_UGUI messages

	//---------------------------------------------------------------------------
	#region Gear

    private void RefreshGear()
    {
        // destroy any items existing already on panel
        Transform parent = m_controls.m_goItemTemplate.transform.parent;
        // Every child except the two templates and the remove button is destroyed; Destroy is
        // deferred to the end of the frame, so the iteration is unaffected.
        foreach (Transform skillSetup in parent)
        {
            if (skillSetup.gameObject != m_controls.m_goItemTemplate
                && skillSetup.gameObject != m_controls.m_goItemTemplateNotOwned
                && skillSetup.gameObject != m_controls.m_goItemRemove)
                GameObject.Destroy(skillSetup.gameObject);
        }

        // Cleared together with the old rows so the map never points at destroyed objects.
        m_gearMap.Clear();

        // GET USER INFO
        NrCharUser charUser = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
        NrPersonInfoBase pPersonBase = charUser.GetPersonInfo();
        // The soldier is the one whose ID is held in the user's basic info, and equipment is read
        // only from that soldier.
        NkSoldierInfo pSoldierInfo = pPersonBase.GetSoldierInfoFromSolID(pPersonBase.GetBasicInfo().m_nSolID);

        // GET EQUIPPED ITEMS
        GAME.ITEM gearHead = pSoldierInfo.GetEquipItem((int)SOLDIER_EQUIP_TYPE.E_TYPE_HEAD);
        GAME.ITEM gearLeft = pSoldierInfo.GetEquipItem((int)SOLDIER_EQUIP_TYPE.E_TYPE_LEFT);
        GAME.ITEM gearRight = pSoldierInfo.GetEquipItem((int)SOLDIER_EQUIP_TYPE.E_TYPE_RIGHT);

        // Remove option.
        bool isItemWorn = false;

        // Create prefabs for each item
        ITEMINFO[] pValues = NrTSingleton<ItemManager>.Instance.Get_Values(GAME.eITEM_PART.E_CONSUME_SKILL);
        for (int i = 0; i < pValues.Length; i++)
        {
            ITEMINFO compoundInfo = pValues[i];

            bool isAlreadyOnCharacter = false;
            // An item counts as worn when its ID equals the head, left or right item; empty slots
            // are skipped by the null checks.
            if ((gearHead != null && compoundInfo.m_nItemUnique == gearHead.m_nItemUnique)
                || (gearLeft != null && compoundInfo.m_nItemUnique == gearLeft.m_nItemUnique)
                || (gearRight != null && compoundInfo.m_nItemUnique == gearRight.m_nItemUnique))
            {
                isAlreadyOnCharacter = true;
            }

            // We have it to spend.
            GameObject gearItemGO = null;
            int amount = NkUserInventory.instance.Get_First_ItemCnt(compoundInfo.m_nItemUnique);
	        // Only an item with a count above 0 that is not worn gets the selectable template; a
	        // worn item uses the not-owned template even when the inventory holds more of it.
	        if (amount > 0 && !isAlreadyOnCharacter)
            {
                gearItemGO = GameObject.Instantiate(m_controls.m_goItemTemplate);
		        gearItemGO.GetComponent<DalvovioButton>().onClick.AddListener(() =>
				    {
					    // compoundInfo is declared inside the loop, so each lambda keeps its own
					    // item.
					    OnClickGearItem(compoundInfo.m_nItemUnique);
				    });
            }
            else // Missing!
            {
                gearItemGO = GameObject.Instantiate(m_controls.m_goItemTemplateNotOwned);

                // On a character.
                if (isAlreadyOnCharacter)
                {
		            gearItemGO.GetComponent<DalvovioButton>().onClick.AddListener(() =>
				        {
					        Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5790"), SYSTEM_MESSAGE_TYPE.EXCLAMATION_1); // Already on another character.
				        });
                }
                else // You don't own it.
                {
		            gearItemGO.GetComponent<DalvovioButton>().onClick.AddListener(() =>
				        {
					        Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5791"), SYSTEM_MESSAGE_TYPE.EXCLAMATION_1); // You don't own it.
				        });

                }
            }

			gearItemGO.SetActive(true);
            gearItemGO.transform.SetParent(m_controls.m_goItemTemplate.transform.parent);

			// setup label with amount, name and description
            Text UI_UAmount = gearItemGO.transform.FindChild("amount_txt").GetComponent<Text>();
            // The amount is shown on every row, including 0 for items not in the inventory.
            UI_UAmount.text = TextHelper.Display(amount);

			ABILITY_INFO info = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(compoundInfo.m_nSkillUnique);
			
			string entryName = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName( compoundInfo.m_nSkillUnique );
            Text UI_Name = gearItemGO.transform.FindChild("name_txt").GetComponent<Text>();
            UI_Name.text = entryName;

            string entryDesc = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(compoundInfo.m_nSkillUnique, -1, -1 );
            Text UI_Description = gearItemGO.transform.FindChild("desc_txt").GetComponent<Text>();
            UI_Description.text = entryDesc;

           // setup icon
			GameObject icon = gearItemGO.transform.FindChild("icon").gameObject;
            // The icon sprite is taken from the item's m_strIconFile.
            icon.GetComponent<Image>().sprite = SpriteSheetCommon.GetCompoundSprite(compoundInfo.m_strIconFile);

            // Cache for later.
            m_gearMap[compoundInfo.m_nItemUnique] = gearItemGO;
        }


    } // RefreshGear()

    /// <summary>
    /// Reports the chosen item ID through the callback, then closes the form.
    /// </summary>
    private void OnClickGearItem(int itemUnique)
    {
		if( m_onGearItemSelectedCallback != null )
		{
			m_onGearItemSelectedCallback( itemUnique );
		}

        Close();
    }

	#endregion Gear Inventory

	#region Public

	/// <summary>
	/// Either callback may be null, because each one is checked before use.
	/// </summary>
	public void SetCallbacks( OnGearItemSelectedCallback selectedCallback, OnClickRemoveGearItemCallback removeCallback )
	{
		m_onGearItemSelectedCallback = selectedCallback;
        m_onClickRemoveGearItemCallback = removeCallback;
    } // SetCallbacks()

    /// <summary>
    /// Returns the row created for itemID in the last RefreshGear, or null if that item was not
    /// listed.
    /// </summary>
    public GameObject GetGearButton(int itemID)
    {
        if (m_gearMap.ContainsKey(itemID) == false)
        {
            return null;
        }

        return m_gearMap[itemID];
    }


    #endregion Public

	#region Data Members
    /// <summary>
    /// Keyed by item unique; if the same ID appears twice in the item list, only its last row is
    /// kept.
    /// </summary>
    Dictionary<int, GameObject> m_gearMap = new Dictionary<int, GameObject>();
	#endregion Data Members
}
