using QuestSystem;

/// <summary>
/// 월드맵에서 트럭 위치가 변하는 퀘스트.
/// </summary>
public class TruckQuest : MovingQuest
{
    public TruckQuest() : base() 
    { 
		// Truck-attached moving quest covering quest IDs 10 to 19.
		m_vehicleType = AttachPointType.Truck;
		minQuestID = 10;
		maxQuestID = 19;
	}
}
