/// <summary>
/// Turns game actions into analytics events. Each public Send method builds a string-keyed
/// parameter dictionary and passes it, usually through SendCustomEvent, to
/// Cyletix.NxSignal.reportCustomEvent; purchase and bridging events also go to the Adjust SDK. Two
/// stacks supply event ids: m_instanceIds tags the enum-based login funnel messages, and
/// m_battleIds tags the battle start, interaction and result events, which all read the top entry
/// with Peek, while nothing in this class pops it. Economy events come in two kinds: sources, which
/// report a reward as an advancement plus a balance, and sinks, which report spending taken from a
/// PurchaseRequest. The Set methods keep session-wide default fields in m_defaultValues and push
/// the whole map to NxSignal whenever it changes. Context such as the current battle request, the
/// battle turn and the activity instance id is read from the StateTracker singleton rather than
/// passed in.
/// </summary>
public class Analytics : NrTSingleton<Analytics>
{
	/// <summary>
	/// Epoch-time ids pushed by PushInstanceID. The enum-based StartFunnel, SendFunnelStep and
	/// CloseFunnel read the top entry, so nested pushes tag messages with the newest id until
	/// PopInstanceID uncovers the older one. When the stack is empty, those funnel messages carry
	/// -1.
	/// </summary>
	private System.Collections.Generic.Stack<long> m_instanceIds;

	/// <summary>
	/// Battle ids of the form epochTime_personID. Start, interaction and result events all Peek the
	/// top entry, so one battle's events share an id until PopBattleID removes it.
	/// SendBattleResults peeks without checking Count, and Stack.Peek throws
	/// InvalidOperationException on an empty stack, so a start event must have pushed an id first.
	/// </summary>
	private System.Collections.Generic.Stack<string> m_battleIds;

	/// <summary>
	/// Read by the enum-based StartFunnel, using (int)eFunnelType as the index. Only slot 0 is
	/// filled in the constructor; the other twelve slots stay null and would be sent as a null
	/// funnel_step.
	/// </summary>
	private string[] m_openFunnelSteps;

	/// <summary>
	/// Read by the enum-based CloseFunnel, using (int)eFunnelType as the index. It holds a single
	/// entry, so any funnel type other than 0 throws IndexOutOfRangeException.
	/// </summary>
	private string[] m_closeFunnelSteps;

	/// <summary>
	/// Read by the enum-based SendFunnelStep, using (int)eFunnelStep as the index, so the position
	/// of each tag decides which enum value sends it.
	/// </summary>
	private string[] m_funnelSteps;

	private string[] m_squadTypes;

	/// <summary>
	/// Session-wide fields handed to NxSignal.setFieldDefaultValues as one map. Entries are added
	/// or replaced through AddCustomDefaultValue and are never removed here.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, object> m_defaultValues;

	private float m_loginStartFunnelTime;

	/// <summary>
	/// Latches after the first SetPersonID call, so the register activity and the player id default
	/// are sent only once per instance.
	/// </summary>
	private bool m_personIDIsAssigned;

	/// <summary>
	/// Latches after the first SetAppVersion call; later versions passed in are ignored.
	/// </summary>
	private bool m_appVersionIsAssigned;

	/// <summary>
	/// Set by SetAdjustSDKReady and never cleared here. IsReadyToSendBrigdingEvent needs it
	/// together with a non-null NxSignal device id.
	/// </summary>
	private bool m_adjustSDKIsReady;

	/// <summary>
	/// Private, so the single instance is reached through NrTSingleton&lt;Analytics&gt;.Instance,
	/// as the rest of this class does.
	/// </summary>
	private Analytics()
	{
		this.m_loginStartFunnelTime = 0f;
		this.m_defaultValues = new System.Collections.Generic.Dictionary<string, object>();
		this.m_instanceIds = new System.Collections.Generic.Stack<long>();
		this.m_battleIds = new System.Collections.Generic.Stack<string>();
		this.m_personIDIsAssigned = false;
		this.m_appVersionIsAssigned = false;
		this.m_adjustSDKIsReady = false;
		// Thirteen slots are allocated, but only index 0 receives a tag.
		this.m_openFunnelSteps = new string[13];
		this.m_openFunnelSteps[0] = "eFunnelOpen_LOGIN";
		this.m_closeFunnelSteps = new string[]
		{
			"eFunnelClose_LOGIN"
		};
		// The null entries at indices 1 to 6 are filled by the assignments below. The final order
		// is LS_ENCRYPTKEY_NFY at 0, LS_LOGIN_USER_ACK at 1, DLC_URL_ACK at 2, the storage space
		// check at 3, DLC_COMPLETE at 4, WORLD_URL_REQ at 5, LS_WORLD_ACK at 6, and the WS and
		// preparation steps from 7 to 12.
		this.m_funnelSteps = new string[]
		{
			"eLoginFunnelStep_LS_ENCRYPTKEY_NFY",
			null,
			null,
			null,
			null,
			null,
			null,
			"eLoginFunnelStep_WS_ENCRYPTKEY_NFY",
			"eLoginFunnelStep_WS_CLIENT_VERIFY_ACK",
			"eLoginFunnelStep_WS_CONNECT",
			"eLoginFunnelStep_WS_USER_LOGIN_ACK",
			"eLoginFunnelStep_PREPARE_GAME",
			"eLoginFunnelStep_FINISHED_PREPARING_GAME"
		};
		// The assignments below run out of index order. What matters is each index: for example,
		// slot 4 ends as DLC_COMPLETE, and SendFunnelStep compares that enum value to start the
		// transition into the game.
		this.m_funnelSteps[1] = "eLoginFunnelStep_LS_LOGIN_USER_ACK";
		this.m_funnelSteps[6] = "eLoginFunnelStep_LS_WORLD_ACK";
		this.m_funnelSteps[5] = "eLoginFunnelStep_WORLD_URL_REQ";
		this.m_funnelSteps[2] = "eLoginFunnelStep_DLC_URL_ACK";
		this.m_funnelSteps[4] = "eLoginFunnelStep_DLC_COMPLETE";
		this.m_funnelSteps[3] = "eLoginFunnelStep_DLC_EXTERNAL_STORAGE_SPACE_CHECK";
		this.m_squadTypes = new string[]
		{
			"campaign_squad",
			"raid_attack_squad",
			"raid_defense_squad",
			"resource_node_squad",
			"quest_squad",
			"depot_squad"
		};
	}

	/// <summary>
	/// Each call pushes the current epoch time. Two pushes within the same time unit give equal
	/// ids, and every push needs a matching PopInstanceID, or later funnel messages keep the newer
	/// id.
	/// </summary>
	public void PushInstanceID()
	{
		long epochTime = PROTOCOL.PublicMethod.GetEpochTime();
		this.m_instanceIds.Push(epochTime);
	}

	/// <summary>
	/// Copies the top id into out_InstanceID without removing it and returns true. When the stack
	/// is empty it returns false and leaves out_InstanceID unchanged, which is why the funnel
	/// callers preset it to -1.
	/// </summary>
	public bool GetInstanceID(ref long out_InstanceID)
	{
		if (this.m_instanceIds.Count > 0)
		{
			out_InstanceID = this.m_instanceIds.Peek();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Does nothing when the stack is empty, so extra pops do not throw.
	/// </summary>
	public void PopInstanceID()
	{
		if (this.m_instanceIds.Count > 0)
		{
			this.m_instanceIds.Pop();
		}
	}

	/// <summary>
	/// Builds the id from the epoch time and the person id: epoch 123456 and person 42 give
	/// "123456_42". The result is pushed, not returned; callers read it through PeekBattleID or the
	/// battle events.
	/// </summary>
	public void PushBattleID(long personID)
	{
		long epochTime = PROTOCOL.PublicMethod.GetEpochTime();
		this.m_battleIds.Push(string.Concat(new string[]
		{
			epochTime.ToString(),
			"_",
			personID.ToString()
		}));
	}

	/// <summary>
	/// Returns the string "-1" on an empty stack instead of throwing.
	/// </summary>
	public string PeekBattleID()
	{
		if (this.m_battleIds.Count > 0)
		{
			return this.m_battleIds.Peek();
		}
		return "-1";
	}

	/// <summary>
	/// Does nothing on an empty stack. Nothing in this class calls it, so closing a battle's id is
	/// up to callers.
	/// </summary>
	public void PopBattleID()
	{
		if (this.m_battleIds.Count > 0)
		{
			this.m_battleIds.Pop();
		}
	}

	/// <summary>
	/// Sends a funnel_f event with the step tag and an explicit instance id. It bypasses
	/// SendCustomEvent, so the StateTracker activity instance id is not added to funnel messages.
	/// </summary>
	private void SendFunnelMessage(string funnelStep, long instanceId)
	{
		System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
		dictionary.Add("funnel_step", funnelStep);
		dictionary.Add("instance_id", instanceId);
		Cyletix.NxSignal.reportCustomEvent("funnel_f", dictionary);
	}

	/// <summary>
	/// The common exit for most events. It adds the StateTracker activity instance id when one
	/// exists and then reports the event. The caller's dictionary is modified in place.
	/// </summary>
	private void SendCustomEvent(string eventName, System.Collections.Generic.Dictionary<string, object> eventParameters)
	{
		long value = -1L;
		// Dictionary.Add throws ArgumentException if the key already exists, so callers must not
		// put instance_id in eventParameters themselves.
		if (NrTSingleton<StateTracker>.Instance.PeekActivityInstanceID(ref value))
		{
			eventParameters.Add("instance_id", value);
		}
		Cyletix.NxSignal.reportCustomEvent(eventName, eventParameters);
	}

	/// <summary>
	/// Sends an Adjust event that carries the NxSignal device id as a callback parameter;
	/// IsReadyToSendBrigdingEvent reports when both inputs are available.
	/// </summary>
	public void SendBridgingEvent()
	{
		string eventToken = string.Empty;
		eventToken = "ADJUST_BRIDGING_EVENT_TOKEN";
		UnityEngine.Debug.Log("JM_BRIDGING EVENT NxSignal Cyletix Device ID = " + Cyletix.NxSignal.cyletixDeviceId);
		com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(eventToken);
		adjustEvent.addCallbackParameter("cyletix_device_id", Cyletix.NxSignal.cyletixDeviceId);
		com.adjust.sdk.Adjust.trackEvent(adjustEvent);
	}

	public void SetAdjustSDKReady()
	{
		this.m_adjustSDKIsReady = true;
	}

	/// <summary>
	/// True only after SetAdjustSDKReady has run and NxSignal has a non-null device id.
	/// </summary>
	public bool IsReadyToSendBrigdingEvent()
	{
		return this.m_adjustSDKIsReady && Cyletix.NxSignal.cyletixDeviceId != null;
	}

	/// <summary>
	/// The transition, download and FPS methods share one shape: device_stats_f with a type tag, a
	/// float value and a context string. Here the context is the enum name of the transition.
	/// </summary>
	public void SendTransitionTime(eTransition transitionState, float second)
	{
		UnityEngine.Debug.Log(string.Concat(new object[]
		{
			"JM_ANALYTICS: transition time -",
			transitionState,
			"- -",
			second,
			"-"
		}));
		System.Collections.Generic.Dictionary<string, object> eventParameters = new System.Collections.Generic.Dictionary<string, object>
		{
			{
				"device_stats_type",
				"transition_time"
			},
			{
				"device_stats_value",
				second
			},
			{
				"device_stats_context",
				transitionState.ToString()
			}
		};
		this.SendCustomEvent("device_stats_f", eventParameters);
	}

	/// <summary>
	/// Same device_stats_f shape as SendTransitionTime, with type download_time and the given name
	/// as context.
	/// </summary>
	public void SendDownloadTime(string name, float second)
	{
		UnityEngine.Debug.Log(string.Concat(new object[]
		{
			"JM_ANALYTICS: download time -",
			name,
			"- -",
			second,
			"-"
		}));
		System.Collections.Generic.Dictionary<string, object> eventParameters = new System.Collections.Generic.Dictionary<string, object>
		{
			{
				"device_stats_type",
				"download_time"
			},
			{
				"device_stats_value",
				second
			},
			{
				"device_stats_context",
				name
			}
		};
		this.SendCustomEvent("device_stats_f", eventParameters);
	}

	/// <summary>
	/// Same device_stats_f shape, with type fps and the scene name as context.
	/// </summary>
	public void SendFPS(string sceneName, float fps)
	{
		UnityEngine.Debug.Log(string.Concat(new object[]
		{
			"JM_ANALYTICS: framerate -",
			sceneName,
			"- -",
			fps,
			"-"
		}));
		System.Collections.Generic.Dictionary<string, object> eventParameters = new System.Collections.Generic.Dictionary<string, object>
		{
			{
				"device_stats_type",
				"fps"
			},
			{
				"device_stats_value",
				fps
			},
			{
				"device_stats_context",
				sceneName
			}
		};
		this.SendCustomEvent("device_stats_f", eventParameters);
	}

	/// <summary>
	/// The assign-player-id activity is reported as nx_user_register. Every other activity is
	/// reported by its enum name.
	/// </summary>
	public void SendActivityMessage(eActivityType activityType)
	{
		UnityEngine.Debug.Log("ANALYTICS_TESTING: [ACTIVITY_F] activityType = " + activityType);
		System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
		if (activityType == eActivityType.eActivityType_ASSIGN_PLAYER_ID)
		{
			dictionary.Add("action", "nx_user_register");
		}
		else
		{
			dictionary.Add("action", activityType.ToString());
		}
		this.SendCustomEvent("activity_f", dictionary);
	}

	/// <summary>
	/// Same action mapping as SendActivityMessage, plus a target key. Both branches add the target,
	/// so only the action text differs.
	/// </summary>
	public void SendActivityMessageWithTargetIdentifier(eActivityType activityType, string targetIdentifier)
	{
		UnityEngine.Debug.Log("ANALYTICS_TESTING: [ACTIVITY_F] activityType = " + activityType);
		System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
		if (activityType == eActivityType.eActivityType_ASSIGN_PLAYER_ID)
		{
			dictionary.Add("action", "nx_user_register");
			dictionary.Add("target", targetIdentifier);
		}
		else
		{
			dictionary.Add("action", activityType.ToString());
			dictionary.Add("target", targetIdentifier);
		}
		this.SendCustomEvent("activity_f", dictionary);
	}

	/// <summary>
	/// Reports a DLC block as an activity_f event with action dlc_block and the file name as
	/// target.
	/// </summary>
	public void SendDLCBlockMessage(string filename)
	{
		UnityEngine.Debug.Log("ANALYTICS_TESTING: [ACTIVITY_F] activityType = dlc_block");
		System.Collections.Generic.Dictionary<string, object> eventParameters = new System.Collections.Generic.Dictionary<string, object>
		{
			{
				"action",
				"dlc_block"
			},
			{
				"target",
				filename
			}
		};
		this.SendCustomEvent("activity_f", eventParameters);
	}

	/// <summary>
	/// Picks the advancement and balance key names from valueType: prog_major_*, prog_minor_*, or
	/// the custom c_enhance keys. It adds prog_target unless progressionTarget is null.
	/// </summary>
	public void SendProgressionMessage(string type, int advancement, int balance, eProgressionValueType valueType, string progressionTarget = "")
	{
		UnityEngine.Debug.Log("ANALYTICS_TESTING: [PROGRESSION_F] type = " + type);
		switch (valueType)
		{
		case eProgressionValueType.eProgressionValueType_MAJOR:
			// Only null skips prog_target. The default "" and the string.Empty passed by the
			// player and campaign callers are not null, so those events carry an empty
			// prog_target.
			if (progressionTarget == null)
			{
				System.Collections.Generic.Dictionary<string, object> eventParameters = new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"prog_type",
						type
					},
					{
						"prog_major_advancement",
						advancement
					},
					{
						"prog_major_balance",
						balance
					}
				};
				this.SendCustomEvent("progression_f", eventParameters);
			}
			else
			{
				System.Collections.Generic.Dictionary<string, object> eventParameters2 = new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"prog_type",
						type
					},
					{
						"prog_target",
						progressionTarget
					},
					{
						"prog_major_advancement",
						advancement
					},
					{
						"prog_major_balance",
						balance
					}
				};
				this.SendCustomEvent("progression_f", eventParameters2);
			}
			break;
		case eProgressionValueType.eProgressionValueType_MINOR:
			if (progressionTarget == null)
			{
				System.Collections.Generic.Dictionary<string, object> eventParameters3 = new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"prog_type",
						type
					},
					{
						"prog_minor_advancement",
						advancement
					},
					{
						"prog_minor_balance",
						balance
					}
				};
				this.SendCustomEvent("progression_f", eventParameters3);
			}
			else
			{
				System.Collections.Generic.Dictionary<string, object> eventParameters4 = new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"prog_type",
						type
					},
					{
						"prog_target",
						progressionTarget
					},
					{
						"prog_minor_advancement",
						advancement
					},
					{
						"prog_minor_balance",
						balance
					}
				};
				this.SendCustomEvent("progression_f", eventParameters4);
			}
			break;
		// The custom branch is used by SendSoldierEnhancement and sends its numbers under the
		// c_enhance advancement and c_enhande balance keys, exactly as spelled here.
		case eProgressionValueType.eProgressionValueType_CUSTOM:
			if (progressionTarget == null)
			{
				System.Collections.Generic.Dictionary<string, object> eventParameters5 = new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"prog_type",
						type
					},
					{
						"c_enhance_advancement",
						advancement
					},
					{
						"c_enhande_balance",
						balance
					}
				};
				this.SendCustomEvent("progression_f", eventParameters5);
			}
			else
			{
				System.Collections.Generic.Dictionary<string, object> eventParameters6 = new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"prog_type",
						type
					},
					{
						"prog_target",
						progressionTarget
					},
					{
						"c_enhance_advancement",
						advancement
					},
					{
						"c_enhande_balance",
						balance
					}
				};
				this.SendCustomEvent("progression_f", eventParameters6);
			}
			break;
		// Any other value type sends nothing; it only logs an error.
		default:
			UnityEngine.Debug.LogError("ANALYTICS_ERROR: Invalid Progression Message Type");
			break;
		}
	}

	/// <summary>
	/// Builds the econ_sink_f event for a spend. The balance reported is the balance after the
	/// spend, worked out from the request's balance at the time of the request.
	/// </summary>
	private void SendEconSinkEvent(PurchaseRequest purchaseInfo, string source, string action)
	{
		UnityEngine.Debug.Log(string.Concat(new string[]
		{
			"ANALYTICS_TEST: [ECON_SINK_F] source = ",
			source,
			" action = ",
			action
		}));
		// A free purchase reports amount 0 and leaves the balance at its value at request time.
		if (purchaseInfo.m_free)
		{
			System.Collections.Generic.Dictionary<string, object> eventParameters = new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"virtual_currency",
					purchaseInfo.m_currencyItemUnique.ToString()
				},
				{
					"virtual_currency_amount",
					0L
				},
				{
					"virtual_currency_balance",
					purchaseInfo.m_currencyAtTimeOfRequest
				},
				{
					"source",
					source
				},
				{
					"action",
					action
				},
				{
					"target",
					purchaseInfo.m_purchaseTarget
				}
			};
			this.SendCustomEvent("econ_sink_f", eventParameters);
		}
		else
		{
			// For a paid purchase: with 500 held at request time and 120 required, the event sends
			// amount 120 and balance 380.
			System.Collections.Generic.Dictionary<string, object> eventParameters2 = new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"virtual_currency",
					purchaseInfo.m_currencyItemUnique.ToString()
				},
				{
					"virtual_currency_amount",
					purchaseInfo.m_currencyRequiredForPurchase
				},
				{
					"virtual_currency_balance",
					purchaseInfo.m_currencyAtTimeOfRequest - purchaseInfo.m_currencyRequiredForPurchase
				},
				{
					"source",
					source
				},
				{
					"action",
					action
				},
				{
					"target",
					purchaseInfo.m_purchaseTarget
				}
			};
			this.SendCustomEvent("econ_sink_f", eventParameters2);
		}
	}

	/// <summary>
	/// Adds or replaces a default field and returns true when the map changed. The whole map is
	/// pushed to NxSignal only on a change.
	/// </summary>
	public bool AddCustomDefaultValue(string key, object value)
	{
		bool flag = false;
		if (this.m_defaultValues.ContainsKey(key))
		{
			// The != compares object references. A freshly boxed number, such as the int from
			// SetPlayerLevel or SetBasePosition, is a new object on each call, so it counts as a
			// change and the map is re-sent even when the value is equal.
			if (this.m_defaultValues[key] != value)
			{
				this.m_defaultValues[key] = value;
				flag = true;
			}
		}
		else
		{
			this.m_defaultValues.Add(key, value);
			flag = true;
		}
		if (flag)
		{
			Cyletix.NxSignal.setFieldDefaultValues(this.m_defaultValues);
		}
		return flag;
	}

	/// <summary>
	/// Builds the econ_source_f event for a gain. The itemBalance and itemAdvancement parameters
	/// map to virtual_currency_balance and virtual_currency_amount, in that order.
	/// </summary>
	private void SendEconSourceEvent(string itemUnique, int itemBalance, int itemAdvancement, string source, string action, string target = null)
	{
		UnityEngine.Debug.Log(string.Concat(new string[]
		{
			"ANALYTICS_TESTING: [ECON_SOURCE_F] source = ",
			source,
			"; action = ",
			action
		}));
		System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
		dictionary.Add("virtual_currency", itemUnique);
		dictionary.Add("virtual_currency_amount", itemAdvancement);
		dictionary.Add("virtual_currency_balance", itemBalance);
		dictionary.Add("source", source);
		dictionary.Add("action", action);
		// target is optional; a null target leaves the key out entirely.
		if (target != null)
		{
			dictionary.Add("target", target);
		}
		this.SendCustomEvent("econ_source_f", dictionary);
	}

	/// <summary>
	/// Each newline sequence of the platform is replaced by a space before the length is checked,
	/// so the 256-character limit applies to the flattened text.
	/// </summary>
	public void SendErrorMessageEvent(string errorMessage)
	{
		errorMessage = errorMessage.Replace(System.Environment.NewLine, " ");
		// A 300-character message is cut to its first 256 characters; a shorter message is sent
		// whole.
		if (errorMessage.Length > 256)
		{
			errorMessage = errorMessage.Substring(0, 256);
		}
		System.Collections.Generic.Dictionary<string, object> eventParameters = new System.Collections.Generic.Dictionary<string, object>
		{
			{
				"error",
				errorMessage
			}
		};
		this.SendCustomEvent("error_f", eventParameters);
	}

	/// <summary>
	/// Reports an in-battle action under the current battle id. It needs a StateTracker battle
	/// request and a pushed battle id; without the request it logs an error, and with no battle id
	/// it sends nothing.
	/// </summary>
	public void SendBattleInteractionEvent(eBattleInteractionType battleInteractionType, string stringParameter)
	{
		BattleRequest battleRequestInfo = NrTSingleton<StateTracker>.Instance.GetBattleRequestInfo();
		if (battleRequestInfo == null)
		{
			UnityEngine.Debug.LogError("ANALYTICS_ERROR: There is no battle request");
			return;
		}
		// An empty battle id stack skips the event without any log.
		if (this.m_battleIds.Count > 0)
		{
			System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
			dictionary.Add("battle_id", this.m_battleIds.Peek());
			// Campaign, quest and FTUE battles add battle_target from the battle identifier; PvP
			// types add the opponent id; PvE resource nodes add neither. Types not listed add no
			// battle_type at all.
			switch (battleRequestInfo.m_requestedBattleType)
			{
			case eBattleType.eBattleType_CAMPAIGN:
				dictionary.Add("battle_type", "campaign_normal");
				dictionary.Add("battle_target", battleRequestInfo.m_battleIdentifier);
				break;
			case eBattleType.eBattleType_HARD_CAMPAIGN:
				dictionary.Add("battle_type", "campaign_hard");
				dictionary.Add("battle_target", battleRequestInfo.m_battleIdentifier);
				break;
			case eBattleType.eBattleType_MATCHMAKING:
				dictionary.Add("battle_type", "matchmaking");
				dictionary.Add("battle_target_player_id", battleRequestInfo.m_opponentId.ToString());
				break;
			case eBattleType.eBattleType_PVP_PRACTICE:
				dictionary.Add("battle_type", "pvp_friendly");
				dictionary.Add("battle_target_player_id", battleRequestInfo.m_opponentId.ToString());
				break;
			case eBattleType.eBattleType_PVP_RAID:
				dictionary.Add("battle_type", "pvp_raid");
				dictionary.Add("battle_target_player_id", battleRequestInfo.m_opponentId.ToString());
				break;
			case eBattleType.eBattleType_PVP_RESOURCE_NODE:
				dictionary.Add("battle_type", "pvp_resource_node");
				dictionary.Add("battle_target_player_id", battleRequestInfo.m_opponentId.ToString());
				break;
			case eBattleType.eBattleType_PVE_RESOURCE_NODE:
				dictionary.Add("battle_type", "pve_resource_node");
				break;
			case eBattleType.eBattleType_QUEST:
				dictionary.Add("battle_type", "quest");
				dictionary.Add("battle_target", battleRequestInfo.m_battleIdentifier);
				break;
			case eBattleType.eBattleType_FTUE:
				dictionary.Add("battle_type", "ftue");
				dictionary.Add("battle_target", battleRequestInfo.m_battleIdentifier);
				break;
			}
			// Interaction types not listed leave out the action key; the event is still sent.
			switch (battleInteractionType)
			{
			case eBattleInteractionType.eBattleInteractionType_BATTLE_SPEEDUP:
				dictionary.Add("action", "speedup");
				break;
			case eBattleInteractionType.eBattleInteractionType_END_TURN:
				dictionary.Add("action", "end_turn");
				break;
			case eBattleInteractionType.eBattleInteractionType_USE_GEAR:
				dictionary.Add("action", "used_gear");
				break;
			case eBattleInteractionType.eBattleInteractionType_WAVE_CLEAR:
				dictionary.Add("action", "wave_clear");
				break;
			case eBattleInteractionType.eBattleInteractionType_AUTO_BATTLE:
				dictionary.Add("action", "autofight");
				break;
			case eBattleInteractionType.eBattleInteractionType_SOLDIER_ASSIST:
				dictionary.Add("action", "request_help");
				break;
			}
			// The target is added whether or not an action was mapped, and the turn number is read
			// from StateTracker at the moment of sending.
			dictionary.Add("target", stringParameter);
			dictionary.Add("interaction_turn", NrTSingleton<StateTracker>.Instance.GetCurrentBattleTurn());
			this.SendCustomEvent("battle_interaction_f", dictionary);
		}
	}

	/// <summary>
	/// Sends the screen enum name and the string identifier as a screenview_f event.
	/// </summary>
	public void SendScreenViewEvent(ScreenViewStruct screenView)
	{
		UnityEngine.Debug.Log(string.Concat(new string[]
		{
			"JM_ANALYTICS_T2: CurrentScreenViewType = [",
			screenView.screenViewType.ToString(),
			"],    StringParamater = [",
			screenView.stringIdentifier,
			"]"
		}));
		System.Collections.Generic.Dictionary<string, object> eventParameters = new System.Collections.Generic.Dictionary<string, object>
		{
			{
				"screen",
				screenView.screenViewType.ToString()
			},
			{
				"target",
				screenView.stringIdentifier
			}
		};
		this.SendCustomEvent("screenview_f", eventParameters);
	}

	/// <summary>
	/// Looks up the achievement by id and reports it as a quest_f event with status 0. The
	/// collected variant below sends the same event with status 1. An unknown id only logs an
	/// error.
	/// </summary>
	public void SendAchievementCompletedEvent(long id)
	{
		GAME.ACHIEVEMENT_DATA achievementByID = NrTSingleton<AchievementManager>.Instance.GetAchievementByID(id);
		if (achievementByID != null)
		{
			System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
			dictionary.Add("quest", "achievement_" + achievementByID.i64AchievementId.ToString());
			// The status is boxed as an int object before it is added.
			object questStatus = 0;
			dictionary.Add("quest_status", questStatus);
			string source = string.Empty;
			GAME.eAchievementType i8AchievementType = (GAME.eAchievementType)achievementByID.i8AchievementType;
			// Campaign achievements report a repeatable or non-repeatable source based on
			// i8IsRepeatable; daily achievements report DAILY_ACHIEVEMENT; any other type sends an
			// empty source.
			if (i8AchievementType != GAME.eAchievementType.EAT_CAMPAIGN)
			{
				if (i8AchievementType == GAME.eAchievementType.EAT_DAY)
				{
					source = "DAILY_ACHIEVEMENT";
				}
			}
			else
			{
				source = "CAMPAIGN_ACHIEVEMENT_NON_REPEATABLE";
				if (achievementByID.i8IsRepeatable != 0)
				{
					source = "CAMPAIGN_ACHIEVEMENT_REPEATABLE";
				}
			}
			dictionary.Add("source", source);
			this.SendCustomEvent("quest_f", dictionary);
		}
		else
		{
			UnityEngine.Debug.LogError("JM_ANALYTICS_ERROR: There is no achievement with the specified id");
		}
	}

	/// <summary>
	/// Same event as SendAchievementCompletedEvent, but it takes the achievement data directly and
	/// sends quest_status 1. A null argument logs the same error text as a failed lookup.
	/// </summary>
	public void SendAchievementCollectedEvent(GAME.ACHIEVEMENT_DATA achievementData)
	{
		if (achievementData != null)
		{
			System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
			dictionary.Add("quest", "achievement_" + achievementData.i64AchievementId.ToString());
			object questStatus = 1;
			dictionary.Add("quest_status", questStatus);
			string source = string.Empty;
			GAME.eAchievementType i8AchievementType = (GAME.eAchievementType)achievementData.i8AchievementType;
			if (i8AchievementType != GAME.eAchievementType.EAT_CAMPAIGN)
			{
				if (i8AchievementType == GAME.eAchievementType.EAT_DAY)
				{
					source = "DAILY_ACHIEVEMENT";
				}
			}
			else
			{
				source = "CAMPAIGN_ACHIEVEMENT_NON_REPEATABLE";
				if (achievementData.i8IsRepeatable != 0)
				{
					source = "CAMPAIGN_ACHIEVEMENT_REPEATABLE";
				}
			}
			dictionary.Add("source", source);
			this.SendCustomEvent("quest_f", dictionary);
		}
		else
		{
			UnityEngine.Debug.LogError("JM_ANALYTICS_ERROR: There is no achievement with the specified id");
		}
	}

	/// <summary>
	/// Reports contract progress as a quest_f event. The quest name is prefixed with contract_ and
	/// the state id is sent as quest_level.
	/// </summary>
	public void SendQuestProgressEvent(string questId, long i64CurrentStateID, int currentStatus)
	{
		// Convert.ToInt32 throws OverflowException when the long state id is outside the int
		// range.
		int quest_level = System.Convert.ToInt32(i64CurrentStateID);
		System.Collections.Generic.Dictionary<string, object> eventParameters = new System.Collections.Generic.Dictionary<string, object>
		{
			{
				"quest",
				"contract_" + questId
			},
			{
				"source",
				"quest"
			},
			{
				"quest_level",
				quest_level
			},
			{
				"quest_status",
				currentStatus
			}
		};
		this.SendCustomEvent("quest_f", eventParameters);
	}

	/// <summary>
	/// A guildID of -1, the default, leaves out socialgroup_id; any other value is sent as text.
	/// </summary>
	public void SendChatAnalytics(CHAT_TYPE chatType, eChatRoomType chatRoomType, int messageLength, long guildID = -1L)
	{
		System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>
		{
			{
				"social_type",
				chatType.ToString()
			},
			{
				"target",
				chatRoomType.ToString()
			}
		};
		if (guildID != -1L)
		{
			dictionary.Add("socialgroup_id", guildID.ToString());
		}
		this.SendCustomEvent("social_f", dictionary);
	}

	/// <summary>
	/// Sends the open tag for the funnel type under the top instance id, or -1 when none has been
	/// pushed.
	/// </summary>
	public void StartFunnel(eFunnelType funnelType)
	{
		UnityEngine.Debug.Log("JM_ANALYTICS: start funnel");
		long instanceId = -1L;
		this.GetInstanceID(ref instanceId);
		this.SendFunnelMessage(this.m_openFunnelSteps[(int)funnelType], instanceId);
	}

	/// <summary>
	/// Sends the step tag and then caches the step in StateTracker. DLC_COMPLETE also starts the
	/// transition to the game there, so moving that enum value in m_funnelSteps changes which step
	/// triggers it.
	/// </summary>
	public void SendFunnelStep(eFunnelStep funnelStep)
	{
		long instanceId = -1L;
		this.GetInstanceID(ref instanceId);
		this.SendFunnelMessage(this.m_funnelSteps[(int)funnelStep], instanceId);
		NrTSingleton<StateTracker>.Instance.CacheFunnelStep(funnelStep);
		if (funnelStep == eFunnelStep.eFunnelStep_DLC_COMPLETE)
		{
			NrTSingleton<StateTracker>.Instance.StartTransition(eTransition.eTransition_TO_GAME);
		}
	}

	/// <summary>
	/// Sends the close tag under the top instance id, or -1 when none has been pushed.
	/// </summary>
	public void CloseFunnel(eFunnelType funnelType)
	{
		long instanceId = -1L;
		this.GetInstanceID(ref instanceId);
		this.SendFunnelMessage(this.m_closeFunnelSteps[(int)funnelType], instanceId);
	}

	/// <summary>
	/// The string overloads send whatever tag and instance id they are given, without touching the
	/// instance stack or the tag tables.
	/// </summary>
	public void StartFunnel(string funnelOpenTag, long instanceID)
	{
		this.SendFunnelMessage(funnelOpenTag, instanceID);
	}

	public void SendFunnelStep(string funnelStepTag, long instanceID)
	{
		this.SendFunnelMessage(funnelStepTag, instanceID);
	}

	public void CloseFunnel(string funnelCloseTag, long instanceID)
	{
		this.SendFunnelMessage(funnelCloseTag, instanceID);
	}

	/// <summary>
	/// Advancement is the difference and balance is the new value: going from level 7 to level 9
	/// sends advancement 2 and balance 9 as a major nx_core progression.
	/// </summary>
	public void SendPlayerLevelUp(int currentLevel, int prevLevel)
	{
		int progressionAdvancement = currentLevel - prevLevel;
		int balance = currentLevel;
		this.SendProgressionMessage("nx_core", progressionAdvancement, balance, eProgressionValueType.eProgressionValueType_MAJOR, string.Empty);
	}

	/// <summary>
	/// Both longs are cast to int without a range check, so values past int.MaxValue wrap. From
	/// 1200 to 1500 exp it sends advancement 300 and balance 1500 as a minor progression.
	/// </summary>
	public void SendPlayerExp(long currentExp, long prevExp)
	{
		long expAdvancement = currentExp - prevExp;
		long expBalance = currentExp;
		this.SendProgressionMessage("nx_core", (int)expAdvancement, (int)expBalance, eProgressionValueType.eProgressionValueType_MINOR, string.Empty);
	}

	/// <summary>
	/// Cleared missions are a major campaign progression, and stars a minor one, both built as
	/// current minus previous.
	/// </summary>
	public void SendClearedMissions(int currentClearedMissions, int prevClearedMissions)
	{
		int progressionAdvancement = currentClearedMissions - prevClearedMissions;
		int balance = currentClearedMissions;
		this.SendProgressionMessage("campaign", progressionAdvancement, balance, eProgressionValueType.eProgressionValueType_MAJOR, string.Empty);
	}

	public void SendCampaignStars(int currentCampaignStars, int prevCampaignStars)
	{
		int progressionAdvancement = currentCampaignStars - prevCampaignStars;
		int balance = currentCampaignStars;
		this.SendProgressionMessage("campaign", progressionAdvancement, balance, eProgressionValueType.eProgressionValueType_MINOR, string.Empty);
	}

	/// <summary>
	/// The soldier progressions use target soldier_ plus the character kind; level is major, rank
	/// minor and enhancement custom.
	/// </summary>
	public void SendSoldierLevelUp(int currentSoldierLevel, int prevSoldierLevel, int charKind)
	{
		int progressionAdvancement = currentSoldierLevel - prevSoldierLevel;
		int balance = currentSoldierLevel;
		this.SendProgressionMessage("character", progressionAdvancement, balance, eProgressionValueType.eProgressionValueType_MAJOR, "soldier_" + charKind.ToString());
	}

	public void SendSoldierRankUp(int currentRank, int prevRank, int charKind)
	{
		int progressionAdvancement = currentRank - prevRank;
		int balance = currentRank;
		this.SendProgressionMessage("character", progressionAdvancement, balance, eProgressionValueType.eProgressionValueType_MINOR, "soldier_" + charKind.ToString());
	}

	public void SendSoldierEnhancement(int currentEnhancementLevel, int prevEnhancementLevel, int charKind)
	{
		int progressionAdvancement = currentEnhancementLevel - prevEnhancementLevel;
		int balance = currentEnhancementLevel;
		this.SendProgressionMessage("character", progressionAdvancement, balance, eProgressionValueType.eProgressionValueType_CUSTOM, "soldier_" + charKind.ToString());
	}

	/// <summary>
	/// Reports a starting grant of a resource. The balance is the current inventory count, so it
	/// already includes the grant, and an amount of zero or less sends nothing.
	/// </summary>
	public void SendInitialAllocationEconEvent(int itemUnique, int amount)
	{
		if (this.IsResource(itemUnique))
		{
			int itemCnt = NkUserInventory.instance.GetItemCnt(itemUnique);
			int itemAdvancement = amount;
			if (itemAdvancement > 0)
			{
				this.SendEconSourceEvent(itemUnique.ToString(), itemCnt, itemAdvancement, "system", "initial_allocation", null);
			}
		}
	}

	/// <summary>
	/// Reports the loaded amount as the balance with advancement 0. There is no positive-amount
	/// check, so a zero balance is still sent.
	/// </summary>
	public void SendInitialLoad(int itemUnique, int amount)
	{
		if (this.IsResource(itemUnique))
		{
			int itemBalance = amount;
			int itemAdvancement = 0;
			this.SendEconSourceEvent(itemUnique.ToString(), itemBalance, itemAdvancement, "system", "initial_load", null);
		}
	}

	/// <summary>
	/// Reports a battle reward of a resource, with action and target chosen by battle type. Only
	/// campaign, hard campaign and FTUE battles are accepted; any other type logs an error and
	/// returns before the resource check.
	/// </summary>
	public void SendBattleEconEvent(int itemUnique, int amount)
	{
		BattleRequest battleRequestInfo = NrTSingleton<StateTracker>.Instance.GetBattleRequestInfo();
		string action = "undefined_battle";
		string target = "undefine_mission";
		switch (battleRequestInfo.m_requestedBattleType)
		{
		case eBattleType.eBattleType_CAMPAIGN:
			action = "campaign_normal_reward";
			target = battleRequestInfo.m_battleIdentifier;
			break;
		case eBattleType.eBattleType_HARD_CAMPAIGN:
			action = "campaign_hard_reward";
			target = battleRequestInfo.m_battleIdentifier;
			break;
		case eBattleType.eBattleType_FTUE:
			action = "ftue";
			target = string.Empty;
			break;
		default:
			UnityEngine.Debug.LogError("ANALYTICS_ERROR: SendBattleEconEvent has an invalid battleType");
			return;
		}
		// The balance adds the reward to StateTracker's cached amount: 100 cached and a reward of
		// 25 give balance 125 and advancement 25. This pattern is used here and in the sim, daily
		// achievement, achievement, IAP, raid, warehouse, daily login and mail reward methods.
		if (this.IsResource(itemUnique))
		{
			int amountFromCache = NrTSingleton<StateTracker>.Instance.GetAmountFromCache(itemUnique);
			int rewardAmount = amount;
			int itemAdvancement = rewardAmount;
			int itemBalance = amountFromCache + rewardAmount;
			if (itemAdvancement > 0)
			{
				this.SendEconSourceEvent(itemUnique.ToString(), itemBalance, itemAdvancement, "campaign", action, target);
			}
		}
	}

	/// <summary>
	/// Reports shards gained from a campaign battle. Shards are keyed as shard_ plus the soldier's
	/// character kind, which is found from characterId through the person info returned by
	/// GetCharPersonInfo(1).
	/// </summary>
	public void SendBattleShardEconEvent(int characterId, int amount)
	{
		if (amount > 0)
		{
			// Nothing is sent when the person has no soldier of that kind.
			NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			NkSoldierInfo soldierInfoFromCharKind = charPersonInfo.GetSoldierInfoFromCharKind(characterId);
			if (soldierInfoFromCharKind != null)
			{
				BattleRequest battleRequestInfo = NrTSingleton<StateTracker>.Instance.GetBattleRequestInfo();
				string action = "undefined_battle";
				string target = "undefined_mission";
				// FTUE is rejected here, unlike in SendBattleEconEvent: only the two campaign
				// types pass.
				switch (battleRequestInfo.m_requestedBattleType)
				{
				case eBattleType.eBattleType_CAMPAIGN:
					action = "campaign_normal_reward";
					target = battleRequestInfo.m_battleIdentifier;
					break;
				case eBattleType.eBattleType_HARD_CAMPAIGN:
					action = "campaign_hard_reward";
					target = battleRequestInfo.m_battleIdentifier;
					break;
				default:
					UnityEngine.Debug.LogError("ANALYTICS_ERROR: SendBattleShardEconEvent has an invalid battleType");
					return;
				}
				// The shard balance adds the gain to StateTracker's cached shard amount for the
				// character kind.
				int balance = NrTSingleton<StateTracker>.Instance.GetShardAmountFromCache(soldierInfoFromCharKind.GetCharKind()) + amount;
				int charKind2 = soldierInfoFromCharKind.GetCharKind();
				this.SendEconSourceEvent("shard_" + charKind2.ToString(), balance, amount, "campaign", action, target);
			}
		}
	}

	/// <summary>
	/// Simulated battle rewards use the cache-plus-reward balance, with source simulation and the
	/// mission identifier as target.
	/// </summary>
	public void SendSimBattleEconEvent(int itemUnique, int amount, string missionIdentifier)
	{
		if (this.IsResource(itemUnique))
		{
			int amountFromCache = NrTSingleton<StateTracker>.Instance.GetAmountFromCache(itemUnique);
			int rewardAmount = amount;
			int itemAdvancement = rewardAmount;
			int itemBalance = amountFromCache + rewardAmount;
			// For this one item id the reported balance is lowered by one after adding the reward.
			if (itemUnique == 8675309)
			{
				itemBalance--;
			}
			if (itemAdvancement > 0)
			{
				this.SendEconSourceEvent(itemUnique.ToString(), itemBalance, itemAdvancement, "simulation", "campaign_sim_reward", missionIdentifier);
			}
		}
	}

	/// <summary>
	/// Shard counterpart of SendSimBattleEconEvent; it uses the cache-plus-amount shard balance.
	/// </summary>
	public void SendSimBattleShardEconEvent(int characterId, int amount, string missionIdentifier)
	{
		if (amount > 0)
		{
			NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			NkSoldierInfo soldierInfoFromCharKind = charPersonInfo.GetSoldierInfoFromCharKind(characterId);
			if (soldierInfoFromCharKind != null)
			{
				int balance = NrTSingleton<StateTracker>.Instance.GetShardAmountFromCache(soldierInfoFromCharKind.GetCharKind()) + amount;
				int charKind = soldierInfoFromCharKind.GetCharKind();
				this.SendEconSourceEvent("shard_" + charKind.ToString(), balance, amount, "simulation", "campaign_sim_reward", missionIdentifier);
			}
		}
	}

	/// <summary>
	/// Level-up rewards read the current inventory count as the balance instead of the cache, as
	/// the initial allocation, black market and quest methods also do.
	/// </summary>
	public void SendLevelUpEconEvent(int itemUnique, int amount)
	{
		if (this.IsResource(itemUnique))
		{
			int itemCnt = NkUserInventory.instance.GetItemCnt(itemUnique);
			int itemAdvancement = amount;
			if (itemAdvancement > 0)
			{
				this.SendEconSourceEvent(itemUnique.ToString(), itemCnt, itemAdvancement, "level_up", "level_up_player", null);
			}
		}
	}

	/// <summary>
	/// The shard balance here is the soldier's current GetShards value rather than the cached
	/// amount plus the gain; the black market and quest shard methods do the same.
	/// </summary>
	public void SendLevelUpShardEconEvent(int characterId, int amount)
	{
		if (amount > 0)
		{
			NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			NkSoldierInfo soldierInfoFromCharKind = charPersonInfo.GetSoldierInfoFromCharKind(characterId);
			if (soldierInfoFromCharKind != null)
			{
				int shards = soldierInfoFromCharKind.GetShards();
				int charKind = soldierInfoFromCharKind.GetCharKind();
				this.SendEconSourceEvent("shard_" + charKind.ToString(), shards, amount, "level_up", "level_up_player", null);
			}
		}
	}

	/// <summary>
	/// The gacha identifier becomes the target of the black market reward event.
	/// </summary>
	public void SendBlackMarketEconEvent(int itemUnique, int amount, string gachaIdentifier)
	{
		if (this.IsResource(itemUnique))
		{
			int itemCnt = NkUserInventory.instance.GetItemCnt(itemUnique);
			int itemAdvancement = amount;
			if (itemAdvancement > 0)
			{
				this.SendEconSourceEvent(itemUnique.ToString(), itemCnt, itemAdvancement, "black_market", "open_black_market_crate", gachaIdentifier);
			}
		}
	}

	public void SendBlackMarketShardEconEvent(int characterId, int amount, string gachaIdentifier)
	{
		if (amount > 0)
		{
			NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			NkSoldierInfo soldierInfoFromCharKind = charPersonInfo.GetSoldierInfoFromCharKind(characterId);
			if (soldierInfoFromCharKind != null)
			{
				int shards = soldierInfoFromCharKind.GetShards();
				int charKind = soldierInfoFromCharKind.GetCharKind();
				this.SendEconSourceEvent("shard_" + charKind.ToString(), shards, amount, "black_market", "open_black_market_crate", gachaIdentifier);
			}
		}
	}

	/// <summary>
	/// The achievement identifier is sent with an achievement_ prefix, matching the quest names
	/// used by the achievement quest events.
	/// </summary>
	public void SendDailyAchievementEconEvent(int itemUnique, int amount, string achievementIdentifier)
	{
		if (this.IsResource(itemUnique))
		{
			int amountFromCache = NrTSingleton<StateTracker>.Instance.GetAmountFromCache(itemUnique);
			int rewardAmount = amount;
			int itemAdvancement = rewardAmount;
			int itemBalance = amountFromCache + rewardAmount;
			if (itemAdvancement > 0)
			{
				this.SendEconSourceEvent(itemUnique.ToString(), itemBalance, itemAdvancement, "daily_achievements", "complete_daily_achievement", "achievement_" + achievementIdentifier);
			}
		}
	}

	public void SendDailyAchievementShardEconEvent(int characterId, int amount, string achievementIdentifier)
	{
		if (amount > 0)
		{
			NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			NkSoldierInfo soldierInfoFromCharKind = charPersonInfo.GetSoldierInfoFromCharKind(characterId);
			if (soldierInfoFromCharKind != null)
			{
				int balance = NrTSingleton<StateTracker>.Instance.GetShardAmountFromCache(soldierInfoFromCharKind.GetCharKind()) + amount;
				int charKind = soldierInfoFromCharKind.GetCharKind();
				this.SendEconSourceEvent("shard_" + charKind.ToString(), balance, amount, "daily_achievements", "complete_daily_achievement", "achievement_" + achievementIdentifier);
			}
		}
	}

	public void SendAchievementEconEvent(int itemUnique, int amount, string achievementIdentifier)
	{
		if (this.IsResource(itemUnique))
		{
			int amountFromCache = NrTSingleton<StateTracker>.Instance.GetAmountFromCache(itemUnique);
			int rewardAmount = amount;
			int itemAdvancement = rewardAmount;
			int itemBalance = amountFromCache + rewardAmount;
			if (itemAdvancement > 0)
			{
				this.SendEconSourceEvent(itemUnique.ToString(), itemBalance, itemAdvancement, "achievement", "complete_achievement", "achievement_" + achievementIdentifier);
			}
		}
	}

	public void SendAchievementShardEconEvent(int characterId, int amount, string achievementIdentifier)
	{
		if (amount > 0)
		{
			NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			NkSoldierInfo soldierInfoFromCharKind = charPersonInfo.GetSoldierInfoFromCharKind(characterId);
			if (soldierInfoFromCharKind != null)
			{
				int balance = NrTSingleton<StateTracker>.Instance.GetShardAmountFromCache(soldierInfoFromCharKind.GetCharKind()) + amount;
				int charKind = soldierInfoFromCharKind.GetCharKind();
				this.SendEconSourceEvent("shard_" + charKind.ToString(), balance, amount, "achievement", "complete_achievement", "achievement_" + achievementIdentifier);
			}
		}
	}

	/// <summary>
	/// Source, action and target all come from the caller, so this one method covers any IAP reward
	/// path.
	/// </summary>
	public void SendIAPEconEvent(int itemUnique, int amount, string identifier, string action, string source)
	{
		if (this.IsResource(itemUnique))
		{
			int amountFromCache = NrTSingleton<StateTracker>.Instance.GetAmountFromCache(itemUnique);
			int rewardAmount = amount;
			int itemAdvancement = rewardAmount;
			int itemBalance = amountFromCache + rewardAmount;
			if (itemAdvancement > 0)
			{
				this.SendEconSourceEvent(itemUnique.ToString(), itemBalance, itemAdvancement, source, action, identifier);
			}
		}
	}

	public void SendIAPShardEconEvent(int characterId, int amount, string identifier, string action, string source)
	{
		if (amount > 0)
		{
			NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			NkSoldierInfo soldierInfoFromCharKind = charPersonInfo.GetSoldierInfoFromCharKind(characterId);
			if (soldierInfoFromCharKind != null)
			{
				int balance = NrTSingleton<StateTracker>.Instance.GetShardAmountFromCache(soldierInfoFromCharKind.GetCharKind()) + amount;
				int charKind = soldierInfoFromCharKind.GetCharKind();
				this.SendEconSourceEvent("shard_" + charKind.ToString(), balance, amount, source, action, identifier);
			}
		}
	}

	/// <summary>
	/// The quest identifier is sent with a contract_ prefix, matching SendQuestProgressEvent.
	/// </summary>
	public void SendQuestEconEvent(int itemUnique, int amount, string questIdentifier)
	{
		if (this.IsResource(itemUnique))
		{
			int itemCnt = NkUserInventory.instance.GetItemCnt(itemUnique);
			int itemAdvancement = amount;
			if (itemAdvancement > 0)
			{
				this.SendEconSourceEvent(itemUnique.ToString(), itemCnt, itemAdvancement, "quest", "progress_quest", "contract_" + questIdentifier);
			}
		}
	}

	public void SendQuestShardEconEvent(int characterId, int amount, string questIdentifier)
	{
		if (amount > 0)
		{
			NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			NkSoldierInfo soldierInfoFromCharKind = charPersonInfo.GetSoldierInfoFromCharKind(characterId);
			if (soldierInfoFromCharKind != null)
			{
				int shards = soldierInfoFromCharKind.GetShards();
				int charKind = soldierInfoFromCharKind.GetCharKind();
				this.SendEconSourceEvent("shard_" + charKind.ToString(), shards, amount, "quest", "progress_quest", "contract_" + questIdentifier);
			}
		}
	}

	/// <summary>
	/// Raid rewards are reported with source district and action raid, and no target.
	/// </summary>
	public void SendPVPRaidEconEvent(int itemUnique, int amount)
	{
		if (this.IsResource(itemUnique))
		{
			int amountFromCache = NrTSingleton<StateTracker>.Instance.GetAmountFromCache(itemUnique);
			int rewardAmount = amount;
			int itemAdvancement = rewardAmount;
			int itemBalance = amountFromCache + rewardAmount;
			if (itemAdvancement > 0)
			{
				this.SendEconSourceEvent(itemUnique.ToString(), itemBalance, itemAdvancement, "district", "raid", null);
			}
		}
	}

	/// <summary>
	/// Exchange and collect share the warehouse source and differ only in action.
	/// </summary>
	public void SendWarehouseExchangeEconEvent(int itemUnique, int amount)
	{
		if (this.IsResource(itemUnique))
		{
			int amountFromCache = NrTSingleton<StateTracker>.Instance.GetAmountFromCache(itemUnique);
			int rewardAmount = amount;
			int itemAdvancement = rewardAmount;
			int itemBalance = amountFromCache + rewardAmount;
			if (itemAdvancement > 0)
			{
				this.SendEconSourceEvent(itemUnique.ToString(), itemBalance, itemAdvancement, "warehouse", "convert_resources", null);
			}
		}
	}

	public void SendWarehouseCollectEconEvent(int itemUnique, int amount)
	{
		if (this.IsResource(itemUnique))
		{
			int amountFromCache = NrTSingleton<StateTracker>.Instance.GetAmountFromCache(itemUnique);
			int rewardAmount = amount;
			int itemAdvancement = rewardAmount;
			int itemBalance = amountFromCache + rewardAmount;
			if (itemAdvancement > 0)
			{
				this.SendEconSourceEvent(itemUnique.ToString(), itemBalance, itemAdvancement, "warehouse", "collect_resources", null);
			}
		}
	}

	/// <summary>
	/// Daily login rewards use source reward and action daily_reward; the shard variant below
	/// reports the same pair.
	/// </summary>
	public void SendDailyLoginEconEvent(int itemUnique, int amount)
	{
		if (this.IsResource(itemUnique))
		{
			int amountFromCache = NrTSingleton<StateTracker>.Instance.GetAmountFromCache(itemUnique);
			int rewardAmount = amount;
			int itemAdvancement = rewardAmount;
			int itemBalance = amountFromCache + rewardAmount;
			if (itemAdvancement > 0)
			{
				this.SendEconSourceEvent(itemUnique.ToString(), itemBalance, itemAdvancement, "reward", "daily_reward", null);
			}
		}
	}

	public void SendDailyLoginShardEconEvent(int characterId, int amount)
	{
		if (amount > 0)
		{
			NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			NkSoldierInfo soldierInfoFromCharKind = charPersonInfo.GetSoldierInfoFromCharKind(characterId);
			if (soldierInfoFromCharKind != null)
			{
				int balance = NrTSingleton<StateTracker>.Instance.GetShardAmountFromCache(soldierInfoFromCharKind.GetCharKind()) + amount;
				int charKind = soldierInfoFromCharKind.GetCharKind();
				this.SendEconSourceEvent("shard_" + charKind.ToString(), balance, amount, "reward", "daily_reward", null);
			}
		}
	}

	/// <summary>
	/// The mail type is passed through as the action.
	/// </summary>
	public void SendMailEconEvent(int itemUnique, int amount, string mailType)
	{
		if (this.IsResource(itemUnique))
		{
			int amountFromCache = NrTSingleton<StateTracker>.Instance.GetAmountFromCache(itemUnique);
			int rewardAmount = amount;
			int itemAdvancement = rewardAmount;
			int itemBalance = amountFromCache + rewardAmount;
			if (itemAdvancement > 0)
			{
				this.SendEconSourceEvent(itemUnique.ToString(), itemBalance, itemAdvancement, "mail", mailType, null);
			}
		}
	}

	public void SendMailShardEconEvent(int characterId, int amount, string mailType)
	{
		if (amount > 0)
		{
			NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			NkSoldierInfo soldierInfoFromCharKind = charPersonInfo.GetSoldierInfoFromCharKind(characterId);
			if (soldierInfoFromCharKind != null)
			{
				int balance = NrTSingleton<StateTracker>.Instance.GetShardAmountFromCache(soldierInfoFromCharKind.GetCharKind()) + amount;
				int charKind = soldierInfoFromCharKind.GetCharKind();
				this.SendEconSourceEvent("shard_" + charKind.ToString(), balance, amount, "mail", mailType, null);
			}
		}
	}

	/// <summary>
	/// Reports one purchase to both NxSignal and Adjust. The price is the required currency times
	/// 0.01 in USD: 499 becomes 4.99.
	/// </summary>
	public void SendIAPPurchaseEvent(PurchaseRequest purchaseRequest, string receiptId, string storeId)
	{
		// The NxSignal revenue call receives the price as text from float.ToString, while Adjust
		// below receives a double built from the same amount.
		float price = (float)purchaseRequest.m_currencyRequiredForPurchase * 0.01f;
		Cyletix.NxSignal.reportRevenueEvent(purchaseRequest.m_purchaseTarget, price.ToString(), "USD", receiptId, storeId, "currency", new System.Collections.Generic.Dictionary<string, object>());
		string eventToken = string.Empty;
		eventToken = "ADJUST_PURCHASE_EVENT_TOKEN";
		com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(eventToken);
		adjustEvent.setRevenue((double)purchaseRequest.m_currencyRequiredForPurchase * 0.01, "USD");
		com.adjust.sdk.Adjust.trackEvent(adjustEvent);
	}

	/// <summary>
	/// Sends one equip_f event per occupied squad slot, with the dictionary key as the slot number
	/// and the soldier's level, rank, enhancement and fight power.
	/// </summary>
	public void SendSquadEquip(System.Collections.Generic.Dictionary<int, NkSoldierInfo> squadMap, GAME.eSQUAD_TYPE squadType)
	{
		UnityEngine.Debug.Log("ANALYTICS_TESTING: [EQUIP_F] inventoryType = squad, inventoryType = " + squadType.ToString());
		System.Collections.Generic.Dictionary<int, NkSoldierInfo>.Enumerator enumerator = squadMap.GetEnumerator();
		{
			while (enumerator.MoveNext())
			{
				System.Collections.Generic.KeyValuePair<int, NkSoldierInfo> current = enumerator.Current;
				NkSoldierInfo value = current.Value;
				// Slots with a null soldier or a soldier id of zero or less are skipped.
				if (value != null)
				{
					if (value.GetSolID() > 0L)
					{
						System.Collections.Generic.Dictionary<string, object> eventParameters = new System.Collections.Generic.Dictionary<string, object>
						{
							{
								"target",
								"soldier_" + value.GetCharKind().ToString()
							},
							{
								"inventory_type",
								"squad"
							},
							{
								"inventory",
								squadType.ToString()
							},
							{
								"inventory_slot",
								current.Key
							},
							{
								"c_character_level",
								value.GetLevel()
							},
							{
								"c_character_rank",
								value.GetRank()
							},
							{
								"c_character_enhance",
								value.GetEnhanceLevel()
							},
							{
								"c_character_sp",
								value.GetFightPower()
							}
						};
						this.SendCustomEvent("equip_f", eventParameters);
					}
				}
			}
		}
	}

	/// <summary>
	/// Reports a patch equipped on a character, using the patch id as target and the character kind
	/// as the inventory.
	/// </summary>
	public void SendPatchEquipMessage(int i32PatchUnique, int charKind)
	{
		UnityEngine.Debug.Log("ANALYTICS_TESTING: [EQUIP_F] inventoryType = character_patches");
		System.Collections.Generic.Dictionary<string, object> eventParameters = new System.Collections.Generic.Dictionary<string, object>
		{
			{
				"target",
				i32PatchUnique.ToString()
			},
			{
				"inventory_type",
				"character_patches"
			},
			{
				"inventory",
				charKind.ToString()
			}
		};
		this.SendCustomEvent("equip_f", eventParameters);
	}

	/// <summary>
	/// Reports the user's own soldier's three battle gear slots as slots 1 to 3. A slot is reported
	/// only when its item id is positive.
	/// </summary>
	private void SendGearEquipMessages()
	{
		NrCharUser nrCharUser = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
		NrPersonInfoBase personInfo = nrCharUser.GetPersonInfo();
		NkSoldierInfo soldierInfoFromSolID = personInfo.GetSoldierInfoFromSolID(personInfo.GetBasicInfo().m_nSolID);
		UnityEngine.Debug.Log("ANALYTICS_TESTING: [EQUIP_F] inventoryType = gear");
		GAME.ITEM equipItem = soldierInfoFromSolID.GetEquipItem(GAME.ePART.ePART_BATTLE_ITEM_0);
		if (equipItem.m_nItemID > 0L)
		{
			System.Collections.Generic.Dictionary<string, object> eventParameters = new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"target",
					equipItem.m_nItemUnique.ToString()
				},
				{
					"inventory_type",
					"gear"
				},
				{
					"inventory",
					"battle_gear"
				},
				{
					"inventory_slot",
					1
				}
			};
			this.SendCustomEvent("equip_f", eventParameters);
		}
		GAME.ITEM equipItem2 = soldierInfoFromSolID.GetEquipItem(GAME.ePART.ePART_BATTLE_ITEM_1);
		if (equipItem2.m_nItemID > 0L)
		{
			System.Collections.Generic.Dictionary<string, object> eventParameters2 = new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"target",
					equipItem2.m_nItemUnique.ToString()
				},
				{
					"inventory_type",
					"gear"
				},
				{
					"inventory",
					"battle_gear"
				},
				{
					"inventory_slot",
					2
				}
			};
			this.SendCustomEvent("equip_f", eventParameters2);
		}
		GAME.ITEM equipItem3 = soldierInfoFromSolID.GetEquipItem(GAME.ePART.ePART_BATTLE_ITEM_2);
		if (equipItem3.m_nItemID > 0L)
		{
			System.Collections.Generic.Dictionary<string, object> eventParameters3 = new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"target",
					equipItem3.m_nItemUnique.ToString()
				},
				{
					"inventory_type",
					"gear"
				},
				{
					"inventory",
					"battle_gear"
				},
				{
					"inventory_slot",
					3
				}
			};
			this.SendCustomEvent("equip_f", eventParameters3);
		}
	}

	/// <summary>
	/// Reports the squad chosen for the current battle request. It returns early when there is no
	/// request, or when the squad type is the COUNT value, which marks no valid selection.
	/// </summary>
	private void SendSquadEquipMessages()
	{
		BattleRequest battleRequestInfo = NrTSingleton<StateTracker>.Instance.GetBattleRequestInfo();
		if (battleRequestInfo == null)
		{
			UnityEngine.Debug.LogError("ANALYTICS_ERROR: There is no battle request");
			return;
		}
		GAME.eSQUAD_TYPE selectedSquadType = battleRequestInfo.m_selectedSquadType;
		if (selectedSquadType == GAME.eSQUAD_TYPE.eSQUAD_TYPE_COUNT)
		{
			UnityEngine.Debug.LogError("ANALYTICS_ERROR: Three is not valid squad selected");
			return;
		}
		this.SendSquadEquip(battleRequestInfo.m_squadMap, battleRequestInfo.m_selectedSquadType);
	}

	/// <summary>
	/// Reports the squad in the resource node battle type's map as a depot squad; SendBattleResults
	/// calls it after a won resource node battle.
	/// </summary>
	private void SendDepotSquadEquip(System.Collections.Generic.Dictionary<int, NkSoldierInfo> squadMap)
	{
		this.SendSquadEquip(squadMap, GAME.eSQUAD_TYPE.eSQUAD_TYPE_DEPOT_BATTLE);
	}

	/// <summary>
	/// The battle start sequence. Squad and gear equip events are sent first, then
	/// SendBattleStartMessages pushes the battle id and sends battle_f, and only then are resources
	/// and shards cached in StateTracker, which the reward methods read back through
	/// GetAmountFromCache and GetShardAmountFromCache.
	/// </summary>
	public void SendSquadAndBattleStartEvent()
	{
		this.SendSquadEquipMessages();
		this.SendGearEquipMessages();
		this.SendBattleStartMessages();
		NrTSingleton<StateTracker>.Instance.CacheResources();
		NrTSingleton<StateTracker>.Instance.CacheShards();
	}

	private void SendBattleStartMessages()
	{
		// The id is pushed before the battle type is checked, so it stays on the stack even when
		// the method returns early below.
		NrTSingleton<Analytics>.Instance.PushBattleID(NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().m_PersonID);
		BattleRequest battleRequestInfo = NrTSingleton<StateTracker>.Instance.GetBattleRequestInfo();
		// A battle type of COUNT is treated as invalid, and no battle_f event is sent.
		if (battleRequestInfo.m_requestedBattleType == eBattleType.eBattleType_COUNT)
		{
			UnityEngine.Debug.LogError("ANALYTICS_ERROR: Start Battle Message does not have a valid request type");
			return;
		}
		UnityEngine.Debug.Log("ANALYTICS_TESTING: [BATTLE_F] battleType = " + battleRequestInfo.m_requestedBattleType);
		System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
		dictionary.Add("battle_id", this.m_battleIds.Peek());
		// The building tracking info adds sphere and position fields for every type except
		// matchmaking and FTUE, and only when its m_valid flag is set.
		BuildingTrakingInfo buildingTrakingInfo = NrTSingleton<StateTracker>.Instance.GetBuildingTrakingInfo();
		switch (battleRequestInfo.m_requestedBattleType)
		{
		case eBattleType.eBattleType_CAMPAIGN:
			dictionary.Add("battle_type", "campaign_normal");
			dictionary.Add("battle_target", battleRequestInfo.m_battleIdentifier);
			// The item id read for c_energy_balance depends on the type: campaign, hard campaign,
			// quest and FTUE read 1337973, and the PvP and resource node types read 1337979.
			dictionary.Add("c_energy_balance", NkUserInventory.instance.GetItemCnt(1337973));
			if (buildingTrakingInfo.m_valid)
			{
				// Being inside the influence area is sent as 1, and being outside as 0.
				dictionary.Add("c_in_sphere", (!buildingTrakingInfo.m_inInfluence) ? 0 : 1);
				dictionary.Add("c_target_x_pos", (int)buildingTrakingInfo.m_buildingPosition.x);
				// The world z coordinate is sent as c_target_y_pos, and both coordinates are
				// truncated to int: x 12.7 becomes 12.
				dictionary.Add("c_target_y_pos", (int)buildingTrakingInfo.m_buildingPosition.z);
			}
			else
			{
				UnityEngine.Debug.LogError("ANALYTICS_WARNING: DO not have valid building info to send");
			}
			break;
		case eBattleType.eBattleType_HARD_CAMPAIGN:
			dictionary.Add("battle_type", "campaign_hard");
			dictionary.Add("battle_target", battleRequestInfo.m_battleIdentifier);
			dictionary.Add("c_energy_balance", NkUserInventory.instance.GetItemCnt(1337973));
			if (buildingTrakingInfo.m_valid)
			{
				dictionary.Add("c_in_sphere", (!buildingTrakingInfo.m_inInfluence) ? 0 : 1);
				dictionary.Add("c_target_x_pos", (int)buildingTrakingInfo.m_buildingPosition.x);
				dictionary.Add("c_target_y_pos", (int)buildingTrakingInfo.m_buildingPosition.z);
			}
			else
			{
				UnityEngine.Debug.LogError("ANALYTICS_WARNING: DO not have valid building info to send");
			}
			break;
		// Matchmaking sends no building fields, so an invalid tracking info logs nothing here.
		case eBattleType.eBattleType_MATCHMAKING:
			dictionary.Add("battle_type", "matchmaking");
			dictionary.Add("battle_target_player_id", battleRequestInfo.m_opponentId.ToString());
			dictionary.Add("c_energy_balance", NkUserInventory.instance.GetItemCnt(1337979));
			break;
		case eBattleType.eBattleType_PVP_PRACTICE:
			dictionary.Add("battle_type", "pvp_friendly");
			dictionary.Add("battle_target_player_id", battleRequestInfo.m_opponentId.ToString());
			dictionary.Add("c_energy_balance", NkUserInventory.instance.GetItemCnt(1337979));
			if (buildingTrakingInfo.m_valid)
			{
				dictionary.Add("c_in_sphere", (!buildingTrakingInfo.m_inInfluence) ? 0 : 1);
				dictionary.Add("c_target_x_pos", (int)buildingTrakingInfo.m_buildingPosition.x);
				dictionary.Add("c_target_y_pos", (int)buildingTrakingInfo.m_buildingPosition.z);
			}
			else
			{
				UnityEngine.Debug.LogError("ANALYTICS_WARNING: DO not have valid building info to send");
			}
			break;
		case eBattleType.eBattleType_PVP_RAID:
			dictionary.Add("battle_type", "pvp_raid");
			dictionary.Add("battle_target_player_id", battleRequestInfo.m_opponentId.ToString());
			dictionary.Add("c_energy_balance", NkUserInventory.instance.GetItemCnt(1337979));
			if (buildingTrakingInfo.m_valid)
			{
				dictionary.Add("c_in_sphere", (!buildingTrakingInfo.m_inInfluence) ? 0 : 1);
				dictionary.Add("c_target_x_pos", (int)buildingTrakingInfo.m_buildingPosition.x);
				dictionary.Add("c_target_y_pos", (int)buildingTrakingInfo.m_buildingPosition.z);
			}
			else
			{
				UnityEngine.Debug.LogError("ANALYTICS_WARNING: DO not have valid building info to send");
			}
			break;
		case eBattleType.eBattleType_PVP_RESOURCE_NODE:
			dictionary.Add("battle_type", "pvp_resource_node");
			dictionary.Add("battle_target_player_id", battleRequestInfo.m_opponentId.ToString());
			dictionary.Add("c_energy_balance", NkUserInventory.instance.GetItemCnt(1337979));
			if (buildingTrakingInfo.m_valid)
			{
				dictionary.Add("c_in_sphere", (!buildingTrakingInfo.m_inInfluence) ? 0 : 1);
				dictionary.Add("c_target_x_pos", (int)buildingTrakingInfo.m_buildingPosition.x);
				dictionary.Add("c_target_y_pos", (int)buildingTrakingInfo.m_buildingPosition.z);
			}
			else
			{
				UnityEngine.Debug.LogError("ANALYTICS_WARNING: DO not have valid building info to send");
			}
			break;
		case eBattleType.eBattleType_PVE_RESOURCE_NODE:
			dictionary.Add("battle_type", "pve_resource_node");
			dictionary.Add("c_energy_balance", NkUserInventory.instance.GetItemCnt(1337979));
			if (buildingTrakingInfo.m_valid)
			{
				dictionary.Add("c_in_sphere", (!buildingTrakingInfo.m_inInfluence) ? 0 : 1);
				dictionary.Add("c_target_x_pos", (int)buildingTrakingInfo.m_buildingPosition.x);
				dictionary.Add("c_target_y_pos", (int)buildingTrakingInfo.m_buildingPosition.z);
			}
			else
			{
				UnityEngine.Debug.LogError("ANALYTICS_WARNING: DO not have valid building info to send");
			}
			break;
		case eBattleType.eBattleType_QUEST:
			dictionary.Add("battle_type", "quest");
			dictionary.Add("battle_target", battleRequestInfo.m_battleIdentifier);
			dictionary.Add("c_energy_balance", NkUserInventory.instance.GetItemCnt(1337973));
			if (buildingTrakingInfo.m_valid)
			{
				dictionary.Add("c_in_sphere", (!buildingTrakingInfo.m_inInfluence) ? 0 : 1);
				dictionary.Add("c_target_x_pos", (int)buildingTrakingInfo.m_buildingPosition.x);
				dictionary.Add("c_target_y_pos", (int)buildingTrakingInfo.m_buildingPosition.z);
			}
			else
			{
				UnityEngine.Debug.LogError("ANALYTICS_WARNING: DO not have valid building info to send");
			}
			break;
		case eBattleType.eBattleType_FTUE:
			dictionary.Add("battle_type", "ftue");
			dictionary.Add("battle_target", battleRequestInfo.m_battleIdentifier);
			dictionary.Add("c_energy_balance", NkUserInventory.instance.GetItemCnt(1337973));
			break;
		}
		this.SendCustomEvent("battle_f", dictionary);
	}

	/// <summary>
	/// Sends battle_result_f under the battle id pushed at battle start. It also sends follow-up
	/// activity events and sets flags in StateTracker, depending on the battle type.
	/// </summary>
	public void SendBattleResults(bool isVictory, int numOfBattleResultStars, float battleTime, int generatedAP, int usedAP, int turnsTaken)
	{
		// Any battle shorter than one second truncates to 0 and is logged, but still reported.
		if ((int)battleTime == 0)
		{
			UnityEngine.Debug.LogError("ANALYTICS ERROR: THIS SHOULD NEVER HAPPEN");
		}
		BattleRequest battleRequestInfo = NrTSingleton<StateTracker>.Instance.GetBattleRequestInfo();
		if (battleRequestInfo == null)
		{
			UnityEngine.Debug.LogError("ANALYTICS_ERROR: There was an invalid battle request at the point of sending battle results");
			return;
		}
		// The result is 1 for a win and 0 for a loss, and -1 for a loss after a retreat.
		int battleResult = (!isVictory) ? 0 : 1;
		// PopBattleRetreat is called before !isVictory is checked, so the retreat flag is consumed
		// even after a win. A retreat after a loss also resets the stars to 0.
		if (NrTSingleton<StateTracker>.Instance.PopBattleRetreat() && !isVictory)
		{
			battleResult = -1;
			numOfBattleResultStars = 0;
		}
		// This check runs after the retreat flag is popped, so an invalid type still consumes that
		// flag.
		if (battleRequestInfo.m_requestedBattleType == eBattleType.eBattleType_COUNT)
		{
			UnityEngine.Debug.LogError("ANALYTICS_ERROR: There was an invalid battle type at the point of sending battle results");
			return;
		}
		UnityEngine.Debug.Log("ANALYTICS_TESTING: [BATTLE_RESULT_F] battleType = " + battleRequestInfo.m_requestedBattleType);
		System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
		// Peek throws when no battle id was pushed; the id pushed in SendBattleStartMessages is
		// the one read here.
		dictionary.Add("battle_id", this.m_battleIds.Peek());
		dictionary.Add("result_is_win", battleResult);
		// The duration is the battle time truncated to whole seconds.
		dictionary.Add("result_duration", (int)battleTime);
		dictionary.Add("player_major_rating", battleRequestInfo.m_playerMajorRating);
		dictionary.Add("player_minor_rating", battleRequestInfo.m_playerMinorRating);
		dictionary.Add("c_ap_generated", generatedAP);
		dictionary.Add("c_ap_spent", usedAP);
		dictionary.Add("c_turns_taken", turnsTaken);
		switch (battleRequestInfo.m_requestedBattleType)
		{
		case eBattleType.eBattleType_CAMPAIGN:
			dictionary.Add("battle_type", "campaign_normal");
			dictionary.Add("battle_target", battleRequestInfo.m_battleIdentifier);
			dictionary.Add("result_value", numOfBattleResultStars);
			// PopBattleSim is called only for the two campaign types, and chooses between the sim
			// and the normal campaign battle activity.
			if (NrTSingleton<StateTracker>.Instance.PopBattleSim())
			{
				NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_SIM_BATTLE);
			}
			else
			{
				NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_CAMPAIGN_BATTLE);
			}
			// Both campaign types set StateTracker's campaign match results flag after the
			// activity event.
			NrTSingleton<StateTracker>.Instance.SetCampaignMatchResultsFlag();
			break;
		case eBattleType.eBattleType_HARD_CAMPAIGN:
			dictionary.Add("battle_type", "campaign_hard");
			dictionary.Add("battle_target", battleRequestInfo.m_battleIdentifier);
			dictionary.Add("result_value", numOfBattleResultStars);
			if (NrTSingleton<StateTracker>.Instance.PopBattleSim())
			{
				NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_SIM_BATTLE);
			}
			else
			{
				NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_CAMPAIGN_BATTLE);
			}
			NrTSingleton<StateTracker>.Instance.SetCampaignMatchResultsFlag();
			break;
		case eBattleType.eBattleType_MATCHMAKING:
			dictionary.Add("battle_type", "matchmaking");
			dictionary.Add("battle_target_player_id", battleRequestInfo.m_opponentId.ToString());
			dictionary.Add("result_value", numOfBattleResultStars);
			dictionary.Add("battle_target_major_rating", battleRequestInfo.m_opponentMajorRating);
			dictionary.Add("battle_target_minor_rating", battleRequestInfo.m_opponentMinorRating);
			break;
		case eBattleType.eBattleType_PVP_PRACTICE:
			dictionary.Add("battle_type", "pvp_friendly");
			dictionary.Add("battle_target_player_id", battleRequestInfo.m_opponentId.ToString());
			dictionary.Add("result_value", numOfBattleResultStars);
			dictionary.Add("battle_target_major_rating", battleRequestInfo.m_opponentMajorRating);
			dictionary.Add("battle_target_minor_rating", battleRequestInfo.m_opponentMinorRating);
			break;
		case eBattleType.eBattleType_PVP_RAID:
			dictionary.Add("battle_type", "pvp_raid");
			dictionary.Add("battle_target_player_id", battleRequestInfo.m_opponentId.ToString());
			dictionary.Add("result_value", numOfBattleResultStars);
			dictionary.Add("battle_target_major_rating", battleRequestInfo.m_opponentMajorRating);
			dictionary.Add("battle_target_minor_rating", battleRequestInfo.m_opponentMinorRating);
			break;
		case eBattleType.eBattleType_PVP_RESOURCE_NODE:
			dictionary.Add("battle_type", "pvp_resource_node");
			dictionary.Add("battle_target_player_id", battleRequestInfo.m_opponentId.ToString());
			dictionary.Add("battle_target_major_rating", battleRequestInfo.m_opponentMajorRating);
			dictionary.Add("battle_target_minor_rating", battleRequestInfo.m_opponentMinorRating);
			// Both resource node types report a claimed depot activity whatever the outcome, and
			// report the depot squad only on a win, since battleResult is 1 only for a victory.
			this.SendActivityMessage(eActivityType.eActivityType_CLAIMED_DEPOT);
			if (battleResult > 0)
			{
				NrTSingleton<Analytics>.Instance.SendDepotSquadEquip(battleRequestInfo.m_squadMap);
			}
			break;
		case eBattleType.eBattleType_PVE_RESOURCE_NODE:
			dictionary.Add("battle_type", "pve_resource_node");
			this.SendActivityMessage(eActivityType.eActivityType_CLAIMED_DEPOT);
			if (battleResult > 0)
			{
				NrTSingleton<Analytics>.Instance.SendDepotSquadEquip(battleRequestInfo.m_squadMap);
			}
			break;
		// Quest and FTUE results carry no result_value and no opponent ratings.
		case eBattleType.eBattleType_QUEST:
			dictionary.Add("battle_type", "quest");
			dictionary.Add("battle_target", battleRequestInfo.m_battleIdentifier);
			break;
		case eBattleType.eBattleType_FTUE:
			dictionary.Add("battle_type", "ftue");
			dictionary.Add("battle_target", battleRequestInfo.m_battleIdentifier);
			break;
		}
		this.SendCustomEvent("battle_result_f", dictionary);
	}

	/// <summary>
	/// Each econ sink wrapper below checks the request's purchase type against the one it expects.
	/// A mismatch only logs an error, and the event is still sent with the wrapper's fixed source
	/// and action.
	/// </summary>
	public void SendBlackMarketEconSinkEvent(PurchaseRequest purchaseRequest)
	{
		if (purchaseRequest.m_purchaseType != ePurchaseType.ePurchaseType_BLACK_MARKET)
		{
			UnityEngine.Debug.LogError(string.Concat(new string[]
			{
				"MORGAN Econ_Sink Event: The purchase type does not match the message. PurchaseType = ",
				purchaseRequest.m_purchaseType.ToString(),
				" / ExpectedType = ",
				ePurchaseType.ePurchaseType_BLACK_MARKET.ToString()
			}));
		}
		this.SendEconSinkEvent(purchaseRequest, "black_market", "purchase_gacha");
	}

	public void SendMatchmakingEconSinkEvent(PurchaseRequest purchaseRequest)
	{
		// Only the matchmaking wrapper checks for a null request; a null request sends nothing.
		if (purchaseRequest != null)
		{
			if (purchaseRequest.m_purchaseType != ePurchaseType.ePurchaseType_MATCHMAKING)
			{
				UnityEngine.Debug.LogError(string.Concat(new string[]
				{
					"MORGAN Econ_Sink Event: The purchase type does not match the message. PurchaseType = ",
					purchaseRequest.m_purchaseType.ToString(),
					" / ExpectedType = ",
					ePurchaseType.ePurchaseType_MATCHMAKING.ToString()
				}));
			}
			this.SendEconSinkEvent(purchaseRequest, "matchmaking", "refresh_matchmaking");
		}
	}

	public void SendSoldierLevelUpEconSinkEvent(PurchaseRequest purchaseRequest)
	{
		if (purchaseRequest.m_purchaseType != ePurchaseType.ePurchaseType_SOLDIER_LEVEL_UP)
		{
			UnityEngine.Debug.LogError(string.Concat(new string[]
			{
				"MORGAN Econ_Sink Event: The purchase type does not match the message. PurchaseType = ",
				purchaseRequest.m_purchaseType.ToString(),
				" / ExpectedType = ",
				ePurchaseType.ePurchaseType_SOLDIER_LEVEL_UP.ToString()
			}));
		}
		this.SendEconSinkEvent(purchaseRequest, "character", "character_level_progression");
	}

	public void SendSoldierEnhancementEconSinkEvent(PurchaseRequest purchaseRequest)
	{
		if (purchaseRequest.m_purchaseType != ePurchaseType.ePurchaseType_SOLDIER_ENHANCEMENT)
		{
			UnityEngine.Debug.LogError(string.Concat(new string[]
			{
				"MORGAN Econ_Sink Event: The purchase type does not match the message. PurchaseType = ",
				purchaseRequest.m_purchaseType.ToString(),
				" / ExpectedType = ",
				ePurchaseType.ePurchaseType_SOLDIER_ENHANCEMENT.ToString()
			}));
		}
		this.SendEconSinkEvent(purchaseRequest, "character", "character_enhancement_progression");
	}

	public void SendSoldierRankUpEconSinkEvent(PurchaseRequest purchaseRequest)
	{
		if (purchaseRequest.m_purchaseType != ePurchaseType.ePurchaseType_SOLDIER_RANK_UP)
		{
			UnityEngine.Debug.LogError(string.Concat(new string[]
			{
				"MORGAN Econ_Sink Event: The purchase type does not match the message. PurchaseType = ",
				purchaseRequest.m_purchaseType.ToString(),
				" / ExpectedType = ",
				ePurchaseType.ePurchaseType_SOLDIER_RANK_UP.ToString()
			}));
		}
		this.SendEconSinkEvent(purchaseRequest, "character", "character_rank_progression");
	}

	public void SendWarehouseExchangeEconSinkEvent(PurchaseRequest purchaseRequest)
	{
		if (purchaseRequest.m_purchaseType != ePurchaseType.ePurchaseType_WAREHOUSE_EXCHANGE)
		{
			UnityEngine.Debug.LogError(string.Concat(new string[]
			{
				"MORGAN Econ_Sink Event: The purchase type does not match the message. PurchaseType = ",
				purchaseRequest.m_purchaseType.ToString(),
				" / ExpectedType = ",
				ePurchaseType.ePurchaseType_WAREHOUSE_EXCHANGE.ToString()
			}));
		}
		this.SendEconSinkEvent(purchaseRequest, "warehouse", "convert_resources");
	}

	public void SendIAPEconSinkEvent(PurchaseRequest purchaseRequest)
	{
		if (purchaseRequest.m_purchaseType != ePurchaseType.ePurchaseType_IAP)
		{
			UnityEngine.Debug.LogError(string.Concat(new string[]
			{
				"MORGAN Econ_Sink Event: The purchase type does not match the message. PurchaseType = ",
				purchaseRequest.m_purchaseType.ToString(),
				" / ExpectedType = ",
				ePurchaseType.ePurchaseType_IAP.ToString()
			}));
		}
		this.SendEconSinkEvent(purchaseRequest, "iap", "purchase");
	}

	public void SendWarehouseUpgradeEconSinkEvent(PurchaseRequest purchaseRequest)
	{
		if (purchaseRequest.m_purchaseType != ePurchaseType.ePurchaseType_WAREHOUSE_UPGRADE)
		{
			UnityEngine.Debug.LogError(string.Concat(new string[]
			{
				"MORGAN Econ_Sink Event: The purchase type does not match the message. PurchaseType = ",
				purchaseRequest.m_purchaseType.ToString(),
				" / ExpectedType = ",
				ePurchaseType.ePurchaseType_WAREHOUSE_UPGRADE.ToString()
			}));
		}
		this.SendEconSinkEvent(purchaseRequest, "warehouse", "warehouse_upgrade");
	}

	public void SendRefreshShardEconSinkEvent(PurchaseRequest purchaseRequest)
	{
		if (purchaseRequest.m_purchaseType != ePurchaseType.ePurchaseType_REFRESH_SHARD)
		{
			UnityEngine.Debug.LogError(string.Concat(new string[]
			{
				"MORGAN Econ_Sink Event: The purchase type does not match the message. PurchaseType = ",
				purchaseRequest.m_purchaseType.ToString(),
				" / ExpectedType = ",
				ePurchaseType.ePurchaseType_REFRESH_SHARD.ToString()
			}));
		}
		this.SendEconSinkEvent(purchaseRequest, "campaign", "refresh_shard");
	}

	public void SendMoveBaseEconSinkEvent(PurchaseRequest purchaseRequest)
	{
		if (purchaseRequest.m_purchaseType != ePurchaseType.ePurchaseType_MOVE_BASE)
		{
			UnityEngine.Debug.LogError(string.Concat(new string[]
			{
				"MORGAN Econ_Sink Event: The purchase type does not match the message. PurchaseType = ",
				purchaseRequest.m_purchaseType.ToString(),
				" / ExpectedType = ",
				ePurchaseType.ePurchaseType_MOVE_BASE.ToString()
			}));
		}
		this.SendEconSinkEvent(purchaseRequest, "player", "move_base");
	}

	public void SendSoldierShardDonationEconSinkEvent(PurchaseRequest purchaseRequest)
	{
		if (purchaseRequest.m_purchaseType != ePurchaseType.ePurchaseType_DONATION_SEND)
		{
			UnityEngine.Debug.LogError(string.Concat(new string[]
			{
				"MORGAN Econ_Sink Event: The purchase type does not match the message. PurchaseType = ",
				purchaseRequest.m_purchaseType.ToString(),
				" / ExpectedType = ",
				ePurchaseType.ePurchaseType_DONATION_SEND.ToString()
			}));
		}
		this.SendEconSinkEvent(purchaseRequest, "syndicate", "donation_send");
	}

	public void SendClanCreateEconSinkEvent(PurchaseRequest purchaseRequest)
	{
		if (purchaseRequest.m_purchaseType != ePurchaseType.ePurchaseType_CLAN_CREATE)
		{
			UnityEngine.Debug.LogError(string.Concat(new string[]
			{
				"MORGAN Econ_Sink Event: The purchase type does not match the message. PurchaseType = ",
				purchaseRequest.m_purchaseType.ToString(),
				" / ExpectedType = ",
				ePurchaseType.ePurchaseType_CLAN_CREATE.ToString()
			}));
		}
		this.SendEconSinkEvent(purchaseRequest, "syndicate", "syndicate_create");
	}

	public void SendSimBattleEconSinkEvent(PurchaseRequest purchaseRequest)
	{
		if (purchaseRequest.m_purchaseType != ePurchaseType.ePurchaseType_BATTLE_SIM)
		{
			UnityEngine.Debug.LogError(string.Concat(new string[]
			{
				"MORGAN Econ_Sink Event: The purchase type does not match the message. PurchaseType = ",
				purchaseRequest.m_purchaseType.ToString(),
				" / ExpectedType = ",
				ePurchaseType.ePurchaseType_BATTLE_SIM.ToString()
			}));
		}
		this.SendEconSinkEvent(purchaseRequest, "campaign", "sim_battle");
	}

	public void SendGearEconSinkEvent(PurchaseRequest purchaseRequest)
	{
		if (purchaseRequest.m_purchaseType != ePurchaseType.ePurchaseType_USE_GEAR)
		{
			UnityEngine.Debug.LogError(string.Concat(new string[]
			{
				"MORGAN Econ_Sink Event: The purchase type does not match the message. PurchaseType = ",
				purchaseRequest.m_purchaseType.ToString(),
				" / ExpectedType = ",
				ePurchaseType.ePurchaseType_USE_GEAR.ToString()
			}));
		}
		this.SendEconSinkEvent(purchaseRequest, "battle", "use_gear");
	}

	/// <summary>
	/// Runs once per instance. It reports the register activity first and then stores the person id
	/// as the developer_player_id default field.
	/// </summary>
	public void SetPersonID(long personID)
	{
		if (!this.m_personIDIsAssigned)
		{
			UnityEngine.Debug.Log("JM_ANALYTICS: ASSIGNING PERSONID [" + personID + "]");
			this.SendActivityMessage(eActivityType.eActivityType_ASSIGN_PLAYER_ID);
			this.AddCustomDefaultValue("developer_player_id", personID.ToString());
			this.m_personIDIsAssigned = true;
		}
	}

	/// <summary>
	/// Runs once per instance, storing the version string as the app_version default field.
	/// </summary>
	public void SetAppVersion(string appVersion)
	{
		if (!this.m_appVersionIsAssigned)
		{
			UnityEngine.Debug.Log("JM_ANALYTICS: ASSIGNING APP VERSION [" + appVersion + "]");
			this.AddCustomDefaultValue("app_version", appVersion);
			this.m_appVersionIsAssigned = true;
		}
	}

	/// <summary>
	/// Unlike the person id and app version, the guild id is replaced on every call.
	/// </summary>
	public void SetGuildID(long guildID)
	{
		UnityEngine.Debug.Log("JM_ANALYTICS: ASSIGNING GUILD ID [" + guildID + "]");
		this.AddCustomDefaultValue("social_group", guildID.ToString());
	}

	/// <summary>
	/// The base's x and z are stored as the c_x_pos and c_y_pos default fields, truncated to int,
	/// the same axis mapping the battle start event uses.
	/// </summary>
	public void SetBasePosition(UnityEngine.Vector3 basePosition)
	{
		UnityEngine.Debug.Log(string.Concat(new string[]
		{
			"JM_ANALYTICS: ASSIGNING position [",
			basePosition.x.ToString(),
			"_",
			basePosition.z.ToString(),
			"]"
		}));
		this.AddCustomDefaultValue("c_x_pos", (int)basePosition.x);
		this.AddCustomDefaultValue("c_y_pos", (int)basePosition.z);
	}

	/// <summary>
	/// The short level is widened to int before being stored as the player_level default field.
	/// </summary>
	public void SetPlayerLevel(short playerLevel)
	{
		this.AddCustomDefaultValue("player_level", (int)playerLevel);
	}

	/// <summary>
	/// The district id is stored as text in the c_district default field.
	/// </summary>
	public void SetDistrictID(long districtID)
	{
		this.AddCustomDefaultValue("c_district", districtID.ToString());
	}

	/// <summary>
	/// Decides whether an item counts as a resource for the econ source events. A fixed list of ids
	/// is checked first; any other id is compared in a linear scan against every ETC item from
	/// ItemManager.
	/// </summary>
	private bool IsResource(int itemUnique)
	{
		switch (itemUnique)
		{
		case 9111:
		case 9112:
		case 9113:
		case 9114:
		case 9121:
		case 9122:
		case 9123:
		case 9124:
		case 9131:
		case 9132:
		case 9133:
		case 9134:
		case 9141:
		case 9142:
		case 9143:
		case 9144:
		case 9151:
		case 9152:
		case 9153:
		case 9154:
		case 40001:
		case 40002:
		case 40003:
		case 40004:
		case 40005:
		case 70000:
		case 70001:
		case 78007:
		case 3141592:
		case 8675309:
			return true;
		// Every id not in the fixed list costs one pass over the ETC item table, and an id found
		// nowhere returns false, so the caller sends no event.
		default:
		{
			ITEMINFO[] etcItems = NrTSingleton<ItemManager>.Instance.Get_Values(GAME.eITEM_PART.EIP_ETC);
			for (int i = 0; i < etcItems.Length; i++)
			{
				ITEMINFO itemInfo = etcItems[i];
				if (itemInfo.m_nItemUnique == itemUnique)
				{
					return true;
				}
			}
			return false;
		}
		}
	}
}
