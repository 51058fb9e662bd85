/*
 * Fills the battle soldier tooltip popup from a tapped NkBattleChar. SetBattleChar reads the
 * soldier's info and sets the passive skill, up to three patch icons, name, class, rank stars,
 * level, portrait and type icon. It also sets the plate buff and debuff overlay, the ally or enemy
 * marker, and the active buffs with their own tooltips. The close button also retargets: if the
 * battle input's raycast hits a different living character, the popup switches to it; otherwise
 * the input closes the tooltip. InitializeComponent must run before SetComponent because it
 * fetches the controls used there.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Soldier_Tooltip_Dlg_UGUI : Form_UGUI
{
	NkBattleChar m_selectedSoldier;
	Soldier_Tooltip_Dlg_Controls m_controls;

	public Soldier_Tooltip_Dlg_UGUI()
	{}

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Battle/Soldier_Tooltip_extra", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_POPUP;

		m_controls = Panel.GetComponent<Soldier_Tooltip_Dlg_Controls>();
	}

	public override void SetComponent()
	{
		m_controls.m_btnClose.onClick.AddListener(() =>
			{
				if (Battle.BATTLE != null)
				{
					if (Battle.BATTLE.GetBattleInput() != null)
					{
						var battleCharFromRaycast = Battle.BATTLE.GetBattleInput().GetBattleCharFromRaycast();
						// The comparison is by reference, so tapping the soldier already shown
						// closes the popup instead of refilling it.
						if (battleCharFromRaycast != null && (!battleCharFromRaycast.IsDead) && m_selectedSoldier != battleCharFromRaycast)
						{
							SetBattleChar(battleCharFromRaycast);
						}
						else
						{
							Battle.BATTLE.GetBattleInput().CloseSoldierTooltip();
						}
					}
				}
			});

		// Starts with no selection, so any living character hit by the raycast counts as
		// different.
		m_selectedSoldier = null;
	}

	public override void OnClose()
	{
		base.OnClose();

		if(Battle.BATTLE != null)
		{
			if(Battle.BATTLE.GetBattleInput() != null)
			{
				// Each close re-enables battle input, provided the battle and its input object
				// exist.
				Battle.BATTLE.GetBattleInput().IgnoreInput(false);
			}
		}
	}

	public void SetBattleChar(NkBattleChar pkTargetChar)
	{
		if (pkTargetChar != null)
		{
			m_selectedSoldier = pkTargetChar;
			NkSoldierInfo pkSoldierInfo = pkTargetChar.GetSoldierInfo();

			//패시브
			CHARKIND_ENHANCE_BASE pkLevelInfo = pkSoldierInfo.GetCharKindInfo().GetCHARKIND_ENHANCE().GetEnhanceInfoBase(pkSoldierInfo.GetEnhanceLevel());
			if (pkLevelInfo.bPosEarned)
			{
				m_controls.m_goPassive.SetActive(true);
				m_controls.m_txtPassiveName.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillName(pkLevelInfo.nPositionalID);
				m_controls.m_txtPassiveDesc.text = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillDESC(pkLevelInfo.nPositionalID, 1, pkSoldierInfo.GetEnhanceLevel());
			}
			else
			{
				m_controls.m_goPassive.SetActive(false);
			}

			//강화
			bool bHasPatches = false;
			// At most three patch slots are filled, and slots past the length of m_goPatches are
			// skipped. Each slot is hidden first and shown again only when PatchSkillUse is
			// nonzero, PatchID is positive and the patch info exists, so no slot from an earlier
			// soldier stays visible.
			for (int i = 0; i < 3; i++)
			{
				if (i >= m_controls.m_goPatches.Length)
					continue;

				m_controls.m_goPatches[i].SetActive(false);

				PROTOCOL.GAME.PATCHSKILL_DATA patchSkillData = pkSoldierInfo.GetPatchSkillData(i);
				if (patchSkillData != null)
				{
					PATCH_INFO patchInfo = NrTSingleton<PatchManager>.Instance.GetPatchInfo(patchSkillData.PatchID);
					if (patchSkillData.PatchSkillUse != 0 && patchSkillData.PatchID > 0 && patchInfo != null)
					{
						bHasPatches = true;
						ItemTexture_UGUI imgTexture = m_controls.m_goPatches[i].transform.FindChild("patch_img").GetComponent<ItemTexture_UGUI>();

						// The texture component is added on first use when the prefab lacks it,
						// then reused on later calls.
						if (imgTexture == null)
						{
							imgTexture = m_controls.m_goPatches[i].transform.FindChild("patch_img").gameObject.AddComponent<ItemTexture_UGUI>();
						}
						
						imgTexture.SetPatchImageTexture(UnityForms.eCharImageType.small, patchInfo.ASSET_PATH, false);

						SpriteSheetCommon.SetUpPatchTooltip(m_controls.m_goPatches[i].GetComponent<DalvovioButton>(), patchSkillData.PatchID);
						m_controls.m_goPatches[i].SetActive(true);
					}
				}
			}
			m_controls.m_goPatch.SetActive(bHasPatches);

			//캐릭터정보
			m_controls.m_txtCharacter.text = pkSoldierInfo.GetName().ToUpper();
			string strClassName = pkSoldierInfo.GetClassWithRPS();
			m_controls.m_txtCharacterClass.text = strClassName;

			string classInfoName = pkSoldierInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
			m_controls.m_classObject.GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite(classInfoName);

			Color classColor = SpriteSheetCommon.GetClassColor(classInfoName);

			// Stars up to the rank take the class colour and the rest take the off colour. With
			// rank 3 and five star objects, indices 0 to 2 are lit and 3 to 4 dimmed; a rank above
			// the star count lights all of them.
			byte rank = pkSoldierInfo.GetRank();
			int i2 = 0;
			for (; i2 < rank && i2 < m_controls.m_starRank.Length; i2++)
			{
				m_controls.m_starRank[i2].GetComponent<Image>().color = classColor;
			}
			for (; i2 < m_controls.m_starRank.Length; i2++)
			{
				m_controls.m_starRank[i2].GetComponent<Image>().color = m_controls.m_clrSoldierStarOff;
			}
			m_controls.m_txtCurrentLevel.text = TextHelper.Display(pkSoldierInfo.GetLevel());

			ItemTexture_UGUI imgTexture2 = m_controls.m_profile.GetComponent<ItemTexture_UGUI>();

			if (imgTexture2 == null)
			{
                imgTexture2 = m_controls.m_profile.AddComponent<ItemTexture_UGUI>();
			}

			imgTexture2.SetSolImageTexture(UnityForms.eCharImageType.small, pkSoldierInfo.GetCharKind(), pkSoldierInfo.GetRank(), false);

			// 병종 삽입
			GAME.eCharRPSType rps = pkSoldierInfo.GetRPS();
			m_controls.m_imgRPSType.sprite = SpriteSheetCommon.GetRPSSprite(rps);

			// The overlay lists the stat effects of the plate under the character's grid cell. In
			// a campaign the plate comes from the mission's plate layout; otherwise only a
			// resource node with a positive layout is checked. A plate value of 0 or less leaves
			// the overlay hidden.
			bool hasOverlayData = false;
			{
				if (Battle.IsCampaign == true)
				{
					if (Battle.CategoryID != -1 && Battle.ChapterID != -1 && Battle.MissionID != -1)
					{
						Mission missionInfo = MissionDataContainer.MissionDataInstance.m_campaign.GetMissionInfo(Battle.CategoryID, Battle.ChapterID, Battle.MissionID);
						if (missionInfo != null)
						{
							Dictionary<short, int> plateInfoDict = BASE_BATTLE_PLATE_Manager.GetInstance().GetPlateLayout((short)missionInfo.m_plateLayoutID);
							// ContainsKey guards the indexer, which would throw
							// KeyNotFoundException for a grid cell missing from the layout.
							if (plateInfoDict != null && plateInfoDict.ContainsKey((short)pkTargetChar.GridIndex) == true &&
								plateInfoDict[(short)pkTargetChar.GridIndex] > 0)
							{
	                            Text buffLabel = m_controls.m_overlay.transform.Find("buff/txt").GetComponent<Text>();
	                            Text debuffLabel = m_controls.m_overlay.transform.Find("debuff/txt").GetComponent<Text>();

								GameObject buffObj = m_controls.m_overlay.transform.Find("buff").gameObject;
								GameObject debuffObj = m_controls.m_overlay.transform.Find("debuff").gameObject;

								// These flags mean that a line has already been written. The first
								// positive stat replaces the buff label's text and later ones
								// append on new lines, which overwrites the previous soldier's
								// text. Stats positive, negative, positive give two buff lines and
								// one debuff line.
								bool isFirstBuff = false;
								bool isFirstDebuff = false;

								ABILITY_INFO pkAbilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(plateInfoDict[(short)pkTargetChar.GridIndex]);
								for (int i = 0; i < pkAbilityInfo.m_vStats.Count; ++i)
								{
									ABILITY_STAT pkStat = pkAbilityInfo.m_vStats[i];
									if (pkStat.IsPositiveParam() == true)
									{
										if (isFirstBuff == true)
										{
											buffLabel.text = buffLabel.text + "\n" + TextHelper.ParamToString(pkStat);
										}
										else
										{
											buffLabel.text = TextHelper.ParamToString(pkStat);
										}
										isFirstBuff = true;
									}
									else
									{
										if (isFirstDebuff == true)
										{
											debuffLabel.text = debuffLabel.text + "\n" + TextHelper.ParamToString(pkStat);
										}
										else
										{
											debuffLabel.text = TextHelper.ParamToString(pkStat);
										}
										isFirstDebuff = true;
									}
								}

								buffObj.SetActive(isFirstBuff);
								debuffObj.SetActive(isFirstDebuff);

								hasOverlayData = isFirstBuff || isFirstDebuff;
							}
						}
					}
				}
				else
				{
					if (Battle.IsResourceNode == true && Battle.NodePlateLayout > 0)
					{
						// Same buff and debuff split as the campaign branch, but the ability id
						// comes from the node layout instead of the mission.
						int plateLayout = (int)Battle.GetBattlePlate(Battle.NodePlateLayout, pkTargetChar.GridIndex);

						if (plateLayout > 0)
						{
							Text buffLabel    = m_controls.m_overlay.transform.Find("buff/txt").GetComponent<Text>();
							Text debuffLabel  = m_controls.m_overlay.transform.Find("debuff/txt").GetComponent<Text>();

							GameObject buffObj   = m_controls.m_overlay.transform.Find("buff").gameObject;
							GameObject debuffObj = m_controls.m_overlay.transform.Find("debuff").gameObject;

							bool isFirstBuff = false;
							bool isFirstDebuff = false;

							ABILITY_INFO pkAbilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(plateLayout);
							for (int i = 0; i < pkAbilityInfo.m_vStats.Count; ++i)
							{
								ABILITY_STAT pkStat = pkAbilityInfo.m_vStats[i];
								if (pkStat.IsPositiveParam() == true)
								{
									if (isFirstBuff == true)
									{
										buffLabel.text = buffLabel.text + "\n" + TextHelper.ParamToString(pkStat);
									}
									else
									{
										buffLabel.text = TextHelper.ParamToString(pkStat);
									}
									isFirstBuff = true;
								}
								else
								{
									if (isFirstDebuff == true)
									{
										debuffLabel.text = debuffLabel.text + "\n" + TextHelper.ParamToString(pkStat);
									}
									else
									{
										debuffLabel.text = TextHelper.ParamToString(pkStat);
									}
									isFirstDebuff = true;
								}
							}

							buffObj.SetActive(isFirstBuff);
							debuffObj.SetActive(isFirstDebuff);

							hasOverlayData = isFirstBuff || isFirstDebuff;
						}
					}
				}
			}
			m_controls.m_overlay.SetActive(hasOverlayData);

			// For the player's own characters the marker is anchored to the right edge, 10 units
			// in; for all others it goes to the left edge, 10 units in. Only the x of the anchors,
			// pivot and position changes, so the prefab's vertical placement is kept.
			RectTransform rectTransform = m_controls.m_imgAlly.transform as RectTransform;
			
			// 아군인지 적군인지 구분
			if (pkTargetChar.Ally == eBATTLE_ALLY.ME)
			{
				m_controls.m_imgAlly.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_node_ally", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);

				rectTransform.anchorMin 	  = new Vector2(1.0f, rectTransform.anchorMin.y);
				rectTransform.anchorMax 	  = new Vector2(1.0f, rectTransform.anchorMax.y);
				rectTransform.pivot			  = new Vector2(1.0f, rectTransform.pivot.y);
				rectTransform.anchoredPosition	  = new Vector2(-10.0f, rectTransform.anchoredPosition.y);
			}
			else
			{
				m_controls.m_imgAlly.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_node_enemy", SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);

				rectTransform.anchorMin 	  = new Vector2(0.0f, rectTransform.anchorMin.y);
				rectTransform.anchorMax 	  = new Vector2(0.0f, rectTransform.anchorMax.y);
				rectTransform.pivot			  = new Vector2(0.0f, rectTransform.pivot.y);
				rectTransform.anchoredPosition	  = new Vector2(10.0f, rectTransform.anchoredPosition.y);
			}


			// 버프, 디버프 표시
			bool bNoBuffs = true;
			List<Buff> buffs = pkTargetChar.GetBuffs();
			int i4 = 0;
			Buff pkBuff = new Buff();
			GameObject buttonObj = null;
			Transform iconObj = null;
			DalvovioButton btn = null;
			Image img = null;
			// Buffs beyond the number of buff slots are not shown; with three buffs and two slots
			// only the first two appear.
			for (; i4 < buffs.Count && i4 < m_controls.m_buffObjects.Length; i4++)
			{
				bNoBuffs = false;
				pkBuff = buffs[i4];

				Sprite buffSprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(pkBuff.m_abilityNotif.m_szIcon, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_2048);

				buttonObj = m_controls.m_buffObjects[i4];
				iconObj = buttonObj.transform.FindChild("icon");
				img = iconObj.gameObject.GetComponent<Image>();
				img.sprite = buffSprite;

				// Tooltip
				if (buttonObj.GetComponent<DalvovioButton>() != null)
				{
					btn = buttonObj.GetComponent<DalvovioButton>();

					// These texts are locals declared inside the loop, so each slot's tooltip
					// lambda captures its own buff's texts and transform.
					string descriptionText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(pkBuff.m_abilityNotif.m_szTextDescription);
					string keyText			= NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(pkBuff.m_abilityNotif.m_szTextKey);
					string headerText		 = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(pkBuff.m_abilityNotif.m_szTextHeader);

					RectTransform targetTransform = buttonObj.GetComponent<RectTransform>();
					btn.SetTooltipCreationFunction( 
						() => 
						{
							// A square tooltip is requested only when both the key text and the
							// description text are non-empty.
							bool isSquare = (keyText != null && keyText != string.Empty && descriptionText != null && descriptionText != string.Empty);
							{
								NrTSingleton<TooltipManager>.Instance.DisplayTooltip(headerText, keyText, descriptionText, isSquare);
							}

							Vector2 sizeDelta = new Vector2(0.0f, 0.0f);
							Vector3 totalScale = targetTransform.localScale;
							Transform parentScaleTransform = targetTransform.parent;

							// Multiplies local scales up to the root to get the button's total
							// scale, then scales its rect size by it. A 0.5 parent scale on a
							// 100x40 rect gives 50x20, which is passed on to place the tooltip
							// below the button.
							while (parentScaleTransform != null)
							{
								totalScale.x *= parentScaleTransform.localScale.x;
								totalScale.y *= parentScaleTransform.localScale.y;
								totalScale.z *= parentScaleTransform.localScale.z;

								parentScaleTransform = parentScaleTransform.parent;
							}

							if (targetTransform != null)
							{
								sizeDelta = targetTransform.rect.size;
								sizeDelta.x *= totalScale.x;
								sizeDelta.y *= totalScale.y;
							}

							NrTSingleton<TooltipManager>.Instance.SetTooltipPos(targetTransform.position, sizeDelta, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_DOWN, false);
						});
				}

				iconObj.gameObject.SetActive(true);

				buttonObj.SetActive(true);
			}
			// Set Unused Buffs false
			for (; i4 < m_controls.m_buffObjects.Length; i4++)
			{
				buttonObj = m_controls.m_buffObjects[i4];
				buttonObj.SetActive(false);
			}
			// With an empty buff list the no-status label is shown, filled from interface text
			// 201020.
			if (bNoBuffs == true)
			{
				m_controls.m_txtNoStatus.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("201020");
				m_controls.m_txtNoStatus.gameObject.SetActive(true);
			}
			else
			{
				m_controls.m_txtNoStatus.gameObject.SetActive(false);
			}
		}
	}
}
