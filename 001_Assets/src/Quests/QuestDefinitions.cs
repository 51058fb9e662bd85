using System.Collections.Generic;

namespace QuestSystem
{
	// What a state is: the dialog kinds, the battle state (opens the loadout) and the final state.
	public enum StateType
	{
		Dialog = 0,
		Timer = 1,
		Battle = 2,
		Completed = 3,
	}

	// How pressing the quest is shown: a High timer is drawn red.
	public enum UrgencyLevelType
	{
		Low = 0,
		Normal = 1,
		High = 2,
	}

	// Where a quest node hangs on the map, and which vehicle kills a scoring state counts
	// (MovingQuest.kills is indexed by it, 1..7).
	public enum AttachPointType
	{
		Unspecified = 0,
		Automobile = 1,
		Truck = 2,
		Drone = 3,
		Helicopter = 4,
		Motorcycle = 5,
		Predator_Drone = 6,
	}

	// The event a transition request carries (GS_QUESTSYS_TRANSITION_REQ.ui8TransitionEvent).
	// Fixed by the code: 8 battle lost, 9 battle won (Battle_VictoryDefeatDlg), 10 back from the loadout
	// (BattleLoadoutDlg), 15 abandon (QuestListDlg, QuestAbandonDlg).
	public enum TransitionEventType
	{
		None = 0,
		Accept = 1,
		Decline = 2,
		Terminate = 3,
		Play_Fx = 4,
		ToggleValue = 5,
		Defeat = 8,
		Victory = 9,
		Retreat = 10,
		Toggle1 = 11,
		Toggle2 = 12,
		Toggle3 = 13,
		Toggle4 = 14,
		Abandon = 15,
	}

	// What a battle filter asks of the squad.
	public enum PossessType
	{
		NONE = 0,
		ptCHARACTER = 1,
		ptMINIMUMCOUNT = 2,
		ptMAXIMUMCOUNT = 3,
	}

	// Whether anyone may claim the quests of a classification.
	public enum OwnershipType
	{
		Personal = 0,
		Claimable = 1,
	}

	public class ClassificationDefinition
	{
		public string m_name = string.Empty;
		public short m_max;
		public short m_probability;
		public OwnershipType m_ownershipType;
	}

	public class GoodsDefinition
	{
		public long m_id;
		public int m_LootTableId;
	}

	public class FilterDefinition
	{
		public long m_id;
		public int m_minLevel;
		public int m_maxLevel;
		public int m_amount;
		public PossessType m_possess = PossessType.NONE;
		public string m_possessSubType = string.Empty;
	}

	public class CharacterAliasDefinition
	{
		public string m_Name = string.Empty;
		public string m_Value = string.Empty;
	}

	public class ScoringDefinition
	{
		public bool m_enabled;
		public AttachPointType m_type;
		public int m_duration;
		public int m_target;
	}

	// A text or icon of a state's dialog: the object path in the panel and its value.
	public class DialogDefinition
	{
		public string m_value = string.Empty;
		public string m_assetId = string.Empty;
		public long m_goodsId;
	}

	public class ButtonDefinition
	{
		public string m_event = string.Empty;
		public string m_assetId = string.Empty;
		public long m_goodsId;
		public string m_customText = string.Empty;
	}

	public class TransitionDefinition
	{
		public long m_targetStateId;
		public long m_rewardGoodsId;
		public long m_paymentGoodsId;
		public TransitionEventType m_eventType;
	}

	public class StateDefinition
	{
		public long m_id;
		public StateType m_type;
		public UrgencyLevelType m_urgency;
		public string m_desc = string.Empty;
		public long m_duration;
		public string m_scenarioId = string.Empty;
		public string m_worldIcon = string.Empty;
		public string m_worldIconBorder = string.Empty;
		public AttachPointType m_attachPoint = AttachPointType.Unspecified;
		public bool m_panOnTrans = true;
		public bool m_clickOnTrans;
		public ScoringDefinition m_scoringDef = new ScoringDefinition();
		public string m_dialogPanel = string.Empty;
		public List<DialogDefinition> m_dialogTextDefs = new List<DialogDefinition>();
		public List<DialogDefinition> m_dialogIconDefs = new List<DialogDefinition>();
		public List<ButtonDefinition> m_buttonDefs = new List<ButtonDefinition>();
		public TransitionEventType m_animationEvent = TransitionEventType.None;
		public List<FilterDefinition> m_battleFilterDefs = new List<FilterDefinition>();
		public List<TransitionDefinition> m_transitionDefinitionsList = new List<TransitionDefinition>();

		// The state an event leads to from here.
		public bool FindTransitionDestination(TransitionEventType eventType, out long destinationId)
		{
			foreach (TransitionDefinition tDef in m_transitionDefinitionsList)
			{
				if (tDef.m_eventType == eventType)
				{
					destinationId = tDef.m_targetStateId;
					return true;
				}
			}
			destinationId = -1;
			return false;
		}
	}

	public class QuestDefinition
	{
		public long m_id;
		public string m_name = string.Empty;
		public string m_description = string.Empty;
		public long m_virginLifetime;
		public long m_completedLifetime;
		public long m_lingerLifetime;
		public int m_energyCost;
		public List<string> m_classificationsList = new List<string>();
		public List<GoodsDefinition> m_goodsDefinitionsList = new List<GoodsDefinition>();
		public List<FilterDefinition> m_filterDefinitionsList = new List<FilterDefinition>();
		public List<CharacterAliasDefinition> m_characterAliasesList = new List<CharacterAliasDefinition>();
		public List<StateDefinition> m_stateDefinitionsList = new List<StateDefinition>();

		public StateDefinition GetStateDefinitionById(long stateId)
		{
			foreach (StateDefinition stateDef in m_stateDefinitionsList)
			{
				if (stateDef.m_id == stateId)
				{
					return stateDef;
				}
			}
			return null;
		}
	}
}
