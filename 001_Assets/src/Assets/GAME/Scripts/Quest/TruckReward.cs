using QuestSystem;

public class TruckReward : MovingReward
{
    public TruckReward() : base() 
	{ 
        m_AttachPointType = AttachPointType.Truck;
    }

    public override AttachPointType GetAttachPointType() 
	{ 
		return m_AttachPointType; 
	}

	public override int GetLootTableID() 
	{ 
		return COMMON_CONSTANT_Manager.GetInstance().GetValue( GAME.eCOMMON_CONSTANT.QUEST_TIME_LOOT_TABLE_ID_TRUCK );
	}
}
