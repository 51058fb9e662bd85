/*
 * Shows who holds the seats of one resource node inside a list row. It finds the Small, Medium and
 * Large seat groups and the txt_last text among its children, keeps the group matching the node's
 * sSize and fills one seat per occupant ID. SetSlot picks a sprite for each seat and raises one of
 * four flags: empty, me, clan or enemy. Initialize then reads those flags to choose the full
 * overlay and caption, and reports through its ref parameters the local character's seats, whether
 * the node counts as controlled and its harvest rate.
 */
using System;
using System.Collections.Generic;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using UnityEngine;
using UnityEngine.UI;


public class TerritoryBaronNodeDlg_TabResources_Control_UGUI : MonoBehaviour
{
	private GameObject m_small;
	private GameObject m_medium;
	private GameObject m_large;

	/// <summary>
	/// SetSlot sets these as seats are filled and never clears them, so after all seats are
	/// processed they tell whether any seat was empty, local, clan or enemy.
	/// </summary>
	private bool m_has_empty = false;
	private bool m_has_me = false;
	private bool m_has_clan = false;
	private bool m_has_enemy = false;

	private Text m_text;

	// -------------------------------

	// 초기화
	// -------------------------------
	public void Initialize( WORLDMAP_TERRITORY_RESOURCE_INFO nodeData, Dictionary<long, GS_CHAR_PROFILE_ACK> profile_map, ref int out_slots_owned, ref bool out_controlled, ref int out_harvested)
	{
		// Get transforms
		Transform[] children = gameObject.GetComponentsInChildren<Transform>(true);

		foreach (Transform child in children)
		{
			string compName = (child.name);
			switch (compName)
			{
				case "Small":
					m_small = child.gameObject;
				break;

				case "Medium":
					m_medium = child.gameObject;
				break;

				case "Large":
					m_large = child.gameObject;
					break;

				case "txt_last":
					m_text = child.GetComponent<Text>();
					break;
			}
		}

		// -------------------------------

		GameObject seats = null;

		// sSize is the seat count: 1 keeps Small, 2 keeps Medium and 3 keeps Large, and the other
		// two groups are hidden.
		switch (nodeData.sSize)
		{
			case 1:
				seats = m_small;
				m_medium.SetActive(false);
				m_large.SetActive(false);
				break;

			case 2:
				m_small.SetActive(false);
				seats = m_medium;
				m_large.SetActive(false);
				break;

			case 3:
				m_small.SetActive(false);
				m_medium.SetActive(false);
				seats = m_large;
				break;
		}

		seats.SetActive(true);

		// -------------------------------

		m_has_me = m_has_clan = m_has_enemy = false;
		int owners = 0;

		// Seat children are named "1" to "3", and only the first sSize of them are filled. owners
		// counts only seats whose ID is a key of profile_map; a seat whose ID is missing still
		// goes through SetSlot, with a null profile.
		if (nodeData.sSize >= 1)
		{
			if (profile_map.ContainsKey(nodeData.lPerson1ID))
			{
				GS_CHAR_PROFILE_ACK profile = profile_map[nodeData.lPerson1ID];
				GameObject obj = seats.transform.Find("1").gameObject;
				SetSlot(obj, nodeData.lPerson1ID, profile);
				owners++;
			}
			else
			{
				GameObject obj = seats.transform.Find("1").gameObject;
				SetSlot(obj, nodeData.lPerson1ID, null);
			}
		}
		if (nodeData.sSize >= 2)
		{
			if (profile_map.ContainsKey(nodeData.lPerson2ID))
			{
				GS_CHAR_PROFILE_ACK profile = profile_map[nodeData.lPerson2ID];
				GameObject obj = seats.transform.Find("2").gameObject;
				SetSlot(obj, nodeData.lPerson2ID, profile);
				owners++;
			}
			else
			{
				GameObject obj = seats.transform.Find("2").gameObject;
				SetSlot(obj, nodeData.lPerson2ID, null);
			}
		}
		if (nodeData.sSize >= 3)
		{
			if (profile_map.ContainsKey(nodeData.lPerson3ID))
			{
				GS_CHAR_PROFILE_ACK profile = profile_map[nodeData.lPerson3ID];
				GameObject obj = seats.transform.Find("3").gameObject;
				SetSlot(obj, nodeData.lPerson3ID, profile);
				owners++;
			}
			else
			{
				GameObject obj = seats.transform.Find("3").gameObject;
				SetSlot(obj, nodeData.lPerson3ID, null);
			}
		}
		
		// The overlay shows only when every seat has a profiled owner. It uses the enemy sprite
		// when all owners are enemies and the own sprite when the owners are only the local
		// character and clan members; any mix hides it. Example: sSize 3 held by me, clan and clan
		// gives owners 3 and the own sprite.
		if (nodeData.sSize > 1)
		{
			GameObject full = seats.transform.Find("full").gameObject;
			if (owners == nodeData.sSize)
			{
				full.SetActive(true);

				if (m_has_enemy && !m_has_me && !m_has_clan)
				{
					// 풀 텍스쳐 (enemy)
					full.GetComponent<Image>().sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("Node Control Full Enemy", SpriteSheetManager.SourceFile.GZ_Texture_2048);
				}
				else if (!m_has_enemy && (m_has_me || m_has_clan))
				{
					// 풀 텍스쳐
					full.GetComponent<Image>().sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("Node Control Full", SpriteSheetManager.SourceFile.GZ_Texture_2048);
				}
				else
				{
					full.SetActive(false);
				}
			}
			else
			{
				full.SetActive(false);
			}
		}

		// txt
		if ((m_has_empty || m_has_enemy) && (m_has_me || m_has_clan))
		{
			m_text.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32040");
		}
		else if (owners == nodeData.sSize && !m_has_empty && !m_has_enemy && (m_has_me || m_has_clan))
		{
			m_text.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32041");
		}
		else
		{
			m_text.text = string.Empty;
		}
		
		// Compares all three raw IDs, including any beyond sSize, with the local person ID.
		out_slots_owned = 0;

		if (nodeData.lPerson1ID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
			out_slots_owned++;
		if (nodeData.lPerson2ID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
			out_slots_owned++;
		if (nodeData.lPerson3ID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
			out_slots_owned++;


		// A node counts as controlled when no seat was empty or enemy. out_harvested is written
		// only when the local character holds a seat; otherwise the caller's value is left as it
		// was.
		out_controlled = !(m_has_enemy || m_has_empty);
		if (m_has_me)
		{
			out_harvested = nodeData.nHarvestRate;
		}
	}

	// 슬롯 하나 셋팅
	private void SetSlot(GameObject obj, long id, GS_CHAR_PROFILE_ACK profile)
	{
		// Seats are classified in this order. ID 0 hides the seat and marks it empty. The local
		// person ID gets the own sprite. A profile whose clan name, with NUL characters removed,
		// equals the local player's guild name, when that name is not empty, gets the clan sprite.
		// Any other seat is an enemy.
		string guildName = NrTSingleton<NewGuildManager>.Instance.GetGuildName();
		obj.SetActive(true);

		// 빈 자리
		if (id == 0)
		{
			obj.SetActive(false);

			m_has_empty = true;
		}

		// 내꺼
		else if (id == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
		{
			// 색깔 변경
			obj.GetComponent<Image>().sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("Node Control You", SpriteSheetManager.SourceFile.GZ_Texture_2048);

			m_has_me = true;
		}

		// 클랜원?
		else if (NrTSingleton<NewGuildManager>.Instance.GetGuildName().Length > 0 && (new String(profile.szClanName).Replace("\0", string.Empty)) == NrTSingleton<NewGuildManager>.Instance.GetGuildName())
		{
			// 색깔 변경
			obj.GetComponent<Image>().sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("Node Control Clan", SpriteSheetManager.SourceFile.GZ_Texture_2048);

			m_has_clan = true;
		}

		// 적
		else
		{
			// 색깔 변경
			obj.GetComponent<Image>().sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("Node Control Enemy", SpriteSheetManager.SourceFile.GZ_Texture_2048);

			m_has_enemy = true;
		}
	}
}
