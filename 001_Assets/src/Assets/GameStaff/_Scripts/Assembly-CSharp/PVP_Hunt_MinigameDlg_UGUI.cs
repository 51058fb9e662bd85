using System;
using GAME;
using Teldetec.Framework.Stage;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using UnityEngine.UI;
using UnityForms;

public class PVP_Hunt_MinigameDlg_UGUI : Form_UGUI
{
	private class PVPMatchCardData
	{
		public GameObject objCard;

		public Button btnFlip;

		public Button btnHCCost;

		public Animator animCardFlip;

		public Text txtLabel;

		public Text txtAmount;

		public Text txtHCCost;

		public Image imgAttack;

		public Image imgDefense;

		public Image imgFood;

		public Image imgWood;

		public Image imgGrain;

		public Image imgOre;

		public Image imgRoots;

		public Image imgDarkMatter;

		public bool isFlipped;
	}

	private enum ePVP_MATCH_INFO
	{
		PVP_MATCH_INFO_ATK,
		PVP_MATCH_INFO_DEF,
		PVP_MATCH_INFO_STEALABLE_FOOD,
		PVP_MATCH_INFO_STEALABLE_WOOD,
		PVP_MATCH_INFO_STEALABLE_GRAIN,
		PVP_MATCH_INFO_STEALABLE_ORE,
		PVP_MATCH_INFO_STEALABLE_ROOTS,
		PVP_MATCH_INFO_STEALABLE_DARK_MATTER,
		MAX_PVP_MATCH_CARD_TYPE
	}

	private const int PVP_CARD_COUNT = 8;

	private bool m_showShuffleAnim;

	private bool m_initCards;

	private bool m_hasPickedCard;

	private bool m_hasBoughtAll;

	private int m_numCardsFlipped;

	private float m_matchCountdownSecs;

	private bool m_hasMatchTimerExpired;

	private bool m_isCountdownPaused;

	private GameObject m_goCards;

	private Button m_btnNewTarget;

	private Text m_txtNewTargetCost;

	private Button m_btnClose;

	private Button m_btnAttackTarget;

	private Button m_btnRevealAll;

	private Text m_txtRevealAllCost;

	private Text m_txtTime;

	private float m_timeAtLastReset;

	private Text m_txtMyRating;

	private Text m_txtTargetRating;

	private Text m_txtTargetName;

	private Text m_txtTargetGuildName;

	private Text m_txtTargetLevel;

	private Text m_txtOwnedGold;

	private Text m_txtOwnedFood;

	private Text m_txtOwnedWood;

	private Text m_txtOwnedGrain;

	private Text m_txtOwnedOre;

	private Text m_txtOwnedRoots;

	private Text m_txtOwnedDarkMatter;

	private Slider m_slidFood;

	private Slider m_slidWood;

	private Slider m_slidGrain;

	private Slider m_slidOre;

	private Slider m_slidRoots;

	private Slider m_slidDarkMatter;

	private PVPMatchCardData[] m_cardDataArray = new PVPMatchCardData[PVP_CARD_COUNT];

	private int m_currCardFlipIndex = -1;

	private static float AUTO_ATTACK_TIME_IS_CLOSE_SECS = 10f;

	private static Color AUTO_ATTACK_TIME_IS_CLOSE_COLOR = new Color(218f / 255f, 58f / 255f, 58f / 255f);

	public override void InitializeComponent()
	{
		ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel("Mobile/DLG_UGUI/PvP/PvP Hunt", FormLayer_UGUI.MAIN);
	}

	public override void SetComponent()
	{
		Transform[] componentsInChildren = Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			string name = transform.name;
			if (name != null)
			{
				if (!(name == "cards"))
				{
					if (!(name == "x_button"))
					{
						if (!(name == "btn_scavenge"))
						{
							if (!(name == "btn_newTarget"))
							{
								if (!(name == "btn_reveal"))
								{
									if (!(name == "txt_time"))
									{
										if (!(name == "txt_your_rank"))
										{
											if (!(name == "txt_enemy_rank"))
											{
												if (!(name == "txt_player_name"))
												{
													if (!(name == "txt_ClanName"))
													{
														if (!(name == "txt_lvl"))
														{
															if (!(name == "HC"))
															{
																if (!(name == "food_txt_current"))
																{
																	if (!(name == "wood_txt_current"))
																	{
																		if (!(name == "grain_txt_current"))
																		{
																			if (!(name == "ore_txt_current"))
																			{
																				if (!(name == "herb_txt_current"))
																				{
																					if (!(name == "darkmatter_txt_current"))
																					{
																						if (!(name == "food_resource_slider"))
																						{
																							if (!(name == "wood_resource_slider"))
																							{
																								if (!(name == "grain_resource_slider"))
																								{
																									if (!(name == "ore_resource_slider"))
																									{
																										if (!(name == "herb_resource_slider"))
																										{
																											if (name == "darkmatter_resource_slider")
																											{
																												m_slidDarkMatter = transform.GetComponent<Slider>();
																											}
																											continue;
																										}
																										m_slidRoots = transform.GetComponent<Slider>();
																									}
																									else
																									{
																										m_slidOre = transform.GetComponent<Slider>();
																									}
																									continue;
																								}
																								m_slidGrain = transform.GetComponent<Slider>();
																							}
																							else
																							{
																								m_slidWood = transform.GetComponent<Slider>();
																							}
																							continue;
																						}
																						m_slidFood = transform.GetComponent<Slider>();
																					}
																					else
																					{
																						m_txtOwnedDarkMatter = transform.GetComponent<Text>();
																					}
																					continue;
																				}
																				m_txtOwnedRoots = transform.GetComponent<Text>();
																			}
																			else
																			{
																				m_txtOwnedOre = transform.GetComponent<Text>();
																			}
																			continue;
																		}
																		m_txtOwnedGrain = transform.GetComponent<Text>();
																	}
																	else
																	{
																		m_txtOwnedWood = transform.GetComponent<Text>();
																	}
																	continue;
																}
																m_txtOwnedFood = transform.GetComponent<Text>();
															}
															else
															{
																m_txtOwnedGold = transform.FindChild("gold_txt_current").GetComponent<Text>();
															}
															continue;
														}
														m_txtTargetLevel = transform.GetComponent<Text>();
														continue;
													}
													m_txtTargetGuildName = transform.GetComponent<Text>();
													continue;
												}
												m_txtTargetName = transform.GetComponent<Text>();
												continue;
											}
											m_txtTargetRating = transform.GetComponent<Text>();
											continue;
										}
										m_txtMyRating = transform.GetComponent<Text>();
										continue;
									}
									m_txtTime = transform.GetComponent<Text>();
									continue;
								}
								m_btnRevealAll = transform.GetComponent<Button>();
								m_txtRevealAllCost = transform.FindChild("btn_#").GetComponent<Text>();
								continue;
							}
							m_btnNewTarget = transform.GetComponent<Button>();
							m_txtNewTargetCost = transform.FindChild("btn_#").GetComponent<Text>();
							continue;
						}
						m_btnAttackTarget = transform.GetComponent<Button>();
					}
					else
					{
						m_btnClose = transform.GetComponent<Button>();
					}
				}
				else
				{
					m_goCards = transform.gameObject;
				}
			}
		}
		SetCards();
		SetRatingInfo();
		SetMyResources();
		SetTargetButtons();
		ResetCountdownTime();
		FlipFirstFreeCard();
	}

	public override void Update()
	{
		UpdateCountdownTime();
	}

	private void SetRatingInfo()
	{
		m_txtMyRating.text = TextHelper.Display(1000L);
		m_txtTargetRating.text = TextHelper.Display(2000L);
	}

	private void SetTargetButtons()
	{
		m_btnClose.onClick.AddListener(delegate
		{
			PauseCountdownTime();
			GS_INFIBATTLE_MATCH_REQ gS_INFIBATTLE_MATCH_REQ = new GS_INFIBATTLE_MATCH_REQ();
			gS_INFIBATTLE_MATCH_REQ.i8Mode = 5;
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_INFIBATTLE_MATCH_REQ, gS_INFIBATTLE_MATCH_REQ);
			Close();
		});
		m_btnNewTarget.onClick.AddListener(delegate
		{
			if (!m_hasMatchTimerExpired)
			{
				PauseCountdownTime();
				GS_INFIBATTLE_MATCH_REQ gS_INFIBATTLE_MATCH_REQ = new GS_INFIBATTLE_MATCH_REQ();
				gS_INFIBATTLE_MATCH_REQ.i8Mode = 1;
				SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_INFIBATTLE_MATCH_REQ, gS_INFIBATTLE_MATCH_REQ);
			}
		});
		m_btnAttackTarget.onClick.AddListener(delegate
		{
			if (!m_hasMatchTimerExpired)
			{
				PauseCountdownTime();
				if (Scene.IsCurScene(Scene.Type.INFINITY_BATTLE))
				{
					GameMessage.Private.FacadeHandler.MoveStage(Scene.Type.INFINITY_BATTLE_READY);
				}
				else
				{
					SurvivorPositioningHelper.StartInfinityBattle();
				}
			}
		});
		m_btnRevealAll.onClick.AddListener(delegate
		{
			GS_INFIBATTLE_REVEAL_ALL_MATCH_CARDS_REQ body = new GS_INFIBATTLE_REVEAL_ALL_MATCH_CARDS_REQ();
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_INFIBATTLE_REVEAL_ALL_MATCH_CARDS_REQ, body);
			m_btnRevealAll.gameObject.SetActive(false);
		});
		int value = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_TARGET_COST);
		m_txtNewTargetCost.text = value.ToString();
		int value2 = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_REVEAL_COST);
		m_txtRevealAllCost.text = value2.ToString();
	}

	public void SetTargetMainInfo(string strCharName, string strClanName, short level)
	{
		m_txtTargetName.text = strCharName;
		m_txtTargetGuildName.text = strClanName;
		m_txtTargetLevel.text = level.ToString();
	}

	private void SetMyResources()
	{
		int num = NkUserInventory.GetInstance().Get_First_ItemCnt(70000);
		m_txtOwnedGold.text = TextHelper.Display(num);
		int num2 = 15000;
		num = NkUserInventory.GetInstance().Get_First_ItemCnt(78007);
		m_txtOwnedFood.text = TextHelper.Display(num);
		m_slidFood.value = (float)num / (float)num2;
		int num3 = 18000;
		num = NkUserInventory.GetInstance().Get_First_ItemCnt(40003);
		m_txtOwnedGrain.text = TextHelper.Display(num);
		m_slidGrain.value = (float)num / (float)num3;
		num = NkUserInventory.GetInstance().Get_First_ItemCnt(40002);
		m_txtOwnedOre.text = TextHelper.Display(num);
		m_slidOre.value = (float)num / (float)num3;
		num = NkUserInventory.GetInstance().Get_First_ItemCnt(40004);
		m_txtOwnedRoots.text = TextHelper.Display(num);
		m_slidRoots.value = (float)num / (float)num3;
		num = NkUserInventory.GetInstance().Get_First_ItemCnt(40005);
		m_txtOwnedDarkMatter.text = TextHelper.Display(num);
		m_slidDarkMatter.value = (float)num / (float)num3;
	}

	private void PauseCountdownTime()
	{
		m_isCountdownPaused = true;
	}

	public void ResumeCountdownTime()
	{
		m_isCountdownPaused = false;
	}

	private void ResetCountdownTime()
	{
		m_timeAtLastReset = Time.realtimeSinceStartup;
		int value = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_TIMEOUT);
		m_matchCountdownSecs = value;
	}

	private void UpdateCountdownTime()
	{
		if (!m_hasMatchTimerExpired && !m_isCountdownPaused)
		{
			float realtimeSinceStartup = Time.realtimeSinceStartup;
			float num = realtimeSinceStartup - m_timeAtLastReset;
			float num2 = Mathf.Max(0f, m_matchCountdownSecs - num);
			m_txtTime.text = Mathf.CeilToInt(num2).ToString();
			if (num2 <= AUTO_ATTACK_TIME_IS_CLOSE_SECS)
			{
				m_txtTime.color = AUTO_ATTACK_TIME_IS_CLOSE_COLOR;
			}
			if (num2 <= 0f)
			{
				m_hasMatchTimerExpired = true;
				if (Scene.IsCurScene(Scene.Type.INFINITY_BATTLE))
				{
					GameMessage.Private.FacadeHandler.MoveStage(Scene.Type.INFINITY_BATTLE_READY);
				}
				else
				{
					SurvivorPositioningHelper.StartInfinityBattle();
				}
			}
		}
	}

	private void SetCards()
	{
		for (int i = 0; i < m_goCards.transform.childCount; i++)
		{
			SetCardFlipData(i);
		}
	}

	private void SetCardFlipData(int index)
	{
		PVPMatchCardData pVPMatchCardData = new PVPMatchCardData();
		GameObject gameObject = m_goCards.transform.GetChild(index).gameObject;
		pVPMatchCardData.objCard = gameObject;
		pVPMatchCardData.btnFlip = gameObject.GetComponent<Button>();
		Transform[] componentsInChildren = gameObject.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			string name = transform.name;
			if (name != null)
			{
				if (!(name == "Flip"))
				{
					if (!(name == "btn_HC"))
					{
						if (!(name == "btn_txt"))
						{
							if (!(name == "label"))
							{
								if (!(name == "txt"))
								{
									if (!(name == "icon_attack"))
									{
										if (!(name == "icon_defense"))
										{
											if (!(name == "icon_food"))
											{
												if (!(name == "icon_wood"))
												{
													if (!(name == "icon_water"))
													{
														if (!(name == "icon_ore"))
														{
															if (!(name == "icon_oil"))
															{
																if (name == "icon_dm")
																{
																	pVPMatchCardData.imgDarkMatter = transform.GetComponent<Image>();
																}
																continue;
															}
															pVPMatchCardData.imgRoots = transform.GetComponent<Image>();
														}
														else
														{
															pVPMatchCardData.imgOre = transform.GetComponent<Image>();
														}
														continue;
													}
													pVPMatchCardData.imgGrain = transform.GetComponent<Image>();
												}
												else
												{
													pVPMatchCardData.imgWood = transform.GetComponent<Image>();
												}
												continue;
											}
											pVPMatchCardData.imgFood = transform.GetComponent<Image>();
										}
										else
										{
											pVPMatchCardData.imgDefense = transform.GetComponent<Image>();
										}
										continue;
									}
									pVPMatchCardData.imgAttack = transform.GetComponent<Image>();
								}
								else
								{
									pVPMatchCardData.txtAmount = transform.GetComponent<Text>();
								}
								continue;
							}
							pVPMatchCardData.txtLabel = transform.GetComponent<Text>();
						}
						else
						{
							pVPMatchCardData.txtHCCost = transform.GetComponent<Text>();
						}
						continue;
					}
					pVPMatchCardData.btnHCCost = transform.GetComponent<Button>();
				}
				else
				{
					pVPMatchCardData.animCardFlip = transform.GetComponent<Animator>();
				}
			}
		}
		if (pVPMatchCardData.btnFlip != null)
		{
			int clickIndex = index;
			pVPMatchCardData.btnFlip.onClick.AddListener(delegate
			{
				OnClickFlipCard(clickIndex);
			});
		}
		if (pVPMatchCardData.btnHCCost != null)
		{
			int clickIndex2 = index;
			pVPMatchCardData.btnHCCost.onClick.AddListener(delegate
			{
				OnClickFlipCard(clickIndex2);
			});
		}
		if (pVPMatchCardData.txtHCCost != null)
		{
			int value = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_CARD_CASH_COST);
			pVPMatchCardData.txtHCCost.text = value.ToString();
		}
		m_cardDataArray[index] = pVPMatchCardData;
		int value2 = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_FREE_REVEALS);
		if (index < value2)
		{
			pVPMatchCardData.txtHCCost.gameObject.transform.parent.gameObject.SetActive(false);
		}
	}

	private void FlipFirstFreeCard()
	{
		if (m_numCardsFlipped == 0)
		{
			int value = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_FREE_REVEALS);
			if (value >= 1)
			{
				OnClickFlipCard(0);
			}
		}
	}

	private void OnClickFlipCard(int cardIndex)
	{
		if (m_currCardFlipIndex >= 0)
		{
			return;
		}
		PVPMatchCardData pVPMatchCardData = m_cardDataArray[cardIndex];
		if (pVPMatchCardData.isFlipped)
		{
			return;
		}
		GS_INFIBATTLE_FLIP_MATCH_CARD_REQ body = new GS_INFIBATTLE_FLIP_MATCH_CARD_REQ();
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_INFIBATTLE_FLIP_MATCH_CARD_REQ, body);
		m_currCardFlipIndex = cardIndex;
	}

	public int GetNumCardsFlipped()
	{
		return m_numCardsFlipped;
	}

	public int GetNumRemainingCards()
	{
		return PVP_CARD_COUNT - m_numCardsFlipped;
	}

	public void DoFlipCard(int matchInfoType, int amount)
	{
		DoFlipCard(m_currCardFlipIndex, matchInfoType, amount);
	}

	public void DoFlipCard(int cardIndex, int matchInfoType, int amount)
	{
		PVPMatchCardData pVPMatchCardData = m_cardDataArray[cardIndex];
		pVPMatchCardData.animCardFlip.enabled = true;
		pVPMatchCardData.txtHCCost.gameObject.transform.parent.gameObject.SetActive(false);
		pVPMatchCardData.isFlipped = true;
		pVPMatchCardData.txtAmount.text = TextHelper.Display(amount);
		pVPMatchCardData.txtLabel.text = GetCardLabel(matchInfoType);
		RefreshCardIcons(matchInfoType, pVPMatchCardData);
		m_currCardFlipIndex = -1;
		m_numCardsFlipped++;
		int value = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_FREE_REVEALS);
		if (m_numCardsFlipped < value)
		{
			OnClickFlipCard(m_numCardsFlipped);
		}
		if (m_numCardsFlipped > value)
		{
			int value2 = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_CARD_CASH_COST);
			int num = GetNumRemainingCards() * value2;
			m_txtRevealAllCost.text = num.ToString();
		}
		if (GetNumRemainingCards() == 0)
		{
			m_btnRevealAll.gameObject.SetActive(false);
		}
	}

	public bool IsCardFlipped(int cardIndex)
	{
		PVPMatchCardData pVPMatchCardData = m_cardDataArray[cardIndex];
		return pVPMatchCardData.isFlipped;
	}

	private string GetCardLabel(int matchInfoType)
	{
		ePVP_MATCH_INFO ePVP_MATCH_INFO = (ePVP_MATCH_INFO)matchInfoType;
		switch (ePVP_MATCH_INFO)
		{
		case ePVP_MATCH_INFO.PVP_MATCH_INFO_ATK:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99004");
		case ePVP_MATCH_INFO.PVP_MATCH_INFO_DEF:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99005");
		default:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99027");
		}
	}

	private void RefreshCardIcons(int matchInfoType, PVPMatchCardData cardData)
	{
		cardData.imgAttack.enabled = false;
		cardData.imgDefense.enabled = false;
		cardData.imgFood.enabled = false;
		cardData.imgWood.enabled = false;
		cardData.imgGrain.enabled = false;
		cardData.imgOre.enabled = false;
		cardData.imgRoots.enabled = false;
		cardData.imgDarkMatter.enabled = false;
		ePVP_MATCH_INFO ePVP_MATCH_INFO = (ePVP_MATCH_INFO)matchInfoType;
		switch (ePVP_MATCH_INFO)
		{
		case ePVP_MATCH_INFO.PVP_MATCH_INFO_ATK:
			cardData.imgAttack.enabled = true;
			break;
		case ePVP_MATCH_INFO.PVP_MATCH_INFO_DEF:
			cardData.imgDefense.enabled = true;
			break;
		case ePVP_MATCH_INFO.PVP_MATCH_INFO_STEALABLE_FOOD:
			cardData.imgFood.enabled = true;
			break;
		case ePVP_MATCH_INFO.PVP_MATCH_INFO_STEALABLE_WOOD:
			cardData.imgWood.enabled = true;
			break;
		case ePVP_MATCH_INFO.PVP_MATCH_INFO_STEALABLE_GRAIN:
			cardData.imgGrain.enabled = true;
			break;
		case ePVP_MATCH_INFO.PVP_MATCH_INFO_STEALABLE_ORE:
			cardData.imgOre.enabled = true;
			break;
		case ePVP_MATCH_INFO.PVP_MATCH_INFO_STEALABLE_ROOTS:
			cardData.imgRoots.enabled = true;
			break;
		case ePVP_MATCH_INFO.PVP_MATCH_INFO_STEALABLE_DARK_MATTER:
			cardData.imgDarkMatter.enabled = true;
			break;
		}
	}
}
