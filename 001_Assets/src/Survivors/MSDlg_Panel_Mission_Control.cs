/*
 * Shows the missions linked to one material in a toggle-style panel. Setup with a new material
 * unique records it, rebuilds the list and shows the panel; the same unique again hides it. Hide
 * resets the stored unique to -1 and destroys every slot. SetupMissionSlot parents a slot beside
 * the template, registers it for ClearMissionList and fills its name, level, energy and art,
 * adding difficulty stars when the slot is unlocked. The Find helpers locate a mission id in
 * m_vInfoList and return the entry at that index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using PROTOCOL;
using PROTOCOL.GAME;
using GAME;

public class MSDlg_Panel_Mission_Control : MSDlg_Panel_Base_Control
{
	public GameObject	m_objMissionTemplate;
	public GameObject	m_objLockedMissionTemplate;
	public Color		m_clrStarOn;
	public Color		m_clrStarOff;

	private List<SCAVENGE_MISSION_INFO>							m_vInfoList;
	private List<List<LOOT_REWARD_INFO>>						m_vPotentialSpoilsList;
	private List<LOOT_TABLE_INFO>								m_vLootTableInfoList;
	/// <summary>
	/// -1 means no material is shown, so any real unique passed to Setup opens the panel.
	/// </summary>
	private int													m_currMaterialUnique			= -1;
	private List<GameObject>									m_vMissionObjs					= new List<GameObject>();

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

	public override void Refresh(NkSoldierInfo solInfo)
	{
		base.Refresh(solInfo);
	}

	public override void Hide()
	{
		m_currMaterialUnique = -1;

		ClearMissionList();
		base.Hide();
	}

	public void Setup( int matUnique )
	{
		// A second Setup with the material already shown closes the panel instead of rebuilding
		// it.
		if ( m_currMaterialUnique == matUnique )
		{
			Hide();
			return;
		}

		m_currMaterialUnique = matUnique;

		SetupMissions();

		Show();
	}

	public void ProcessScavengeCityAck( GS_SCAVENGE_CITY_GET_ACK ack,
										List<SCAVENGE_MISSION_INFO> infoList, 
										List<LOOT_TABLE_INFO> lootTableInfoList, 
										List<List<LOOT_REWARD_INFO>> potentialSpoilsList )
	{
	}

	private void SetupMissions()
	{
		// Drops the previous slots before the templates are activated.
		ClearMissionList();

		m_objMissionTemplate.SetActive( true );
		m_objLockedMissionTemplate.SetActive( true );
	}

	private void SetupMissionSlot( GameObject slot, 
								   Mission missionInfo, 
								   SCAVENGE_MISSION_INFO scavengeInfo,
								   LOOT_TABLE_INFO lootTableInfo,
								   List<LOOT_REWARD_INFO> potentialSpoils,
								   bool bLocked )
	{
		// Passing false keeps local layout; registering the slot lets ClearMissionList destroy it
		// later.
		slot.transform.SetParent( m_objMissionTemplate.transform.parent, false );
		slot.SetActive( true );

		m_vMissionObjs.Add( slot );

		Button btnMission			= slot.GetComponent<Button>();
		Text nameText				= slot.transform.FindChild("name/mission_txt").GetComponent<Text>();
		Text stageText				= slot.transform.FindChild("name/level_txt").GetComponent<Text>();
		Text energyText				= slot.transform.FindChild("energy/pve_energy_txt" ).GetComponent<Text>();
		Image artImage				= slot.transform.FindChild("art").GetComponent<Image>();
		RawImage patchImage			= slot.transform.FindChild("patch/img_patch").GetComponent<RawImage>();

		// Locked and unlocked slots share the text and art; only unlocked slots get star colours.
		if ( bLocked )
		{
			nameText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMission( missionInfo.MISSION_TEXT );
			stageText.text = missionInfo.MISSION_LEVEL.ToString();
			energyText.text = missionInfo.ENERGY.ToString();
			artImage.sprite = SpriteSheetCommon.GetMissionSprite( missionInfo.MISSION_ART_POSITION );
		}
		else
		{
			nameText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromMission( missionInfo.MISSION_TEXT );
			stageText.text = missionInfo.MISSION_LEVEL.ToString();
			energyText.text = missionInfo.ENERGY.ToString();
			artImage.sprite = SpriteSheetCommon.GetMissionSprite( missionInfo.MISSION_ART_POSITION );

			Image[] stars = new Image[3];

			stars[0] = slot.transform.FindChild("stars/Star_Full/star").GetComponent<Image>();
			stars[1] = slot.transform.FindChild("stars/Star_Full(1)/star").GetComponent<Image>();
			stars[2] = slot.transform.FindChild("stars/Star_Full(2)/star").GetComponent<Image>();

			// States other than the three star states leave the difficulty at 0, so every star
			// shows as off.
			int missionDifficulty = 0;
			switch ( (eMISSION_STATE_TYPE) scavengeInfo.i32State )
			{
			case eMISSION_STATE_TYPE.MISSION_STAR_1:
				missionDifficulty = 1;
				break;
			case eMISSION_STATE_TYPE.MISSION_STAR_2:
				missionDifficulty = 2;
				break;
			case eMISSION_STATE_TYPE.MISSION_STAR_HARD:
				missionDifficulty = 3;
				break;
			}

			for ( int i = 0; i < 3; ++i )
			{
				// Star i is on when i is below the difficulty. Example: MISSION_STAR_2 gives 2,
				// lighting stars 0 and 1 and dimming star 2.
				bool isStarOn = ( i <= missionDifficulty - 1 );
				if ( isStarOn )
				{
					stars[i].color = m_clrStarOn;
				}
				else
				{
					stars[i].color = m_clrStarOff;
				}
			}
		}
	}

	private void ClearMissionList()
	{
		for ( int i = 0; i < m_vMissionObjs.Count; ++i )
		{
			Destroy( m_vMissionObjs[i] );
		}
		m_vMissionObjs.Clear();
	}

	/// <summary>
	/// Returns the first entry with this mission id, or null.
	/// </summary>
	private SCAVENGE_MISSION_INFO FindMissionInfo( int missionID )
	{
		for ( int i = 0; i < m_vInfoList.Count; ++i )
		{
			if ( m_vInfoList[i].i32MissionID == missionID )
			{
				return m_vInfoList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Reads m_vPotentialSpoilsList at the index where the id sits in m_vInfoList, so both lists
	/// must share one order; returns null when the id is absent.
	/// </summary>
	private List<LOOT_REWARD_INFO> FindPotentialSpoils( int missionID )
	{
		for ( int i = 0; i < m_vInfoList.Count; ++i )
		{
			if ( m_vInfoList[i].i32MissionID == missionID )
			{
				return m_vPotentialSpoilsList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Same index lookup as above, into m_vLootTableInfoList.
	/// </summary>
	private LOOT_TABLE_INFO FindLootTableInfo( int missionID )
	{
		for ( int i = 0; i < m_vInfoList.Count; ++i )
		{
			if ( m_vInfoList[i].i32MissionID == missionID )
			{
				return m_vLootTableInfoList[i];
			}
		}
		return null;
	}
}
