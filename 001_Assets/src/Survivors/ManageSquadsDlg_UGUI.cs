/*
 * A Unity UGUI dialog for editing three squads (campaign, raid attack and raid defense) on a
 * nine-slot grid, with every squad change made through a SquadManager instance.
 * InitializeComponent builds the panel and the manager, SetComponent wires buttons and hides the
 * dialog, and ManageSquadsSetup shows it and switches to the campaign squad. Each squad toggle
 * stores m_selectedSquadType, passes it to the manager, then GenerateGrid redraws the grid from
 * that squad's map and refreshes the stat labels. Adding through the character selector, drag and
 * drop, removing, mirroring and auto-set each change the manager first and then redraw. Saving
 * calls SquadManager.Save, and the dialog closes only when the manager invokes OnSquadSaveDone.
 */
using UnityEngine;
using UnityForms;
using GameDataConstant;
using System.Collections.Generic;
using UnityEngine.UI;
using NewResourceSolution;
using ClientCommon;

public class ManageSquadsDlg_UGUI : Form_UGUI
{

	/// <summary>
	/// Component on the instantiated panel that holds every widget reference; assigned in
	/// InitializeComponent, so SetComponent and later calls rely on that order.
	/// </summary>
	private ManageSquadsDlg_Controls	m_controls;
	private SquadManager				m_squadManager;
	private int							m_nStatAttackPrev;
	/// <summary>
	/// The Prev/current stat pairs are shifted in SelectSurvivorAtGridPos (current moves to Prev,
	/// then the new soldier's value is stored) and the Prev values are zeroed in
	/// SelectEmptyGridPos.
	/// </summary>
	private int							m_nStatAttack;
	private int							m_nStatDefencePrev;
	private int							m_nStatDefence;
	private int							m_nStatSpecialPrev;
	private int							m_nStatSpecial;
    private int							m_nStatHpPrev;
    private int							m_nStatHp;
	private int							m_selectedSurvivorWave;
	/// <summary>
	/// Grid position (0..8) of the selected or pending slot; -1 means no slot is pending.
	/// SelectEmptyGridPos sets it, OnCharacterSelected reads it, and OnCloseCharacterSelector
	/// resets it.
	/// </summary>
	private int							m_selectedSurvivorGridPos = -1;
	private NkSoldierInfo				m_selectedSurvivorInfo;
	private bool						m_bShowHideWallet;
	private bool						m_bIgnoreMainHud;
	/// <summary>
	/// Starts at END so that the first switch to CAMPAIGN is not stopped by the early return in
	/// OnToggleCampaignSquad.
	/// </summary>
	private GAME.eSQUAD_TYPE			m_selectedSquadType = GAME.eSQUAD_TYPE.END;
	private Color m_unfilledStarColor = GAME.CommonDefine.GUI_COLOR_RANK_STAR_GRAY;

	/// <summary>
	/// Loads the panel prefab into the main layer, caches its controls, and creates the
	/// SquadManager with OnSquadSaveDone as its save callback, which is how a save ends with the
	/// dialog closing.
	/// </summary>
	public override void InitializeComponent()
	{
		ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel("Mobile/GUI/Survivors/Manage_Squads_Edit", FormLayer_UGUI.MAIN);
		m_controls = Panel.GetComponent<ManageSquadsDlg_Controls>();
		m_squadManager = new SquadManager();
		m_squadManager.Init();
		m_squadManager.SetSaveCallback(OnSquadSaveDone);
    }
	
    /// <summary>
    /// Runs after InitializeComponent because it uses m_controls. Pushes the manage-squads state
    /// that OnSquadSaveDone later pops, then wires the static buttons and hides the detail panel
    /// and grid templates. The dialog stays hidden until ManageSquadsSetup calls Show.
    /// </summary>
    public override void SetComponent()
	{
		NrTSingleton<StateTracker>.Instance.PushManageSquads();
		m_controls.m_btnSave.onClick.AddListener(OnClickSave);
		m_controls.m_btnSaveDisabled.onClick.AddListener(OnClickSaveDisabled);
		m_controls.m_btnDiscard.onClick.AddListener(OnClickDiscard);
		m_controls.m_lblSelectCharacter.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32937");
		m_controls.m_lblLevel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32928");

		// Only the auto-set label is set here; the mirror button labels depend on the selected
		// raid squad and are set in the raid toggle handlers.
		m_controls.m_btnAutoSet.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32935");
		m_controls.m_btnMirror.onClick.AddListener(OnClickMirror);
		m_controls.m_btnMirrorDisabled.onClick.AddListener(OnClickMirrorDisabled);
		m_controls.m_btnAutoSet.onClick.AddListener(OnClickAutoSet);

		m_controls.m_goSurvivorDetails.SetActive(false);
		m_controls.m_goGridSquareTemplateEmpty.SetActive(false);
		m_controls.m_goGridSquareTemplateOccupied.SetActive(false);

		Hide();
	}
	
	/// <summary>
	/// Undoes what ManageSquadsSetup changed: pops the screen view, shows the wallet again only if
	/// setup hid it (then clears the flag), and restores the main HUD unless it was told to leave
	/// the HUD alone.
	/// </summary>
	public override void OnClose()
	{
		base.OnClose();
		NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_MANAGE_SQUADS);

		if (m_bShowHideWallet)
		{
			PlayerWalletDlg_UGUI.ShowWallet();
			m_bShowHideWallet = false;
        }

		if (!m_bIgnoreMainHud)
		{
			Main_HUD_Dlg_UGUI mainHudDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
			if (mainHudDlg != null)
			{  
				mainHudDlg.Show();
				mainHudDlg.ReturnFromDlg();
			}
		}
	}

	/// <summary>
	/// Save callback registered in InitializeComponent. Pops the state pushed in SetComponent
	/// before closing, so the state pop runs only on the save path and not on Discard.
	/// </summary>
	public void OnSquadSaveDone()
	{
		NrTSingleton<StateTracker>.Instance.PopManageSquads();
		Close();
	}

	/// <summary>
	/// Shorter overload that always turns on the defense-squad check.
	/// </summary>
	public void ManageSquadsSetup(bool showHideWallet, bool ignoreMainHud)
	{
		ManageSquadsSetup(showHideWallet, true, ignoreMainHud);
	}

	/// <summary>
	/// Stores the wallet and HUD flags that OnClose reads later, hides the wallet if asked, fills
	/// the header and squad labels, and shows OVR and RPS for all three squads before any squad is
	/// selected.
	/// </summary>
	public void ManageSquadsSetup(bool showHideWallet, bool checkValidDefenseSquad, bool ignoreMainHud)
	{
		m_bIgnoreMainHud = ignoreMainHud;
		m_bShowHideWallet = showHideWallet;
		m_squadManager.SetCheckValidDefenseSquad(checkValidDefenseSquad);
		if (m_bShowHideWallet)
		{
			PlayerWalletDlg_UGUI.HideWallet();
		}

		m_controls.m_goSquads.SetActive(true);
		m_controls.m_lblHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32920");
		m_controls.m_lblCampaignSquad.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32922");
		m_controls.m_lblRaidAttackSquad.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32923");
		m_controls.m_lblRaidDefenseSquad.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32924");

		// Listeners are added on every call, so each toggle gets one more handler each time setup
		// runs.
		m_controls.m_tglCampaignSquad.onValueChanged.AddListener(OnToggleCampaignSquad);
		m_controls.m_tglRaidAttackSquad.onValueChanged.AddListener(OnToggleRaidAttackSquad);
		m_controls.m_tglRaidDefenseSquad.onValueChanged.AddListener(OnToggleRaidDefenseSquad);
		// Assigning isOn raises onValueChanged when the value changes, so this runs
		// OnToggleCampaignSquad through the listener just added, which selects the campaign squad
		// and builds the grid.
		m_controls.m_tglCampaignSquad.isOn = true;
		int ovr = m_squadManager.CalcSquadOVR(GAME.eSQUAD_TYPE.CAMPAIGN);
		m_controls.m_txtCampaignOVR.text = ovr.ToString();
		ovr = m_squadManager.CalcSquadOVR(GAME.eSQUAD_TYPE.RAID_ATTACK);
		m_controls.m_txtAttackOVR.text = ovr.ToString();
		ovr = m_squadManager.CalcSquadOVR(GAME.eSQUAD_TYPE.RAID_DEFENSE);
		m_controls.m_txtDefenseOVR.text = ovr.ToString();
		GAME.eCharRPSType campaignRPS = m_squadManager.CalcSquadRPS(GAME.eSQUAD_TYPE.CAMPAIGN);
		m_controls.m_txtCampaignRPS.text = TextHelper.GetTextFromRPS(campaignRPS);
		m_controls.m_imgCampaignRPS.sprite = SpriteSheetCommon.GetRPSSprite(campaignRPS);
		GAME.eCharRPSType attackRPS = m_squadManager.CalcSquadRPS(GAME.eSQUAD_TYPE.RAID_ATTACK);
		m_controls.m_txtAttackRPS.text = TextHelper.GetTextFromRPS(attackRPS);
		m_controls.m_imgAttackRPS.sprite = SpriteSheetCommon.GetRPSSprite(attackRPS);
		GAME.eCharRPSType defenseRPS = m_squadManager.CalcSquadRPS(GAME.eSQUAD_TYPE.RAID_DEFENSE);
		m_controls.m_txtDefenseRPS.text = TextHelper.GetTextFromRPS(defenseRPS);
		m_controls.m_imgDefenseRPS.sprite = SpriteSheetCommon.GetRPSSprite(defenseRPS);

		Show();

		// The main HUD is hidden after Show so that only this dialog is visible; OnClose shows it
		// again under the same flag.
		if (!m_bIgnoreMainHud)
		{
			Main_HUD_Dlg_UGUI mainHudDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
			if (mainHudDlg != null)
			{
				mainHudDlg.Hide();
			}
		}
	}

	/// <summary>
	/// Polls every frame so the save buttons follow the manager's saving state and the raid defense
	/// squad's contents without any event.
	/// </summary>
	public override void Update()
	{
		base.Update();
		UpdateSaveButton();
	}

	/// <summary>
	/// While a save is running, the save button stays visible but cannot be pressed. Otherwise an
	/// empty raid defense squad swaps it for the disabled variant, whose click only shows a notice.
	/// For example, removing the last defender hides the real save button on the next frame.
	/// </summary>
	private void UpdateSaveButton()
	{
		if (!m_squadManager.IsSaving())
		{
			m_controls.m_btnSave.interactable = true;
			if (m_squadManager.IsSquadEmpty(GAME.eSQUAD_TYPE.RAID_DEFENSE))
			{
				m_controls.m_btnSave.gameObject.SetActive(false);
				m_controls.m_btnSaveDisabled.gameObject.SetActive(true);
			}
			else
			{
				m_controls.m_btnSave.gameObject.SetActive(true);
				m_controls.m_btnSaveDisabled.gameObject.SetActive(false);
			}
		}
		else
		{
			m_controls.m_btnSave.interactable = false;
		}
	}


	public void SelectCampaignSquad()
	{
		m_controls.m_tglCampaignSquad.isOn = true;
	}
	public void SelectRaidAttackSquad()
	{
		m_controls.m_tglRaidAttackSquad.isOn = true;
	}
	public void SelectRaidDefenseSquad()
	{
		m_controls.m_tglRaidDefenseSquad.isOn = true;
	}

	/// <summary>
	/// Despite the name, this only starts the save; the dialog closes when the manager calls
	/// OnSquadSaveDone.
	/// </summary>
	public void CloseGUI()
	{
		m_squadManager.Save();
	}

	void OnClickSave()
	{
		CloseGUI();
	}

	void OnClickSaveDisabled()
	{
		Main_UI_SystemMessage_UGUI.ADDMessage( NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify( "5660" ) );
	}

	/// <summary>
	/// Closes without calling Save, so edits held by the manager are not saved; OnClose still
	/// restores the wallet and HUD.
	/// </summary>
	void OnClickDiscard()
	{
		Close();
	}

	/// <summary>
	/// Only raid squads copy. When attack is selected, the manager copies between the two raid
	/// squads in one argument order, and when defense is selected it uses the swapped order. For
	/// the campaign squad nothing is copied and the grid is just redrawn.
	/// </summary>
	void OnClickMirror()
	{
		if (m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_ATTACK)
		{
			m_squadManager.CopyRaidSquad(GAME.eSQUAD_TYPE.RAID_DEFENSE, GAME.eSQUAD_TYPE.RAID_ATTACK);
		} else if (m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
		{
			m_squadManager.CopyRaidSquad(GAME.eSQUAD_TYPE.RAID_ATTACK, GAME.eSQUAD_TYPE.RAID_DEFENSE);
		}
		GenerateGrid();
	}

	/// <summary>
	/// Shown in place of the mirror button when the other raid squad has no soldiers; shows a
	/// notice chosen by which raid squad is selected.
	/// </summary>
	void OnClickMirrorDisabled()
	{
		if (m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_ATTACK)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage( NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify( "5660" ) );
        }
		else if (m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage( NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify( "5661" ) );
        }
	}

	/// <summary>
	/// The manager rebuilds the formation, the grid is redrawn from the new map, and
	/// CheckIfSelected shows the "select character" prompt if the redraw left no slot selected.
	/// </summary>
	void OnClickAutoSet()
	{
		DoAutoFormation();
		GenerateGrid();
		CheckIfSelected();
	}

	/// <summary>
	/// Returns early when campaign is already selected, so repeat events do not push another screen
	/// view. The off event (isOn false) is ignored.
	/// </summary>
	public void OnToggleCampaignSquad(bool isOn)
	{
		if (m_selectedSquadType == GAME.eSQUAD_TYPE.CAMPAIGN) { return; }
		if (isOn)
		{
			GAME.eSQUAD_TYPE prevSquadType = m_selectedSquadType;
			DeselectSurvivor();
			// The campaign squad has no mirror action, so both mirror buttons are hidden.
			m_controls.m_btnMirror.gameObject.SetActive(false);
			m_controls.m_btnMirrorDisabled.gameObject.SetActive(false);

			m_selectedSquadType = GAME.eSQUAD_TYPE.CAMPAIGN;
			// Must run before GenerateGrid, which reads the selected squad's map through
			// GetSolInfoFromGridPos.
			m_squadManager.SetSelectedSquadType(m_selectedSquadType);
			m_controls.m_lblSquadName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32922");

			// Each squad switch pushes a screen view tagged with the enum name; OnClose pops this
			// view type.
			NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_MANAGE_SQUADS, m_selectedSquadType.ToString());

			GenerateGrid();
			RefreshSelectedSquadStats();
		} 
	}
	/// <summary>
	/// Same flow as the campaign handler, plus the mirror button. It is enabled only when the raid
	/// defense squad has at least one soldier to copy; otherwise the disabled variant is shown.
	/// </summary>
	public void OnToggleRaidAttackSquad(bool isOn)
	{
		if (m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_ATTACK) { return; }
		if (isOn)
		{
			GAME.eSQUAD_TYPE prevSquadType = m_selectedSquadType;
			DeselectSurvivor();
			m_selectedSurvivorWave = 0;

			int raidDefenseSolCount = GetSolCountBySquadType(GAME.eSQUAD_TYPE.RAID_DEFENSE);
			if (raidDefenseSolCount > 0)
			{
				m_controls.m_btnMirror.gameObject.SetActive(true);
				m_controls.m_btnMirrorDisabled.gameObject.SetActive(false);
			}
			else
			{
				m_controls.m_btnMirror.gameObject.SetActive(false);
				m_controls.m_btnMirrorDisabled.gameObject.SetActive(true);
			}
			
			m_selectedSquadType = GAME.eSQUAD_TYPE.RAID_ATTACK;
			m_squadManager.SetSelectedSquadType(m_selectedSquadType);
			m_controls.m_lblSquadName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32923");
			m_controls.m_btnMirror.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32933");
			m_controls.m_btnMirrorDisabled.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32933");

			NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_MANAGE_SQUADS, m_selectedSquadType.ToString());

			GenerateGrid();
			RefreshSelectedSquadStats();
		}
	}
	/// <summary>
	/// Mirror of the raid attack handler with the roles swapped: mirroring is offered only when the
	/// raid attack squad has soldiers.
	/// </summary>
	public void OnToggleRaidDefenseSquad(bool isOn)
	{
		if (m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE) { return; }
		if (isOn)
		{
			GAME.eSQUAD_TYPE prevSquadType = m_selectedSquadType;
			DeselectSurvivor();
			m_selectedSurvivorWave = 0;

			int raidAttackerSolCount = GetSolCountBySquadType(GAME.eSQUAD_TYPE.RAID_ATTACK);
			if (raidAttackerSolCount > 0)
			{
				m_controls.m_btnMirror.gameObject.SetActive(true);
				m_controls.m_btnMirrorDisabled.gameObject.SetActive(false);
			}
			else
			{
				m_controls.m_btnMirror.gameObject.SetActive(false);
				m_controls.m_btnMirrorDisabled.gameObject.SetActive(true);
			}
			
			m_selectedSquadType = GAME.eSQUAD_TYPE.RAID_DEFENSE;
			m_squadManager.SetSelectedSquadType(m_selectedSquadType);
			m_controls.m_lblSquadName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32924");
			m_controls.m_btnMirror.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32934");
			m_controls.m_btnMirrorDisabled.transform.FindChild("btn_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32934");

			NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_MANAGE_SQUADS, m_selectedSquadType.ToString());

			GenerateGrid();
			RefreshSelectedSquadStats();
		}
	}

	/// <summary>
	/// Redraws all nine UI slots from the selected squad's map. UI slot i shows grid position
	/// gridIndexes[i]; for example, slot 0 shows position 6 and slot 2 shows position 0. The first
	/// pass counts occupied positions (entries whose SolID is above 0) so that the second pass can
	/// tell whether empty slots may still offer an add button.
	/// </summary>
	private void GenerateGrid()
	{
		GameObject grid;
		
		int[] gridIndexes = {6,3,0,7,4,1,8,5,2};
		int numSolOnGrid = 0;
		for (int i=0; i<9; i++)
		{
			int gridIndex = gridIndexes[i];
			NkSoldierInfo solInfo = GetSolInfoFromGridPos(gridIndex);
			if (solInfo != null && solInfo.GetSolID() > 0)
			{
				numSolOnGrid++;
			}
		}

		for (int i=0; i<9; i++)
		{
			grid = m_controls.m_goGridSquares[i];
			Transform xformEmpty = grid.transform.FindChild("empty");
			Transform xformButtonAdd = grid.transform.FindChild("empty/add");
			Transform xformSoldier = grid.transform.FindChild("soldier");

			int gridPos = gridIndexes[i];
			NkSoldierInfo solInfo = GetSolInfoFromGridPos(gridPos);
			// An occupied slot first shows the empty placeholder with its add button hidden, and
			// swaps in the soldier view only when the profile image callback fires.
			if (solInfo != null && solInfo.GetSolID() > 0)
			{
				xformEmpty.gameObject.SetActive(true);
				xformButtonAdd.gameObject.SetActive(false);
				xformSoldier.gameObject.SetActive(false);

				// Listeners are cleared before adding because GenerateGrid runs after every
				// change. solInfo and gridPos are declared inside the loop, so each lambda keeps
				// its own slot's values.
				Toggle toggle = xformSoldier.GetComponent<Toggle>();
				toggle.onValueChanged.RemoveAllListeners();
				toggle.onValueChanged.AddListener(delegate(bool isOn) {
					if (isOn) { SelectSurvivorAtGridPos(solInfo, gridPos); }
					else { CheckIfSelected(); }
				});
				// Runs after the new listener is attached, so turning off a toggle that was on
				// fires CheckIfSelected. The result is that every redraw clears the current
				// selection.
				toggle.isOn = false;

				ItemTexture_UGUI itemTexture = grid.transform.FindChild("soldier/profile").GetComponent<ItemTexture_UGUI>();
				// The profile object may lack the texture component, so it is added on first use.
				if (itemTexture == null)
				{
					itemTexture = grid.transform.FindChild("soldier/profile").gameObject.AddComponent<ItemTexture_UGUI>();
				}
				itemTexture.SetSolImageTexture(UnityForms.eCharImageType.SMALL, solInfo.GetCharKind(), solInfo.GetRank(), false, delegate() {
					// Done downloading
					xformEmpty.gameObject.SetActive(false);
					xformButtonAdd.gameObject.SetActive(true);
					xformSoldier.gameObject.SetActive(true);
				});

				string classCode = solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
				// Hides every child of the profile object; the downloaded image is not a child
				// object.
				foreach (Transform child in grid.transform.FindChild("soldier/profile"))
				{
					child.gameObject.SetActive(false);
				}
				grid.transform.FindChild("soldier/img_class").GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite(classCode);

				ManageSquads_DragHandler dragHandler = grid.GetComponent<ManageSquads_DragHandler>();
				// Drag is enabled only on occupied slots and disabled on empty ones in the else
				// branch.
				if (dragHandler != null) { dragHandler.enabled = true; }
			}
			else
			{
				xformEmpty.gameObject.SetActive(true);
				xformSoldier.gameObject.SetActive(false);

				// This is the same "empty" object as xformEmpty; its Button opens the character
				// selector for this slot.
				GameObject btnAdd = grid.transform.FindChild("empty").gameObject;
				
				// Limits the squad size. For example, with GetMaxSolCount returning 6 and six
				// occupied positions, 6 >= 6, so the remaining three empty slots lose their add
				// icon and click listeners.
				if (numSolOnGrid >= GetMaxSolCount(m_selectedSquadType))
				{
					btnAdd.transform.Find("add").gameObject.SetActive(false);
					btnAdd.GetComponent<Button>().onClick.RemoveAllListeners();
				}
				else
				{
					btnAdd.SetActive(true);
					btnAdd.transform.Find("add").gameObject.SetActive(true);
					btnAdd.GetComponent<Button>().onClick.RemoveAllListeners();
					btnAdd.GetComponent<Button>().onClick.AddListener( () => { SelectEmptyGridPos(gridPos); });
				}

				ManageSquads_DragHandler dragHandler = grid.GetComponent<ManageSquads_DragHandler>();
				if (dragHandler != null) { dragHandler.enabled = false; }
			}
			grid.SetActive(true);
		}
		RefreshSquadStats();
	}
   
	/// <summary>
	/// Counts each squad by the four class codes and writes the counts into that squad's toggle.
	/// The total is the sum of those four counts, so a soldier whose class code matches none of
	/// them is left out of it. It finishes by refreshing the OVR/RPS labels.
	/// </summary>
	private void RefreshSquadStats()
	{
		// Campaign
		int fighterCount = GetSolCountByClassCode(GAME.eSQUAD_TYPE.CAMPAIGN, "CLS_GZ_FIGHTER");
		int tankCount = GetSolCountByClassCode(GAME.eSQUAD_TYPE.CAMPAIGN, "CLS_GZ_TANK");
		int supportCount = GetSolCountByClassCode(GAME.eSQUAD_TYPE.CAMPAIGN, "CLS_GZ_SUPPORT");
		int specialistCount = GetSolCountByClassCode(GAME.eSQUAD_TYPE.CAMPAIGN, "CLS_GZ_SPECIALIST");
		int totalCount = fighterCount + tankCount + supportCount + specialistCount;
		
		int maxSolCount = GetMaxSolCount(GAME.eSQUAD_TYPE.CAMPAIGN);
		m_controls.m_tglCampaignSquad.transform.FindChild("Classes/fighter/txt").GetComponent<Text>().text = fighterCount.ToString();
		m_controls.m_tglCampaignSquad.transform.FindChild("Classes/tank/txt").GetComponent<Text>().text = tankCount.ToString();
		m_controls.m_tglCampaignSquad.transform.FindChild("Classes/support/txt").GetComponent<Text>().text = supportCount.ToString();
		m_controls.m_tglCampaignSquad.transform.FindChild("Classes/specialist/txt").GetComponent<Text>().text = specialistCount.ToString();
		m_controls.m_tglCampaignSquad.transform.FindChild("total/current").GetComponent<Text>().text = totalCount.ToString();
		// The "total" text shows "/max", and its child "total/current" shows the count, so the two
		// read together as, for example, "4" and "/6".
		m_controls.m_tglCampaignSquad.transform.FindChild("total").GetComponent<Text>().text = "/" + maxSolCount.ToString();

		// Raid Attacker
		fighterCount = GetSolCountByClassCode(GAME.eSQUAD_TYPE.RAID_ATTACK, "CLS_GZ_FIGHTER");
		tankCount = GetSolCountByClassCode(GAME.eSQUAD_TYPE.RAID_ATTACK, "CLS_GZ_TANK");
		supportCount = GetSolCountByClassCode(GAME.eSQUAD_TYPE.RAID_ATTACK, "CLS_GZ_SUPPORT");
		specialistCount = GetSolCountByClassCode(GAME.eSQUAD_TYPE.RAID_ATTACK, "CLS_GZ_SPECIALIST");
		totalCount = fighterCount + tankCount + supportCount + specialistCount;

		maxSolCount = GetMaxSolCount(GAME.eSQUAD_TYPE.RAID_ATTACK);

		m_controls.m_tglRaidAttackSquad.transform.FindChild("Classes/fighter/txt").GetComponent<Text>().text = fighterCount.ToString();
		m_controls.m_tglRaidAttackSquad.transform.FindChild("Classes/tank/txt").GetComponent<Text>().text = tankCount.ToString();
		m_controls.m_tglRaidAttackSquad.transform.FindChild("Classes/support/txt").GetComponent<Text>().text = supportCount.ToString();
		m_controls.m_tglRaidAttackSquad.transform.FindChild("Classes/specialist/txt").GetComponent<Text>().text = specialistCount.ToString();
		m_controls.m_tglRaidAttackSquad.transform.FindChild("total/current").GetComponent<Text>().text = totalCount.ToString();
		m_controls.m_tglRaidAttackSquad.transform.FindChild("total").GetComponent<Text>().text = "/" + maxSolCount.ToString();
		
		// Raid Defense
		fighterCount = GetSolCountByClassCode(GAME.eSQUAD_TYPE.RAID_DEFENSE, "CLS_GZ_FIGHTER");
		tankCount = GetSolCountByClassCode(GAME.eSQUAD_TYPE.RAID_DEFENSE, "CLS_GZ_TANK");
		supportCount = GetSolCountByClassCode(GAME.eSQUAD_TYPE.RAID_DEFENSE, "CLS_GZ_SUPPORT");
		specialistCount = GetSolCountByClassCode(GAME.eSQUAD_TYPE.RAID_DEFENSE, "CLS_GZ_SPECIALIST");
		totalCount = fighterCount + tankCount + supportCount + specialistCount;
		
		maxSolCount = GetMaxSolCount(GAME.eSQUAD_TYPE.RAID_DEFENSE);

		m_controls.m_tglRaidDefenseSquad.transform.FindChild("Classes/fighter/txt").GetComponent<Text>().text = fighterCount.ToString();
		m_controls.m_tglRaidDefenseSquad.transform.FindChild("Classes/tank/txt").GetComponent<Text>().text = tankCount.ToString();
		m_controls.m_tglRaidDefenseSquad.transform.FindChild("Classes/support/txt").GetComponent<Text>().text = supportCount.ToString();
		m_controls.m_tglRaidDefenseSquad.transform.FindChild("Classes/specialist/txt").GetComponent<Text>().text = specialistCount.ToString();
		m_controls.m_tglRaidDefenseSquad.transform.FindChild("total/current").GetComponent<Text>().text = totalCount.ToString();
		m_controls.m_tglRaidDefenseSquad.transform.FindChild("total").GetComponent<Text>().text = "/" + maxSolCount.ToString();
		
		RefreshSelectedSquadStats();
	}


	/// <summary>
	/// Recomputes OVR and RPS for all three squads plus the selected one. The selected squad's
	/// values are computed again separately even though they match one of the three. It also
	/// updates the occupied count over the maximum and rebuilds the squad tooltip.
	/// </summary>
	private void RefreshSelectedSquadStats()
	{
		int ovr = m_squadManager.CalcSquadOVR(GAME.eSQUAD_TYPE.CAMPAIGN);
		m_controls.m_txtCampaignOVR.text = ovr.ToString();
		ovr = m_squadManager.CalcSquadOVR(GAME.eSQUAD_TYPE.RAID_ATTACK);
		m_controls.m_txtAttackOVR.text = ovr.ToString();
		ovr = m_squadManager.CalcSquadOVR(GAME.eSQUAD_TYPE.RAID_DEFENSE);
		m_controls.m_txtDefenseOVR.text = ovr.ToString();

		ovr = m_squadManager.CalcSquadOVR(m_selectedSquadType);
		m_controls.m_txtSquadOVR.text = ovr.ToString();

		GAME.eCharRPSType campaignRPS = m_squadManager.CalcSquadRPS(GAME.eSQUAD_TYPE.CAMPAIGN);
		m_controls.m_txtCampaignRPS.text = TextHelper.GetTextFromRPS(campaignRPS);
		m_controls.m_imgCampaignRPS.sprite = SpriteSheetCommon.GetRPSSprite(campaignRPS);

		GAME.eCharRPSType attackRPS = m_squadManager.CalcSquadRPS(GAME.eSQUAD_TYPE.RAID_ATTACK);
		m_controls.m_txtAttackRPS.text = TextHelper.GetTextFromRPS(attackRPS);
		m_controls.m_imgAttackRPS.sprite = SpriteSheetCommon.GetRPSSprite(attackRPS);

		GAME.eCharRPSType defenseRPS = m_squadManager.CalcSquadRPS(GAME.eSQUAD_TYPE.RAID_DEFENSE);
		m_controls.m_txtDefenseRPS.text = TextHelper.GetTextFromRPS(defenseRPS);
		m_controls.m_imgDefenseRPS.sprite = SpriteSheetCommon.GetRPSSprite(defenseRPS);

		GAME.eCharRPSType squadRPS = m_squadManager.CalcSquadRPS(m_selectedSquadType);
		m_controls.m_txtSquadRPS.text = TextHelper.GetTextFromRPS(squadRPS);
		m_controls.m_imgSquadRPS.sprite = SpriteSheetCommon.GetRPSSprite(squadRPS);


		int numSurvivors = GetSolCountBySquadType(m_selectedSquadType);
		m_controls.m_txtSquadNumSurvivors.text = numSurvivors.ToString();
		int maxSurvivors = GetMaxSolCount(m_selectedSquadType);
		m_controls.m_txtSquadMaxSurvivors.text = "/" + maxSurvivors.ToString();

		// The tooltip lambda keeps this map reference, so it is rebuilt on each refresh to follow
		// the selected squad.
		Dictionary<int, NkSoldierInfo> squadMap = m_squadManager.GetSquadMap(m_selectedSquadType);
		m_controls.m_btnSquad.SetTooltipCreationFunction(() => {
			NrTSingleton<TooltipManager>.Instance.DisplaySquadTooltip(squadMap);

			// Builds an approximate world scale by multiplying local scales up the parent chain,
			// then scales the rect by it so the tooltip is placed by on-screen size. For example,
			// a 200x80 rect with scales 1 x 0.5 x 1 gives 100x40.
			RectTransform rectTransform = m_controls.m_btnSquad.GetComponent<RectTransform>();
			Vector2 size = new Vector2(0f, 0f);
			Vector3 worldScale = rectTransform.localScale;
			Transform parent;
			for (parent = rectTransform.parent; parent != null; parent = parent.parent)
			{
				worldScale.x *= parent.localScale.x;
				worldScale.y *= parent.localScale.y;
				worldScale.z *= parent.localScale.z;
			}
			if (rectTransform != null)
			{
				size = rectTransform.rect.size;
				size.x *= worldScale.x;
				size.y *= worldScale.y;
			}
			NrTSingleton<TooltipManager>.Instance.SetTooltipPos(rectTransform.position, size, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_DOWN);
		});
	}

	/// <summary>
	/// Shows the detail panel for one soldier. It is reached through the slot toggle's listener, so
	/// setting a toggle's isOn to true is how the other methods select a soldier.
	/// </summary>
	private void SelectSurvivorAtGridPos(NkSoldierInfo solInfo, int gridPos)
	{
		m_selectedSurvivorGridPos = gridPos;
		m_selectedSurvivorInfo = solInfo;

		m_controls.m_goSurvivorDetails.SetActive(true);
		m_controls.m_lblSelectCharacter.gameObject.SetActive(false);

		ItemTexture_UGUI itemTexture = m_controls.m_goSurvivorDetails.transform.Find("soldier/profile").GetComponent<ItemTexture_UGUI>();
		if (itemTexture == null)
		{
			itemTexture = m_controls.m_goSurvivorDetails.transform.FindChild("soldier/profile").gameObject.AddComponent<ItemTexture_UGUI>();
		}
		itemTexture.SetSolImageTexture(UnityForms.eCharImageType.SMALL, solInfo.GetCharKind(), solInfo.GetRank());

		m_controls.m_goSurvivorDetails.transform.Find("soldier/info/class_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromRPS(solInfo.GetRPS()) + " " + 
			NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(solInfo.GetCharKindInfo().GetCHARKIND_INFO().TEXTKEY_SUBCLASS);

		string classCode = solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
		m_controls.m_imCharacterClass.sprite = SpriteSheetCommon.GetClassSprite(classCode);
		Color classColor = SpriteSheetCommon.GetClassColor(solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE);

		// The previous values are kept before the new soldier's stats are stored; the Prev fields
		// are also zeroed in SelectEmptyGridPos.
		m_nStatAttackPrev = m_nStatAttack;
		m_nStatAttack = solInfo.ComputeATK();

		m_nStatDefencePrev = m_nStatDefence;
		m_nStatDefence = solInfo.ComputeDEF();

		m_nStatHpPrev = m_nStatHp;
		m_nStatHp = solInfo.ComputeHP();
			
		m_nStatSpecialPrev = m_nStatSpecial;
		m_nStatSpecial = solInfo.ComputeABLPWR();

		int rank = solInfo.GetRank();

		// All five stars are reset to gray first, so that a soldier of lower rank does not keep
		// stars from the one shown before.
		UnfillStar(ref m_controls.m_imRankStar1);
		UnfillStar(ref m_controls.m_imRankStar2);
		UnfillStar(ref m_controls.m_imRankStar3);
		UnfillStar(ref m_controls.m_imRankStar4);
		UnfillStar(ref m_controls.m_imRankStar5);
		// The goto chain falls through from the rank down to 1; for example, rank 3 colors stars
		// 3, 2 and 1 in the class color. Rank 0, a negative rank, or a rank above 5 colors none.
		switch(rank)
		{
		case 5: 
			FillStar(ref m_controls.m_imRankStar5, classColor);
			goto case 4;
		case 4: 
			FillStar(ref m_controls.m_imRankStar4, classColor);
			goto case 3;
		case 3: 
			FillStar(ref m_controls.m_imRankStar3, classColor);
			goto case 2;
		case 2: 
			FillStar(ref m_controls.m_imRankStar2, classColor);
			goto case 1;
		case 1: 
			FillStar(ref m_controls.m_imRankStar1, classColor);
			goto default;
		default:
			break;
		}
			
		// The level number is shown only below the soldier's maximum level; at the maximum it is
		// hidden.
		if (solInfo.GetLevel() < solInfo.GetSolMaxLevel())
		{
			m_controls.m_txtCurrentLevel.gameObject.SetActive(true);
			m_controls.m_txtCurrentLevel.text = TextHelper.Display((int)solInfo.GetLevel());
		}
		else
		{
			m_controls.m_txtCurrentLevel.gameObject.SetActive(false);
		}
		

		m_controls.m_txtCharacterName.text = solInfo.GetName();

		int promoType = solInfo.GetPromoType();
		m_controls.m_txtSoldierOVR.text = solInfo.ComputeCombatPower().ToString();
		m_controls.m_txtSoldierRPS.text = TextHelper.GetTextFromRPS(solInfo.GetRPS());


		// Both tooltips keep this solInfo, so they describe the soldier selected at the time, and
		// they open above the button (offset UP) rather than below it like the squad tooltip.
		m_controls.m_btnOvr.SetTooltipCreationFunction(() => {
			NrTSingleton<TooltipManager>.Instance.DisplayOVRTooltip(solInfo);

			RectTransform rectTransform = m_controls.m_btnOvr.GetComponent<RectTransform>();
			Vector2 size = new Vector2(0f, 0f);
			Vector3 worldScale = rectTransform.localScale;
			Transform parent;
			for (parent = rectTransform.parent; parent != null; parent = parent.parent)
			{
				worldScale.x *= parent.localScale.x;
				worldScale.y *= parent.localScale.y;
				worldScale.z *= parent.localScale.z;
			}
			if (rectTransform != null)
			{
				size = rectTransform.rect.size;
				size.x *= worldScale.x;
				size.y *= worldScale.y;
			}
			NrTSingleton<TooltipManager>.Instance.SetTooltipPos(rectTransform.position, size, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP);
		});

		m_controls.m_btnRPS.SetTooltipCreationFunction(() => {
			NrTSingleton<TooltipManager>.Instance.DisplayRPSTooltip(solInfo);

			RectTransform rectTransform = m_controls.m_btnRPS.GetComponent<RectTransform>();
			Vector2 size = new Vector2(0f, 0f);
			Vector3 worldScale = rectTransform.localScale;
			Transform parent;
			for (parent = rectTransform.parent; parent != null; parent = parent.parent)
			{
				worldScale.x *= parent.localScale.x;
				worldScale.y *= parent.localScale.y;
				worldScale.z *= parent.localScale.z;
			}
			if (rectTransform != null)
			{
				size = rectTransform.rect.size;
				size.x *= worldScale.x;
				size.y *= worldScale.y;
			}
			NrTSingleton<TooltipManager>.Instance.SetTooltipPos(rectTransform.position, size, eTOOLTIP_OFFSET.eTOOLTIP_OFFSET_UP);
		});
	}

	/// <summary>
	/// ref is not needed to change the Image, since color is set on the object itself.
	/// </summary>
	private void FillStar(ref Image star, Color fillColor)
	{
		star.color = fillColor;
	}

	private void UnfillStar(ref Image star)
	{
		star.color = m_unfilledStarColor;
	}

	/// <summary>
	/// Remembers which empty position the pick is for, then opens the character selector. The
	/// selected squad's map is passed first, followed by all three maps. If no known squad is
	/// selected, no case matches and only the callbacks and data are set.
	/// </summary>
	private void SelectEmptyGridPos(int gridPos)
	{
		m_selectedSurvivorGridPos = gridPos;
		m_nStatAttackPrev = 0;
		m_nStatDefencePrev = 0;
		m_nStatSpecialPrev = 0;
		m_nStatHpPrev = 0;

		Dictionary<int, NkSoldierInfo> campaignMap = m_squadManager.GetSquadMap(GAME.eSQUAD_TYPE.CAMPAIGN);
		Dictionary<int, NkSoldierInfo> raidAttackerMap = m_squadManager.GetSquadMap(GAME.eSQUAD_TYPE.RAID_ATTACK);
		Dictionary<int, NkSoldierInfo> raidDefenseMap = m_squadManager.GetSquadMap(GAME.eSQUAD_TYPE.RAID_DEFENSE);

		CharacterSelectorDlg_UGUI selectDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm( G_ID_UGUI.CHARACTER_SELECTOR_DLG ) as CharacterSelectorDlg_UGUI;
		if (selectDlg != null)
		{
			switch (m_selectedSquadType)
			{
			case GAME.eSQUAD_TYPE.CAMPAIGN:
				selectDlg.SetSquadTypeString(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32922"));
				selectDlg.SetSquadMaps(campaignMap, campaignMap, raidAttackerMap, raidDefenseMap);
				break;
			case GAME.eSQUAD_TYPE.RAID_ATTACK:
				selectDlg.SetSquadTypeString(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32923"));
				selectDlg.SetSquadMaps(raidAttackerMap, campaignMap, raidAttackerMap, raidDefenseMap);
				break;
			case GAME.eSQUAD_TYPE.RAID_DEFENSE:
				selectDlg.SetSquadTypeString(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32924"));
				selectDlg.SetSquadMaps(raidDefenseMap, campaignMap, raidAttackerMap, raidDefenseMap);
				break;
			}
			selectDlg.SetCallbacks(OnCharacterSelected, OnCloseCharacterSelector);
			selectDlg.SetData();
		}
	}

	/// <summary>
	/// Cancel callback from the selector; clears the pending position so that a later add cannot
	/// target the stale position.
	/// </summary>
	public void OnCloseCharacterSelector()
	{
		m_selectedSurvivorGridPos = -1;
	}

	/// <summary>
	/// Adds the picked soldier at the pending position, redraws, then converts the position back to
	/// a UI slot (for example, position 6 becomes slot 0) and turns its toggle on, which fills the
	/// detail panel through the listener. This expects the pending position to be 0..8.
	/// </summary>
	public void OnCharacterSelected(NkSoldierInfo selectedCharacter)
	{
		m_squadManager.AddSurvivor(selectedCharacter, m_selectedSurvivorGridPos);
		GenerateGrid();

		int index = GetIndexFromGridPos(m_selectedSurvivorGridPos);
		SelectSoldierAtGridIndex(index);
	}

	/// <summary>
	/// Returns the UI slot of the first visible soldier toggle that is on, or -1 when none is on;
	/// DoDragRemove uses it to keep the selection across a redraw.
	/// </summary>
	private int GetSelectedSoldierIndex()
	{
		for (int i=0; i<9; i++)
		{
			Transform xformSoldier = m_controls.m_goGridSquares[i].transform.FindChild("soldier");
			if (xformSoldier.gameObject.activeSelf)
			{
				Toggle toggle = xformSoldier.GetComponent<Toggle>();
				if (toggle.isOn) { return i; }
			}
		}
		return -1;
	}

	/// <summary>
	/// Shows the "select character" prompt and hides the detail panel only when no visible soldier
	/// toggle is on.
	/// </summary>
	private void CheckIfSelected()
	{
		for (int i=0; i<9; i++)
		{
			Transform xformSoldier = m_controls.m_goGridSquares[i].transform.FindChild("soldier");
			if (xformSoldier.gameObject.activeSelf)
			{
				Toggle toggle = xformSoldier.GetComponent<Toggle>();
				if (toggle.isOn) { return; }
			}
		}

		m_controls.m_lblSelectCharacter.gameObject.SetActive(true);
		m_controls.m_goSurvivorDetails.SetActive(false);
	}

	/// <summary>
	/// Adds a soldier without going through the selector: it sets the target position, reuses the
	/// selected path, then resets the pending position to -1.
	/// </summary>
	public void AddSurvivor(NkSoldierInfo solInfo, int gridPos)
	{
		m_selectedSurvivorGridPos = gridPos;
		OnCharacterSelected(solInfo);
		OnCloseCharacterSelector();
	}

	/// <summary>
	/// Takes a grid position, not a UI slot index; DoDragRemove converts a slot index before
	/// removing.
	/// </summary>
	public void RemoveSurvivor(int gridPos)
	{
		m_squadManager.RemoveSurvivor(gridPos);
		GenerateGrid();
	}

	/// <summary>
	/// Turning each toggle off fires its listener (CheckIfSelected); the label and panel state are
	/// then set directly anyway.
	/// </summary>
	private void DeselectSurvivor()
	{
		for (int i=0; i<9; i++)
		{
			GameObject grid = m_controls.m_goGridSquares[i];
			Transform xformSoldier = grid.transform.FindChild("soldier");
			xformSoldier.GetComponent<Toggle>().isOn = false;
		}
		
		m_selectedSurvivorInfo = null;
		m_controls.m_goSurvivorDetails.SetActive(false);
		m_controls.m_lblSelectCharacter.gameObject.SetActive(true);
	}

	
	/// <summary>
	/// Packs a wave into the hundreds place, for example wave 2 with position 4 gives 204.
	/// ComputeWaveIndexForGridPos reverses it: 204 / 100 = 2.
	/// </summary>
	private int ComputeGridPosForWave(int waveNumber, int gridPos)
	{
		return (waveNumber*100) + gridPos;
	}
	
	private int ComputeWaveIndexForGridPos(int gridPos)
	{
		return gridPos / 100;
	}

	/// <summary>
	/// Looks only in the selected squad's map. A missing key returns null, but a present entry may
	/// still have SolID 0, which callers treat as empty.
	/// </summary>
	public NkSoldierInfo GetSolInfoFromGridPos(int gridPos)
	{
		Dictionary<int, NkSoldierInfo> squadMap = m_squadManager.GetSquadMap(m_selectedSquadType);
		if (squadMap.ContainsKey(gridPos)) {
			return squadMap[gridPos];
		}
		return null;
	}
	
	private void CopyRaidSquad(Dictionary<int, NkSoldierInfo> src, ref Dictionary<int, NkSoldierInfo> dest)
	{
		// Replaces the caller's reference with a new dictionary holding the same keys and the same
		// NkSoldierInfo references, so the soldier objects themselves are shared.
		dest = new Dictionary<int, NkSoldierInfo>(src);
	}

	private void UpdateStatAnimation()
	{
		
	}

	/// <summary>
	/// Returns 6 for every squad type, so six of the nine slots can be filled.
	/// </summary>
	public int GetMaxSolCount(GAME.eSQUAD_TYPE squadType)
	{
		return 6;
	}

	/// <summary>
	/// Counts only non-null entries with SolID above 0, the same test GenerateGrid uses for an
	/// occupied slot.
	/// </summary>
	private int GetSolCountBySquadType(GAME.eSQUAD_TYPE squadType)
	{
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		int solCount = 0;
		
		Dictionary<int, NkSoldierInfo> squadMap = m_squadManager.GetSquadMap(squadType);
		foreach (KeyValuePair<int, NkSoldierInfo> item in squadMap) {
			NkSoldierInfo solInfo = item.Value;
			if (solInfo != null && solInfo.GetSolID() > 0)
			{
				solCount++;
			}
		}

		return solCount;
	}

	/// <summary>
	/// Same occupancy test, plus a non-null kind info whose class code equals the given code by
	/// case-sensitive comparison.
	/// </summary>
	public int GetSolCountByClassCode(GAME.eSQUAD_TYPE squadType, string classCode)
	{
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		int solCount = 0;
		
		Dictionary<int, NkSoldierInfo> squadMap = m_squadManager.GetSquadMap(squadType);
		foreach (KeyValuePair<int, NkSoldierInfo> item in squadMap) {
			NkSoldierInfo solInfo = item.Value;
			if (solInfo != null && solInfo.GetSolID() > 0)
			{
				NrCharKindInfo kindInfo = solInfo.GetCharKindInfo();
				if (kindInfo != null && classCode.Equals(kindInfo.GetCHARKIND_CLASSINFO().CLASSCODE))
				{
					solCount++;
				}
			}
		}
		
		return solCount;
	}
	
	/// <summary>
	/// Both arguments are UI slot indices; after the manager moves the soldier and the grid is
	/// redrawn (which clears the selection), the destination slot is selected.
	/// </summary>
	public void DoDragAndDrop(int srcIndex, int destIndex)
	{
		m_squadManager.DoDragAndDrop(srcIndex, destIndex);
		GenerateGrid();
		CheckIfSelected();
		SelectSoldierAtGridIndex(destIndex);
	}

	/// <summary>
	/// Converts the UI slot to a grid position and records the selected slot before removing,
	/// because GenerateGrid turns every toggle off. For example, with slot 4 selected and slot 0
	/// dragged out, position 6 is removed and slot 4 is selected again; if the removed slot was the
	/// selected one, nothing is reselected.
	/// </summary>
	public void DoDragRemove(int index)
	{
		int[] gridIndexes = {6,3,0,7,4,1,8,5,2};
		int gridPos = gridIndexes[index];
		int selectedSoldierIndex = GetSelectedSoldierIndex();
		
		m_squadManager.RemoveSurvivor(gridPos);
		GenerateGrid();
		CheckIfSelected();
		
		if (selectedSoldierIndex != -1 && selectedSoldierIndex != index)
		{
			SelectSoldierAtGridIndex(selectedSoldierIndex);
		}
	}
	
	private int GetGridPosFromIndex(int index)
	{
		int[] gridIndexes = {6,3,0,7,4,1,8,5,2};
		int gridPos = gridIndexes[index];
		return gridPos;
	}
	
	/// <summary>
	/// Inverse of the table in GetGridPosFromIndex: position 6 gives slot 0 and position 0 gives
	/// slot 2, so the two tables convert back and forth. A position outside 0..8 throws.
	/// </summary>
	private int GetIndexFromGridPos(int gridPos)
	{
		int[] indexFromGridPos = {2,5,8,1,4,7,0,3,6};
		int index = indexFromGridPos[gridPos];
		return index;
	}
	
	public NkSoldierInfo GetSolInfoFromIndex(int index)
	{
		int gridPos = GetGridPosFromIndex(index);
		return GetSolInfoFromGridPos(gridPos);
	}
	
	/// <summary>
	/// Changes only the manager's data; OnClickAutoSet redraws the grid afterwards.
	/// </summary>
	public void DoAutoFormation()
	{
		m_squadManager.DoAutoFormation();
	}
	
	public void SendNextCampaignPosTypeRequest()
	{
		m_squadManager.SendNextCampaignPosTypeRequest();
	}

    /// <summary>
    /// Includes inactive children when searching, so the soldier toggle is found even before its
    /// image has downloaded. Setting isOn to true triggers the listener added in GenerateGrid,
    /// which fills the detail panel.
    /// </summary>
    private void SelectSoldierAtGridIndex(int index)
	{
		GameObject grid = m_controls.m_goGridSquares[index];
		if (grid != null)
		{
			Toggle toggle = grid.GetComponentInChildren<Toggle>(true);
			if (toggle != null)
			{
				toggle.isOn = true;
			}
		}
	}
}
