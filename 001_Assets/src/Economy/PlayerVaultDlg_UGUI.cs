/*
 * Shows the player's six tracked resources against the vault's capacity at its current level.
 * InitializeComponent loads the panel and caches its controls component. SetComponent then uses
 * that component to wire buttons and toggles, fill the localized labels, and call SetVaultLevel
 * and SetOwnedResourceAmounts for the level widgets and summary rows. Turning a resource toggle on
 * routes through OnToggleResource, which gathers capacity, inventory count, sprite, colour, text
 * and territory node totals from the Get helpers into a shared detail panel. Capacity comes from
 * the vault level table, counts come from the user inventory, and node totals come from the
 * territory view form when it is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using PROTOCOL.GAME;

public class PlayerVaultDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Component on the instantiated panel that holds every widget reference. It is null until
	/// InitializeComponent runs, so SetComponent and every handler depend on that call coming
	/// first.
	/// </summary>
	private PlayerVaultDlg_Controls	m_controls;

	/// <summary>
	/// Item keys for the six resources. Each switch below maps these same values to a capacity, an
	/// inventory count, a name, a description and a node type, and any other key falls through to
	/// the default return.
	/// </summary>
	private const int RESOURCE_CASH				= 78007;
	private const int RESOURCE_AMMO				= 40001;
	private const int RESOURCE_ARMOR			= 40002;
	private const int RESOURCE_MEDS				= 40003;
	private const int RESOURCE_EXPLOSIVES		= 40004;
	private const int RESOURCE_RADS				= 40005;

	/// <summary>
	/// Code that picks the vault out of the player's base entity list and out of the entity max
	/// level table.
	/// </summary>
	private const int ENTITY_CODE_BASE_VAULT	= 2;

	public PlayerVaultDlg_UGUI()
	{	
	}

	/// <summary>
	/// Instantiates the panel prefab on the main layer, then reads the controls component from that
	/// panel.
	/// </summary>
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Main/Vault", FormLayer_UGUI.MAIN);
	
		ShowSceneType	= UnityForms.FormsManager.FORM_TYPE_MAIN;
		
		m_controls = Panel.GetComponent<PlayerVaultDlg_Controls>();
	}
	
	public override void SetComponent()
	{
		// Listeners are added before any toggle state is set, so the toggle change at the end of
		// this method reaches OnToggleResource.
		m_controls.m_btnClose.onClick.AddListener( () => OnClickClose() );
		
		m_controls.m_btnUpgradeVault.onClick.AddListener( () => OnClickUpgradeVault() );
		m_controls.m_btnUpgradeVaultDisabled.onClick.AddListener( () => OnClickUpgradeVaultDisabled() );
		
		m_controls.m_btnResourceReport.onClick.AddListener( () => OnClickResourceReport() );
		
		// Each toggle passes its own resource key. OnToggleResource ignores the off event, so
		// switching between toggles refreshes only for the one turned on.
		m_controls.m_tglCash.onValueChanged.AddListener( (bool isOn) => OnToggleResource( isOn, RESOURCE_CASH ) );
		m_controls.m_tglAmmo.onValueChanged.AddListener( (bool isOn) => OnToggleResource( isOn, RESOURCE_AMMO ) );
		m_controls.m_tglArmor.onValueChanged.AddListener( (bool isOn) => OnToggleResource( isOn, RESOURCE_ARMOR ) );
		m_controls.m_tglMeds.onValueChanged.AddListener( (bool isOn) => OnToggleResource( isOn, RESOURCE_MEDS ) );
		m_controls.m_tglExplosives.onValueChanged.AddListener( (bool isOn) => OnToggleResource( isOn, RESOURCE_EXPLOSIVES ) );
		m_controls.m_tglRads.onValueChanged.AddListener( (bool isOn) => OnToggleResource( isOn, RESOURCE_RADS ) );
		
		// Static labels come from interface text keys. GetResourceNameOriginalCase reuses the same
		// keys as the resource name labels.
		m_controls.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33000");
		m_controls.m_lblResourceDetails.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33001");
		
		m_controls.m_lblVaultLevel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33002" );
		m_controls.m_lblVaultLevelAtMax.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33026");
		
		m_controls.m_lblResourceOwned.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33003");
		m_controls.m_lblResourceMax.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33004");
		
		m_controls.m_lblNodeCollection.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33005");
		m_controls.m_lblNodesOwned.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33006");
		m_controls.m_lblCollectionRate.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33007");
		
		m_controls.m_lblCash.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33009");
		m_controls.m_lblAmmo.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33010");
		m_controls.m_lblArmor.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33011");
		m_controls.m_lblMeds.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33012");
		m_controls.m_lblExplosives.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33013");
		m_controls.m_lblRads.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33014");
		
		m_controls.m_lblUpgradeVault.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33021");
		// Both upgrade buttons carry the same caption, and SetVaultLevel decides which one is
		// visible.
		m_controls.m_lblUpgradeVaultDisabled.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33021");

		m_controls.m_lblResourceReport.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33022");
		
		{
			// Every at-capacity banner has two text children at the fixed paths banner/txt_1 and
			// banner/txt_2. Each block fills one resource's pair, and SetOwnedResourceAmounts
			// shows a banner only when that resource is at or over capacity.
			Text textBanner1 = m_controls.m_goCashAtCapacity.transform.FindChild("banner/txt_1").GetComponent<Text>();
			textBanner1.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33024");
			
			Text textBanner2 = m_controls.m_goCashAtCapacity.transform.FindChild("banner/txt_2").GetComponent<Text>();
			textBanner2.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33025");
		}
		
		{
			Text textBanner1 = m_controls.m_goAmmoAtCapacity.transform.FindChild("banner/txt_1").GetComponent<Text>();
			textBanner1.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33024");
			
			Text textBanner2 = m_controls.m_goAmmoAtCapacity.transform.FindChild("banner/txt_2").GetComponent<Text>();
			textBanner2.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33025");
		}
		
		{
			Text textBanner1 = m_controls.m_goArmorAtCapacity.transform.FindChild("banner/txt_1").GetComponent<Text>();
			textBanner1.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33024");
			
			Text textBanner2 = m_controls.m_goArmorAtCapacity.transform.FindChild("banner/txt_2").GetComponent<Text>();
			textBanner2.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33025");
		}
		
		{
			Text textBanner1 = m_controls.m_goMedsAtCapacity.transform.FindChild("banner/txt_1").GetComponent<Text>();
			textBanner1.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33024");
			
			Text textBanner2 = m_controls.m_goMedsAtCapacity.transform.FindChild("banner/txt_2").GetComponent<Text>();
			textBanner2.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33025");
		}
		
		{
			Text textBanner1 = m_controls.m_goExplosivesAtCapacity.transform.FindChild("banner/txt_1").GetComponent<Text>();
			textBanner1.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33024");
			
			Text textBanner2 = m_controls.m_goExplosivesAtCapacity.transform.FindChild("banner/txt_2").GetComponent<Text>();
			textBanner2.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33025");
		}
		
		{
			Text textBanner1 = m_controls.m_goRadsAtCapacity.transform.FindChild("banner/txt_1").GetComponent<Text>();
			textBanner1.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33024");
			
			Text textBanner2 = m_controls.m_goRadsAtCapacity.transform.FindChild("banner/txt_2").GetComponent<Text>();
			textBanner2.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33025");
		}
		
		// Unity invokes onValueChanged here only if the toggle was off. That invocation is what
		// fills the detail panel with cash when the dialog opens.
		m_controls.m_tglCash.isOn = true;
		
		// Both methods are private and called only from here, so the summary rows and level
		// widgets are filled once per load of the form.
		SetVaultLevel();
		SetOwnedResourceAmounts();
	}
	
	private void OnClickClose()
	{
		Close();
	}
	
	/// <summary>
	/// After the base close handling, brings the main HUD back and tells it a dialog has returned,
	/// but only when the HUD form is present.
	/// </summary>
	public override void	OnClose()
	{
		base.OnClose();
		
		Main_HUD_Dlg_UGUI mainHUDDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if( mainHUDDlg != null )
		{
			mainHUDDlg.Show();
			mainHUDDlg.ReturnFromDlg();
		}
	}
	
	private void OnClickUpgradeVault()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PLAYER_VAULT_UPGRADE_DLG);
	}
	
	/// <summary>
	/// Reached only when SetVaultLevel has shown the disabled button, meaning the vault is at its
	/// level cap. It posts an information notice instead of opening the upgrade form.
	/// </summary>
	private void OnClickUpgradeVaultDisabled()
	{
		Main_UI_SystemMessage_UGUI.ADDMessage( NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5680"), SYSTEM_MESSAGE_TYPE.INFORMATION_MESSAGE);
	}
	
	private void OnClickResourceReport()
	{
	}
	
	/// <summary>
	/// Refreshes the shared detail panel for one resource. Off events do nothing, so the panel
	/// keeps whatever the last turned-on toggle wrote.
	/// </summary>
	private void OnToggleResource( bool isOn, int resourceItemUnique )
	{
		if( isOn )
		{
			NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			NkBaseEntityList baseEntityList		= kMyCharInfo.GetBaseEntityList();
			NkBaseEntityInfo vaultInfo			= baseEntityList.GetEntityInfo( ENTITY_CODE_BASE_VAULT );
			int vaultLevel						= vaultInfo.m_kBase.nLevel;	
			VAULT_INFO	vaultData				= NrTSingleton<NrBaseTableManager>.Instance.GetVaultInfo( vaultLevel );
			// Capacity and count come from the same helpers that fill the summary rows, so the
			// detail figures match the selected row.
			int resourceMax						= GetResourceMax( resourceItemUnique );
			m_controls.m_txtResourceMax.text	= TextHelper.Display( resourceMax );
			
			long resourceOwned					= GetResourceOwned( resourceItemUnique );
			m_controls.m_txtResourceOwned.text	= TextHelper.Display( resourceOwned );
			
			// Example: 600 owned of 800 capacity puts the bar at 0.75.
			m_controls.m_sldResourceOwned.normalizedValue = (float)resourceOwned / (float)resourceMax;
			
			{
				// The bar's fill image takes the resource colour, the same colour given to the
				// icon below it.
				Image imgFill = m_controls.m_sldResourceOwned.transform.FindChild("resource_progress/Fill").GetComponent<Image>();
				imgFill.color = GetResourceColor( resourceItemUnique );
			}
			
			m_controls.m_imgResourceIcon.sprite = GetResourceSprite( resourceItemUnique );
			m_controls.m_imgResourceIcon.color = GetResourceColor( resourceItemUnique );
			
			m_controls.m_txtResourceName.text = GetResourceNameUpperCase( resourceItemUnique );
			
			m_controls.m_txtResourceDescription.text = GetResourceDescription( resourceItemUnique );
			
			int nodesOwned = 0;
			int collectionRate = 0;
			// Cash maps to no harvestable node type, and the node section is hidden for cash
			// further down.
			GetResourceNodeData( resourceItemUnique, out nodesOwned, out collectionRate );
			
			m_controls.m_txtNodesOwned.text		= TextHelper.Display( nodesOwned );
			m_controls.m_txtCollectionRate.text	= TextHelper.Display( collectionRate );
			
			string resourceFullText = string.Empty;
			
			string resourceNameOriginalCase		= GetResourceNameOriginalCase( resourceItemUnique );
			
			// ReplaceParam writes into resourceFullText, putting the resource name in its original
			// case into the ResourceName parameter of the interface template.
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref resourceFullText,
				NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33023"),
				"ResourceName", resourceNameOriginalCase );
				
			// The full notice appears once owned reaches capacity, for example 800 of 800 or more.
			m_controls.m_txtResourceFull.gameObject.SetActive( resourceOwned >= resourceMax );
			
			m_controls.m_txtResourceFull.text	= resourceFullText;
			
			// Cash has no resource nodes, so the nodes-owned and collection-rate block shows only
			// for the other five resources.
			if( resourceItemUnique == RESOURCE_CASH )
			{
				m_controls.m_goNodeCollectionParent.SetActive( false );
			}
			else
			{
				m_controls.m_goNodeCollectionParent.SetActive( true );
			}
		}
	}
	
	/// <summary>
	/// Reads the vault's current level from the player's base entities, looks up that level's table
	/// row, and returns the capacity column for the resource. Unknown keys give 0.
	/// </summary>
	private int GetResourceMax( int resourceItemUnique )
	{
		NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		NkBaseEntityList baseEntityList		= kMyCharInfo.GetBaseEntityList();
		NkBaseEntityInfo vaultInfo			= baseEntityList.GetEntityInfo( ENTITY_CODE_BASE_VAULT );
		int vaultLevel						= vaultInfo.m_kBase.nLevel;	
		
		VAULT_INFO	vaultData				= NrTSingleton<NrBaseTableManager>.Instance.GetVaultInfo( vaultLevel );
		switch( resourceItemUnique )
		{
			case RESOURCE_CASH:			return vaultData.GetCapacitySoftCurrency();
			case RESOURCE_AMMO:			return vaultData.GetCapacityResource1();
			case RESOURCE_ARMOR:		return vaultData.GetCapacityResource2();
			case RESOURCE_MEDS:			return vaultData.GetCapacityResource3();
			case RESOURCE_EXPLOSIVES:	return vaultData.GetCapacityResource4();
			case RESOURCE_RADS:			return vaultData.GetCapacityResource5();
		}
		
		return 0;
	}
	
	/// <summary>
	/// Each case asks the inventory for the first-item count of the key it matched, and unknown
	/// keys give 0. The long return carries large counts through to the display and the bar ratio.
	/// </summary>
	private long GetResourceOwned( int resourceItemUnique )
	{
		switch( resourceItemUnique )
		{
			case RESOURCE_CASH:			return NkUserInventory.GetInstance().Get_First_ItemCnt( RESOURCE_CASH );
			case RESOURCE_AMMO:			return NkUserInventory.GetInstance().Get_First_ItemCnt( RESOURCE_AMMO );
			case RESOURCE_ARMOR:		return NkUserInventory.GetInstance().Get_First_ItemCnt( RESOURCE_ARMOR );
			case RESOURCE_MEDS:			return NkUserInventory.GetInstance().Get_First_ItemCnt( RESOURCE_MEDS );
			case RESOURCE_EXPLOSIVES:	return NkUserInventory.GetInstance().Get_First_ItemCnt( RESOURCE_EXPLOSIVES );
			case RESOURCE_RADS:			return NkUserInventory.GetInstance().Get_First_ItemCnt( RESOURCE_RADS );
		}
		
		return 0;
	}
	
	/// <summary>
	/// Counts the territory nodes of the resource's node type that list the player in any occupied
	/// slot, and sums their harvest rates. Both outputs stay 0 when the territory view form is not
	/// loaded or has no node info.
	/// </summary>
	private void GetResourceNodeData( int resourceItemUnique, out int outNodesOwned, out int outCollectionRate )
	{
		// Cash and unknown keys keep this MAX value, so they match only nodes that report that
		// value as their type.
		GAME.eRESOURCE_NODE_TYPE nodeType = GAME.eRESOURCE_NODE_TYPE.RESOURCE_NODE_MAX;
		
		switch( resourceItemUnique )
		{
			case RESOURCE_CASH:
				nodeType = GAME.eRESOURCE_NODE_TYPE.RESOURCE_NODE_MAX;
				break;
				
			case RESOURCE_AMMO:
				nodeType = GAME.eRESOURCE_NODE_TYPE.RESOURCE_NODE_BULLET;
				break;
				
			case RESOURCE_ARMOR:
				nodeType = GAME.eRESOURCE_NODE_TYPE.RESOURCE_NODE_DEFENSE;
				break;
				
			case RESOURCE_MEDS:
				nodeType = GAME.eRESOURCE_NODE_TYPE.RESOURCE_NODE_REP;
				break;
				
			case RESOURCE_EXPLOSIVES:
				nodeType = GAME.eRESOURCE_NODE_TYPE.RESOURCE_NODE_EXPLOSIVE;
				break;
				
			case RESOURCE_RADS:
				nodeType = GAME.eRESOURCE_NODE_TYPE.RESOURCE_NODE_RADS;
				break;
		}
		
		int nodesOwned = 0;
		int collectionRate = 0;
		NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
		
		TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		TerritoryViewDlg_UGUI.BaronNodeInfo baronNodeInfo = null;
		
		if( territoryViewDlg != null )
		{
			baronNodeInfo = territoryViewDlg.m_baronNodeInfo;
		}
		
		if( baronNodeInfo != null )
		{
			for( int i = 0; i < baronNodeInfo.m_resource_nodes_list.Length; i++ )
			{
				var nodeInfo = baronNodeInfo.m_resource_nodes_list[i];
				
				if( nodeInfo == null )
					continue;
				
				if( nodeInfo.nResourceType != (int)nodeType )
					continue;
				
				// sSize gives how many person slots a node uses. Size 1 checks slot one, size 2
				// checks slots one and two, size 3 checks all three, and any other size is
				// skipped. A player in several slots of one node still counts once. Example: a
				// size 2 node with the player in slot two and a harvest rate of 15 adds 1 node and
				// 15 to the rate.
				switch( (int)nodeInfo.sSize )
				{
					case 1:
						if( nodeInfo.lPerson1ID == myCharInfo.m_PersonID )
						{
							nodesOwned++;
							collectionRate += nodeInfo.nHarvestRate;
						}
						break;

					case 2:
						if( nodeInfo.lPerson1ID == myCharInfo.m_PersonID ||
							nodeInfo.lPerson2ID == myCharInfo.m_PersonID )
						{
							nodesOwned++;
							collectionRate += nodeInfo.nHarvestRate;
						}
						break;
						
					case 3:
						if( nodeInfo.lPerson1ID == myCharInfo.m_PersonID ||
							nodeInfo.lPerson2ID == myCharInfo.m_PersonID ||
							nodeInfo.lPerson3ID == myCharInfo.m_PersonID )
						{
							nodesOwned++;
							collectionRate += nodeInfo.nHarvestRate;
						}
						break;
				}
			}
		}

		outNodesOwned = nodesOwned;
		outCollectionRate = collectionRate;
	}
	
	private Sprite GetResourceSprite( int resourceItemUnique )
	{
		return SpriteSheetCommon.GetResourceSpriteBigByItemUnique( resourceItemUnique );
	}
	
	private Color GetResourceColor( int resourceItemUnique )
	{
		return SpriteSheetCommon.GetColorByItemUnique( resourceItemUnique );
	}
	
	/// <summary>
	/// The upper-case form goes to the detail title, while the original case feeds the full-notice
	/// template.
	/// </summary>
	private string GetResourceNameUpperCase( int resourceItemUnique )
	{
		return GetResourceNameOriginalCase( resourceItemUnique ).ToUpper();
	}
	
	private string GetResourceNameOriginalCase( int resourceItemUnique )
	{
		switch( resourceItemUnique )
		{
			case RESOURCE_CASH:			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33009");
			case RESOURCE_AMMO:			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33010");
			case RESOURCE_ARMOR:		return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33011");
			case RESOURCE_MEDS:			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33012");
			case RESOURCE_EXPLOSIVES:	return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33013");
			case RESOURCE_RADS:			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33014");
		}
		
		return string.Empty;
	}
	
	private string GetResourceDescription( int resourceItemUnique )
	{
		switch( resourceItemUnique )
		{
			case RESOURCE_CASH:			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33015");
			case RESOURCE_AMMO:			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33016");
			case RESOURCE_ARMOR:		return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33017");
			case RESOURCE_MEDS:			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33018");
			case RESOURCE_EXPLOSIVES:	return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33019");
			case RESOURCE_RADS:			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33020");
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// The cap is the lower of the player's level and the vault's table maximum. Example: player
	/// level 7, table maximum 10 and vault level 7 give a cap of 7, so the at-max label and the
	/// disabled button show. At vault level 6, the level number and the live upgrade button show
	/// instead.
	/// </summary>
	private void SetVaultLevel()
	{
		NrMyCharInfo myCharInfo				= NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		NkBaseEntityList baseEntityList		= myCharInfo.GetBaseEntityList();
		NkBaseEntityInfo vaultInfo			= baseEntityList.GetEntityInfo( ENTITY_CODE_BASE_VAULT );
		int vaultLevel						= vaultInfo.m_kBase.nLevel;	
		int userLevel						= myCharInfo.GetLevel();
		int vaultMaxLevel					= NrTSingleton<NrBaseEntityInfoManager>.Instance.GetBaseEntityMaxLevel( ENTITY_CODE_BASE_VAULT );
		
		int maxPossibleLevel				= Mathf.Min( userLevel, vaultMaxLevel );

		m_controls.m_txtLevel.text			= TextHelper.Display( vaultLevel );
		
		if( vaultLevel >= maxPossibleLevel )
		{
			m_controls.m_txtLevel.gameObject.SetActive				( false );
			m_controls.m_lblVaultLevelAtMax.gameObject.SetActive	( true );
			m_controls.m_btnUpgradeVault.gameObject.SetActive		( false );
			m_controls.m_btnUpgradeVaultDisabled.gameObject.SetActive( true );
		}
		else
		{
			m_controls.m_txtLevel.gameObject.SetActive			( true );
			m_controls.m_lblVaultLevelAtMax.gameObject.SetActive( false );
			m_controls.m_btnUpgradeVault.gameObject.SetActive	( true );
			m_controls.m_btnUpgradeVaultDisabled.gameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Fills all six summary rows with the count text, a bar at owned over capacity, and the
	/// at-capacity banner when owned is at or above capacity. Example: 1200 of 1000 ammo gives a
	/// ratio of 1.2 and shows the ammo banner.
	/// </summary>
	private void SetOwnedResourceAmounts()
	{
		NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		NkBaseEntityList baseEntityList		= myCharInfo.GetBaseEntityList();
		NkBaseEntityInfo vaultInfo			= baseEntityList.GetEntityInfo( ENTITY_CODE_BASE_VAULT );
		int vaultLevel						= vaultInfo.m_kBase.nLevel;	
		
		VAULT_INFO	vaultData				= NrTSingleton<NrBaseTableManager>.Instance.GetVaultInfo( vaultLevel );
		
		long cashOwned = GetResourceOwned( RESOURCE_CASH );
		long ammoOwned = GetResourceOwned( RESOURCE_AMMO );
		long armorOwned = GetResourceOwned( RESOURCE_ARMOR );
		long medsOwned = GetResourceOwned( RESOURCE_MEDS );
		long explosivesOwned = GetResourceOwned( RESOURCE_EXPLOSIVES );
		long radsOwned = GetResourceOwned( RESOURCE_RADS );
		
		long cashMax = GetResourceMax( RESOURCE_CASH );
		long ammoMax = GetResourceMax( RESOURCE_AMMO );
		long armorMax = GetResourceMax( RESOURCE_ARMOR );
		long medsMax = GetResourceMax( RESOURCE_MEDS );
		long explosivesMax = GetResourceMax( RESOURCE_EXPLOSIVES );
		long radsMax = GetResourceMax( RESOURCE_RADS );
		
		m_controls.m_txtCash.text = TextHelper.Display( cashOwned );
		m_controls.m_txtAmmo.text = TextHelper.Display( ammoOwned );
		m_controls.m_txtArmor.text = TextHelper.Display( armorOwned );
		m_controls.m_txtMeds.text = TextHelper.Display( medsOwned );
		m_controls.m_txtExplosives.text = TextHelper.Display( explosivesOwned );
		m_controls.m_txtRads.text = TextHelper.Display( radsOwned );
		
		m_controls.m_sldCash.normalizedValue = (float)cashOwned / (float)cashMax;
		m_controls.m_sldAmmo.normalizedValue = (float)ammoOwned / (float)ammoMax;
		m_controls.m_sldArmor.normalizedValue = (float)armorOwned / (float)armorMax;
		m_controls.m_sldMeds.normalizedValue = (float)medsOwned / (float)medsMax;
		m_controls.m_sldExplosives.normalizedValue = (float)explosivesOwned / (float)explosivesMax;
		m_controls.m_sldRads.normalizedValue = (float)radsOwned / (float)radsMax;
		
		m_controls.m_goCashAtCapacity.SetActive( cashOwned >= cashMax );
		m_controls.m_goAmmoAtCapacity.SetActive( ammoOwned >= ammoMax );
		m_controls.m_goArmorAtCapacity.SetActive( armorOwned >= armorMax );
		m_controls.m_goMedsAtCapacity.SetActive( medsOwned >= medsMax );
		m_controls.m_goExplosivesAtCapacity.SetActive( explosivesOwned >= explosivesMax );
		m_controls.m_goRadsAtCapacity.SetActive( radsOwned >= radsMax );
	}
	
	/// <summary>
	/// A zero result closes the dialog and loads it again through the forms manager instead of
	/// patching the open widgets. Any other result only posts a notice and leaves the dialog open
	/// as it is.
	/// </summary>
	public void OnVaultUpgradeAck( GS_BASE_ENTITY_UPGRADE_ACK ack )
	{
		if( ack.m_nResult == 0 )
		{
			Close();
			
			NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PLAYER_VAULT_DLG);
		}
		else
		{
			Main_UI_SystemMessage_UGUI.ADDMessage( NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5681"), SYSTEM_MESSAGE_TYPE.INFORMATION_MESSAGE);
		}
	}
}
