/*
 * Builds a season leaderboard rewards popup from prefab references held by the control component.
 * SetComponent fills the fixed labels, wires the close button and hides the dialog. SetRewards
 * must run after SetComponent. It picks the reward list for the chosen filter, fills one row per
 * rank bracket with loot icons, then shows the dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using GAME;

public class LeaderboardRewardsDlg_Control : MonoBehaviour
{
	public Text m_txtHeader;
	public Button m_btnClose;
	public Text m_txtRank;
	public Text m_txtRewards;
	/// <summary>
	/// Fixed spoil slots for ranks 1 to 5; SetRewards touches the first MAX_REWARDS entries of
	/// whichever array it picks, so each array needs at least that many.
	/// </summary>
	public GameObject[] m_objFirstPlaceSpoils;
	public GameObject[] m_objSecondPlaceSpoils;
	public GameObject[] m_objThirdPlaceSpoils;
	public GameObject[] m_objFourthPlaceSpoils;
	public GameObject[] m_objFifthPlaceSpoils;
	/// <summary>
	/// Hidden prototype row, cloned under its own parent for every bracket whose key is above 5.
	/// </summary>
	public GameObject m_objRewardTemplate;

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}
}

public class LeaderboardRewardsDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Number of spoil slots hidden at the start of each row before the loot entries are drawn.
	/// </summary>
	static int MAX_REWARDS = 4;
	private LeaderboardRewardsDlg_Control m_control;

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Social/Leaderboard_Rewards", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;

		m_control = Panel.GetComponent<LeaderboardRewardsDlg_Control>();
	}

	public override void SetComponent()
	{
		m_control.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32114").ToUpper();
		m_control.m_txtRank.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32137");
		m_control.m_txtRewards.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32112");
		// Kept inactive so that only the clones made in SetRewards appear in the list.
		m_control.m_objRewardTemplate.SetActive(false);

		if (m_control.m_btnClose != null)
		{
			m_control.m_btnClose.onClick.AddListener(() =>
				{
					Close();
				});
		}

		// The dialog stays hidden until SetRewards fills it and calls Show.
		Hide();
	}

	/// <summary>
	/// For any filter other than global, district or clan, rewards stays null, so no row is touched
	/// and the dialog is shown as it was.
	/// </summary>
	public void SetRewards(LeaderboardsDlg_UGUI.eBOARD_FILTER_TOG filter)
	{		
		List<KeyValuePair<int, long>> rewards = null;
		
		switch(filter)
		{
		case LeaderboardsDlg_UGUI.eBOARD_FILTER_TOG.eGLOBAL:
			rewards = NrTSingleton<LeaderboardManager>.Instance.GetRewards(LeaderboardManager.eLEADERBOARD_TYPE.SEASON_GLOBAL);
			break;		
		case LeaderboardsDlg_UGUI.eBOARD_FILTER_TOG.eDISTRICT:
			rewards = NrTSingleton<LeaderboardManager>.Instance.GetRewards(LeaderboardManager.eLEADERBOARD_TYPE.SEASON_DISTRICT);
			break;		
		case LeaderboardsDlg_UGUI.eBOARD_FILTER_TOG.eCLAN:
			rewards = NrTSingleton<LeaderboardManager>.Instance.GetRewards(LeaderboardManager.eLEADERBOARD_TYPE.SEASON_CLAN);
			break;
		default:
			break;
		}

		if(rewards != null)
		{
			// Each Key is the last rank of a bracket, and Value is the loot table id. Bracket
			// starts come from the previous key, so the list has to be in ascending rank order.
			List<KeyValuePair<int, long>>.Enumerator enumerator = rewards.GetEnumerator();
			int nCount = 0;
			int nOldRank = 0;
			while( enumerator.MoveNext() )
			{
				List<LOOT_TABLE_AMOUNT_INFO> lootTable = NrTSingleton<LeaderboardManager>.Instance.GetLootTableInfo( enumerator.Current.Value);
				if(lootTable != null)
				{
					GameObject[] spoils = null;
					if(enumerator.Current.Key == 1)
					{
						spoils = m_control.m_objFirstPlaceSpoils;
					}
					else if(enumerator.Current.Key == 2)
					{
						spoils = m_control.m_objSecondPlaceSpoils;

					}
					else if(enumerator.Current.Key == 3)
					{
						spoils = m_control.m_objThirdPlaceSpoils;
					}
					else if(enumerator.Current.Key == 4)
					{
						spoils = m_control.m_objFourthPlaceSpoils;
					}
					else if(enumerator.Current.Key == 5)
					{
						spoils = m_control.m_objFifthPlaceSpoils;
					}
					else
					{
						GameObject objTemplate = (GameObject)GameObject.Instantiate(m_control.m_objRewardTemplate);
						objTemplate.transform.SetParent(m_control.m_objRewardTemplate.transform.parent);
						objTemplate.transform.localScale = new Vector3(1f, 1f, 1f);
						objTemplate.SetActive(true);
						LeaderboardRewardsTemplate template = objTemplate.GetComponent<LeaderboardRewardsTemplate>();
						spoils = template.m_objSpoils;

						// Example: keys 1,2,3,4,5,10,25 give 6 - 10 for key 10 (previous key 5)
						// and 11+ for the last entry, whose own key is ignored.
						int rank = nOldRank + 1;
						if(nCount == rewards.Count -1)
						{
							template.m_txtRank.text = string.Format("{0}+", rank.ToString());
						}
						else
						{
							template.m_txtRank.text = string.Format("{0} - {1}", rank.ToString(), enumerator.Current.Key.ToString());
						}
					}
				
					if(spoils != null)
					{						
						// Hides every slot first so icons from an earlier fill do not stay
						// visible.
						for(int i = 0; i<MAX_REWARDS; i++)
						{
							spoils[i].SetActive(false);
						}

						int itemCount = 0;
						foreach(LOOT_TABLE_AMOUNT_INFO itemInfo in lootTable)
						{
							switch(itemInfo.i8ItemType)
							{
							case 1:
							{
								SpriteSheetCommon.SetSpoilItemIcon(spoils[itemCount], (int)itemInfo.i64ItemId, (int)itemInfo.i32Amount, "img", "img/gear", "raw_img", "soldier_shard", "patch", "text/amount_txt", true);
							}
							break;
							// Type 2 draws nothing, but its slot is still activated and uses up an
							// index.
							case 2:
							{}
							break;
							case 3:
							{
								int nCharKind = 0;
								NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId((int)itemInfo.i64ItemId, out nCharKind);
								SpriteSheetCommon.SetSoldierShard(spoils[itemCount], nCharKind, itemInfo.i32Amount, "text/amount_txt", "img", "img/gear", "raw_img", "patch", "soldier_shard", "soldier_shard/msk/portrait", true, 0);							
							}
							break;
							case 4:
							{
								SpriteSheetCommon.SetSpoilPatch(spoils[itemCount], (int)itemInfo.i64ItemId, "text/amount_txt", "img", "raw_img", "soldier_shard", "patch");
							}
							break;
							}

							spoils[itemCount].SetActive(true);
							itemCount++;
						}
					}
				}

				// Updated even when the loot table is null, so the next bracket still starts after
				// this key.
				nOldRank = enumerator.Current.Key;
				nCount++;
			}
		}

		Show();
	}
}
