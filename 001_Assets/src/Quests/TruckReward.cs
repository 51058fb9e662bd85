/*
 * Truck reward: reports the Truck attach point and reads its loot table ID from a common constant.
 */
using QuestSystem;

public class TruckReward : MovingReward
{
    public TruckReward() : base() 
	{ 
        ajp = AttachPointType.Truck;
    }

    public override AttachPointType GetAttachPointType() 
	{ 
		return ajp; 
	}

	public override int GetLootTableID() 
	{ 
		return COMMON_CONSTANT_Manager.GetInstance().GetValue( GAME.eCOMMON_CONSTANT.QUEST_TIME_LOOT_TABLE_ID_TRUCK );
	}
}
