/*
 * Runs a timed PvP match dialog that shows one opposing target, eight face-down info cards, the
 * player's own resource stock, and buttons to close, request another target, attack, or reveal
 * every card. SetComponent binds UI elements by child name, builds the card entries, wires the
 * buttons, starts the countdown and requests the first free card. Card flips happen in two steps:
 * OnClickFlipCard sends a request and records the pending card in m_currCardFlipIndex, which
 * blocks other flips. The public DoFlipCard then writes a result onto a card, clears the pending
 * index and requests the next free card. Update polls the countdown, which pauses whenever a
 * request is sent, and moves into battle when it reaches zero.
 */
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
	/// <summary>
	/// Per-card UI references gathered by SetCardFlipData, plus isFlipped, which stops a revealed
	/// card from being requested again.
	/// </summary>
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

		/// <summary>
		/// Set only by DoFlipCard; OnClickFlipCard ignores any card where it is true.
		/// </summary>
		public bool isFlipped;
	}

	/// <summary>
	/// DoFlipCard receives these as plain ints and casts them, so the order is fixed: 0 is attack,
	/// 1 is defense, and 2 through 7 are the stealable resources.
	/// </summary>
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

	/// <summary>
	/// Sizes m_cardDataArray and is the base of GetNumRemainingCards; SetCards indexes by the cards
	/// object's child count, so the prefab must not hold more children than this.
	/// </summary>
	private const int PVP_CARD_COUNT = 8;

	private bool m_showShuffleAnim;

	private bool m_initCards;

	private bool m_hasPickedCard;

	private bool m_hasBoughtAll;

	/// <summary>
	/// Incremented once per DoFlipCard and also used as the index of the next free card to request,
	/// because free cards occupy the lowest indices.
	/// </summary>
	private int m_numCardsFlipped;

	/// <summary>
	/// Loaded from PVP_HUNT_MATCH_TIMEOUT on reset; remaining time is this value minus the real
	/// time since m_timeAtLastReset.
	/// </summary>
	private float m_matchCountdownSecs;

	/// <summary>
	/// Latches true once the countdown reaches zero; after that the countdown stops updating and
	/// the new-target and attack buttons do nothing.
	/// </summary>
	private bool m_hasMatchTimerExpired;

	/// <summary>
	/// Stops only the display and the expiry check; m_timeAtLastReset does not move, so real time
	/// keeps accruing and the shown value jumps forward after resuming.
	/// </summary>
	private bool m_isCountdownPaused;

	private GameObject m_goCards;

	private Button m_btnNewTarget;

	private Text m_txtNewTargetCost;

	private Button m_btnClose;

	private Button m_btnAttackTarget;

	private Button m_btnRevealAll;

	private Text m_txtRevealAllCost;

	private Text m_txtTime;

	/// <summary>
	/// Taken from realtimeSinceStartup, so changes to timeScale do not slow the countdown.
	/// </summary>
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

	/// <summary>
	/// Index of the card whose flip request is outstanding, or -1 when none; any non-negative value
	/// makes every other flip click return early.
	/// </summary>
	private int m_currCardFlipIndex = -1;

	/// <summary>
	/// At this many seconds left or fewer, the timer text turns red; this class never sets it back.
	/// </summary>
	private static float AUTO_ATTACK_TIME_IS_CLOSE_SECS = 10f;

	/// <summary>
	/// Components are given on a 0 to 255 scale and divided by 255, e.g. 218/255 ≈ 0.855.
	/// </summary>
	private static Color AUTO_ATTACK_TIME_IS_CLOSE_COLOR = new Color(218f / 255f, 58f / 255f, 58f / 255f);

	public override void InitializeComponent()
	{
		ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel("Mobile/DLG_UGUI/PvP/PvP Hunt", FormLayer_UGUI.MAIN);
	}

	/// <summary>
	/// Searches every descendant, including inactive ones, and binds fields by exact GameObject
	/// name; unmatched names are skipped, and a later child with a duplicate name overwrites the
	/// earlier binding.
	/// </summary>
	public override void SetComponent()
	{
		Transform[] componentsInChildren = Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			string name = transform.name;
			if (name != null)
			{
				// The nested negated comparisons act as a switch on the name: each branch assigns
				// one field and moves on to the next transform.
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
															// The HC object itself is not bound; its child
															// gold_txt_current holds the gold count.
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
								// Both the reveal and new-target buttons carry their price text in
								// a child named btn_#.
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
		// Order matters: SetCards must fill m_cardDataArray before FlipFirstFreeCard indexes it,
		// and every field must be bound before SetTargetButtons and SetMyResources write to them.
		SetCards();
		SetRatingInfo();
		SetMyResources();
		SetTargetButtons();
		ResetCountdownTime();
		FlipFirstFreeCard();
	}

	/// <summary>
	/// Advancing the countdown is the only work done per call.
	/// </summary>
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
		// Every match-request and attack handler pauses the countdown first, so automatic expiry
		// cannot fire while that action is under way.
		m_btnClose.onClick.AddListener(delegate
		{
			PauseCountdownTime();
			GS_INFIBATTLE_MATCH_REQ req = new GS_INFIBATTLE_MATCH_REQ();
			// Closing sends mode 5 before the dialog closes, while the new-target button sends
			// mode 1.
			req.i8Mode = 5;
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_INFIBATTLE_MATCH_REQ, req);
			Close();
		});
		m_btnNewTarget.onClick.AddListener(delegate
		{
			if (!m_hasMatchTimerExpired)
			{
				PauseCountdownTime();
				GS_INFIBATTLE_MATCH_REQ req = new GS_INFIBATTLE_MATCH_REQ();
				req.i8Mode = 1;
				SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_INFIBATTLE_MATCH_REQ, req);
			}
		});
		m_btnAttackTarget.onClick.AddListener(delegate
		{
			if (!m_hasMatchTimerExpired)
			{
				PauseCountdownTime();
				// Attack takes the same path as timer expiry: inside the infinity battle scene it
				// moves to the ready stage, otherwise it starts the battle through
				// SurvivorPositioningHelper.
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
		// Only sends the request and hides itself; cards change on screen only when DoFlipCard is
		// called for them.
		m_btnRevealAll.onClick.AddListener(delegate
		{
			GS_INFIBATTLE_REVEAL_ALL_MATCH_CARDS_REQ body = new GS_INFIBATTLE_REVEAL_ALL_MATCH_CARDS_REQ();
			SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_INFIBATTLE_REVEAL_ALL_MATCH_CARDS_REQ, body);
			m_btnRevealAll.gameObject.SetActive(false);
		});
		// Both prices come from the common constant table; the reveal price set here is the
		// initial value, which DoFlipCard rewrites once paid flips begin.
		int newTargetCost = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_TARGET_COST);
		m_txtNewTargetCost.text = newTargetCost.ToString();
		int revealAllCost = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_REVEAL_COST);
		m_txtRevealAllCost.text = revealAllCost.ToString();
	}

	/// <summary>
	/// Level is shown as a plain number with no formatting.
	/// </summary>
	public void SetTargetMainInfo(string strCharName, string strClanName, short level)
	{
		m_txtTargetName.text = strCharName;
		m_txtTargetGuildName.text = strClanName;
		m_txtTargetLevel.text = level.ToString();
	}

	/// <summary>
	/// Each slider is filled with count divided by its cap: 15000 for food and 18000 for the
	/// others, e.g. 9000 wood gives 0.5, and larger counts are clamped by the slider to its range.
	/// </summary>
	private void SetMyResources()
	{
		// Gold is shown as text only, with no slider.
		int itemCount = NkUserInventory.GetInstance().Get_First_ItemCnt(70000);
		m_txtOwnedGold.text = TextHelper.Display(itemCount);
		int maxFood = 15000;
		itemCount = NkUserInventory.GetInstance().Get_First_ItemCnt(78007);
		m_txtOwnedFood.text = TextHelper.Display(itemCount);
		m_slidFood.value = (float)itemCount / (float)maxFood;
		int maxResource = 18000;
		itemCount = NkUserInventory.GetInstance().Get_First_ItemCnt(40001);
		m_txtOwnedWood.text = TextHelper.Display(itemCount);
		m_slidWood.value = (float)itemCount / (float)maxResource;
		itemCount = NkUserInventory.GetInstance().Get_First_ItemCnt(40003);
		m_txtOwnedGrain.text = TextHelper.Display(itemCount);
		m_slidGrain.value = (float)itemCount / (float)maxResource;
		itemCount = NkUserInventory.GetInstance().Get_First_ItemCnt(40002);
		m_txtOwnedOre.text = TextHelper.Display(itemCount);
		m_slidOre.value = (float)itemCount / (float)maxResource;
		itemCount = NkUserInventory.GetInstance().Get_First_ItemCnt(40004);
		m_txtOwnedRoots.text = TextHelper.Display(itemCount);
		m_slidRoots.value = (float)itemCount / (float)maxResource;
		itemCount = NkUserInventory.GetInstance().Get_First_ItemCnt(40005);
		m_txtOwnedDarkMatter.text = TextHelper.Display(itemCount);
		m_slidDarkMatter.value = (float)itemCount / (float)maxResource;
	}

	private void PauseCountdownTime()
	{
		m_isCountdownPaused = true;
	}

	public void ResumeCountdownTime()
	{
		m_isCountdownPaused = false;
	}

	/// <summary>
	/// Starts the full timeout from the current moment; SetComponent calls it once.
	/// </summary>
	private void ResetCountdownTime()
	{
		m_timeAtLastReset = Time.realtimeSinceStartup;
		int timeout = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_TIMEOUT);
		m_matchCountdownSecs = timeout;
	}

	/// <summary>
	/// Example: a timeout of 60 with 52.3 s elapsed gives secsLeft 7.7, displayed as 8 and in red;
	/// Max clamps negative values, so the text never goes below 0.
	/// </summary>
	private void UpdateCountdownTime()
	{
		if (!m_hasMatchTimerExpired && !m_isCountdownPaused)
		{
			float realtimeSinceStartup = Time.realtimeSinceStartup;
			float elapsed = realtimeSinceStartup - m_timeAtLastReset;
			float secsLeft = Mathf.Max(0f, m_matchCountdownSecs - elapsed);
			m_txtTime.text = Mathf.CeilToInt(secsLeft).ToString();
			if (secsLeft <= AUTO_ATTACK_TIME_IS_CLOSE_SECS)
			{
				m_txtTime.color = AUTO_ATTACK_TIME_IS_CLOSE_COLOR;
			}
			// The expired flag is set before leaving, so this transition runs only once.
			if (secsLeft <= 0f)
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

	/// <summary>
	/// Creates one card entry per child of the cards object, in sibling order.
	/// </summary>
	private void SetCards()
	{
		for (int i = 0; i < m_goCards.transform.childCount; i++)
		{
			SetCardFlipData(i);
		}
	}

	/// <summary>
	/// Binds the card's parts by name in the same way as SetComponent, routes both the card face
	/// and its HC button to the same flip handler, and hides the cost badge on free cards.
	/// </summary>
	private void SetCardFlipData(int index)
	{
		PVPMatchCardData cardData = new PVPMatchCardData();
		GameObject card = m_goCards.transform.GetChild(index).gameObject;
		cardData.objCard = card;
		cardData.btnFlip = card.GetComponent<Button>();
		Transform[] componentsInChildren = card.GetComponentsInChildren<Transform>(true);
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
																	cardData.imgDarkMatter = transform.GetComponent<Image>();
																}
																continue;
															}
															cardData.imgRoots = transform.GetComponent<Image>();
														}
														else
														{
															cardData.imgOre = transform.GetComponent<Image>();
														}
														continue;
													}
													cardData.imgGrain = transform.GetComponent<Image>();
												}
												else
												{
													cardData.imgWood = transform.GetComponent<Image>();
												}
												continue;
											}
											cardData.imgFood = transform.GetComponent<Image>();
										}
										else
										{
											cardData.imgDefense = transform.GetComponent<Image>();
										}
										continue;
									}
									cardData.imgAttack = transform.GetComponent<Image>();
								}
								else
								{
									cardData.txtAmount = transform.GetComponent<Text>();
								}
								continue;
							}
							cardData.txtLabel = transform.GetComponent<Text>();
						}
						else
						{
							cardData.txtHCCost = transform.GetComponent<Text>();
						}
						continue;
					}
					cardData.btnHCCost = transform.GetComponent<Button>();
				}
				else
				{
					cardData.animCardFlip = transform.GetComponent<Animator>();
				}
			}
		}
		if (cardData.btnFlip != null)
		{
			// Each listener captures its own card's index.
			int clickIndex = index;
			cardData.btnFlip.onClick.AddListener(delegate
			{
				OnClickFlipCard(clickIndex);
			});
		}
		if (cardData.btnHCCost != null)
		{
			int clickIndex = index;
			cardData.btnHCCost.onClick.AddListener(delegate
			{
				OnClickFlipCard(clickIndex);
			});
		}
		if (cardData.txtHCCost != null)
		{
			int cardCost = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_CARD_CASH_COST);
			cardData.txtHCCost.text = cardCost.ToString();
		}
		m_cardDataArray[index] = cardData;
		// Cards whose index is below the free-reveal count are free; with 2 free reveals, cards 0
		// and 1 lose their badge, which is the parent of btn_txt, so txtHCCost must exist on every
		// card.
		int freeReveals = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_FREE_REVEALS);
		if (index < freeReveals)
		{
			cardData.txtHCCost.gameObject.transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Starts the free-flip chain with card 0 when at least one free reveal exists; DoFlipCard
	/// continues the chain from there.
	/// </summary>
	private void FlipFirstFreeCard()
	{
		if (m_numCardsFlipped == 0)
		{
			int freeReveals = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_FREE_REVEALS);
			if (freeReveals >= 1)
			{
				OnClickFlipCard(0);
			}
		}
	}

	/// <summary>
	/// Rejects the click while another flip is pending or the card is already revealed; otherwise
	/// it sends a request with no card index and remembers which card should receive the result.
	/// </summary>
	private void OnClickFlipCard(int cardIndex)
	{
		if (m_currCardFlipIndex >= 0)
		{
			return;
		}
		PVPMatchCardData cardData = m_cardDataArray[cardIndex];
		if (cardData.isFlipped)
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
		// Eight minus the flipped count, e.g. 3 flipped leaves 5.
		return PVP_CARD_COUNT - m_numCardsFlipped;
	}

	/// <summary>
	/// Applies the result to the card recorded by OnClickFlipCard, so a flip must be pending: with
	/// none, the index is -1.
	/// </summary>
	public void DoFlipCard(int matchInfoType, int amount)
	{
		DoFlipCard(m_currCardFlipIndex, matchInfoType, amount);
	}

	/// <summary>
	/// Enabling the Animator plays the flip; the cost badge is hidden, and the amount, label and
	/// icon are written.
	/// </summary>
	public void DoFlipCard(int cardIndex, int matchInfoType, int amount)
	{
		PVPMatchCardData cardData = m_cardDataArray[cardIndex];
		cardData.animCardFlip.enabled = true;
		cardData.txtHCCost.gameObject.transform.parent.gameObject.SetActive(false);
		cardData.isFlipped = true;
		cardData.txtAmount.text = TextHelper.Display(amount);
		cardData.txtLabel.text = GetCardLabel(matchInfoType);
		RefreshCardIcons(matchInfoType, cardData);
		// The pending index is cleared before chaining, so the follow-up OnClickFlipCard call is
		// not rejected.
		m_currCardFlipIndex = -1;
		m_numCardsFlipped++;
		int freeReveals = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_FREE_REVEALS);
		// With 3 free reveals, finishing flips 1 and 2 requests cards 1 and 2, and the third
		// finished flip ends the chain.
		if (m_numCardsFlipped < freeReveals)
		{
			OnClickFlipCard(m_numCardsFlipped);
		}
		// Once paid flips have started, the reveal-all price becomes remaining cards times the
		// card cost; e.g. 4 flipped with cost 10 leaves 4 cards, giving 40.
		if (m_numCardsFlipped > freeReveals)
		{
			int cardCost = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.PVP_HUNT_MATCH_CARD_CASH_COST);
			int revealAllCost = GetNumRemainingCards() * cardCost;
			m_txtRevealAllCost.text = revealAllCost.ToString();
		}
		if (GetNumRemainingCards() == 0)
		{
			m_btnRevealAll.gameObject.SetActive(false);
		}
	}

	public bool IsCardFlipped(int cardIndex)
	{
		PVPMatchCardData cardData = m_cardDataArray[cardIndex];
		return cardData.isFlipped;
	}

	/// <summary>
	/// Attack and defense each get their own interface text; every other type shares one label.
	/// </summary>
	private string GetCardLabel(int matchInfoType)
	{
		ePVP_MATCH_INFO matchInfo = (ePVP_MATCH_INFO)matchInfoType;
		switch (matchInfo)
		{
		case ePVP_MATCH_INFO.PVP_MATCH_INFO_ATK:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99004");
		case ePVP_MATCH_INFO.PVP_MATCH_INFO_DEF:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99005");
		default:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99027");
		}
	}

	/// <summary>
	/// Hides all eight icons, then shows the one matching the type; a type outside the enum leaves
	/// them all hidden.
	/// </summary>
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
		ePVP_MATCH_INFO matchInfo = (ePVP_MATCH_INFO)matchInfoType;
		switch (matchInfo)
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
