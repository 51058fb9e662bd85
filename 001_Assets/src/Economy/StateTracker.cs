/*
 * Holds session-wide context for analytics events in a single StateTracker instance. Callers push
 * a battle, purchase, activity or screen-view context before an event, then peek or pop it when
 * the event is built, so the most recent context is the one reported. Simple values such as the
 * funnel step, shop source, battle turn and campaign results flag are overwritten rather than
 * stacked. Item and shard counts are snapshotted into dictionaries so later reads can compare
 * against the amounts held before a change. Frame rate is sampled at most once per thirty seconds
 * and averaged, and transitions are timed from StartTransition to StopTransition.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// One shared instance lives in StateTracker; TrackBuildingInfo fills it and sets m_valid, and
/// PopBattleRequest clears m_valid again.
/// </summary>
public class BuildingTrakingInfo
{
	public bool m_valid = false; // the analytics event which just fired wants to track the building info
	public bool m_inInfluence = false; // option tracked by analytics for marking of whether this happened while under the Hive influence
	public Vector3 m_buildingPosition = new Vector3(0,0,0); // option tracked by analytics for built position of the building
	
}

/// <summary>
/// Battle context built by PushBattleRequest; the -1, null and COUNT defaults mark fields that were
/// never set.
/// </summary>
public class BattleRequest
{
	// static properties of a battle request, passed into the method
	public eBattleType m_requestedBattleType = eBattleType.eBattleType_COUNT;
	public GAME.eSQUAD_TYPE m_selectedSquadType = GAME.eSQUAD_TYPE.NORMAL;
	public string m_battleIdentifier = null;
	public long m_opponentId = -1;

	public int m_playerMajorRating = -1;
	public int m_playerMinorRating = -1;
	public int m_opponentMajorRating = -1; // tracks against the opponentId
	public int m_opponentMinorRating = -1; // tracks against the opponentId

	// properties tracked by the analytics package
	public Dictionary<int, NkSoldierInfo> m_squadMap = null;
	public bool m_isInfluenced;

}

/// <summary>
/// The -1 and COUNT defaults let an unset amount or type be told apart from a real zero amount.
/// </summary>
public class PurchaseRequest
{
	public ePurchaseType m_purchaseType = ePurchaseType.ePurchaseType_COUNT;
	public bool m_free = false;
	public long m_currencyAtTimeOfRequest = -1; // how much was the user carrying when they went into the event?
	public long m_currencyRequiredForPurchase = -1; // how much did it cost to execute this purchase?
	public long m_currencyItemUnique = -1; // if the purchase was for an item (or skip, etc.), then it would have a unique ID
	public string m_purchaseTarget = string.Empty;
	public bool m_usesShards = false;
	public bool m_usesCash = false;
	
}

/// <summary>
/// The private constructor creates every stack and cache, so no member needs a null check.
/// m_lastCaptureTime starts at construction time, so the first FPS sample waits a full interval.
/// </summary>
public class StateTracker : NrTSingleton<StateTracker> {
	private StateTracker(){
		m_battleRequest = new Stack< BattleRequest >();
		m_purchaseRequest = new Stack< PurchaseRequest >();
		m_battleRetreat = new Stack< bool >();
		m_battleSim = new Stack< bool >();
		m_manageSquads = new Stack< bool >();
		m_screenViewStack = new Stack< ScreenViewStruct >();
		m_activityInstanceID = new Stack<long>();
		m_campaignMatchResultsFlag = false;
		m_shardCache = new Dictionary<int, int>();
		m_resourceCache = new Dictionary<int, int>();
		m_buildingInfo = new BuildingTrakingInfo();
		m_lastFunnelStep = eFunnelStep.eFunnelStep_START;
		m_lastCaptureTime = Time.time;
		m_fpsCaptureCount = 0;
		m_currentFPSTotalValue = 0;
		m_startTransitionTime = 0;
		m_transitionType = eTransition.eTransition_COUNT;
		m_shopPurchaseSource = eShopPurchaseSource.eShopPurchaseSource_COUNT;
		m_currentTurn = 0;
	}

	/// <summary>
	/// Minimum gap, in seconds of Time.time, between two FPS samples in UpdateFPS.
	/// </summary>
	private static float SECONDS_BETWEEN_FPS_CAPTURES = 30; 

	/// <summary>
	/// Reading the flag does not reset it, so ClearCampaignMatchResultsFlag must be called to turn
	/// it off.
	/// </summary>
	public void SetCampaignMatchResultsFlag(){
		m_campaignMatchResultsFlag = true;
	}
	
	public bool GetCampaignMatchResultsFlag(){
		return m_campaignMatchResultsFlag;
	}
	
	public void ClearCampaignMatchResultsFlag(){
		m_campaignMatchResultsFlag = false;
	}

	/// <summary>
	/// Only the last step is kept; until the first call it reads eFunnelStep_START.
	/// </summary>
	public void CacheFunnelStep( eFunnelStep funnelStep ){
		m_lastFunnelStep = funnelStep;
	}
	
	public eFunnelStep GetLastFunnelStep(){
		return m_lastFunnelStep;
	}

	//		Used to track funnels that need to stream real events that have no specific unique ID
	//		from their owning class for batch
	public void PushActivityInstanceID(){
		// The epoch time at the moment of the push becomes the id; nested activities stack, and
		// the innermost one is what PeekActivityInstanceID returns.
		long epochTime = PROTOCOL.PublicMethod.GetEpochTime();
		m_activityInstanceID.Push(epochTime);
	}

	/// <summary>
	/// Returns false and leaves out_instanceID unchanged when no activity is open.
	/// </summary>
	public bool PeekActivityInstanceID( ref long out_instanceID ){
		if(m_activityInstanceID.Count > 0)
		{
			out_instanceID = m_activityInstanceID.Peek();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Popping an empty stack is ignored rather than throwing InvalidOperationException.
	/// </summary>
	public void PopActivityInstanceID(){
		if(m_activityInstanceID.Count > 0)
		{
			m_activityInstanceID.Pop();
		}
	}

	/// <summary>
	/// The squad map is stored by reference, not copied, so later changes to that dictionary show
	/// through in the stored request.
	/// </summary>
	public void PushBattleRequest( 
		eBattleType battleRequested, 
		GAME.eSQUAD_TYPE selectedSquad, 
		int playerMajorRating, int playerMinorRating,
		Dictionary<int, NkSoldierInfo> squadMap, 
		string battleIdentifier, 
		long opponentPersonId, 
		int opponentMajorRating, int opponentMinorRating
		){
		
		BattleRequest newRequest = new BattleRequest();
		newRequest.m_requestedBattleType = battleRequested;
		newRequest.m_selectedSquadType = selectedSquad;
		newRequest.m_battleIdentifier = battleIdentifier;
		newRequest.m_opponentId = opponentPersonId;
		
		newRequest.m_playerMajorRating = playerMajorRating;
		newRequest.m_playerMinorRating = playerMinorRating;
		
		newRequest.m_opponentMajorRating = opponentMajorRating;
		newRequest.m_opponentMinorRating = opponentMinorRating;
		
		newRequest.m_squadMap = squadMap;

		m_battleRequest.Push( newRequest );
	}
	
	/// <summary>
	/// Clears the building tracking flag whether or not a request was present, so building info
	/// tracked before a battle is not reported after it. Returns null when the stack is empty.
	/// </summary>
	public BattleRequest PopBattleRequest(){
		if( m_battleRequest.Count > 0 )
		{
			m_buildingInfo.m_valid = false;
			return m_battleRequest.Pop();
		}
		m_buildingInfo.m_valid = false;
		return null;
	}
	
	/// <summary>
	/// Peeks without removing, so the request can be read repeatedly until PopBattleRequest
	/// consumes it.
	/// </summary>
	public BattleRequest GetBattleRequestInfo(){
		if( m_battleRequest.Count > 0 )
		{
			return m_battleRequest.Peek();
		}
		return null;
	}
	
	/// <summary>
	/// Only true is ever pushed, so PopBattleRetreat returns true exactly when a retreat was pushed
	/// and not yet consumed, and each push is consumed by one pop.
	/// </summary>
	public void PushBattleRetreat(){
		m_battleRetreat.Push( true );
	}
	
	public bool PopBattleRetreat(){
		if( m_battleRetreat.Count > 0 )
		{
			return m_battleRetreat.Pop();
		}
		
		return false;
	}
	
	/// <summary>
	/// Same push/pop pairing as the retreat stack: true once per pushed simulation, false when none
	/// is pending.
	/// </summary>
	public void PushBattleSim(){
		m_battleSim.Push( true );
	}
	
	public bool PopBattleSim(){
		if( m_battleSim.Count > 0 )
		{
			return m_battleSim.Pop();
		}
		
		return false;
	}
	
	public void PushManageSquads(){
		m_manageSquads.Push( true );
	}
	
	/// <summary>
	/// Peeks, so the flag stays set across calls until PopManageSquads removes it.
	/// </summary>
	public bool IsOnManageSquads(){
		if( m_manageSquads.Count > 0 )
		{
			return m_manageSquads.Peek();
		}
		
		return false;
	}
	
	public bool PopManageSquads(){
		if( m_manageSquads.Count > 0 )
		{
			return m_manageSquads.Pop();
		}
		
		return false;
	}
	
	/// <summary>
	/// currencyItemUnique arrives as an int and is widened into the long field.
	/// </summary>
	public void PushPurchaseRequest( 
	                                ePurchaseType purchaseType, 
	                                long currencyAmountOwned,
	                                long price, 
	                                int currencyItemUnique, 
	                                string purchaseTarget, 
	                                bool usesShards, 
	                                bool isFree, 
	                                bool usesCash ){
		PurchaseRequest newRequest = new PurchaseRequest();
		newRequest.m_purchaseType = purchaseType;
		newRequest.m_currencyAtTimeOfRequest = currencyAmountOwned;
		newRequest.m_currencyRequiredForPurchase = price;
		newRequest.m_currencyItemUnique = currencyItemUnique;
		newRequest.m_free = isFree;
		newRequest.m_purchaseTarget = purchaseTarget;
		newRequest.m_usesShards = usesShards;
		newRequest.m_usesCash = usesCash;
		m_purchaseRequest.Push( newRequest );
	}
	
	/// <summary>
	/// Returns null when empty; GetPurchaseRequestInfo reads the same top entry without removing
	/// it.
	/// </summary>
	public PurchaseRequest PopPurchaseRequest(){
		if( m_purchaseRequest.Count > 0 )
		{
			return m_purchaseRequest.Pop();
		}
		return null;
	}

	public PurchaseRequest GetPurchaseRequestInfo(){
		if( m_purchaseRequest.Count > 0 )
		{
			return m_purchaseRequest.Peek();
		}
		return null;
	}
	
	/// <summary>
	/// This overwrites a single value; no stack of sources is kept, so only the latest source is
	/// reported.
	/// </summary>
	public void PushShopPurchaseSource( eShopPurchaseSource shopPurchase ){
		m_shopPurchaseSource = shopPurchase;
	}
	
	public eShopPurchaseSource GetShopPurchaseSource(){
		return m_shopPurchaseSource;
	}
	
	/// <summary>
	/// Snapshots the counts for a fixed set of item uniques, ids 40001 to 40005, the 91xx ids and
	/// every item of part _PIECE. Each call overwrites these entries, but the dictionary is never
	/// cleared, so keys from earlier calls remain.
	/// </summary>
	public void CacheResources(){
		m_resourceCache[ 78007 ] = NkUserInventory.instance.GetItemCnt( 78007 );
		m_resourceCache[ 70000 ] = NkUserInventory.instance.GetItemCnt( 70000 );
		m_resourceCache[ 70001 ] = NkUserInventory.instance.GetItemCnt( 70001 );
		m_resourceCache[ 8675309 ] = NkUserInventory.instance.GetItemCnt( 8675309 );
		m_resourceCache[ 3141592 ] = NkUserInventory.instance.GetItemCnt( 3141592 );
		
		for( int i = 40001; i <= 40005; i++ )
		{
			m_resourceCache[ i ] = NkUserInventory.instance.GetItemCnt( i );
		}

		m_resourceCache[ 9112 ] = NkUserInventory.instance.GetItemCnt( 9112 );
		m_resourceCache[ 9122 ] = NkUserInventory.instance.GetItemCnt( 9122 );
		m_resourceCache[ 9132 ] = NkUserInventory.instance.GetItemCnt( 9132 );
		m_resourceCache[ 9142 ] = NkUserInventory.instance.GetItemCnt( 9142 );
		m_resourceCache[ 9152 ] = NkUserInventory.instance.GetItemCnt( 9152 );

		m_resourceCache[ 9111 ] = NkUserInventory.instance.GetItemCnt( 9111 );
		m_resourceCache[ 9121 ] = NkUserInventory.instance.GetItemCnt( 9121 );
		m_resourceCache[ 9131 ] = NkUserInventory.instance.GetItemCnt( 9131 );
		m_resourceCache[ 9141 ] = NkUserInventory.instance.GetItemCnt( 9141 );
		m_resourceCache[ 9151 ] = NkUserInventory.instance.GetItemCnt( 9151 );
		
		m_resourceCache[ 9113 ] = NkUserInventory.instance.GetItemCnt( 9113 );
		m_resourceCache[ 9123 ] = NkUserInventory.instance.GetItemCnt( 9123 );
		m_resourceCache[ 9133 ] = NkUserInventory.instance.GetItemCnt( 9133 );
		m_resourceCache[ 9143 ] = NkUserInventory.instance.GetItemCnt( 9143 );
		m_resourceCache[ 9153 ] = NkUserInventory.instance.GetItemCnt( 9153 );
		
		m_resourceCache[ 9114 ] = NkUserInventory.instance.GetItemCnt( 9114 );
		m_resourceCache[ 9124 ] = NkUserInventory.instance.GetItemCnt( 9124 );
		m_resourceCache[ 9134 ] = NkUserInventory.instance.GetItemCnt( 9134 );
		m_resourceCache[ 9144 ] = NkUserInventory.instance.GetItemCnt( 9144 );
		m_resourceCache[ 9154 ] = NkUserInventory.instance.GetItemCnt( 9154 );
		
		// Piece items are looked up from ItemManager on each call, so the set of piece ids follows
		// whatever ItemManager returns at that moment.
		ITEMINFO[] itemInfoArray = NrTSingleton<ItemManager>.Instance.Get_Values( GAME.eITEM_PART._PIECE );
		foreach( ITEMINFO itemInfo in itemInfoArray ){
			m_resourceCache[ itemInfo.m_nItemUnique ] = NkUserInventory.instance.GetItemCnt( itemInfo.m_nItemUnique );
		}
	}
	
	/// <summary>
	/// Stores the shard count for each character kind that the person info returned for 1 has
	/// soldier info for. Kinds without soldier info keep whatever value was cached before.
	/// </summary>
	public void CacheShards(){
		NrCharKindInfo[] charArray = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfoArray();
		NrPersonInfoUser myPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo( 1 );
		
		foreach( NrCharKindInfo charKindInfo in charArray ){
			if( charKindInfo != null )
			{
				NkSoldierInfo soldierInfo = myPersonInfo.GetSoldierInfoFromCharKind( charKindInfo.GetCharKind() );
				if( soldierInfo != null )
				{
					m_shardCache[ charKindInfo.GetCharKind() ] = soldierInfo.GetShards();
				}
			}
		}
	}
	
	/// <summary>
	/// Returns 0 for ids that were never cached, so a missing snapshot reads the same as a count of
	/// zero.
	/// </summary>
	public int GetAmountFromCache( int itemUnique ){
		if( m_resourceCache.ContainsKey( itemUnique ) )
		{
			return m_resourceCache[ itemUnique ];
		}
		return 0;
	}
	
	public int GetShardAmountFromCache( int charKind ){
		if( m_shardCache.ContainsKey( charKind ) )
		{
			return m_shardCache[ charKind ];
		}
		return 0;
	}

	/// <summary>
	/// The info stays valid until the next PopBattleRequest clears the flag.
	/// </summary>
	public void TrackBuildingInfo( bool isInfluenced, Vector3 buildingPosition ){
		m_buildingInfo.m_inInfluence = isInfluenced;
		m_buildingInfo.m_buildingPosition = buildingPosition;
		m_buildingInfo.m_valid = true;
	}

	/// <summary>
	/// Returns the shared instance itself, so callers see later updates and any change they make
	/// affects StateTracker.
	/// </summary>
	public BuildingTrakingInfo GetBuildingTrakingInfo(){
		return m_buildingInfo;
	}

	/// <summary>
	/// Takes at most one sample per interval, using the frame time of whichever frame first passes
	/// the thirty-second mark.
	/// </summary>
	public void UpdateFPS(){
		if (Time.time - m_lastCaptureTime > SECONDS_BETWEEN_FPS_CAPTURES)
		{
			// A zero deltaTime skips the sample but still resets the timer, so the next sample
			// waits another full interval.
			if (Time.deltaTime > 0)
			{
				// Example: a deltaTime of 0.02 adds 50 to the total and 1 to the count.
				float currentFPS = 1.0f / Time.deltaTime;
				m_currentFPSTotalValue += currentFPS;
				m_fpsCaptureCount++;
			}
			m_lastCaptureTime = Time.time;
		}
	}

	/// <summary>
	/// Example: samples of 50 and 30 give 80 / 2 = 40. With no samples yet, it falls back to the
	/// current frame's rate.
	/// </summary>
	public float GetAverageFPS(){
		// if we have not collected FPS stats yet, then we need to do this on the fly
		if (m_fpsCaptureCount > 0)
		{
			return m_currentFPSTotalValue / m_fpsCaptureCount;
		}
		else
		{
			return 1.0f / Time.deltaTime;
		}
	}
	/// <summary>
	/// Clears the samples but not m_lastCaptureTime, so the next sample still waits out the current
	/// interval.
	/// </summary>
	public void ResetFrameStat()
	{
		m_fpsCaptureCount = 0;
		m_currentFPSTotalValue = 0;
	}
	/// <summary>
	/// Calling this again before StopTransition restarts the timer and replaces the type.
	/// </summary>
	public void StartTransition( eTransition transitionType ){
		m_startTransitionTime = Time.time;
		m_transitionType = transitionType;
	}
	
	/// <summary>
	/// eTransition_COUNT marks that no transition is running, so a stop without a start, or a
	/// second stop, sends nothing. Example: a start at 12.0 s and a stop at 13.5 s send 1.5.
	/// </summary>
	public void StopTransition(){
		if (m_transitionType != eTransition.eTransition_COUNT)
		{
			float timeToTransition = Time.time - m_startTransitionTime;
			NrTSingleton<Analytics>.Instance.SendTransitionTime(m_transitionType, timeToTransition);
			m_transitionType = eTransition.eTransition_COUNT;
		}
	}
	
	public void SetCurrentBattleTurn(int currentTurn){
		m_currentTurn = currentTurn;
	}

	public int GetCurrentBattleTurn(){
		return m_currentTurn;
	}
	
	/// <summary>
	/// An event is sent only when the view type differs from the top entry. The top is replaced
	/// rather than stacked on, so the stack holds at most one entry.
	/// </summary>
	public void PushScreenView( eScreenViewType screenViewType ){
		ScreenViewStruct screenView;
		screenView.screenViewType = screenViewType;
		screenView.stringIdentifier = "-1";
		screenView.useStringIdentifier = false;
		
		if(m_screenViewStack.Count > 0){
			if(m_screenViewStack.Peek().screenViewType != screenViewType){
				m_screenViewStack.Pop();
				m_screenViewStack.Push(screenView);
				NrTSingleton<Analytics>.Instance.SendScreenViewEvent(screenView);
			}
		}
		else
		{
			m_screenViewStack.Push(screenView);
			NrTSingleton<Analytics>.Instance.SendScreenViewEvent(screenView);
		} 
	}
	
	public void PushScreenView( eScreenViewType screenViewType, string stringIdentifier ){
		ScreenViewStruct screenView;
		screenView.screenViewType = screenViewType;
		screenView.stringIdentifier = stringIdentifier;
		screenView.useStringIdentifier = true;
		
		if(m_screenViewStack.Count > 0){
			ScreenViewStruct prevScreen = m_screenViewStack.Peek();
			// The same type with a different identifier counts as a new view and is sent.
			if(prevScreen.screenViewType != screenViewType ||
			   prevScreen.stringIdentifier != stringIdentifier){
				m_screenViewStack.Pop();
				m_screenViewStack.Push(screenView);
				NrTSingleton<Analytics>.Instance.SendScreenViewEvent(screenView);
			}
		}
		else
		{
			m_screenViewStack.Push(screenView);
			NrTSingleton<Analytics>.Instance.SendScreenViewEvent(screenView);
		} 
	}
	
	/// <summary>
	/// The identifier is ignored; popping matches on view type only.
	/// </summary>
	public void PopScreenView( eScreenViewType screenViewType, string stringIdentifier){
		PopScreenView(screenViewType);
	}
	
	/// <summary>
	/// Pops only when the top entry has the given type, so popping a view that has already been
	/// replaced leaves the newer view in place.
	/// </summary>
	public void PopScreenView( eScreenViewType screenViewType ){
		if(m_screenViewStack.Count > 0){
			if(m_screenViewStack.Peek().screenViewType == screenViewType){
		
				//pop the screenview off the stack
				m_screenViewStack.Pop();
			}
				
		}
	}
	
	
	/// <summary>
	/// COUNT values mean that no transition or shop source is currently set.
	/// </summary>
	private eTransition m_transitionType = eTransition.eTransition_COUNT;
	private eShopPurchaseSource m_shopPurchaseSource = eShopPurchaseSource.eShopPurchaseSource_COUNT;
	private int m_currentTurn = 0;
	
	
	/// <summary>
	/// Each kind of context has its own stack, so nested contexts of one kind do not disturb
	/// another kind.
	/// </summary>
	private Stack<BattleRequest> m_battleRequest;
	private Stack< PurchaseRequest > m_purchaseRequest;
	private Stack< bool > m_battleRetreat;
	private Stack< bool > m_battleSim;
	private Stack< bool > m_manageSquads;
	private Stack< ScreenViewStruct > m_screenViewStack;
	private Stack<long> m_activityInstanceID;
	
	private bool m_campaignMatchResultsFlag;
	
	/// <summary>
	/// Keyed by character kind and by item unique respectively; the values are the counts from the
	/// last CacheShards or CacheResources call.
	/// </summary>
	private Dictionary< int, int > m_shardCache;
	private Dictionary< int, int > m_resourceCache;
	private BuildingTrakingInfo m_buildingInfo;
	private eFunnelStep m_lastFunnelStep;
	private float m_lastCaptureTime;
	/// <summary>
	/// The running sum of sampled FPS values and the sample count that GetAverageFPS divides.
	/// </summary>
	private float m_currentFPSTotalValue;
	private int m_fpsCaptureCount;
	private float m_startTransitionTime;
}
