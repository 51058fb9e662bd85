/*
 * Plays particle-style effects on territory map buildings and runs the animated base-swap
 * sequences. Start copies the inspector prefabs into an array indexed by BFX. Play spawns a copy
 * at a building and records it in m_effectMap, so each building holds at most one live effect, and
 * Clear destroys it. The three swap coroutines drive the camera, building colors, name tags and
 * the influence sphere, with timed waits, and call Play and Clear along the way. Effect instances
 * are told apart by their GameObject name, which is set to the prefab's name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NSGameGlobal;

public class BuildingVFX : MonoBehaviour
{
	/// <summary>
	/// Each value indexes m_fx. NUM_TYPES only sizes the array and marks the upper bound that Play
	/// checks; it is not an effect.
	/// </summary>
	public enum BFX
	{
		BASE_SWAP_WIN,
		BASE_SWAP_LOSE,
		BASE_UNDER_CONFLICT,
		BASE_GAIN_RESOURCES_BIG,
		BASE_GAIN_RESOURCES_SMALL,
		CAMPAIGN_BUILDING_SPAWN,
		BASE_SWAP_GENERIC,
		NUM_TYPES
	};

	/// <summary>
	/// Zoom value passed to PanToPlayer while a swap plays; the final pan of each sequence passes 0
	/// instead.
	/// </summary>
	public float zoomOut = 0.75f;

	/// <summary>
	/// Prefabs set in the inspector and copied into m_fx in Start; note that m_BaseLose fills the
	/// BASE_UNDER_CONFLICT slot.
	/// </summary>
	public GameObject m_BaseSwapWin;
	public GameObject m_BaseSwapLose;
	public GameObject m_BaseLose;
	public GameObject m_BaseGainResourcesBig;
	public GameObject m_BaseGainResourcesSmall;
	public GameObject m_CampaignBuildingSpawn;
	public GameObject m_BaseSwapGeneric;

	bool m_init = false;
	/// <summary>
	/// One live effect per building. A null value means the building is known but has no effect;
	/// keys are only added here, and Clear sets values to null.
	/// </summary>
	Dictionary<TerritoryBuildingObject, GameObject> m_effectMap = new Dictionary<TerritoryBuildingObject, GameObject>();
	/// <summary>
	/// Indexed by (int)BFX and filled in Start, so Play and Clear(BFX) need Start to have run
	/// first.
	/// </summary>
	GameObject[] m_fx = new GameObject[(int)BFX.NUM_TYPES];

	
	void Start()
	{
		m_fx[(int)BFX.BASE_SWAP_WIN] = m_BaseSwapWin;
		m_fx[(int)BFX.BASE_SWAP_LOSE] = m_BaseSwapLose;
		m_fx[(int)BFX.BASE_UNDER_CONFLICT] = m_BaseLose;
		m_fx[(int)BFX.BASE_GAIN_RESOURCES_BIG] = m_BaseGainResourcesBig;
		m_fx[(int)BFX.BASE_GAIN_RESOURCES_SMALL] = m_BaseGainResourcesSmall;
		m_fx[(int)BFX.CAMPAIGN_BUILDING_SPAWN] = m_CampaignBuildingSpawn;
		m_fx[(int)BFX.BASE_SWAP_GENERIC] = m_BaseSwapGeneric;
	}

	/// <summary>
	/// Buildings are collected first and cleared in a second pass so m_effectMap is not changed
	/// while it is being enumerated.
	/// </summary>
	void OnDisable() {
		// Loop through all campaign buildings.
		// Look for an active BFX
		// If we find one, clear it.
		List<TerritoryBuildingObject> list = new List<TerritoryBuildingObject>();
		foreach( KeyValuePair<TerritoryBuildingObject, GameObject> things in m_effectMap ) {
			TerritoryBuildingObject building = things.Key;
			// m_type is compared as a byte against the CAMPAIGN enum value.
			if( (byte)TerritoryBuildingObject.Building.CAMPAIGN == building.m_type ) {
				// maybe have an fx?
				list.Add( building );
			}
		}
		foreach( TerritoryBuildingObject item in list ) {
			if( m_effectMap.ContainsKey( item ) ) {
				GameObject existing = m_effectMap[item];
				// Matching is by name, so an under-conflict effect on a campaign building survives
				// the disable while other effects are destroyed.
				if( null != existing && existing.name != m_fx[(int)BFX.BASE_UNDER_CONFLICT].name )
					Clear( item );
			}
		}
	}

	/// <summary>
	/// Removes every live instance of one effect type by comparing instance names with the prefab
	/// name, using the same collect-then-clear pattern as OnDisable.
	/// </summary>
	public void Clear( BFX effect ) {
		string name = m_fx[(int)effect].name;
		List<TerritoryBuildingObject> list = new List<TerritoryBuildingObject>();
		foreach( KeyValuePair<TerritoryBuildingObject, GameObject> things in m_effectMap ) {
			GameObject o = things.Value;
			if( null != o && o.name == name ) {
				list.Add( things.Key );
			}
		}
		foreach( TerritoryBuildingObject building in list ) {
			Clear( building );
		}
	}
	/// <summary>
	/// Destroy is deferred to the end of the frame, so the instance is first deactivated and
	/// unparented to remove it from view and from the hierarchy right away. A building not yet in
	/// the map is added with a null value.
	/// </summary>
	public void Clear( TerritoryBuildingObject building )
	{
		if( m_effectMap.ContainsKey( building ) )
		{
			GameObject go = m_effectMap[building];
			if( null != go )
			{
				m_effectMap[building] = null;
				go.SetActiveRecursively( false );
				go.transform.SetParent( null, false );
				Destroy( go );
			}
		}
		else
		{
			m_effectMap.Add( building,null );
		}
	}

	/// <summary>
	/// The old effect is cleared before the range check, so an out-of-range effect still removes
	/// whatever was playing. A null prefab spawns nothing and leaves the entry null.
	/// </summary>
	public void Play( TerritoryBuildingObject building, BFX effect )
	{
		Clear( building );

		int fxType = (int)effect;
		if( fxType < 0 )
			return;
		if( fxType >= (int)BFX.NUM_TYPES )
			return;

		GameObject prefab = m_fx[fxType];
		if( null != prefab )
		{
			GameObject fx = GameObject.Instantiate( prefab ) as GameObject;
			if( null != fx )
			{
				// The copy is parented where the prefab sits, keeping instances beside their
				// template.
				fx.transform.SetParent( prefab.transform.parent );
				// Instantiate appends "(Clone)" to the name; restoring the prefab name lets
				// Clear(BFX) and OnDisable match instances by name.
				fx.name = prefab.name;
				// Building positions are scaled by 0.01, e.g. m_pos (500, 0, 300) places the
				// effect at (5, 0, 3).
				fx.transform.position = building.m_pos * 0.01f;
				// Toggling the hierarchy off then on makes Unity send deactivation and activation
				// to every child object.
				fx.SetActiveRecursively(false);
				fx.SetActiveRecursively(true);

				m_effectMap[building] = fx;
			}
		}
	}

	/// <summary>
	/// Moves go toward target at 10 units per second and returns true once it is there. Example: 5
	/// units away with deltaTime 0.1 leaves 4, so go is placed 4 units from target on the same
	/// side. Under 0.1 it snaps onto target. A null go counts as arrived, so a missing tag never
	/// blocks the waiting loops.
	/// </summary>
	bool MoveTag( GameObject go, Vector3 target ) {
		if( null == go )
			return true;


		Vector3 start = go.transform.position;
		Vector3 delta = start - target;
		float len = delta.magnitude;
		len -= 10.0f*Time.deltaTime;
		
		if( len < 0.1f )
		{
			go.transform.position = target;
			return true;
		}
		start = target + (len*delta.normalized);
		go.transform.position = start;
		return false;
	}

	/// <summary>
	/// Plays the swap where the local player takes Person2's base. The FTUE system is paused for
	/// the whole sequence and each exit path unpauses it. Without a local character only the pause
	/// is undone.
	/// </summary>
	public IEnumerator DoWinBaseSwap( PROTOCOL.GAME.GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY nfy, TerritoryViewDlg_UGUI territoryView )
	{
		NrTSingleton<FtueSystem.Manager>.Instance.SetPaused(true);
		yield return null;

		NrCharUser kMyChar = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
		if(kMyChar != null)
		{
			InfluenceSelect influenceSelect = territoryView.m_influenceSelect;

			//focus on player2
			territoryView.PanToPlayer( nfy.i32Person2Index, true, zoomOut, 0.0f );
			influenceSelect.SelectPlayerIndex( nfy.i32Person2Index );

			long myPersonID = kMyChar.GetPersonID();

			bool hudState = HideMainHUD();
			territoryView.EnableMapInputs( false );

			List<TerritoryBuildingObject> buildings = territoryView.GetMap().GetBuildingsByType(TerritoryBuildingObject.Building.BASE);
			// Both person indexes index the list of BASE buildings and must be in range.
			TerritoryBuildingObject building1 = buildings[nfy.i32Person1Index];
			TerritoryBuildingObject building2 = buildings[nfy.i32Person2Index];

			GameObject winnerTag = territoryView.GetPersonTag( nfy.i32Person1Index );
			GameObject loserTag = territoryView.GetPersonTag( nfy.i32Person2Index );

			Vector3 winnerTargetPosition = Vector3.zero;
			Vector3 loserTargetPosition = Vector3.zero;
			// Each tag's current position is kept as its target, then the tag is snapped onto the
			// other player's building; MoveTag later slides it back.
			if( null != winnerTag ) {
				winnerTargetPosition = winnerTag.transform.position;
				territoryView.PositionObject( winnerTag, building2 );
			}
			if( null != loserTag ) {
				loserTargetPosition = loserTag.transform.position;
				territoryView.PositionObject( loserTag, building1 );
			}

			//show effect on contested base
			Play( building1, BFX.BASE_UNDER_CONFLICT );
			
			//color building1
			building1.SetColor( InfluenceSelect.EnemyBaseRed );
			
			//color yellow and act like new base
			building2.SetColor( InfluenceSelect.MyBaseYellow );
			territoryView.SetHomeBase( building2 );
			// Building2 shows as the home base for a second before the swap effect turns it red.
			yield return new WaitForSeconds( 1.0f );

			//play sound
			NrSound.ImmedatePlay( AudioItemTags.BATTLE.ABILITY_PUPPET_ALT1 );

			//show effect on colored building
			Play( building2, BFX.BASE_SWAP_LOSE );
			
			//wait a bit
			yield return new WaitForSeconds( 1.0f );

			//color base red
			building2.SetColor( InfluenceSelect.EnemyBaseRed );
			territoryView.SetHomeBase( null );

			//shrink stuff away
			float radius = influenceSelect.GetRadius();
			// The radius is read before shrinking so DoGrowSphereOfInfluence can restore the same
			// size.
			yield return DoShrinkSphereOfInfluence(influenceSelect);

			//look at mine
			territoryView.PanToPlayer( nfy.i32Person1Index, false, zoomOut, 0.0f );

			//wait for pan/zoom to finish	
			while( territoryView.m_pan_enabled ) {
				// Tags move while the camera pans, but the return values are ignored; the next
				// loop waits for both to arrive.
				MoveTag( winnerTag,winnerTargetPosition );
				MoveTag( loserTag,loserTargetPosition );
				yield return null;
			}

			//wait for name tags
			bool waitForTags = false;
			while( !waitForTags ) {
				// The non-short-circuit & runs both MoveTag calls every frame; && would stall the
				// loser tag until the winner tag arrived.
				waitForTags = MoveTag( winnerTag,winnerTargetPosition ) & MoveTag( loserTag,loserTargetPosition );
				yield return null;
			}

			//play sound
			NrSound.ImmedatePlay( AudioItemTags.BATTLE.ABILITY_PUPPET_ALT1 );

			//show effect on new base
			Play( building1, BFX.BASE_SWAP_WIN );
			
			//wait a bit
			yield return new WaitForSeconds( 1.0f );
			
			//color yellow and act like new base
			building1.SetColor( InfluenceSelect.MyBaseYellow );
			territoryView.SetHomeBase( building1 );
			influenceSelect.Select( building1 );

			if( null != winnerTag ) {
				// Snaps tags to their exact targets for the final state.
				winnerTag.transform.position = winnerTargetPosition;
			}
			if( null != loserTag ) {
				loserTag.transform.position = loserTargetPosition;
			}
			
			//show that same sphere thing again
			yield return DoGrowSphereOfInfluence(territoryView.m_influenceSelect, radius);
			
			//let it sit for a hot minute
			yield return new WaitForSeconds(1.0f);

			//reset camera to baseCampIndex
			territoryView.PanToPlayer( nfy.i32Person1Index, false, 0.0f, 0.0f );

			//wait for pan/zoom to finish	
			while( territoryView.m_pan_enabled ) {
				yield return null;
			}

			// Waits for the base-changed dialog's animation before inputs and HUD come back.
			yield return ShowBaseChangeDlg( true );

			NrTSingleton<FtueSystem.Manager>.Instance.SetPaused(false);
			territoryView.ValidateStartupPanels();
			ShowMainHUD( hudState );
			territoryView.EnableMapInputs( true );
			// One frame passes after inputs are restored before the effects are destroyed.
			yield return null;

			//clean up effect
			Clear( building1 );
			Clear( building2 );

			territoryView.ServiceBaseSwapQueue();
		}
		else
		{
			NrTSingleton<FtueSystem.Manager>.Instance.SetPaused(false);
		}
	}
	
	/// <summary>
	/// Plays the sequence for the local player's base moving from oldPositionIndex to
	/// m_playerBaseCampIndex. A negative index only undoes the FTUE pause.
	/// </summary>
	public IEnumerator DoLoseBaseSwap( int oldPositionIndex, TerritoryViewDlg_UGUI territoryView )
	{
		NrTSingleton<FtueSystem.Manager>.Instance.SetPaused(true);
		yield return null;

		int myIndex = territoryView.m_playerBaseCampIndex;
		if(myIndex >= 0)
		{
			InfluenceSelect influenceSelect = territoryView.m_influenceSelect;

			bool hudState = HideMainHUD();
			territoryView.EnableMapInputs( false );

			List<TerritoryBuildingObject> buildings = territoryView.GetMap().GetBuildingsByType(TerritoryBuildingObject.Building.BASE);
			TerritoryBuildingObject oldBuilding = buildings[oldPositionIndex];
			TerritoryBuildingObject newBuilding = buildings[myIndex];

			GameObject winnerTag = territoryView.GetPersonTag( myIndex );
			GameObject loserTag = territoryView.GetPersonTag( oldPositionIndex );

			Vector3 winnerTargetPosition = Vector3.zero;
			Vector3 loserTargetPosition = Vector3.zero;
			if( null != winnerTag ) {
				winnerTargetPosition = winnerTag.transform.position;
				territoryView.PositionObject( winnerTag, oldBuilding );
			}
			if( null != loserTag ) {
				loserTargetPosition = loserTag.transform.position;
				territoryView.PositionObject( loserTag, newBuilding );
			}
			
			// Starts from the state before the swap: the new site is red, and the old site is
			// yellow, selected and set as home base.
			newBuilding.SetColor( InfluenceSelect.EnemyBaseRed );
			oldBuilding.SetColor( InfluenceSelect.MyBaseYellow );
			influenceSelect.Select( oldBuilding );
			territoryView.SetHomeBase( oldBuilding );
			
			Play( oldBuilding, BFX.BASE_UNDER_CONFLICT );
			
			//focus on old one
			territoryView.PanToPlayer( oldPositionIndex, false, zoomOut, 0.0f );

			//wait for pan/zoom to finish	
			while( territoryView.m_pan_enabled ) {
				yield return null;
			}
			yield return new WaitForSeconds(1.0f);

			//play sound
			NrSound.ImmedatePlay( AudioItemTags.BATTLE.ABILITY_PUPPET_ALT1 );

			//show effect on colored building
			Play( oldBuilding, BFX.BASE_SWAP_LOSE );
			
			//wait a bit
			yield return new WaitForSeconds( 1.0f );
			
			//color base red
			oldBuilding.SetColor( InfluenceSelect.EnemyBaseRed );
			territoryView.SetHomeBase( null );

			//shrink stuff away
			float radius = influenceSelect.GetRadius();
			yield return DoShrinkSphereOfInfluence( influenceSelect );

			//look at mine
			territoryView.PanToPlayer( myIndex, false, zoomOut, 0.0f );

			//wait for pan/zoom to finish	
			while( territoryView.m_pan_enabled ) {
				MoveTag( winnerTag,winnerTargetPosition );
				MoveTag( loserTag,loserTargetPosition );
				yield return null;
			}

			//wait for name tags
			bool waitForTags = false;
			while( !waitForTags ) {
				waitForTags = MoveTag( winnerTag,winnerTargetPosition ) & MoveTag( loserTag,loserTargetPosition );
				yield return null;
			}

			//play sound
			NrSound.ImmedatePlay( AudioItemTags.BATTLE.ABILITY_PUPPET_ALT1 );

			//show effect on new base
			Play( newBuilding, BFX.BASE_SWAP_WIN );
			
			//wait a bit
			yield return new WaitForSeconds( 1.0f );
			
			//color yellow and act like new base
			newBuilding.SetColor( InfluenceSelect.MyBaseYellow );
			territoryView.SetHomeBase( newBuilding );
			influenceSelect.Select( newBuilding );

			if( null != winnerTag ) {
				winnerTag.transform.position = winnerTargetPosition;
			}
			if( null != loserTag ) {
				loserTag.transform.position = loserTargetPosition;
			}

			//show that same sphere thing again
			yield return DoGrowSphereOfInfluence( influenceSelect, radius );

			//let it sit for a hot minute
			yield return new WaitForSeconds(1.0f);
			
			//reset camera to baseCampIndex
			territoryView.PanToPlayer( myIndex, false, 0.0f, 0.0f );
			
			//wait for pan/zoom to finish	
			while( territoryView.m_pan_enabled ) {
				yield return null;
			}

			// false makes the dialog show the base-lost variant.
			yield return ShowBaseChangeDlg( false );

			NrTSingleton<FtueSystem.Manager>.Instance.SetPaused(false);
			territoryView.ValidateStartupPanels();
			ShowMainHUD( hudState );
			territoryView.EnableMapInputs( true );

			yield return null;

			//clean up effect
			Clear( oldBuilding );
			Clear( newBuilding );
		}
		else
		{
			NrTSingleton<FtueSystem.Manager>.Instance.SetPaused(false);
		}
	}

	/// <summary>
	/// The version for a swap between other players: no FTUE pause, HUD, input or camera changes,
	/// only effects and tags, with fixed waits of 3, 2 and 2 seconds plus the tags' travel time.
	/// </summary>
	public IEnumerator DoObserverBaseSwap( PROTOCOL.GAME.GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY nfy, TerritoryViewDlg_UGUI territoryView )
	{
		List<TerritoryBuildingObject> buildings = territoryView.GetMap().GetBuildingsByType(TerritoryBuildingObject.Building.BASE);
		TerritoryBuildingObject building1 = buildings[nfy.i32Person1Index];
		TerritoryBuildingObject building2 = buildings[nfy.i32Person2Index];

		GameObject winnerTag = territoryView.GetPersonTag( nfy.i32Person1Index );
		GameObject loserTag = territoryView.GetPersonTag( nfy.i32Person2Index );

		Vector3 winnerTargetPosition = Vector3.zero;
		Vector3 loserTargetPosition = Vector3.zero;
		if( null != winnerTag ) {
			winnerTargetPosition = winnerTag.transform.position;
			territoryView.PositionObject( winnerTag, building2 );
		}
		if( null != loserTag ) {
			loserTargetPosition = loserTag.transform.position;
			territoryView.PositionObject( loserTag, building1 );
		}
		
		//show effect on contested base
		Play( building1, BFX.BASE_UNDER_CONFLICT );

		yield return new WaitForSeconds( 3.0f );		

		//show swap effect on the other base
		Play( building2, BFX.BASE_SWAP_GENERIC );

		yield return new WaitForSeconds( 2.0f );

		//wait for name tags
		bool waitForTags = false;
		// Loops until both tags reach their stored positions.
		while( !waitForTags ) {
			waitForTags = MoveTag( winnerTag,winnerTargetPosition ) & MoveTag( loserTag,loserTargetPosition );
			yield return null;
		}

		//show swap effect on the first base
		Play( building1, BFX.BASE_SWAP_GENERIC );
		

		yield return new WaitForSeconds( 2.0f );

		//clean up effect
		Clear( building1 );
		Clear( building2 );
	}

	/// <summary>
	/// Returns whether the HUD was actually hidden so ShowMainHUD re-shows only what it hid.
	/// </summary>
	bool HideMainHUD() {
		Main_HUD_Dlg_UGUI hud = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if( null != hud ) {
			hud.Hide();
			return true;
		}
		return false;
	}

	void ShowMainHUD( bool wasHidden ) {
		if( wasHidden ) {
			Main_HUD_Dlg_UGUI hud = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
			if( null != hud ) {
				hud.Show();
			}
		}
	}

	/// <summary>
	/// If the form does not load, the coroutine ends at once with no wait.
	/// </summary>
	IEnumerator ShowBaseChangeDlg( bool wasWin ) {
		BaseChangedDlg_UGUI baseChangeGui = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BASE_CHANGED_DLG) as BaseChangedDlg_UGUI;
		if( null != baseChangeGui ) {
			if( wasWin ) {
				baseChangeGui.ShowBaseSwap();
			}
			else {
				baseChangeGui.ShowBaseLost();
			}
			yield return new WaitForSeconds( baseChangeGui.GetAnimTime() );
		}
	}

	/// <summary>
	/// Scale drops by deltaTime each frame, reaching 0 after about one second; at 60 fps that is
	/// about 0.0167 per frame, or 60 frames. The clamp makes the last radius exactly 0, and
	/// Reselect runs each frame to apply the new radius.
	/// </summary>
	public IEnumerator DoShrinkSphereOfInfluence(InfluenceSelect influence)
	{
		float radius = influence.GetRadius();
		
		//start out at starting radius
		float scale = 1.0f;
		
		//shrink sphere of influence
		while(scale > 0.0f)
		{
			scale -= Time.deltaTime / (1.0f);
			if(scale < 0.0f) scale = 0.0f;
			influence.SetRadius(scale * radius);
			influence.Reselect();
			yield return null;
		}
	}
	
	/// <summary>
	/// Mirror of the shrink: scale rises from 0 to 1 over about one second, and the clamp makes the
	/// last radius exactly the given value.
	/// </summary>
	public IEnumerator DoGrowSphereOfInfluence(InfluenceSelect influence, float radius)
	{
		float scale = 0.0f;
		
		//grow sphere of influence
		while(scale < 1.0f)
		{
			scale += Time.deltaTime / (1.0f);
			if(scale > 1.0f) scale = 1.0f;
			influence.SetRadius(scale * radius);
			influence.Reselect();
			yield return null;
		}
	}
}
