/*
 * Shows a popup for a soldier or a material item that lists the missions where it can be found.
 * When the mission list is null or empty, it shows a where-to-find message with up to two shortcut
 * buttons instead. InitializeComponent loads the panel and caches its controls, and SetComponent
 * wires the close button, fills the static text and energy, and hides the popup, so both must run
 * before SetSoldierData or SetMaterialData. Each of those setters removes slots cloned by an
 * earlier call, clones the locked or unlocked slot template for each mission index, and fills each
 * clone through SetupMissionSlot. It then hides the player wallet and shows the popup, and Close
 * shows the wallet again.
 */
using UnityEngine;
using System;
using UnityForms;
using System.Collections.Generic;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;

public class MissionFindDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Holds the panel's controls; it stays null until InitializeComponent runs, so every other
	/// member depends on that call coming first.
	/// </summary>
	private MissionFindDlg_Controls m_control = null;

	//-------------------------------------------------------------------------
	public MissionFindDlg_UGUI()
	{

	}

	//-------------------------------------------------------------------------
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Survivors/Soldier_Shard_Popup", FormLayer_UGUI.MAIN);
		m_control = Panel.GetComponent<MissionFindDlg_Controls>();
	}

	//-------------------------------------------------------------------------
	public override void SetComponent()
	{
		m_control.m_btnClose.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickClose));
		m_control.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33390");
		// The two mission slot templates stay inactive; they are only cloned, and each clone is
		// activated on its own.
		m_control.m_objMission.SetActive(false);
		m_control.m_objMissionLocked.SetActive(false);
		m_control.m_pveEnergy.SetComponent(true);
		UpdateEnergy();
		m_control.m_goWhereToFind.SetActive(false);
		// The popup starts hidden; SetSoldierData and SetMaterialData call Show once they have
		// filled it.
		Hide();
	}

	//-------------------------------------------------------------------------
	public override void Update()
	{
		base.Update();
	}

	//-------------------------------------------------------------------------	
	public void SetSoldierData(NkSoldierInfo solInfo, List<int> missionList)
	{
		// A locked soldier gets a grayscale portrait and grayscale role and class icons below.
		bool bLocked = solInfo.IsLocked();

		// Try getting the loaded portrait if we already had it
		ItemTexture_UGUI item_texture = m_control.m_imgPortrait.gameObject.GetComponent<ItemTexture_UGUI>();
		// The texture component is added only on the first call and found again on later calls, so
		// repeated use does not stack components.
		if (item_texture == null)
		{
			item_texture = m_control.m_imgPortrait.gameObject.AddComponent<ItemTexture_UGUI>();
		}

		item_texture.SetSolImageTexture(eCharImageType.LARGE, solInfo.GetCharKind(), (int)solInfo.GetRank(), bLocked);

		GAME.eCharRPSType rps = solInfo.GetRPS();
		UnityEngine.UI.Image rpsImage = m_control.m_imgPortrait.transform.FindChild("rps_img").GetComponent<UnityEngine.UI.Image>();
		rpsImage.sprite = SpriteSheetCommon.GetRPSSprite(rps);
		m_control.m_imgPortrait.transform.FindChild("rps_img").gameObject.SetActive(true);

		// Locked icons use the grayscale material and tint from the controls; unlocked icons set
		// the material back to null so the default is used.
		if(bLocked)
		{

			rpsImage.material = m_control.m_matGrayscale;
			rpsImage.color = m_control.m_clrGrayscaleRPS;
		}
		else
		{
			rpsImage.material = null;
		}
		
		string classCode = solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
		UnityEngine.UI.Image classImage = m_control.m_imgPortrait.transform.FindChild("class_img").GetComponent<UnityEngine.UI.Image>();
		classImage.sprite = SpriteSheetCommon.GetClassSprite(classCode);
		classImage.material = bLocked ? m_control.m_matGrayscale : null;
		m_control.m_imgPortrait.transform.FindChild("class_img").gameObject.SetActive(true);

		m_control.m_txtBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33393");
		m_control.m_goWhereToFind.SetActive(false);
		// Destroys slot clones left from an earlier call; the two templates share this parent and
		// are skipped so they can be cloned again. New clones are added after this loop, so it
		// never touches them.
		foreach (Transform child in m_control.m_objMissionLocked.transform.parent)
		{
			if (child.gameObject != m_control.m_objMissionLocked &&
				child.gameObject != m_control.m_objMission)
			{
				GameObject.Destroy(child.gameObject);
			}
		}

		if (missionList != null)
		{
			foreach (int missionIndex in missionList)
			{
				GameObject newMissionSlot = null;
				bool scavengeSlotLocked = true;
				// A mission counts as unlocked only when scavenge data exists and its state is at
				// least COMPLETE_STEP1; missing data leaves it locked, which keeps
				// SetupMissionSlot from reading a null scavengeInfo for unlocked slots.
				GAME.SCAVENGE_MISSION_INFO scavengeInfo = NrTSingleton<CampaignManager>.Instance.GetScavengeData(missionIndex);
				if (scavengeInfo != null && scavengeInfo.i32State >= (int) GAME.eMISSION_STATE_TYPE.COMPLETE_STEP1)
				{
					scavengeSlotLocked = false;
				}

				if (scavengeSlotLocked)
				{
					newMissionSlot = (GameObject.Instantiate(m_control.m_objMissionLocked) as GameObject);
				}
				else
				{
					newMissionSlot = (GameObject.Instantiate(m_control.m_objMission) as GameObject);
				}

				// Clones are placed beside the templates, and the local scale is reset to 1
				// because SetParent keeps the world scale by default and can leave a different
				// local scale.
				newMissionSlot.transform.SetParent(m_control.m_objMission.transform.parent);
				newMissionSlot.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				newMissionSlot.SetActive(true);
				SetupMissionSlot(newMissionSlot,
								 NrTSingleton<CampaignManager>.Instance.GetIndexedMissionData(missionIndex),
								 missionIndex,
								 scavengeInfo,
								 NrTSingleton<CampaignManager>.Instance.GetLootTableData(missionIndex),
								 NrTSingleton<CampaignManager>.Instance.GetPotentialSpoilsData(missionIndex),
								 scavengeSlotLocked);
			}
		}

		// Both a null list and an empty list lead to the where-to-find text instead of mission
		// slots.
		if (missionList == null || missionList.Count == 0)
		{
			NrCharKindInfo kindInfo = solInfo.GetCharKindInfo();
			string resultText = kindInfo.GetCHARKIND_INFO().TEXTKEY_WHERE_TO_FIND;
			// A table value of "0" falls back to key "33399", which SetupShardButtons handles with
			// the same single black market button as its default branch.
			resultText = resultText.Equals("0") ? "33399" : resultText;
			m_control.m_goWhereToFind.SetActive(true);
			m_control.m_lblWhereToFind.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(resultText);
			SetupShardButtons(resultText);
		}

		// Hides the wallet while the popup is open; the Close override shows it again.
		PlayerWalletDlg_UGUI.HideWallet();
		Show();
	}

	//-------------------------------------------------------------------------
	public void SetMaterialData(int itemUnique, List<int> missionList)
	{
		ItemTexture_UGUI item_texture = m_control.m_imgPortrait.gameObject.GetComponent<ItemTexture_UGUI>();
		if (item_texture == null)
		{
			item_texture = m_control.m_imgPortrait.gameObject.AddComponent<ItemTexture_UGUI>();
		}
		item_texture.SetTextureItem(itemUnique, eCharImageType.LARGE);
		// Material popups show only the item texture, so the soldier's role and class icons are
		// turned off.
		m_control.m_imgPortrait.transform.FindChild("rps_img").gameObject.SetActive(false);
		m_control.m_imgPortrait.transform.FindChild("class_img").gameObject.SetActive(false);

		m_control.m_txtBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33391");
		m_control.m_goWhereToFind.SetActive(false);
		foreach (Transform child in m_control.m_objMissionLocked.transform.parent)
		{
			if (child.gameObject != m_control.m_objMissionLocked &&
				child.gameObject != m_control.m_objMission)
			{
				GameObject.Destroy(child.gameObject);
			}
		}

		// Slots are built as in SetSoldierData: a mission stays locked unless its scavenge state
		// reaches COMPLETE_STEP1.
		if (missionList != null)
		{
			foreach (int missionIndex in missionList)
			{
				GameObject newMissionSlot = null;
				bool scavengeSlotLocked = true;
				GAME.SCAVENGE_MISSION_INFO scavengeInfo = NrTSingleton<CampaignManager>.Instance.GetScavengeData(missionIndex);
				if (scavengeInfo != null && scavengeInfo.i32State >= (int) GAME.eMISSION_STATE_TYPE.COMPLETE_STEP1)
				{
					scavengeSlotLocked = false;
				}

				if (scavengeSlotLocked)
				{
					newMissionSlot = (GameObject.Instantiate(m_control.m_objMissionLocked) as GameObject);
				}
				else
				{
					newMissionSlot = (GameObject.Instantiate(m_control.m_objMission) as GameObject);
				}

				newMissionSlot.transform.SetParent(m_control.m_objMission.transform.parent);
				newMissionSlot.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				newMissionSlot.SetActive(true);
				SetupMissionSlot(newMissionSlot,
								 NrTSingleton<CampaignManager>.Instance.GetIndexedMissionData(missionIndex),
								 missionIndex,
								 scavengeInfo,
								 NrTSingleton<CampaignManager>.Instance.GetLootTableData(missionIndex),
								 NrTSingleton<CampaignManager>.Instance.GetPotentialSpoilsData(missionIndex),
								 scavengeSlotLocked);
			}
		}

		if (missionList == null || missionList.Count == 0)
		{
			// With no missions, both buttons are shown; listeners are cleared first because these
			// buttons are reused between calls, and AddListener alone would stack handlers.
			m_control.m_goWhereToFind.SetActive(true);
			m_control.m_lblWhereToFind.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33392");
			m_control.m_btnWhereToFindOne.gameObject.SetActive(true);
			m_control.m_btnWhereToFindOne.onClick.RemoveAllListeners();
			m_control.m_btnWhereToFindOne.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickGoToBlackMarket));
			m_control.m_btnWhereToFindOne.transform.FindChild("btn_txt").GetComponent<UnityEngine.UI.Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33400");
			m_control.m_btnWhereToFindTwo.gameObject.SetActive(true);
			m_control.m_btnWhereToFindTwo.onClick.RemoveAllListeners();
			m_control.m_btnWhereToFindTwo.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickGoToPawnShop));
			m_control.m_btnWhereToFindTwo.transform.FindChild("btn_txt").GetComponent<UnityEngine.UI.Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33401");
		}

		PlayerWalletDlg_UGUI.HideWallet();
		Show();
	}

	//-------------------------------------------------------------------------
	void SetupMissionSlot(GameObject slot, Mission missionInfo, int missionIndex, GAME.SCAVENGE_MISSION_INFO scavengeInfo, LOOT_TABLE_INFO lootTableInfo, List<LOOT_REWARD_INFO> potentialSpoils, bool bLocked)
	{
		// Fills one cloned slot. Every child path looked up here must exist in both templates, or
		// FindChild returns null and the following GetComponent call throws.
		UnityEngine.UI.Button missionButton = slot.GetComponent<UnityEngine.UI.Button>();
		UnityEngine.UI.Text missionNameText = slot.transform.FindChild("name/mission_txt").GetComponent<UnityEngine.UI.Text>();
		UnityEngine.UI.Text missionLevelText = slot.transform.FindChild("name/level_txt").GetComponent<UnityEngine.UI.Text>();
		UnityEngine.UI.Text missionEnergyText = slot.transform.FindChild("energy/pve_energy_txt").GetComponent<UnityEngine.UI.Text>();
		UnityEngine.UI.Image missionBGImage = slot.transform.FindChild("art").GetComponent<UnityEngine.UI.Image>();
		UnityEngine.UI.RawImage patchImage = slot.transform.FindChild("patch/img_patch").GetComponent<UnityEngine.UI.RawImage>();

		// Stars are filled only for unlocked slots, where the caller's check guarantees that
		// scavengeInfo is not null.
		if(!bLocked)
		{
			UnityEngine.UI.Image[] starsImages = new UnityEngine.UI.Image[3];
			starsImages[0] = slot.transform.FindChild("stars/Star_Full/star").GetComponent<UnityEngine.UI.Image>();
			starsImages[1] = slot.transform.FindChild("stars/Star_Full(1)/star").GetComponent<UnityEngine.UI.Image>();
			starsImages[2] = slot.transform.FindChild("stars/Star_Full(2)/star").GetComponent<UnityEngine.UI.Image>();
			
			int scavengeStarCount = 0;
			// Maps the completion step to a star count; any other state keeps 0, so all three
			// stars show the off colour.
			switch ((GAME.eMISSION_STATE_TYPE)scavengeInfo.i32State)
			{
			case GAME.eMISSION_STATE_TYPE.COMPLETE_STEP1:
				scavengeStarCount = 1;
				break;
			case GAME.eMISSION_STATE_TYPE.COMPLETE_STEP2:
				scavengeStarCount = 2;
				break;
			case GAME.eMISSION_STATE_TYPE.COMPLETE_STEP3:
				scavengeStarCount = 3;
				break;
			}

			for (int i = 0; i < 3; i++)
			{
				starsImages[i].gameObject.SetActive(true);

				// Lights stars from the left: with a count of 2, i = 0 and 1 give true and i = 2
				// gives false.
				bool starOn = i <= (scavengeStarCount - 1);
				if (starOn)
				{
					starsImages[i].color = m_control.m_clrStarOn;
				}
				else
				{
					starsImages[i].color = m_control.m_clrStarOff;
				}
			}
		}

		missionNameText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(missionInfo.m_tkName);
		missionLevelText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(missionInfo.m_tkHeader);
		missionEnergyText.text = missionInfo.m_energyCost.ToString();
		missionBGImage.sprite = SpriteSheetCommon.GetMissionBG(missionInfo.m_bgImage);

		GameObject patchImg = patchImage.gameObject;
		ItemTexture_UGUI item_texture = patchImg.GetComponent<ItemTexture_UGUI>();
		if (item_texture == null)
		{
			item_texture = patchImg.AddComponent<ItemTexture_UGUI>();
		}
		item_texture.SetPatchImageTexture(eCharImageType.LARGE, missionInfo.m_patchImg);


		// charKind starts at -1, so the reward icon stays unset unless a character loot entry
		// resolves to a positive kind.
		int charKind = -1;
		byte charState = 0;
		if (potentialSpoils != null)
		{
			// Only the first CHARACTER entry in the spoils list is used; the loop stops there.
			foreach (LOOT_REWARD_INFO info in potentialSpoils)
			{
				if (info.i8LootType == (int)GAME.eLootType.CHARACTER)
				{
					NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId(info.i32LootUniqueID, out charKind);
					charState = info.i8LootState;
					break;
				}
			}
		}

		// The reward icon is set up only for unlocked slots; inside this branch bLocked is false,
		// so the mask path resolves to portrait.
		if (charKind > 0 && !bLocked)
		{
			GameObject reward = slot.transform.FindChild("item_template_1").gameObject;
			SpriteSheetCommon.SetSoldierShard(reward, charKind, /*count*/ 0, "text/amount_txt", "img", "img/gear", "raw_img", "patch", "soldier_shard", string.Format("soldier_shard/msk/{0}", (!bLocked ? "portrait" : "portrait_empty")), false, charState);
		}

		// The lambda captures this slot's own values, so each clone opens its own mission. Locked
		// slots post a notice instead of opening the mission dialog.
		missionButton.onClick.AddListener(() =>
			{
				if (bLocked)
				{
					Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6003"), SYSTEM_MESSAGE_TYPE.QUEST_ALARM_MESSAGE);
				}
				else
				{
					MissionDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MISSION_DLG) as MissionDlg_UGUI;
					dlg.SetupDlg(missionInfo, missionIndex, scavengeInfo, lootTableInfo, potentialSpoils, false);
				}
			});
	}

	//-------------------------------------------------------------------------
	public override void Close()
	{
		// The base close runs first, and then the wallet hidden by the setters is shown again.
		base.Close();
		
		PlayerWalletDlg_UGUI.ShowWallet();
	}

	//-------------------------------------------------------------------------
	void OnClickClose()
	{
		Close();
	}

	//-------------------------------------------------------------------------
	void OnClickGoToBlackMarket()
	{

		// Calls the base Close directly, so the wallet step in this class's Close override does
		// not run here. An open character management form is closed before the black market form
		// is loaded.
		base.Close();

		ManageCharactersDlg_UGUI manageCharactersDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
		if (manageCharactersDlg != null)
		{
			manageCharactersDlg.Close();
		}

		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BLACK_MARKET_DLG);
		
	}

	//-------------------------------------------------------------------------
	void OnClickGoToPawnShop()
	{
		// The tab is selected only when LoadForm's result casts to the shop dialog.
		Shop_Main_Dlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_MAIN_DLG) as Shop_Main_Dlg_UGUI;
		if(dlg != null) 
			dlg.SelectTab(Shop_Main_Dlg_UGUI.eSHOP_MAIN_TAB.PAWN_SHOP);
		
	}

	//-------------------------------------------------------------------------
	void OnClickGoToAchievements()
	{
		// Only requests an achievements history update; no form is opened, and the popup stays
		// open.
		NrTSingleton<AchievementManager>.Instance.RequestHistoryUpdate(false);

	}

	//-------------------------------------------------------------------------
	void OnClickGoToContracts()
	{
		// Closes this popup and the character management form and leaves the HUD sub-button state
		// before the level requirement is checked.
		base.Close();

		ManageCharactersDlg_UGUI manageCharactersDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MANAGE_CHARACTERS_DLG) as ManageCharactersDlg_UGUI;
		if (manageCharactersDlg != null)
			manageCharactersDlg.Close();

		Main_HUD_Dlg_UGUI MainHUDForm =NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if (MainHUDForm != null)
			MainHUDForm.LeaveFromSubButton();

		// Contracts open only when the player's level meets the constant. For example, a
		// requirement of 10 blocks a level 9 player, who gets a system message with 10 put in
		// place of UnlockLevelQuests.
		int sidequestLevel = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.CONTRACTS_CHALLENGES_LEVEL_REQUIREMENT);

		if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel() >= sidequestLevel)
			NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SIDEQUESTLIST_DLG);
		else
		{
			string resultText = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref resultText, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5713"), "UnlockLevelQuests", TextHelper.Display(sidequestLevel));
			Main_UI_SystemMessage_UGUI.ADDMessage(resultText, SYSTEM_MESSAGE_TYPE.NORMAL_SYSTEM_MESSAGE);
		}
	}

	//-------------------------------------------------------------------------
	void OnClickGoToLeaderboards()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.LEADERBOARDS_DLG);

	}

	//-------------------------------------------------------------------------
	public void UpdateEnergy()
	{
		NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;

		// Passes the current energy, the maximum for the player's level and the recharge
		// percentage to the energy widget. SetComponent calls this once, and it is public so it
		// can be called again to refresh.
		long pveEnergy = charInfo.GetPVEEnergy();
		long maxPVEEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", charInfo.GetLevel());
		m_control.m_pveEnergy.UpdateEnergy(pveEnergy, maxPVEEnergy, charInfo.GetPercentPVERecharge(), false);
	}

	//-------------------------------------------------------------------------
	void SetupShardButtons(string textKeyWhereToFind)
	{
		// Both buttons are hidden and cleared first, so only the matching case below decides which
		// buttons are visible and which handler each one runs.
		m_control.m_btnWhereToFindOne.gameObject.SetActive(false);
		m_control.m_btnWhereToFindTwo.gameObject.SetActive(false);
		m_control.m_btnWhereToFindOne.onClick.RemoveAllListeners();
		m_control.m_btnWhereToFindTwo.onClick.RemoveAllListeners();
		switch (textKeyWhereToFind)
		{
		// Each listed key turns on the first button with one shortcut; "33398" turns on both
		// buttons, and "33399" or any unknown key gets the black market button.
		case "33394":
			m_control.m_btnWhereToFindOne.gameObject.SetActive(true);
			m_control.m_btnWhereToFindOne.onClick.AddListener(OnClickGoToAchievements);
			m_control.m_btnWhereToFindOne.transform.FindChild("btn_txt").GetComponent<UnityEngine.UI.Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33402");
			break;
		case "33395":
			m_control.m_btnWhereToFindOne.gameObject.SetActive(true);
			m_control.m_btnWhereToFindOne.onClick.AddListener(OnClickGoToContracts);
			m_control.m_btnWhereToFindOne.transform.FindChild("btn_txt").GetComponent<UnityEngine.UI.Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33403");
			break;
		case "33396":
			m_control.m_btnWhereToFindOne.gameObject.SetActive(true);
			m_control.m_btnWhereToFindOne.onClick.AddListener(OnClickGoToLeaderboards);
			m_control.m_btnWhereToFindOne.transform.FindChild("btn_txt").GetComponent<UnityEngine.UI.Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33404");
			break;
		case "33397":
			m_control.m_btnWhereToFindOne.gameObject.SetActive(true);
			m_control.m_btnWhereToFindOne.onClick.AddListener(OnClickGoToPawnShop);
			m_control.m_btnWhereToFindOne.transform.FindChild("btn_txt").GetComponent<UnityEngine.UI.Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33401");
			break;
		case "33398":
			m_control.m_btnWhereToFindOne.gameObject.SetActive(true);
			m_control.m_btnWhereToFindOne.onClick.AddListener(OnClickGoToBlackMarket);
			m_control.m_btnWhereToFindOne.transform.FindChild("btn_txt").GetComponent<UnityEngine.UI.Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33400");
			m_control.m_btnWhereToFindTwo.gameObject.SetActive(true);
			m_control.m_btnWhereToFindTwo.onClick.AddListener(OnClickGoToPawnShop);
			m_control.m_btnWhereToFindTwo.transform.FindChild("btn_txt").GetComponent<UnityEngine.UI.Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33401");
			break;
		case "33399":
		default:
			m_control.m_btnWhereToFindOne.gameObject.SetActive(true);
			m_control.m_btnWhereToFindOne.onClick.AddListener(OnClickGoToBlackMarket);
			m_control.m_btnWhereToFindOne.transform.FindChild("btn_txt").GetComponent<UnityEngine.UI.Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33400");
			break;
		}
	}
}
