/*
 * Represents one player's quest instance (its state definitions indexed by id, current state,
 * timing and goods records) and renders the current state as a dialog panel on the main UGUI
 * layer. RenderQuestState builds or reuses the panel and fills in its texts, reward icons and
 * buttons. Button clicks go through TransitionClick, sometimes first through
 * ConfirmSoldierPayment, which closes or keeps the panel and sends a transition request to the
 * server. Two static registries are shared by all quests: timer texts, refreshed by
 * UpdateAllTimerTexts, and panels held until their animation ends. Reward animations lock the
 * buttons through EnableExit until every counted reward reports its end.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Assertions;

using PROTOCOL;
using PROTOCOL.GAME;
using ProtoBuf;
using UnityEngine.UI;

using NDefine;

namespace QuestSystem
{
  public class Quest
  {
	/// <summary>
	/// Sentinel state id with no entry expected in m_idsToStates. The constructor,
	/// RenderQuestState, FormatTimeText and IsGivingReward all compare m_curState against it before
	/// indexing the dictionary.
	/// </summary>
	const long CONST_QUEST_LINGER_STATE_ID = -46;
	/// <summary>
	/// Public alias of the sentinel so callers can test m_curState without knowing the raw value.
	/// </summary>
	public const long INVALID_STATE = CONST_QUEST_LINGER_STATE_ID;
	/// <summary>
	/// State id that gets extra handling in RenderQuestState: the energy-cost footer is shown, and
	/// buttons with an event are checked against RequirementsMet and the player's PVE energy.
	/// </summary>
	const long RPS_CHALLENGE_STATE_ID = -49;
	/// <summary>
	/// Goods id passed to the low-currency shop when a button in the challenge state is disabled
	/// for lack of energy.
	/// </summary>
	const int ENERGY_GOODS_ID = 1337973;
	/// <summary>
	/// Loot unique id that, on an LT_ITEM record, sorts the record into the item-reward list
	/// instead of the moving-reward list in RenderQuestState.
	/// </summary>
	const int SPOIL_ITEM_LOOT_ID = 3691215;

	/// <summary>
	/// Dialog instance for this quest. It is created lazily by RenderQuestState and reused on later
	/// renders until TransitionClick destroys it. While it is null, OnBattleInfoAck ignores
	/// incoming acks.
	/// </summary>
	private GameObject m_UIPanel;
	/// <summary>
	/// Confirmation popup, instantiated once by ConfirmSoldierPayment and reused. TransitionClick
	/// destroys it first thing, so it never outlives a click.
	/// </summary>
	private GameObject m_SoldierPaymentConfirmation;
	/// <summary>
	/// Pending reward animations. RenderQuestState resets it to zero and raises it as icons are set
	/// up; each EnableExit(true) callback lowers it, and the buttons come back once it reaches
	/// zero.
	/// </summary>
	private int m_numOfRewards;

	/// <summary>
	/// Buttons wired by the latest render. EnableExit switches their enabled flag during reward
	/// animations.
	/// </summary>
	List<Button> m_buttons = new List<Button>();
	/// <summary>
	/// Every Animator found under the reward icons of the latest render, kept so
	/// ResumeRewardAnimation can freeze or restart them together. It is cleared at each render.
	/// </summary>
	List<Animator> m_spoilsAnimatorList = new List<Animator>();
	private Quest() {}
	/// <summary>
	/// The caller must pass a stateId that is either the linger sentinel or a key of questDef's
	/// state list. Otherwise the scoring lookup below throws KeyNotFoundException.
	/// </summary>
	public Quest( QuestDefinition questDef, long personId, long stateId, int stateChangeTime, short location, int creationTime , int score, long occupyCharacter ) {
	  m_buttons = new List<Button>();
	  m_spoilsAnimatorList = new List<Animator>();
	  m_questDefinition = questDef;
	  m_personId = personId;
	  m_curState = stateId;
	  m_stateChangeTime = stateChangeTime;
	  m_location = location;
	  m_creationTime = creationTime;
	  m_initScore = score;
	  m_occupyCharacter = occupyCharacter;
	  // The Unix epoch serves as the starting value for the last-packet time.
	  m_lastUpdatePacket = new DateTime(1970,1,1);

	  m_idsToStates = new Dictionary<long, StateDefinition>();
	  // If two state definitions share an id, the later one in the list replaces the earlier.
	  foreach( StateDefinition stateDef in questDef.m_stateDefinitionsList )
	  {
		m_idsToStates[ stateDef.m_id ] = stateDef;
	  }

	  // 초기 처치 수 설정
	  m_initKillCount = 0;
	  // A kill baseline is taken only when the starting state has enabled scoring, so later kill
	  // counts can be measured from this point. In every other case the baseline stays 0.
	  if(m_curState != CONST_QUEST_LINGER_STATE_ID &&
		 m_idsToStates[m_curState].m_scoringDef != null && m_idsToStates[m_curState].m_scoringDef.m_enabled )
	  {
		AttachPointType attachPont = m_idsToStates[m_curState].m_scoringDef.m_type;
		m_initKillCount = MovingQuest.GetKills(attachPont);
	  }

	  m_spoilRewardAnimator = null;


	}
	/// <summary>
	/// Shared across all quests and keyed by quest instance. RenderQuestState adds an entry for
	/// Timer states, UpdateAllTimerTexts refreshes every entry, and TransitionClick removes the
	/// entry when it destroys the panel.
	/// </summary>
	public static Dictionary<Quest,Pair> m_allQuestTimerTexts = new Dictionary<Quest,Pair>();

	/// <summary>
	/// Holds a timer's Text transform together with the panel that owns it.
	/// </summary>
	public class Pair
	{
	  public Transform text;
	  public GameObject panel;
	  public Pair(Transform inT, GameObject inP)
	  {
		text = inT;
		panel = inP;
	  }

	}

	/// <summary>
	/// Panels whose state has an animation event. They stay registered after the state change so
	/// the animation can finish; UpdateAllTimerTexts destroys each one once its animator completes.
	/// </summary>
	private static Dictionary<Quest, GameObject> m_allQuestAnimPanels = new Dictionary<Quest, GameObject>();

	//////////////////////////////////////////////////////////////////
	//PAUSE/RESUME THE REWARD ANIMATION
	//////////////////////////////////////////////////////////////////
	public void ResumeRewardAnimation(bool resume)
	{
	  // Does nothing when the latest render found no root spoil animator. The same guard makes
	  // EnableExit a no-op.
	  if(m_spoilRewardAnimator != null)
	  {
		// Passed as a callback to spoil controls after a level-up, so a control can hold the
		// reward animation and release it later. Pausing sets speed 0 on the root and on every
		// collected animator; resuming sets speed 1.
		if(resume)
		{
		  m_spoilRewardAnimator.enabled = true;
		  m_spoilRewardAnimator.speed = 1f;

		  //FOR SHARD SPRITE ANIMATION
		  foreach(Animator anim in m_spoilsAnimatorList)
		  {
			anim.speed = 1f;
		  }
		}
		else
		{
		  m_spoilRewardAnimator.enabled = false;
		  m_spoilRewardAnimator.speed = 0f;

		  foreach(Animator anim in m_spoilsAnimatorList)
		  {
			anim.speed = 0f;
		  }
		}
	  }
	}

	//////////////////////////////////////////////////////////////////
	//ENABLE/DISABLE EXIT ON REWARD WITH PLANTED ANIM
	//////////////////////////////////////////////////////////////////
	public void EnableExit( bool enable )
	{
	  // Without a root spoil animator the buttons are never locked, so there is nothing to count
	  // down.
	  if(m_spoilRewardAnimator != null) 
	  {
		if(!enable)
		{
		  foreach(Button button in m_buttons)
		  {
			button.enabled = enable;
		  }
		}
		else //COUNT DOWN
		{
		  // Example: three counted rewards. RenderQuestState calls EnableExit(false) to lock the
		  // buttons. The first two end callbacks bring the count to 2 and then 1 with the buttons
		  // still off; the third brings it to 0 and turns them all back on.
		  m_numOfRewards--;

		  if( m_numOfRewards <= 0  )
		  {
			foreach(Button button in m_buttons)
			{
			  button.enabled = enable;
			}		
		  }	
		}
	  }
	}

	/// <summary>
	/// Handles the server's reply to the battle-info request sent on the first render of a panel
	/// whose name ends in "Quest_Battle". It fills in the enemy's overall rating, RPS type and
	/// icon, and soldier count. Each UI node is optional, but when a group node exists its text
	/// child must also exist, or FindChild returns null and the lookup throws.
	/// </summary>
	public void OnBattleInfoAck(GS_QUESTSYS_BATTLE_INFO_ACK ack)
	{
	  if(m_UIPanel == null)
		return;
	  
	  // Hides the placeholder shown while the enemy info is still unknown.
	  Transform question = m_UIPanel.transform.FindChild("popup/content/main/body/OVR/ovr");
	  if(question != null)
	  {
		question.gameObject.SetActive(false);
	  }		
	  
	  Transform squad = m_UIPanel.transform.FindChild("popup/content/main/body/OVR/squad");
	  if(squad != null)
	  {
		Transform ovr = squad.FindChild("gang_ovr");
		if(ovr != null)
		{
		  Text ovrTxt = ovr.FindChild("ovr_txt").gameObject.GetComponent<Text>();
		  ovrTxt.text = ack.i32EnemyOVR.ToString();
		}
		
		Transform rps = squad.FindChild("gang_rps");
		if(rps != null)
		{
		  Text rpsTxt = rps.FindChild("rps_txt").gameObject.GetComponent<Text>();
		  // The ack carries the RPS type as a byte, which is cast to the game enum for both the
		  // label and the sprite.
		  rpsTxt.text = TextHelper.GetTextFromRPS( (GAME.eCharRPSType)ack.i8EnemyRPS);		    	
		  
		  Image rpsIcon = rps.FindChild("rps_icon").gameObject.GetComponent<Image>();
		  rpsIcon.sprite = SpriteSheetCommon.GetRPSSprite( (GAME.eCharRPSType)ack.i8EnemyRPS );
		}
		
		Transform squadSizeImage = squad.FindChild("squad_size");
		if(squadSizeImage != null)
		{
		  Text squadSizeTxt = squadSizeImage.FindChild("amount_txt").gameObject.GetComponent<Text>();
		  squadSizeTxt.text = ack.i32NumEnemySoldiers.ToString();
		}
	  }
	}

	public void RenderQuestState()
	{
	  // Builds or updates the dialog for the current state. It does nothing (and logs an error)
	  // for the linger sentinel, a Completed state or a missing prefab. The panel is instantiated
	  // only on the first call, but texts, rewards and buttons are filled in again on every call.
	  if(m_curState == CONST_QUEST_LINGER_STATE_ID)
	  {
		Debug.LogError("Trying to render a LINGER quest");
		return;
	  }

	  StateDefinition stateDef = m_idsToStates[ m_curState ];
	  if( stateDef == null || stateDef.m_type == StateType.Completed )
	  {
		Debug.LogError("stateDef bad");
		return;
	  }
	  // The prefab is loaded on every call. It is only instantiated when no panel exists yet, so a
	  // state that names a different prefab still draws into the existing panel.
	  GameObject resourceGO = Resources.Load<GameObject>(stateDef.m_dialogPanel) as GameObject;
	 
	  if( resourceGO == null )
	  {
		Debug.LogError("Resources.Load<GameObject> (stateDef.m_dialogPanel)"+stateDef.m_dialogPanel);
		return;
	  }	  

	  // Instantiate the panel for the dialog if we don't already have one for this quest
	  if ( m_UIPanel == null )
	  {
		m_UIPanel = UnityEngine.Object.Instantiate(resourceGO) as GameObject;
		if( m_UIPanel == null )
		{
		  Debug.LogError("(GameObject)GameObject.Instantiate(resourceGO)"); 
		}

		//Request new info info
		//Its request must before reqquest load resource.
		if(stateDef.m_dialogPanel.EndsWith("Quest_Battle")) 
		{
		  GS_QUESTSYS_BATTLE_INFO_REQ req = new GS_QUESTSYS_BATTLE_INFO_REQ();
		  req.i64QuestID = m_questDefinition.m_id;
		  // Copies the scenario id into the request's character buffer. The buffer must be at
		  // least as long as the id, or CopyTo throws ArgumentOutOfRangeException.
		  stateDef.m_scenarioId.CopyTo(0,req.szScenarioID,0,stateDef.m_scenarioId.Length);
		  PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_QUESTSYS_BATTLE_INFO_REQ, req );
		}	  	  

		// Registers this quest with the manager as the one on screen. Only the no-event branch of
		// TransitionClick clears it.
		NrTSingleton<QuestSystemManager>.Instance.m_RenderingQuest = this;
	  }

	  //QUEST SPECIFIC STUFF
	  if( stateDef.m_id == RPS_CHALLENGE_STATE_ID )
	  {
		// The challenge footer shows the quest's energy cost, the same amount later checked by
		// IsEnableBattleUsePVEEnergy.
		Transform requiremTransRoot = m_UIPanel.transform.FindChild("popup/content/footer/requirement");
		if(requiremTransRoot != null)
		{
		  requiremTransRoot.gameObject.SetActive(true);

		  Transform requireTrans = requiremTransRoot.FindChild("alignment/energy_txt");
		 
		  if(requireTrans!= null)
		  {
			Text tempText = requireTrans.GetComponent<Text>();
			if(tempText != null)
			{
			  int tempRequire = m_questDefinition.m_energyCost;
			  tempText.text = tempRequire.ToString();
			}
		  }
		}
	  }

	  // Swaps the world icon into every Image named "quest_icon", wherever it sits in the panel.
	  if(m_curWorldIcon != null)
	  {
	    Image[] imgs = m_UIPanel.GetComponentsInChildren<Image>();
	    foreach(Image img in imgs)
	    {
	      if(img.name == "quest_icon")
	      {
	        img.sprite = m_curWorldIcon;
	      }
	    }
	  }

	  if( !string.IsNullOrEmpty(m_questDefinition.m_description) )
	  {
		Text[] texts = m_UIPanel.GetComponentsInChildren<Text>();
		foreach(Text t in texts)
		{
		  if(t.name == "quest_title_Txt")
		  {
			t.text = m_questDefinition.m_description;
		  }
		}
	  }

	  // Passing false keeps the prefab's local layout instead of preserving its world position
	  // under the new parent.
	  m_UIPanel.transform.SetParent( NrTSingleton<FormsManager_UGUI>.Instance.GetLayerObj( FormLayer_UGUI.MAIN ).transform, false );

	  // The state's own description takes priority for "module_txt". The quest description is used
	  // only when the state has none.
	  if( string.IsNullOrEmpty(stateDef.m_desc) == false )
	  {
		Text[] texts = m_UIPanel.GetComponentsInChildren<Text>();
		foreach(Text t in texts)
		{
		  if(t.name == "module_txt")
		  {
			t.text = stateDef.m_desc;
		  }
		}
	  }
	  else if( string.IsNullOrEmpty(m_questDefinition.m_description) == false )
	  {
		Text[] texts = m_UIPanel.GetComponentsInChildren<Text>();
		foreach(Text t in texts)
		{
		  if(t.name == "module_txt")
		  {
			t.text = m_questDefinition.m_description;
		  }
		}
	  }

	  foreach( DialogDefinition dDef in stateDef.m_dialogTextDefs )
	  {
		if( string.IsNullOrEmpty(dDef.m_assetId) == false )
		{
		  Transform transObj = m_UIPanel.transform.FindChild( dDef.m_assetId );
		  if(transObj != null)
		  {
			Text dText = transObj.GetComponent<Text>(); 
			// A value starting with "$" is a character alias resolved through
			// ResolveCharacterAlias and shown as the uppercased name. If the alias is unknown, the
			// raw text including the "$" is shown.
			if(dDef.m_value.StartsWith("$"))
			{
			  //Resolve the alias
			  NrCharKindInfo aliasChar = ResolveCharacterAlias(dDef.m_value);
			  if(aliasChar != null)
			  {
				dText.text = aliasChar.GetName().ToUpper();
			  }
			  else {
				dText.text = dDef.m_value;
			  }
			}
			else {
			  dText.text = dDef.m_value;
			}
			// The parent and grandparent are switched on as well, so text placed inside hidden
			// containers in the prefab becomes visible.
			dText.gameObject.SetActive(true);
			dText.transform.parent.gameObject.SetActive(true);
			dText.transform.parent.parent.gameObject.SetActive(true);
		  }
		  else
		  {
			Debug.LogError("Error finding dDef.m_assetId: "+dDef.m_assetId);
		  }
		}
	  }

	  if( stateDef.m_type == StateType.Timer )
	  {
		//GET TIMER TEXT AND ADD TO COLLECTION SO THAT IT IS UPDATED EACH GAMELOOP
		Text[] texts = m_UIPanel.GetComponentsInChildren<Text>();
		foreach(Text t in texts)
		{
		  if(t.name == "energy_txt")
		  {
			// Registers the "energy_txt" widget as this quest's timer. A later match, or a later
			// render, overwrites the same entry.
			m_allQuestTimerTexts[this] = new Pair(t.transform, m_UIPanel);
		  }
		}
	  }
	
	  //PLAY THIS ANIM WHEN THE USER COLLECTS REWARDS FROM THE QUEST
	  GameObject spoilRewardsAnimator = null;
	  // The root reward animator is read from QuestReward_Controls when the panel has it. If the
	  // panel lacks that component, the value from an earlier render is kept.
	  QuestReward_Controls questReward = m_UIPanel.GetComponent<QuestReward_Controls>();
	  if(questReward != null)
	  {
		spoilRewardsAnimator = questReward.m_rootSpoilRewardsAnimator;
		if(spoilRewardsAnimator != null)
		{
		  m_spoilRewardAnimator = spoilRewardsAnimator.GetComponent<Animator>();
		}
		else 
		{
		  m_spoilRewardAnimator = null;
		}
	  }

	  // The counters restart for each render because the panel may be reused with a new set of
	  // rewards.
	  m_numOfRewards = 0;
	  m_spoilsAnimatorList.Clear();

	  foreach( DialogDefinition dDef in stateDef.m_dialogIconDefs)
	  {
		// we may have a specific id for the rewards (optional)
		if (dDef.m_goodsId != 0)
		{
		  // ROOT OBJECT FOR REWARDS
		  Transform rootObj = m_UIPanel.transform.Find("popup/content/reward/spoils");
		  // The spoils root is shown here, and hidden again below if the territory view has not
		  // finished loading.
		  if( rootObj != null )
		  {
			rootObj.gameObject.SetActive(true);
		  }		

		  // HIDE ITEM QUESTS BEFORE REMOVALS CAUSE OF INDEX
		  int ghostIdx = 1;
		  // Hides numbered slots assetId1, assetId2 and onward until a name is missing. This way
		  // slots left over from an earlier render or unused by this reward set stay hidden.
		  Transform ghostObjTrans = m_UIPanel.transform.Find(dDef.m_assetId + ghostIdx);
		  while(ghostObjTrans != null)
		  {
			ghostObjTrans.gameObject.SetActive(false);
			ghostIdx++;
			ghostObjTrans = m_UIPanel.transform.Find(dDef.m_assetId + ghostIdx);
		  }
		  
		  //SEPARATE THE REWARDS FROM THE MOVINGS FOR CASE THAT HAS 2 ICONS FOR 1 GOODS_ID
		  List<GS_QUESTSYS_GOODS_RECORD> listAttackRewards = new List<GS_QUESTSYS_GOODS_RECORD>();
		  List<GS_QUESTSYS_GOODS_RECORD> listAttackMoving = new List<GS_QUESTSYS_GOODS_RECORD>();
		  // Only records whose goods id matches this icon definition are used. LT_ITEM records
		  // with the spoil loot id become item rewards; everything else, including other item ids,
		  // becomes a moving reward.
		  foreach( GS_QUESTSYS_GOODS_RECORD goodsRecord in m_listGoods )
		  {
			if(goodsRecord.i64GoodsID != dDef.m_goodsId)
			  continue;

			if(goodsRecord.i8LootType == (byte)eLTItemType.LT_ITEM &&
			   goodsRecord.i32LootUniqueID == SPOIL_ITEM_LOOT_ID)
			{
			  listAttackRewards.Add(goodsRecord);
			}
			else
			{
			  listAttackMoving.Add(goodsRecord);
			}
		  }

		  // ENSURE THAT TVIEW - UGUI IS LOADED
		  TerritoryViewDlg_UGUI tViewForm = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		  // Icons are filled only after the territory view form has finished loading; otherwise
		  // the whole spoils section stays hidden.
		  if(tViewForm != null && tViewForm.IsLoadingDone == true)
		  {

		    // opt enumerate the ingredients in the list
		    long pairIdx = 1;

		    //ITEM REWARDS
		    foreach( GS_QUESTSYS_GOODS_RECORD goodsRecord in listAttackRewards )
		    {
		      // pairIdx is shared by both loops, so moving rewards take the slots after the item
		      // rewards. Example: two item rewards fill assetId1 and assetId2, and the first
		      // moving reward goes to assetId3. A missing numbered slot falls back to the bare
		      // assetId, and if that is missing too the record is skipped.
		      Transform spriteObj = m_UIPanel.transform.Find(dDef.m_assetId + pairIdx);
		      pairIdx++;
		      if(spriteObj == null ) 
		      {
			spriteObj = m_UIPanel.transform.Find(dDef.m_assetId);
			if(spriteObj == null)
			{
			  continue;
			}
		      }

		      GameObject spriteObjGo = spriteObj.gameObject;

		      SpriteSheetCommon.SetSpoilItemIcon(spriteObjGo, 
							 goodsRecord.i32LootUniqueID,
							 goodsRecord.i32LootParam1,
							 "img", "img/gear", "raw_img", 
							 "soldier_shard", "patch", 
							 "text/amount_txt", true);


		      SpoilItem_Controls[] componentList = 
			spriteObjGo.GetComponentsInChildren<SpoilItem_Controls>(true);
		      foreach(SpoilItem_Controls control in componentList)
		      {
			// After a level-up, when a root animator exists, controls get shard id -2 and the
			// pause/resume callback; otherwise they get -1 and no callback.
			if(NrTSingleton<LevelUpStorageManager>.Instance.PlayerLeveledUp() &&
			   m_spoilRewardAnimator != null )
			{
			  control.m_characterShardId = -2;
			  control.m_rewardAnimationCallback = ResumeRewardAnimation;
			}
			else
			{
			  control.m_characterShardId = -1;
			  control.m_rewardAnimationCallback = null;
			}

			control.m_characterShardCount = -1;
			control.m_prevCharacterShardCount = -1;
			control.m_newCharacterShardCount = -1;


			control.m_rewardAnimationEndCallback = EnableExit;
			// Here the count rises once per SpoilItem_Controls found under the icon, and that
			// icon's animators are added once per control.
			m_numOfRewards++;

			Animator[] animators = spriteObjGo.GetComponentsInChildren<Animator>(true);
			foreach(Animator anim in animators)
			{
			  m_spoilsAnimatorList.Add(anim);
			}
		      }
	
		      spriteObjGo.SetActive(true);
		      
		    }

		    //MOVING REWARDS
		    foreach(GS_QUESTSYS_GOODS_RECORD goodsRecord in listAttackMoving)
		    {
		      Transform spriteObj = m_UIPanel.transform.Find(dDef.m_assetId + pairIdx);
		      pairIdx++;
		      if(spriteObj == null)
		      {
			spriteObj = m_UIPanel.transform.Find(dDef.m_assetId);
			if(spriteObj == null)
			{
			  continue;
			}
		      }

		      // Moving rewards are dispatched on loot type: items, characters and patches are
		      // displayed. Other types are not displayed, but each one still uses up a slot index.
		      if(goodsRecord.i8LootType == (byte)eLTItemType.LT_ITEM)
		      {
			// An analytics economy event is sent for each displayed item reward, tagged with the
			// quest id.
			NrTSingleton<Analytics>.Instance.SendQuestEconEvent(goodsRecord.i32LootUniqueID, goodsRecord.i32LootParam1, m_questDefinition.m_id.ToString());

			GameObject spriteObjGo = spriteObj.gameObject;

			SpriteSheetCommon.SetSpoilItemIcon(spriteObjGo, 
							   goodsRecord.i32LootUniqueID,
							   goodsRecord.i32LootParam1,
							   "img", "img/gear", "raw_img", 
							   "soldier_shard", "patch", 
							   "text/amount_txt", true);	

			SpoilItem_Controls[] componentList = 
			  spriteObjGo.GetComponentsInChildren<SpoilItem_Controls>(true);
	    
			foreach(SpoilItem_Controls control in componentList)
			{
			  control.m_characterShardId = -1;
			  control.m_characterShardCount = -1;
			  control.m_prevCharacterShardCount = -1;
			  control.m_newCharacterShardCount = -1;
			  control.m_rewardAnimationCallback = null;

			  control.m_rewardAnimationEndCallback = EnableExit;
			} 

			spriteObjGo.SetActive(true);
			m_numOfRewards++;

			Animator[] animators = spriteObjGo.GetComponentsInChildren<Animator>(true);
			foreach(Animator anim in animators)
			{
			  m_spoilsAnimatorList.Add(anim);
			}    
		      }
		      else if(goodsRecord.i8LootType == (byte)eLTItemType.LT_CHARACTER)
		      {
		    
			// A positive LootParam1 is treated as a shard count and shown as a soldier-shard icon.
			// Zero or less means a whole character is shown as a portrait.
			if(goodsRecord.i32LootParam1 > 0)  // Character Shards
			{
			  Transform shardImgT = spriteObj.FindChild("soldier_shard/msk/portrait");
			  int charCode = 0;
			  if(shardImgT != null && 
			     NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId(goodsRecord.i32LootUniqueID, out charCode))
			  {
			    // Shards are only shown, counted and reported when the pairing id resolves to a
			    // character kind and the portrait node exists.
			    NrTSingleton<Analytics>.Instance.SendQuestShardEconEvent(charCode, goodsRecord.i32LootParam1, m_questDefinition.m_id.ToString());

			    GameObject spriteObjGo = spriteObj.gameObject;

			    SpriteSheetCommon.SetSoldierShard(spriteObjGo, 
							      charCode,
							      goodsRecord.i32LootParam1,
							      "text/amount_txt","img","img/gear",
							      "raw_img","patch","soldier_shard",
							      "soldier_shard/msk/portrait", true, 0 );

			    SpoilItem_Controls[] componentList = 
			      spriteObjGo.GetComponentsInChildren<SpoilItem_Controls>(true);

			    foreach(SpoilItem_Controls control in componentList)
			    {
			      // Shard controls keep the real character kind and count. The previous and new
			      // counts stay -1, as in the other branches.
			      control.m_characterShardId = charCode;
			      control.m_characterShardCount = goodsRecord.i32LootParam1;
			      control.m_prevCharacterShardCount = -1;
			      control.m_newCharacterShardCount = -1;
			      control.m_rewardAnimationCallback = null;
	      
			      control.m_rewardAnimationEndCallback = EnableExit;
			    }

			    spriteObjGo.SetActive(true);
			    m_numOfRewards++;

			    Animator[] animators = spriteObjGo.GetComponentsInChildren<Animator>(true);
			    foreach(Animator anim in animators)
			    {
			      m_spoilsAnimatorList.Add(anim);
			    }
			  }
			}
			else
			{
			  // it's a char! find the raw image component
			  Transform spriteObjInner = spriteObj.FindChild("raw_img");
			  int charCode = 0;
			  if( spriteObjInner != null &&
			      NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId( goodsRecord.i32LootUniqueID, out charCode ) )
			  {
			    // The whole-character branch draws a portrait into "raw_img" and its ancestors. It
			    // does not touch m_numOfRewards, so it never holds the exit buttons.
			    ItemTexture_UGUI itemTexture_NGUI = spriteObjInner.gameObject.AddComponent<ItemTexture_UGUI>();
			    itemTexture_NGUI.SetSolImageTexture( UnityForms.eCharImageType.H, charCode, 1 );

			    // enable it
			    spriteObjInner.gameObject.SetActive(true);
			    spriteObjInner.parent.gameObject.SetActive(true);
			    spriteObjInner.parent.parent.gameObject.SetActive(true);
			  }

			}

		      }
		      else if(goodsRecord.i8LootType == (byte)eLTItemType.LT_PATCH)
		      {
			GameObject spriteObjGo = spriteObj.gameObject;

			// Patches are drawn from the loot unique id alone; LootParam1 is not used for them.
			SpriteSheetCommon.SetSpoilPatch(spriteObjGo, 
							goodsRecord.i32LootUniqueID,
							"text/amount_txt","img","raw_img",
							"soldier_shard","patch");

			SpoilItem_Controls[] componentList = 
			  spriteObjGo.GetComponentsInChildren<SpoilItem_Controls>(true);

			foreach(SpoilItem_Controls control in componentList)
			{
			  control.m_characterShardId = -1;
			  control.m_characterShardCount = -1;
			  control.m_prevCharacterShardCount = -1;
			  control.m_newCharacterShardCount = -1;
			  control.m_rewardAnimationCallback = null;
	    
			  control.m_rewardAnimationEndCallback = EnableExit;
			}

			spriteObjGo.SetActive(true);
			m_numOfRewards++;

			Animator[] animators = spriteObjGo.GetComponentsInChildren<Animator>(true);
			foreach(Animator anim in animators)
			{
			  m_spoilsAnimatorList.Add(anim);
			}
			  
		      }
		    }
	    
		  }
		  else
		  {
		    if(rootObj != null)
		    {
		      rootObj.gameObject.SetActive(false);
		    }
		  }
		  
		}
	  	
		// optional -> replace the artwork based on a designer override (useful for having meaningless
		//             images placed into the prefabs that are later replaced by the server configuration)
		if( string.IsNullOrEmpty(dDef.m_value) == false )
		{
		  Transform spriteObj = m_UIPanel.transform.FindChild( dDef.m_assetId );
		  if(spriteObj)
		  {
		    // A designer override of the form "folder|sprite" (exactly one '|') replaces the Image
		    // sprite from the sprite sheet manager. Any other value is treated as a character
		    // alias or a numeric character kind.
		    string[] temp = dDef.m_value.Split('|');
		    if(temp.Length == 2)
		    {
		      var folderType = NrTSingleton<SpriteSheetManager>.Instance.GetEnum(temp[0]);
		      var sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite( temp[1], folderType );
		      if(sprite)
		      {
			Image image = spriteObj.gameObject.GetComponent<Image>();
			if(image != null && sprite != null)
			{
			  image.sprite = sprite;

			  image.gameObject.SetActive(true);
			  image.transform.parent.gameObject.SetActive(true);
			  image.transform.parent.parent.gameObject.SetActive(true);
			}

		
		      }

		    }
		    else
		    {
		      if(dDef.m_value.StartsWith("$"))
		      {
			//Resolve the alias (assuming it is a chracter for now, we need to be more generic)
			NrCharKindInfo aliasChar = ResolveCharacterAlias(dDef.m_value);

			if(aliasChar != null)
			{
			  // The alias branch requires a RawImage on the object, otherwise GetComponent returns
			  // null and AddComponent throws.
			  ItemTexture_UGUI itemTexture_NGUI = spriteObj.gameObject.GetComponent<RawImage>().gameObject.AddComponent<ItemTexture_UGUI>();
			  itemTexture_NGUI.SetSolImageTexture( UnityForms.eCharImageType.H, aliasChar.GetCharKind(), 1 );
			}
		      }
		      else
		      {
			// A value that is neither "folder|sprite" nor a "$" alias must be an integer, or
			// int.Parse throws FormatException. Values of zero or less leave the image unchanged.
			int charKind = int.Parse( dDef.m_value );
			if( charKind > 0 )
			{
			  ItemTexture_UGUI itemTexture_NGUI = spriteObj.gameObject.GetComponent<RawImage>().gameObject.AddComponent<ItemTexture_UGUI>();
			  itemTexture_NGUI.SetSolImageTexture( UnityForms.eCharImageType.H, charKind, 1 );
			}
		      }
		    }
	    
		  }
		}
	  }

	  // The list is rebuilt so EnableExit acts only on this render's buttons.
	  m_buttons.Clear();
	  foreach( ButtonDefinition bDef in stateDef.m_buttonDefs )
	  {
		// Every button definition must name an existing child with a Button component, or this
		// lookup throws NullReferenceException.
		Button button = m_UIPanel.transform.FindChild( bDef.m_assetId ).GetComponent<Button>();

		Transform disabled = m_UIPanel.transform.FindChild(bDef.m_assetId + "_disabled");

		// A per-iteration copy is captured by the click delegates below, so each listener sends
		// its own definition.
		ButtonDefinition tmpButtonDef = bDef;

		//ret value
		bool bButtonEnabled = true;

		// In the challenge state, a button with an event is shown only if the goods requirement
		// and the energy check both pass. Its "_disabled" twin is shown otherwise, and its click
		// reports why.
		if( stateDef.m_id == RPS_CHALLENGE_STATE_ID && !string.IsNullOrEmpty(bDef.m_event) )
		{
		  if(disabled != null)
		  {
		    // When the goods requirement fails, clicking the disabled twin shows notify message
		    // 724.
		    bool toggleEnabled = RequirementsMet(bDef);
		    bButtonEnabled &= toggleEnabled;
		    if(toggleEnabled == false)
		    {
		      disabled.GetComponent<Button>().onClick.RemoveAllListeners();
		      disabled.GetComponent<Button>().onClick.AddListener( 
			delegate()
			{
			  Main_UI_SystemMessage_UGUI.ADDMessage( 
			    NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("724") );
			} );
		    }

		    NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		    bool bEnableBattleUsePVEEnergy = myCharInfo.IsEnableBattleUsePVEEnergy( m_questDefinition.m_energyCost );

		    bButtonEnabled &= bEnableBattleUsePVEEnergy;
		    // When energy is short, the disabled twin opens the low-currency shop and links it
		    // back to this quest. If both checks fail, this listener replaces the goods message.
		    // When energy is enough, any open shop is unlinked from this quest.
		    if( bEnableBattleUsePVEEnergy == false )
		    {
		      disabled.GetComponent<Button>().onClick.RemoveAllListeners();
		      disabled.GetComponent<Button>().onClick.AddListener( 
			delegate()
			{
			  Shop_LowCurrency_UGUI shopForm = 
			    NrTSingleton<FormsManager_UGUI>.Instance.LoadForm( G_ID_UGUI.SHOP_LOWCURRENCY_DLG ) as Shop_LowCurrency_UGUI;
			  shopForm.SetMiniShopType( Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE, 
						    ENERGY_GOODS_ID, 0, 0 );
			  shopForm.m_openedQuest = this;
			} );
		    }
		    else
		    {
		      Shop_LowCurrency_UGUI tt = NrTSingleton<FormsManager_UGUI>.Instance.GetForm( G_ID_UGUI.SHOP_LOWCURRENCY_DLG ) as Shop_LowCurrency_UGUI;
		      if( tt != null )
			tt.m_openedQuest = null;
		    }
		  }
		  // If a character is occupied, the first click removes the button's listeners and opens
		  // the soldier payment confirmation. Otherwise the click goes straight to
		  // TransitionClick.
		  if(m_occupyCharacter > 0)
		  {
		    button.onClick.AddListener(delegate()
			{
			  button.onClick.RemoveAllListeners();

			  this.ConfirmSoldierPayment((int)m_occupyCharacter, tmpButtonDef);
			});

		  }
		  else
		  {
		    button.onClick.RemoveAllListeners();
		    button.onClick.AddListener(delegate()
			{
			  this.TransitionClick(tmpButtonDef);
			});
		  }
		}
		else
		{
		  // other quests use default behavior for now
		  button.onClick.RemoveAllListeners();
		  button.onClick.AddListener(delegate()
		      {
		      this.TransitionClick(tmpButtonDef);
		      });
		}

		// The button and its two ancestors share one visibility flag, so a hidden button also
		// hides the container that holds it.
		button.gameObject.SetActive(bButtonEnabled );
		button.transform.parent.gameObject.SetActive( bButtonEnabled );
		button.transform.parent.parent.gameObject.SetActive( bButtonEnabled );

		if(disabled != null)
		{
		  // The disabled twin is the inverse of the real button, so exactly one of the two is
		  // visible when the twin exists.
		  disabled.gameObject.SetActive(!bButtonEnabled);
		}

		if(!string.IsNullOrEmpty(bDef.m_customText))
		{
		  // Custom text goes to the "btn_txt" child, uppercased.
		  Transform buttonTextParent = m_UIPanel.transform.FindChild(bDef.m_assetId + "/btn_txt");
		  if( buttonTextParent != null )
		  {
		    Text buttonText = buttonTextParent.gameObject.GetComponent<Text>();
		    if(buttonText != null)
		    {
		      buttonText.text = bDef.m_customText.ToUpper();
		    }
		  }
		}
	    
		m_buttons.Add(button);
	  }
 
	  //HACK:  DISABLE UNITY UI BUTTON AND DISABLE CLOCK AND EXIT BUTTONS WHILE ANIMATION IS PLAYING
	  if(m_numOfRewards > 0) //ref:ResumeRewardAnimation(bool)
	  {
		//DISABLE CLOCK AND EXIT BUTTONS
		EnableExit(false);
	  }
	  
	  // The server has already made this change. The panel is registered so UpdateAllTimerTexts
	  // can destroy it when its animation ends, and a Play_Fx transition is sent.
	  if(stateDef.m_animationEvent != TransitionEventType.None)
	  {
	    //HOLD STATE UPDATE TO PLAY ANIM
	    m_allQuestAnimPanels[this] = m_UIPanel;

	    //SEND REQUEST SINCE IT'S ALREADY CHANGED SERVER SIDE
	    GS_QUESTSYS_TRANSITION_REQ req = new GS_QUESTSYS_TRANSITION_REQ();
	    req.i64QuestID = m_questDefinition.m_id;
	    req.ui8TransitionEvent = (byte)TransitionEventType.Play_Fx;
	    PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_QUESTSYS_TRANSITION_REQ, req );
	  }
	}

	/// <summary>
	/// Finds the first goods record matching the button's goods id. An item record ends the search
	/// with true. A character record returns whether the player owns that character kind, but only
	/// if the pairing id resolves; otherwise the search continues. Other loot types are skipped. A
	/// zero goods id, or no deciding record, gives true.
	/// </summary>
	public bool RequirementsMet( ButtonDefinition bDef )
	{
	  if( bDef.m_goodsId != 0 )
	  {
		foreach( GS_QUESTSYS_GOODS_RECORD goodsRecord in m_listGoods )
		{
		  if(goodsRecord.i64GoodsID != bDef.m_goodsId)
			continue;
		  if(goodsRecord.i8LootType == (byte)eLTItemType.LT_ITEM)
		  {
			break;
		  }
		  else if(goodsRecord.i8LootType == (byte)eLTItemType.LT_CHARACTER)
		  {
			int charCode = 0;
			if( goodsRecord.i8LootType == (byte)eLTItemType.LT_CHARACTER && 
			    NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId( goodsRecord.i32LootUniqueID, out charCode ) )
			{
			  return ( NrTSingleton<NkCharManager>.Instance.IsCharKindOwned( charCode ) == true );
			}
		  }
		}

	  }
	  // if we didn't find a goodsRecord, then we return true, because we didn't find the valid economy requirement
	  return true;
	}

	/// <summary>
	/// Fills the jail confirmation popup with the occupied soldier's name, class, RPS, level, rank
	/// stars and portrait. Accepting runs TransitionClick with the original button. The soldier
	/// info and every named child must exist, or a lookup throws NullReferenceException.
	/// </summary>
	public void ConfirmSoldierPayment(int charId, ButtonDefinition callbackButton)
	{
	  GameObject resourceGO = Resources.Load<GameObject>("Mobile/GUI/Contracts/Quest_Jail_Confirm") as GameObject;
	  if(resourceGO == null)
	    return;

	  if(m_SoldierPaymentConfirmation == null)
	  {
	    m_SoldierPaymentConfirmation = UnityEngine.Object.Instantiate(resourceGO) as GameObject;
	    if(m_SoldierPaymentConfirmation == null)
	      return;
	  }

	  Transform representRoot = m_SoldierPaymentConfirmation.transform.FindChild("popup/content/main");

	  // Reparented each call so the reused popup sits on the main layer.
	  m_SoldierPaymentConfirmation.transform.SetParent( NrTSingleton<FormsManager_UGUI>.Instance.GetLayerObj( FormLayer_UGUI.MAIN ).transform, false );

	  m_SoldierPaymentConfirmation.transform.FindChild("popup/content/main/quest_title_Txt").GetComponent<Text>().text
	    = m_questDefinition.m_description;

	  NkSoldierInfo solInfo = NrTSingleton<NkCharManager>.Instance.GetSolInfoByCharKind(charId);

	  RawImage soldierProfile = representRoot.FindChild("soldier/profile").GetComponent<RawImage>();
	  Image soldierClass = representRoot.FindChild("soldier/class_img").GetComponent<Image>();
	  Image soldierRps = representRoot.FindChild("soldier/rps_img").GetComponent<Image>();
	  Text soldierName = representRoot.FindChild("soldier/character_txt").GetComponent<Text>();
	  Text soldierLevel = representRoot.FindChild("soldier/level_current").GetComponent<Text>();

	  Image[] soldierStars = new Image[5];
	  for (int i = 0; i < 5; i++)
	  {
	    soldierStars[i] = representRoot.FindChild(String.Format("soldier/Rank/star_{0}",
								    i + 1)).GetComponent<Image>();
	  }

	  soldierName.text = solInfo.GetName().ToUpper();
	  string classCode = solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
	  soldierClass.sprite = SpriteSheetCommon.GetClassSprite(classCode);
	  soldierRps.sprite = SpriteSheetCommon.GetRPSSprite(solInfo.GetRPS());
	  Color clsClr = SpriteSheetCommon.GetClassColor(classCode);
	  // The fifth star's prefab color is read before any star is recolored and used as the unlit
	  // color.
	  Color clrLightGray = soldierStars[4].color;

	  byte rank = solInfo.GetRank();
	  for (int i = 0; i < 5; i++)
	  {
	    // Example: rank 3 lights stars 1 to 3 in the class color and gives stars 4 and 5 the unlit
	    // color.
	    soldierStars[i].color = (rank > i ? clsClr : clrLightGray);
	  }

	  soldierLevel.text = TextHelper.Display(solInfo.GetLevel());

	  // The texture component is reused if an earlier call added it.
	  ItemTexture_UGUI itemTexUgui = soldierProfile.GetComponent<ItemTexture_UGUI>();
	  if(itemTexUgui == null)
	  {
	    itemTexUgui = soldierProfile.gameObject.AddComponent<ItemTexture_UGUI>();
	  }

	  itemTexUgui.SetSolImageTexture( UnityForms.eCharImageType.H, solInfo.GetCharKind(), solInfo.GetRank() );

	  Button confirmButton = m_SoldierPaymentConfirmation.transform.FindChild("popup/content/footer/buttons/btn_accept").GetComponent<Button>();

	  confirmButton.onClick.RemoveAllListeners();
	  confirmButton.onClick.AddListener(delegate()
	      {
	      this.TransitionClick(callbackButton);
	      });

	  Button declineButton = m_SoldierPaymentConfirmation.transform.FindChild("popup/content/footer/buttons/btn_decline").GetComponent<Button>();
	  // Declining runs TransitionClick with a fresh ButtonDefinition; with an empty event that
	  // closes the quest panel without sending a request.
	  declineButton.onClick.AddListener(delegate()
	      {
	      this.TransitionClick(new ButtonDefinition());
	      });

	  representRoot.gameObject.SetActive(true);
	  confirmButton.gameObject.SetActive(true);
	  declineButton.gameObject.SetActive(true);
	  m_SoldierPaymentConfirmation.SetActive(true);
	}

	/// <summary>
	/// Always removes the confirmation popup first. An empty event closes the panel and clears the
	/// manager's rendering quest without contacting the server. Otherwise, if RequirementsMet
	/// passes, the event is resolved, the panel is closed unless the next state reuses it, and a
	/// transition request is sent. If RequirementsMet fails, nothing else happens.
	/// </summary>
	public void TransitionClick( ButtonDefinition bDef )
	{
	  if(m_SoldierPaymentConfirmation != null)
	  {
	    UnityEngine.Object.Destroy(m_SoldierPaymentConfirmation);
	    m_SoldierPaymentConfirmation = null;
	  }

	  // if we have no event on the buttonDef, Close and Destroy the panel, but send no message
	  if(string.IsNullOrEmpty(bDef.m_event))
	  {
		m_allQuestTimerTexts.Remove(this);
		UnityEngine.Object.Destroy(m_UIPanel);
		m_UIPanel = null;
		NrTSingleton<QuestSystemManager>.Instance.m_RenderingQuest = null;
	  }
	  else
	  {
		if(RequirementsMet(bDef))
		{
		  TransitionEventType eventType = 
			((TransitionEventType)Enum.Parse(typeof(TransitionEventType), bDef.m_event));
		  if(eventType == TransitionEventType.ToggleValue)
		  {
			eventType = TransitionEventType.Decline;
			  
			// A ToggleValue event becomes Toggle1 to Toggle4 according to the first checked toggle
			// named toggle_btn_1 to toggle_btn_4, inactive toggles included.
			Toggle[] toggles = m_UIPanel.GetComponentsInChildren<Toggle>(true);
			foreach(Toggle toggle in toggles)
			{
			  if((toggle.gameObject).name == "toggle_btn_1" && toggle.isOn)
			  {
				eventType = TransitionEventType.Toggle1;
				break;
			  }
			  else if((toggle.gameObject).name == "toggle_btn_2" && toggle.isOn)
			  {
				eventType = TransitionEventType.Toggle2;
				break;
			  }
			  else if((toggle.gameObject).name == "toggle_btn_3" && toggle.isOn)
			  {
				eventType = TransitionEventType.Toggle3;
				break;
			  }
			  else if((toggle.gameObject).name == "toggle_btn_4" && toggle.isOn)
			  {
				eventType = TransitionEventType.Toggle4;
				break;
			  }
			}

			// If no toggle is checked, notify message 747 is shown and the method returns. The
			// panel stays open and nothing is sent.
			if(eventType == TransitionEventType.Decline)
			{
			  Main_UI_SystemMessage_UGUI.ADDMessage( NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("747") );
			  return;
			}
		  }

		  bool destroyForm = true;
		  StateDefinition stateDef = m_idsToStates[ m_curState ];
		  long destinationId = -1;
		  if(!string.IsNullOrEmpty(bDef.m_event) && 
			 stateDef.FindTransitionDestination((TransitionEventType)Enum.Parse(typeof(TransitionEventType), bDef.m_event), out destinationId))
		  {
			StateDefinition nextStateDef = m_questDefinition.GetStateDefinitionById(destinationId);
			  
			// The panel is kept only when the destination state uses the same dialog prefab and
			// the current state has m_clickOnTrans set. A later render then refills it in place.
			if(nextStateDef != null &&
			   nextStateDef.m_dialogPanel == stateDef.m_dialogPanel &&
			   stateDef.m_clickOnTrans == true)
			{
			  destroyForm = false;
			}
		  }
		  
		  if(destroyForm)
		  {
			m_allQuestTimerTexts.Remove(this);
			UnityEngine.Object.Destroy(m_UIPanel);
			m_UIPanel = null;
		  }
		  
		  // OnTransitionClick - packet to server: QuestSystem->transitionRequest(questGuid, transitionEvent) 
		  //	[AND THEN WAIT UNTIL SERVER SENDS QUEST INFO BACK AND WE REPARSE IT]
		  
		  GS_QUESTSYS_TRANSITION_REQ req = new GS_QUESTSYS_TRANSITION_REQ();
		  req.i64QuestID = m_questDefinition.m_id;
		  req.ui8TransitionEvent = (byte)eventType;
		  // The event sent is the resolved one, so a toggle choice is sent as its Toggle value
		  // rather than as ToggleValue.
		  PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_QUESTSYS_TRANSITION_REQ, req );
		}
	  }
	}



	/// <summary>
	/// Meant to be called repeatedly. It refreshes every registered timer text and then destroys
	/// animation panels whose animator has finished.
	/// </summary>
	public static void UpdateAllTimerTexts()
	{
	  foreach( KeyValuePair<Quest, Pair> pair in m_allQuestTimerTexts )
	  {
		Quest quest = pair.Key;
		Transform timeTrans = pair.Value.text;
		quest.FormatTimeText(timeTrans);
	  }

	  //HACK: CLEAR CURRENT LIVE SCENE QUEST ANIMATION PANELS
	  List<Quest> ds = new List<Quest>(m_allQuestAnimPanels.Keys);
	  // The keys are copied first because removing from a dictionary while enumerating it throws
	  // InvalidOperationException.
	  foreach(Quest quest in ds)
	  {
		GameObject uiPanel = m_allQuestAnimPanels[quest];
		// Unity's overloaded null check is also true for panels already destroyed elsewhere, so
		// their entries are dropped here.
		if(uiPanel == null)
		{
		  m_allQuestAnimPanels.Remove(quest);
		  continue;
		}

		Animator anim = uiPanel.GetComponentInChildren<Animator>();
		if(anim != null)
		{
		  // A normalized time of 1 or more on layer 0 means the current animation state has played
		  // through once. A panel without an Animator is never removed here.
		  if(anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
		  {
			UnityEngine.Object.Destroy(uiPanel);

			m_allQuestAnimPanels.Remove(quest);
		  }
		}
	  }



	}

	/// <summary>
	/// Writes the time left in the current state into the first Text under the transform, inactive
	/// children included. It does nothing for a null transform or the linger state.
	/// </summary>
	public void FormatTimeText( Transform timeTransform )
	{
	  if( timeTransform == null || m_curState == CONST_QUEST_LINGER_STATE_ID )
	  {
		return;
	  }

	  // Enable the parent of the widget transform
	  timeTransform.gameObject.SetActive( true );
	  timeTransform.parent.gameObject.SetActive( true );

	  Text timeText = timeTransform.GetComponentsInChildren<Text>(true)[0];

	  // m_stateChangeTime is read as seconds since the Unix epoch and compared with UtcNow.
	  DateTime timeStart = new DateTime(1970,1,1).AddSeconds(m_stateChangeTime);
	  DateTime timeEnd = timeStart.AddSeconds(m_idsToStates[m_curState].m_duration);

	  if( DateTime.UtcNow < timeEnd )
	  {
		TimeSpan t = timeEnd - DateTime.UtcNow;
		// Example: 3725 seconds left gives hours 1, minutes 2, seconds 5, shown as "1:02:05". With
		// 125 seconds left hours is 0, so it shows "2:05". The hour count is TotalHours truncated,
		// so days roll into hours.
		Int16 hours = (Int16)t.TotalHours;
		Int16 mins = (Int16)t.Minutes;
		Int16 secs = (Int16)t.Seconds;

		if(hours > 0)
		{
		  timeText.text = hours.ToString() + ":" + mins.ToString("D2") + ":" + secs.ToString("D2");
		}
		else
		{
		  timeText.text = mins.ToString() + ":" + secs.ToString("D2");
		}

		// High urgency turns the text red while time remains.
		if(m_idsToStates[m_curState].m_urgency == UrgencyLevelType.High)
		{
		  timeText.color = Color.red;
		}
	  }
	  else
	  {
		// An expired timer shows "0:00" rather than negative time.
		timeText.text = "0:00";
	  }
	}

	/// <summary>
	/// Returns true if any of the quest's classifications is known to the manager and marked
	/// Claimable. Unknown classifications are skipped.
	/// </summary>
	public bool IsClaimable()
	{
	  foreach( string classification in m_questDefinition.m_classificationsList )
	  {
		if( NrTSingleton<QuestSystemManager>.Instance.m_classificationDefintions.ContainsKey(classification) &&
		    NrTSingleton<QuestSystemManager>.Instance.m_classificationDefintions[classification].m_ownershipType == OwnershipType.Claimable )
		{
		  return true;
		}
	  }
	  return false;
	}

	/// <summary>
	/// Returns true when any transition out of the current state carries a nonzero reward goods id.
	/// It is always false for the linger sentinel, which has no state entry.
	/// </summary>
	public bool IsGivingReward()
	{
	  //기존 State 입구 조회 버기 수정
	  if(m_curState == CONST_QUEST_LINGER_STATE_ID)
		return false;

	  foreach( TransitionDefinition tDef in m_idsToStates[m_curState].m_transitionDefinitionsList )
	  {
		if( tDef.m_rewardGoodsId != 0 )
		{
		  return true;
		}
	  }
	  return false;
	}

	/// <summary>
	/// Strips one leading "$" and looks the rest up in m_CharacterAliases. Returns null when the
	/// alias is absent, and callers then fall back to the raw text.
	/// </summary>
	public NrCharKindInfo ResolveCharacterAlias( string aliasName )
	{
	  // it should double as the fixed character name (should never be requested)
	  string actualAlias = aliasName;
	  if( aliasName.StartsWith("$") )
	  {
		actualAlias = aliasName.Substring(1);
	  }
	  if( m_CharacterAliases.ContainsKey( actualAlias ) )
	  {
		return NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo( m_CharacterAliases[ actualAlias ] );
	  }
	  return null;
	}

	public long m_personId { get; set; }
	public int m_creationTime { get; set; }
	public short m_location { get; set; }
	/// <summary>
	/// Seconds since the Unix epoch at which the current state began; FormatTimeText adds the
	/// state's duration to it.
	/// </summary>
	public long m_stateChangeTime { get; set; }
	public QuestDefinition m_questDefinition { get; set; }
	public Dictionary<long, StateDefinition> m_idsToStates { get; set; }
	public long m_curState { get; set; }
	/// <summary>
	/// Maps alias names (without "$") to character kinds for ResolveCharacterAlias.
	/// </summary>
	public Dictionary<string, int> m_CharacterAliases { get; set; }
	public long m_occupyCharacter { get; set; }

	public UnityEngine.Sprite m_curWorldIcon { get; set; }
	public Vector3 m_curWorldPos { get; set; }

	/// <summary>
	/// Goods records that RenderQuestState and RequirementsMet match against icon and button goods
	/// ids. RenderQuestState enumerates it, so it must be set before a render with a nonzero icon
	/// goods id.
	/// </summary>
	public List<GS_QUESTSYS_GOODS_RECORD> m_listGoods { get; set; }

	public int m_initScore { get; set;}
	public int m_curScore { get; set; }
	public int m_lastScoreSynced { get; set; }

	/// <summary>
	/// Kill count captured at construction for the starting state's scoring type, or 0 when scoring
	/// is off.
	/// </summary>
	public int m_initKillCount {get; set;}
	public DateTime m_lastUpdatePacket { get; set; }

	/// <summary>
	/// Root reward animator from the latest render. When it is null, EnableExit and
	/// ResumeRewardAnimation do nothing.
	/// </summary>
	Animator m_spoilRewardAnimator { get; set; }

	/// <summary>
	/// Loot types, compared as bytes with each goods record's i8LootType.
	/// </summary>
	public enum eLTItemType
	{
		LT_ITEM = 0,
		LT_CHARACTER = 1,
		LT_CHARACTER_SHARDS = 2,
		LT_PATCH = 3,		
		LT_LOOT_TABLE = 4,
	}



  }
}
