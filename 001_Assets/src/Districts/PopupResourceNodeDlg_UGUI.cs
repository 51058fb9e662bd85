/*
 * A popup panel shows one resource node on a territory map, built from the server's node record
 * and the occupant's profile. SetResourceNodeList stores the territory's node, profile and
 * node-object lists in static fields. InitializeComponent loads the panel and plays its slide-in,
 * SetComponent fills fixed labels and the daily-attack state, and SetInfo builds the node view.
 * SetInfo chooses the occupant case, the attack state from influence, cooldown, attacks left and
 * player level, and which harvest-rate row to highlight. Update counts the harvest timer down,
 * SetSquadData and UpdateResourceNode refresh parts later, and OnClose undoes the HUD, camera and
 * screen-view changes that SetComponent and SetInfo made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;

public class PopupResourceNodeDlg_UGUI : Form_UGUI
{
    /// <summary>
    /// Static, so it is shared by every instance of this dialog; SetResourceNodeList is the only
    /// method here that writes it.
    /// </summary>
    private static int territoryId = 0;

    /// <summary>
    /// UpdateResourceNode reads this flag. When it is set, that method rebuilds the view once and
    /// clears it, so a node update is ignored unless the flag was raised first.
    /// </summary>
    public bool WaitingOnAbandon
    {
        get { return m_waiting_on_abandon; }
        set { m_waiting_on_abandon = value; }
    }
    private bool m_waiting_on_abandon;

    /// <summary>
    /// Seconds left on the node's harvest timer. SetInfo seeds it from nTimeLimit minus nTimeUsed,
    /// and Update lowers it by the real time that has passed.
    /// </summary>
    private float				m_fTimeRemaining;
	private float				m_fResourceRate;
	private int					m_playerCount;
    /// <summary>
    /// Index of the node being shown, kept by SetInfo so that UpdateResourceNode can rebuild the
    /// same node without being passed the index.
    /// </summary>
    private int m_currIndex;
    /// <summary>
    /// These three static lists are filled only through SetResourceNodeList. GetOwningPlayer
    /// indexes charProfileLists by node position, so it needs that call to have happened first.
    /// </summary>
    private static List<GAME.WORLDMAP_TERRITORY_RESOURCE_INFO> resourceNodes;
    private static List<PROTOCOL.GAME.GS_CHAR_PROFILE_ACK[]> charProfileLists;
    private static GameObject[] gobNodes;

    private SupplyDepot_Dlg_Controls m_controls;

    private Animator m_animator;
    private static readonly int profileSideInName = Animator.StringToHash("profile_side_in");
    private static readonly int profileSideOutName = Animator.StringToHash("profile_side_out");

    /// <summary>
    /// Time of the last countdown step. SetInfo resets it so that the timer counts from the moment
    /// the node is shown.
    /// </summary>
    private DateTime m_ResourceNodeLastUpdateTime = DateTime.UtcNow;

    /// <summary>
    /// Squad slot count of the node, starting at 1 until SetInfo copies nSlots. SetSquadData uses
    /// it as the denominator of the squad-size label.
    /// </summary>
    private int m_nSlots = 1;

    /// <summary>
    /// Squad strength, size and RPS. They come from SetSquadData or from the matching mission entry
    /// in SetInfo, and the squad, abandon and attack click handlers read them at click time, not
    /// when the handlers are added.
    /// </summary>
    private int m_squadPower;
    private int m_squadSize;
    private int m_squadRPS;

    private bool isInflunenced;

    /// <summary>
    /// Loads the panel prefab on the main form layer, takes its control holder and starts the
    /// slide-in animation. The Animator must be on the same object as SupplyDepot_Dlg_Controls.
    /// </summary>
    public override void InitializeComponent()
	{
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
        InstantiatePanel("Mobile/GUI/Main/Supply_Depot", FormLayer_UGUI.MAIN);

        m_controls = Panel.GetComponent<SupplyDepot_Dlg_Controls>();

        m_animator = m_controls.gameObject.GetComponent<Animator>();
        m_animator.Play(profileSideInName);
        isInflunenced = false;
    }

    /// <summary>
    /// Fills the fixed labels and the daily attack state. It also hides the main HUD, which OnClose
    /// shows again.
    /// </summary>
    public override void SetComponent()
	{
        // Attacks
        NrMyCharInfo charInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        long attack_count = charInfo.GetPVPEnergy();
        int attack_max_count = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.RESOURCE_NODE_BATTLE_COST);
        // With no daily PvP attacks left, the attack group is hidden and only the disabled button
        // is shown, with a "no attacks" message. Otherwise the disabled button gets the level-lock
        // handler, and SetInfo may later replace that handler for range or cooldown.
        if (charInfo.GetCharSubData(eCHAR_SUBDATA.DAILY_PVP) <= 0)
        {
            m_controls.m_goAttack.SetActive(false);
            m_controls.m_btnAttackDisabled.gameObject.SetActive(true);
            m_controls.m_btnAttackDisabled.onClick.AddListener(OnClickDisabledNoAttacks);
        }
        else
        {
            m_controls.m_goAttack.SetActive(true);
            m_controls.m_btnAttackDisabled.gameObject.SetActive(false);
            m_controls.m_btnAttackDisabled.onClick.AddListener(OnClickAttackDisabled);   
        }

        // With an animator, the slide-out state is played before Close(true); without one, the
        // form closes at once.
        m_controls.m_btnClose.onClick.AddListener(() =>
        {
            if (null == m_animator)
            {
                Close();
            }
            else
            {
                SetPopoutStateHash(profileSideOutName);
                Close(true);
            }
        });


        m_waiting_on_abandon = false;

		// Main_HUD_Dlg 켜져 있는 경우 닫기
        Main_HUD_Dlg_UGUI kDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
        // The HUD is hidden only while this popup is open; OnClose looks it up again and shows it.
        if (kDlg != null)
        {
			kDlg.Hide();
        }
        m_controls.m_lblWhatYoureGetting.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32184");
        m_controls.m_lblDepotRewards.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32189");  //Rewards
        m_controls.m_lblWhatYoureGettingNotOwned.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32184");
        m_controls.m_lblYoureNotReceivingAnything.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32190");
        m_controls.m_txtMercenary.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32174");
        m_controls.m_lblHarvestRateOwnedPlusTurf.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32185");  //Owned + Turf
        m_controls.m_lblHarvestRateOwned.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32186");  //Owned
        m_controls.m_lblHarvestRateTurf.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32187");  //Turf
        m_controls.m_lblHarvestRateAllyPlusTurf.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32188");  //Ally + Turf
        ((Text)m_controls.m_goPlayerOwned.transform.Find("occupant_txt").GetComponent<Text>()).text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32180");  //YOU
        ((Text)m_controls.m_goEnemyOwned.transform.Find("occupant_txt").GetComponent<Text>()).text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32181");  //RIVAL
        ((Text)m_controls.m_goAllyOwned.transform.Find("occupant_txt").GetComponent<Text>()).text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32182");  //ALLY
        m_controls.m_txtLockedHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32178");  //LOCKED
        m_controls.m_txtLockedDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32179");
        int value = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.RESOURCE_NODE_LOCK_PLAYER_LEVEL);
        m_controls.m_txtLockedLevel.text = value.ToString();
        m_controls.m_txtAttacksRemaining.text = charInfo.GetCharSubData(eCHAR_SUBDATA.DAILY_PVP).ToString();
        // Counts down to the next UTC midnight. At 13:45:20 UTC: hours = 10, minutes = 14, seconds
        // = 39, so 39 + 840 + 36000 = 36879 seconds, which is one second less than the exact
        // 10:14:40.
        DateTime currTime = DateTime.UtcNow;

        int hours = 0;
        int minutes = 0;
        int seconds = 0;
        int currSeconds = 0;

        hours = 24 - currTime.Hour - 1;
        minutes = 60 - currTime.Minute - 1;
        seconds = 60 - currTime.Second - 1;

        // Flattens the three parts into seconds for SecondsToTimeLeft; the final false is passed
        // straight through.
        currSeconds = seconds + minutes * 60 + hours * 3600;
        m_controls.m_txtAttackReset.text = TextHelper.SecondsToTimeLeft(currSeconds, false);

    }

    public override void Close()
	{
		base.Close();
    }

    /// <summary>
    /// Reverses what SetComponent and SetInfo set up: pops the screen view that SetInfo pushed,
    /// shows the HUD again and re-enables camera touch input outside the GUI.
    /// </summary>
    public override void OnClose()
	{
        base.OnClose();
        NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_RESOURCE_NODE);
        // Main_HUD_Dlg가 켜져있을 때만 보이게 할 것
        Main_HUD_Dlg_UGUI kDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
        if (kDlg != null)
        {
            kDlg.Show();
            kDlg.ReturnFromDlg();
        }        
        
        // The camera is found by the object name "Main Camera". If no such object exists,
        // GetComponent is called on null.
        GameObject m_goMainCamera = GameObject.Find("Main Camera");
        PerspTouchCamera perspTouchCamera = m_goMainCamera.GetComponent<PerspTouchCamera>();
        if (null != perspTouchCamera)
        {
            perspTouchCamera.EnableInputOutsideGUI(true);
        }
    }

	/// <summary>
	/// Runs the harvest countdown only while the node has an occupant (m_playerCount &gt; 0) or
	/// while the average level is under 15. Outside those cases the labels keep the values SetInfo
	/// wrote.
	/// </summary>
	public override void Update()
	{
        if (m_playerCount > 0 || NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryExtInfo.nAverageLevel < 15)
        {
            TimeSpan diff = DateTime.UtcNow - m_ResourceNodeLastUpdateTime;

            // Steps at most once per whole second of elapsed time, then subtracts the full elapsed
            // TotalSeconds. After 1.4 s, for example, 1.4 is subtracted and the timestamp is
            // reset.
            if (diff.Seconds >= 1)
            {
                m_fTimeRemaining -= (float)diff.TotalSeconds;
                if (m_fTimeRemaining > 0)
                {
                    // Whole minutes left times the rate per 60 minutes. With 5400 s left and a
                    // rate of 120: nMinute = 90, and the amount is round(90 × 2) = 180.
                    int nMinute = (int)(Mathf.Round(m_fTimeRemaining) / 60);
                    m_controls.m_txtTimeLeft.text = TextHelper.SecondsToHoursMinutesLeft((int)m_fTimeRemaining);
                    m_controls.m_txtAmountLeft.text = string.Format("{0:n0}", (int)Mathf.Round(nMinute * (m_fResourceRate / 60)));
                    m_controls.m_sliTimeLeft.value = m_fTimeRemaining;
                }
                // The timestamp is refreshed even after the timer reaches zero. Once the remaining
                // time is 0 or less, the labels simply stop changing.
                m_ResourceNodeLastUpdateTime = DateTime.UtcNow;
            }
        }

        base.Update();
    }

    /// <summary>
    /// Stores the territory's lists in the static fields for all instances. The lists are assigned
    /// by reference, so later changes made by the caller are visible here.
    /// </summary>
    public static void SetResourceNodeList(int terrId, List<WORLDMAP_TERRITORY_RESOURCE_INFO> nodeList, List<PROTOCOL.GAME.GS_CHAR_PROFILE_ACK[]> _charProfileLists, GameObject[] gobNodeList)
    {
        territoryId = terrId;
        resourceNodes = nodeList;
        gobNodes = gobNodeList;
        charProfileLists = _charProfileLists;
    }

    /// <summary>
    /// Stores the squad figures that the squad, abandon and attack handlers pass on. With a squad
    /// size of 2 and m_nSlots of 3, the label reads "2/3".
    /// </summary>
    public void SetSquadData(PROTOCOL.GAME.GS_RESOURCE_SQUADINFO_ACK Ack)
    {
        m_squadPower = Ack.i32SquadOVR;
        m_squadSize = Ack.i32SquadSize;
        m_squadRPS = Ack.i32SquadRPS;
        m_controls.m_txtSquadSize.text = Ack.i32SquadSize.ToString() + "/" + m_nSlots.ToString();
    }

    /// <summary>
    /// Replays the slide-in animation without rebuilding any content.
    /// </summary>
    public void SlideIn()
    {
        m_animator.Play(profileSideInName);
    }

	/// <summary>
	/// Rebuilds the view only when WaitingOnAbandon was set, and clears the flag first so a second
	/// update does nothing. It passes the stored m_currIndex, not an index from the caller.
	/// </summary>
	public void UpdateResourceNode(WORLDMAP_TERRITORY_RESOURCE_INFO _nodeInfo, int nTerritoryID, PROTOCOL.GAME.GS_CHAR_PROFILE_ACK[] _charProfiles, GameObject gobNode, float _percentTrickle, float _percentClan)
    {
        if (m_waiting_on_abandon)
        {
            m_waiting_on_abandon = false;
            SetInfo(m_currIndex, gobNode, nTerritoryID, _nodeInfo, _charProfiles, _percentTrickle, _percentClan);
        }
    }

    /// <summary>
    /// Sets the influenced flag. The occupant counts toward numAlliance only when the first profile
    /// exists, its guild ID is nonzero and it equals the local guild ID.
    /// </summary>
    public void SetInfluenced(WORLDMAP_TERRITORY_RESOURCE_INFO _nodeInfo, PROTOCOL.GAME.GS_CHAR_PROFILE_ACK[] _charProfiles)
    {
        int numAlliance = 1;
        isInflunenced = true;
        // Ally plus territory
        if (_nodeInfo.lPerson1ID > 0)
        {
            PROTOCOL.GAME.GS_CHAR_PROFILE_ACK charProfile = _charProfiles[0];
            if (charProfile != null && charProfile.i64GuildID != 0 && charProfile.i64GuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
            {
                ++numAlliance;
            }
        }
    }

    /// <summary>
    /// Clears the flag that SetInfluenced sets.
    /// </summary>
    public void SetUninfluenced()
    {
        isInflunenced = false;
    }

    /// <summary>
    /// Builds the whole node view. It sets the header and icons, turns off camera input and pushes
    /// the screen view, which OnClose pops. It then finds influence and cooldown from the territory
    /// view, picks one of three cases (the local player occupies the node, a guild member does, or
    /// someone else or no one does), resets the countdown, applies the level lock, and fills the
    /// four harvest rows, highlighting one of them.
    /// </summary>
    public void SetInfo(int currIndex, GameObject _gobNode, int nTerritoryID, WORLDMAP_TERRITORY_RESOURCE_INFO _nodeInfo, PROTOCOL.GAME.GS_CHAR_PROFILE_ACK[] _charProfiles, float _percentTrickle, float _percentClan)
    {
        int playerLevel = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryExtInfo.nAverageLevel;
        bool isInfluenced = false;
        bool isAttackCooldown = false;
        long cooldownTime = 0;
        // GetResourceName returns an empty string for types it does not list, so the description
        // then starts with a space.
        string resourceName = GetResourceName((GAME.eRESOURCE_NODE_TYPE)_nodeInfo.nResourceType);
        m_controls.m_txtDepotDesc.text = string.Format("{0} {1}", resourceName, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32177"));
        m_controls.m_imgDepotIcon.sprite = SpriteSheetCommon.GetDepotSpriteByResourceNodeType((GAME.eRESOURCE_NODE_TYPE)_nodeInfo.nResourceType);

        GameObject m_goMainCamera = GameObject.Find("Main Camera");
        PerspTouchCamera perspTouchCamera = m_goMainCamera.GetComponent<PerspTouchCamera>();
        if (null != perspTouchCamera)
        {
            perspTouchCamera.EnableInputOutsideGUI(false);
        }

        // Only the first profile entry is used. When it is null, the node is treated as unoccupied
        // and the screen view is pushed with no person ID.
        PROTOCOL.GAME.GS_CHAR_PROFILE_ACK charProfile = _charProfiles[0];
        if (charProfile == null)
        {
            NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_RESOURCE_NODE);
        }
        else
        {
            NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_RESOURCE_NODE, _nodeInfo.lPerson1ID.ToString());
        }

        // Without the territory view, the node counts as not influenced and has no cooldown, so
        // attacks are blocked and the disabled button shows the range message.
        TerritoryViewDlg_UGUI tViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
        if (tViewDlg != null)
        {
            tViewDlg.PanToResource(currIndex, false, -1f, 0.75f);
            isInfluenced = tViewDlg.CheckIfResourceBuildingIsInfluenced(_nodeInfo);
            // A cooldown record sets the cooldown only when its type is home or enemy, the
            // matching constant is positive, and fewer than that many hours have passed since
            // m_lUTCTime.
            COOLDOWN_INFO cooldownInfo = tViewDlg.GetCooldownInfo(nTerritoryID, _nodeInfo.nPositionIndex);
            if (cooldownInfo != null)
            {
                DateTime currTime = DateTime.UtcNow;
                // Unix seconds now, built as the offset from 1970-01-01 so it compares directly
                // with m_lUTCTime.
                System.TimeSpan diff = currTime.Subtract(new DateTime(1970, 1, 1));
                long currUtcTime = (long)diff.TotalSeconds;


                int cooldownReference = 0;
                if (cooldownInfo.m_nType == (int)GAME.eATTACK_COOLDOWN.ATTACK_HOME)
                {
                    cooldownReference = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COOLDOWN_HOURS_FRIEND);
                }
                else if (cooldownInfo.m_nType == (int)GAME.eATTACK_COOLDOWN.ATTACK_ENEMY)
                {
                    cooldownReference = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COOLDOWN_HOURS_ENEMY);
                }

                // With a 4-hour constant (14400 s) and a last attack 3600 s ago, 3600 < 14400, so
                // cooldownTime = 14400 − 3600 = 10800 s left.
                if (cooldownReference > 0 && (currUtcTime - cooldownInfo.m_lUTCTime < cooldownReference * 60 * 60))
                {
                    cooldownTime = (cooldownInfo.m_lUTCTime + cooldownReference * 60 * 60) - currUtcTime;
                    isAttackCooldown = true;
                }
            }
        }

        // Read once here and used for both the button choice and the cooldown panel.
        bool hasAttacksLeft = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.DAILY_PVP) > 0;

        // The disabled button's handler depends on the first cause that applies: out of influence
        // gives the range message, and cooldown with attacks left gives the cooldown message with
        // a countdown. In all other cases the handler from SetComponent stays.
        if (!isInfluenced)
        {
            m_controls.m_btnAttackDisabled.onClick.RemoveAllListeners();
            m_controls.m_btnAttackDisabled.onClick.AddListener(OnClickDisabledRange);
        }
        else if (isAttackCooldown && hasAttacksLeft)
        {
            m_controls.m_btnAttackDisabled.onClick.RemoveAllListeners();
            m_controls.m_btnAttackDisabled.onClick.AddListener(OnClickDisabledCooldown);

            m_controls.m_goCooldown.SetActive(true);
            m_controls.m_txtCooldownRemaining.text = TextHelper.SecondsToTimeLeft((int)cooldownTime, false);
        }

        // These are set before the branches because the handlers added below, and SetSquadData,
        // read m_nSlots and the squad fields.
        m_nSlots = _nodeInfo.nSlots;
		m_currIndex = currIndex;
		m_controls.m_txtHeader.text = TKString.NEWString(_nodeInfo.szName);

		bool isEnemy = false;
		bool isAlly = false;
		bool isUser = false;

        m_playerCount = 0;
        int clanBonus = Mathf.RoundToInt(_percentClan * _nodeInfo.nHarvestRate / 100f);
        int trickleBonus = Mathf.RoundToInt(_percentTrickle * _nodeInfo.nHarvestRate / 100f);

        // Occupied node. The person ID is compared with the local character's ID to choose between
        // the local player's own node and a node held by someone else.
        if (charProfile != null)
        {
            isUser = true;

            // 점령자 프로필 셋팅
            long nPersonID = 0;
            nPersonID = _nodeInfo.lPerson1ID;

			// In this case the flag named isEnemy is set; the abandon button, the player-owned
			// marker and the owned harvest rows all depend on it later.
			if (nPersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
			{
				isEnemy = true;
                m_controls.m_btnInfo.gameObject.SetActive(false);
                m_controls.m_btnAttack.gameObject.SetActive(false);
                m_controls.m_btnAttackDisabled.gameObject.SetActive(false);
                m_controls.m_btnSquad.gameObject.SetActive(true);
                // The squad handler passes the node's slot count and the squad fields as they
                // stand when the button is clicked.
                m_controls.m_btnSquad.onClick.AddListener(() =>
                {
                    SupplyDepotAbandonDlg_UGUI kForm = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SUPPLY_DEPOT_ABANDON_DLG) as SupplyDepotAbandonDlg_UGUI;
                    if (kForm != null)
                    {
                        kForm.SetInfo(nTerritoryID, _nodeInfo.nPositionIndex, _nodeInfo.nSlots, m_squadPower, m_squadSize, m_squadRPS);
                    }
                });
                // The abandon button's listeners are cleared first, so only the handler for the
                // current node stays attached.
                m_controls.m_btnAbandon.onClick.RemoveAllListeners();
                m_controls.m_btnAbandon.onClick.AddListener(() =>
                {
                    ResourceNodeAbandonDlg_UGUI kAbandon = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.RESOURCE_NODE_ABANDON_DLG) as ResourceNodeAbandonDlg_UGUI;
                    if (kAbandon != null)
                    {
                        // Hands over the first ready soldier placed on this node, or null if none
                        // is found, together with the node record.
                        kAbandon.SetInfo(GetSoldierOnNode(_nodeInfo.nPositionIndex), nTerritoryID, _nodeInfo, 0);
                        kAbandon.Refresh();
                    }
                });
                m_controls.m_goAttack.SetActive(false);
                m_controls.m_goCooldown.SetActive(false);
                m_controls.m_goOwned.SetActive(true);
			}
			else
			{
				// A guild member counts only when the guild IDs match and are positive, so two
				// players with guild ID 0 are not treated as allies.
				if (charProfile.i64GuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID() && charProfile.i64GuildID > 0)
				{
					isAlly = true;
                    m_controls.m_btnInfo.gameObject.SetActive(true);
                    m_controls.m_btnAttack.gameObject.SetActive(false);
                    m_controls.m_btnAttackDisabled.gameObject.SetActive(false);
                    m_controls.m_btnSquad.gameObject.SetActive(false);
                    m_controls.m_btnBoost.gameObject.SetActive(false);
                    // Opens the occupant's profile, with the 64-bit person ID cast to int.
                    m_controls.m_btnInfo.onClick.AddListener(() =>
                    {
                        ProfileEnemyDlg_UGUI kDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
                        kDlg.Setup((int)nPersonID, ProfileEnemyDlg_UGUI.PlayerDlgEntryPoint.UI, null);
                    });
                    m_controls.m_goAttack.SetActive(false);
                    m_controls.m_goCooldown.SetActive(false);

                    // 조직원이름 적용
                    Text nameText = m_controls.m_goOwned.GetComponentInChildren<Text>();
                    if (nameText != null)
                    {
                        nameText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("600179");
                    }
                    m_controls.m_goOwned.SetActive(true);
				}
				else
                {
                    m_controls.m_btnInfo.gameObject.SetActive(true);
                    // The live attack button and the disabled button are exact opposites: attack
                    // is shown only when influenced, with attacks left and no cooldown.
                    m_controls.m_btnAttack.gameObject.SetActive(isInfluenced && hasAttacksLeft && !isAttackCooldown);
                    m_controls.m_btnAttackDisabled.gameObject.SetActive((!isInfluenced || !hasAttacksLeft || isAttackCooldown));
                    m_controls.m_btnSquad.gameObject.SetActive(false);
                    m_controls.m_btnBoost.gameObject.SetActive(false);

                    m_controls.m_btnInfo.onClick.AddListener(() =>
					{
                        ProfileEnemyDlg_UGUI kDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PROFILE_ENEMY_DLG) as ProfileEnemyDlg_UGUI;
						kDlg.Setup((int)nPersonID, ProfileEnemyDlg_UGUI.PlayerDlgEntryPoint.UI, null);
					});

                    // The attack handler is added only for an influenced node. Otherwise the
                    // disabled button, which has the range handler, is the one shown.
                    if (isInfluenced)
                    {
                        m_controls.m_btnAttack.onClick.AddListener(() =>
                        {
                            BattleLoadoutDlg_UGUI kDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
                            if (kDlg != null)
                            {
                                Vector3 vec = new Vector3(0, 0, 0);
                                if (tViewDlg != null)
                                {
                                    // The building position falls back to the origin when the
                                    // territory view was not found; it is passed to
                                    // TrackBuildingInfo before the battle is set up.
                                    vec = tViewDlg.GetResourceBuildingPosition(_nodeInfo);
                                }

                                NrTSingleton<StateTracker>.Instance.TrackBuildingInfo(isInfluenced, vec);
                                int nGoldCost = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.RESOURCE_NODE_BATTLE_COST);
                                kDlg.SetUpResourceNodeBattle(
                                    nGoldCost,
                                    nTerritoryID, _nodeInfo.nPositionIndex, 0, _nodeInfo.nSlots, _nodeInfo.lBattlePlateLayout,
                                    _nodeInfo, charProfile,
                                    m_squadPower, m_squadSize, m_squadRPS);
                            }
                        });
                    }
                    // The cooldown panel replaces the attack group only when the node is on
                    // cooldown and attacks remain. With no attacks left, the attack group is
                    // shown.
                    if (isAttackCooldown && hasAttacksLeft)
                    {
                        m_controls.m_goAttack.SetActive(false);
                        m_controls.m_goCooldown.SetActive(true);
                    }
                    else {
                        m_controls.m_goAttack.SetActive(true);
                        m_controls.m_goCooldown.SetActive(false);
                    }

                    m_controls.m_goOwned.SetActive(false);
				}
			}
		}
		else
		{
			// Looks up the mission for an empty node by level, slot count and type; level 20, 3
			// slots and type 1 give "DEP_L20_M3_T1". If the key is missing, the squad fields keep
			// their earlier values.
			string colName = string.Format("DEP_L{0}_M{1}_T{2}", playerLevel, _nodeInfo.nSlots, _nodeInfo.nResourceType);
			if (MissionDataContainer.MissionDataInstance.m_missionsMap.ContainsKey(colName))
			{
				Mission m = MissionDataContainer.MissionDataInstance.m_missionsMap[colName];
                m_squadPower = m.m_floor.m_floor.m_squadPower;
                m_squadRPS = (int)m.m_floor.m_floor.CalculateRPS();
                m_squadSize = m.m_floor.m_floor.CalculateEnemyCount();
			}

            // An empty node also needs the player level to reach the lock constant, which is a
            // fourth condition on the attack buttons.
            bool levelReached = false;
            int resourceTarget = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.RESOURCE_NODE_LOCK_PLAYER_LEVEL);
            if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel() >= resourceTarget)
            {
                levelReached = true;
            }

            m_controls.m_btnInfo.gameObject.SetActive(false);
            // The two buttons are again exact opposites; any failed condition shows the disabled
            // button.
            m_controls.m_btnAttack.gameObject.SetActive(levelReached && isInfluenced && hasAttacksLeft && !isAttackCooldown);
            m_controls.m_btnAttackDisabled.gameObject.SetActive(!levelReached || !isInfluenced || !hasAttacksLeft || isAttackCooldown);
            m_controls.m_btnSquad.gameObject.SetActive(false);
            m_controls.m_btnBoost.gameObject.SetActive(false);

            // Attack enemy
            if (levelReached && isInfluenced)
            {

                // Same battle setup as in the other-occupant case; charProfile is null here
                // because the node has no occupant.
                m_controls.m_btnAttack.onClick.AddListener(() =>
                {
                    BattleLoadoutDlg_UGUI kDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
                    if (kDlg != null)
                    {
                        Vector3 vec = new Vector3(0, 0, 0);
                        if (tViewDlg != null)
                        {
                            vec = tViewDlg.GetResourceBuildingPosition(_nodeInfo);
                        }

                        NrTSingleton<StateTracker>.Instance.TrackBuildingInfo(isInfluenced, vec);
                        int nGoldCost = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.RESOURCE_NODE_BATTLE_COST);
                        kDlg.SetUpResourceNodeBattle(
                            nGoldCost,
                            nTerritoryID, _nodeInfo.nPositionIndex, 0, _nodeInfo.nSlots, _nodeInfo.lBattlePlateLayout,
                            _nodeInfo, charProfile,
                            m_squadPower, m_squadSize, m_squadRPS);
                    }
                });

            }

            if (isAttackCooldown && hasAttacksLeft)
            {
                m_controls.m_goAttack.SetActive(false);
                m_controls.m_goCooldown.SetActive(true);
            }
            else {
                m_controls.m_goAttack.SetActive(true);
                m_controls.m_goCooldown.SetActive(false);
            }
            m_controls.m_goOwned.SetActive(false);
        }

        // The abandon button is shown only for the local player's own node.
        m_controls.m_btnAbandon.gameObject.SetActive(isEnemy);

        // 지우기
        m_controls.m_goPlayerOwned.SetActive(false);
		m_controls.m_goAllyOwned.SetActive(false);
		m_controls.m_goEnemyOwned.SetActive(false);

		// The three ownership markers were all hidden just above, so at most one of them is shown
		// below.
		if (isUser)
		{
			m_playerCount = 1;
			m_controls.m_txtOccupantLevel.text = charProfile.i16CharLevel.ToString();
			m_controls.m_txtOccupantName.text = new string(charProfile.szCharName);

			// The clan label is hidden when the clan name is null or empty.
			if (null != charProfile.szClanName)
			{
				string csClanName = new string(charProfile.szClanName);
				if (string.Empty == csClanName)
				{
					m_controls.m_txtOccupantClanName.gameObject.SetActive(false);
				}
				else
				{
					m_controls.m_txtOccupantClanName.text = csClanName;
				}
			}
			else
			{
				m_controls.m_txtOccupantClanName.gameObject.SetActive(false);
			}
			
			m_controls.m_goOccupantPlayer.SetActive(true);
			m_controls.m_goOccupantEmpty.SetActive(false);
			m_controls.m_txtMercenary.gameObject.SetActive(false);

			// The local player's own node shows the player-owned marker, a guild member's node the
			// ally marker, and any other occupant the enemy marker.
			if (isEnemy)
			{
				m_controls.m_goPlayerOwned.SetActive(true);
			}
			else if (isAlly)
			{
				m_controls.m_goAllyOwned.SetActive(true);
			}
			else
			{
				m_controls.m_goEnemyOwned.SetActive(true);
			}
		}
		else
		{
			m_controls.m_goOccupantPlayer.SetActive(false);
			m_controls.m_goOccupantEmpty.SetActive(true);
			m_controls.m_txtMercenary.gameObject.SetActive(true);
		}
        // An occupied node shows a full squad as slots/slots. An empty node shows the enemy count
        // of the mission keyed by the territory view's average level, and leaves the label
        // unchanged if that key is missing.
        if (_nodeInfo.lPerson1ID > 0)
        {
            m_controls.m_txtSquadSize.text = m_nSlots.ToString() + "/" + m_nSlots.ToString();
		}
        else
        {
            // squad size처리
            TerritoryViewDlg_UGUI kForm = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
            // kForm is used without a null check here, unlike tViewDlg above.
            string strCollectionName = "DEP_L" + kForm.GetTerritoryInfo().extendedInfo.nAverageLevel + "_M" + m_nSlots.ToString() + "_T" + _nodeInfo.nResourceType.ToString();
            if (MissionDataContainer.MissionDataInstance.m_missionsMap.ContainsKey(strCollectionName))
            {
                Mission mission = MissionDataContainer.MissionDataInstance.m_missionsMap[strCollectionName];
                m_squadSize = mission.m_floor.m_floor.CalculateEnemyCount();
                m_controls.m_txtSquadSize.text = m_squadSize.ToString();
            }
        }
		

		m_controls.m_imgResourceIcon.sprite = SpriteSheetCommon.GetLargeSpriteByResourceNodeType((GAME.eRESOURCE_NODE_TYPE)_nodeInfo.nResourceType);
		m_controls.m_imgResourceIcon.color = SpriteSheetCommon.GetColorByResourceNodeType((GAME.eRESOURCE_NODE_TYPE)_nodeInfo.nResourceType);
		m_controls.m_imgSlider.color = SpriteSheetCommon.GetColorByResourceNodeType((GAME.eRESOURCE_NODE_TYPE)_nodeInfo.nResourceType);

		// Seeds the countdown that Update runs. The slider's maximum is the full limit, so the
		// slider shows the remaining share of nTimeLimit.
		m_fTimeRemaining = _nodeInfo.nTimeLimit - _nodeInfo.nTimeUsed;
		int nMinute = (int)(Mathf.Round(m_fTimeRemaining) / 60);
		m_fResourceRate = (float)_nodeInfo.nHarvestRate;

        m_ResourceNodeLastUpdateTime = DateTime.UtcNow;

		// The maximum is set before the value so that the value is not clamped against the old
		// maximum.
		m_controls.m_sliTimeLeft.maxValue = _nodeInfo.nTimeLimit;
		m_controls.m_sliTimeLeft.value = m_fTimeRemaining;
        
		m_controls.m_txtTimeLeft.text = TextHelper.SecondsToHoursMinutesLeft((int)m_fTimeRemaining);
		m_controls.m_txtAmountLeft.text = string.Format("{0:n0}", (int)Mathf.Round(nMinute * (m_fResourceRate / 60)));

        // The level lock runs last and overrides the attack buttons set earlier. Below the level,
        // the live attack button is always hidden and the disabled one shown, whatever the
        // influence or cooldown.
        int levelTarget = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.RESOURCE_NODE_LOCK_PLAYER_LEVEL);
        bool isLevelReached = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel() >= levelTarget;

        m_controls.m_goLocked.SetActive(!isLevelReached);
        m_controls.m_goLockedRewards.SetActive(!isLevelReached);
        if (!isLevelReached)
        {
            m_controls.m_btnAttack.gameObject.SetActive(isLevelReached && hasAttacksLeft && !isAttackCooldown);
            m_controls.m_btnAttackDisabled.gameObject.SetActive(!isLevelReached || !hasAttacksLeft || isAttackCooldown);
            // Under the lock, every child of the options container except m_goOptionsButtons is
            // hidden.
            for (int i = 0, max = m_controls.m_goOptions.transform.childCount; i < max; ++i)
            {
                var child = m_controls.m_goOptions.transform.GetChild(i);
                child.gameObject.SetActive(m_controls.m_goOptionsButtons == child.gameObject);
            }
        }

        // Base Node Rate Info
        TRICKLE_INFO trickleInfo = NrTSingleton<NrBaseTableManager>.Instance.GetTrickleInfo(playerLevel);
        // The index list for the node's type is itself indexed by nResourceType to get the trickle
        // index.
        int[] tricklIndexList = trickleInfo.GetTrickleBonusIndices((GAME.eRESOURCE_NODE_TYPE)_nodeInfo.nResourceType);
        int resourceType = _nodeInfo.nResourceType;
        int trickleIndex = tricklIndexList[resourceType];

        // The pawn-coin rate depends only on the player level, and the same value goes into both
        // owned rows.
        RESOURCE_NODE_RATE_INFO rateInfo = NrTSingleton<NrBaseTableManager>.Instance.GetResourceNodeRateInfo(playerLevel);
        // PawnCoins
        m_controls.m_txtPawnCoinRateOwnedPlusTurf.text = string.Format("{0}/{1}", TextHelper.Display(rateInfo.PAWN_COINS_PER_HOUR), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
        m_controls.m_txtPawnCoinRateOwned.text = string.Format("{0}/{1}", TextHelper.Display(rateInfo.PAWN_COINS_PER_HOUR), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
        // Influence Rate
        long InsideResourceRate = (long)m_fResourceRate;
        // Four rates are derived. With a harvest rate of 300, influence trickle 50, held bonus 20
        // and clan bonus 10: owned = 300, turf = 50, owned + turf = 320, ally + turf = 60.
        long OutsideResourceRate = trickleInfo.GetInfluenceTrickle(trickleIndex);
        long InsideResourceRatePlusTurf = InsideResourceRate + trickleInfo.GetInfluenceHeldBonusTrickle(trickleIndex);
        long InsideResourceRatePlusOutside = OutsideResourceRate + trickleInfo.GetInfluenceClanBonusTrickle(trickleIndex);
        // 1. Owned + Turf
        m_controls.m_txtHarvestRateOwnedPlusTurf.text = string.Format("{0}/{1}", TextHelper.Display(InsideResourceRatePlusTurf), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
        // 2. Owned
        m_controls.m_txtHarvestRateOwned.text = string.Format("{0}/{1}", TextHelper.Display(InsideResourceRate), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
        // 3. Turf
        m_controls.m_txtHarvestRateTurf.text = string.Format("{0}/{1}", TextHelper.Display(OutsideResourceRate), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
        // 4. Ally + Turf
        m_controls.m_txtHarvestRateAllyPlusTurf.text = string.Format("{0}/{1}", TextHelper.Display(InsideResourceRatePlusOutside), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
        // Harvest Icons
        m_controls.m_imgHarvestRateOwnedPlusTurf.sprite = SpriteSheetCommon.GetSpriteByResourceNodeType((GAME.eRESOURCE_NODE_TYPE)_nodeInfo.nResourceType);
        m_controls.m_imgHarvestRateAllyPlusTurf.sprite = SpriteSheetCommon.GetSpriteByResourceNodeType((GAME.eRESOURCE_NODE_TYPE)_nodeInfo.nResourceType);
        m_controls.m_imgHarvestRateOwned.sprite = SpriteSheetCommon.GetSpriteByResourceNodeType((GAME.eRESOURCE_NODE_TYPE)_nodeInfo.nResourceType);
        m_controls.m_imgHarvestRateTurf.sprite = SpriteSheetCommon.GetSpriteByResourceNodeType((GAME.eRESOURCE_NODE_TYPE)_nodeInfo.nResourceType);
        // Harvest Colors
        m_controls.m_imgHarvestRateOwnedPlusTurf.color = SpriteSheetCommon.GetColorByResourceNodeType((GAME.eRESOURCE_NODE_TYPE)_nodeInfo.nResourceType);
        m_controls.m_imgHarvestRateAllyPlusTurf.color = SpriteSheetCommon.GetColorByResourceNodeType((GAME.eRESOURCE_NODE_TYPE)_nodeInfo.nResourceType);
        m_controls.m_imgHarvestRateOwned.color = SpriteSheetCommon.GetColorByResourceNodeType((GAME.eRESOURCE_NODE_TYPE)_nodeInfo.nResourceType);
        m_controls.m_imgHarvestRateTurf.color = SpriteSheetCommon.GetColorByResourceNodeType((GAME.eRESOURCE_NODE_TYPE)_nodeInfo.nResourceType);

        // Reset all lit
        m_controls.m_lblHarvestRateOwnedPlusTurf.color = CommonDefine.GUI_COLOR_LIGHT_GREY;
        m_controls.m_txtHarvestRateOwnedPlusTurf.color = CommonDefine.GUI_COLOR_LIGHT_GREY;
        m_controls.m_imgHarvestIconOwnedPlusTurf.color = CommonDefine.GUI_COLOR_LIGHT_GREY;
        m_controls.m_txtPawnCoinRateOwnedPlusTurf.color = CommonDefine.GUI_COLOR_LIGHT_GREY;

        m_controls.m_lblHarvestRateAllyPlusTurf.color = CommonDefine.GUI_COLOR_LIGHT_GREY;
        m_controls.m_txtHarvestRateAllyPlusTurf.color = CommonDefine.GUI_COLOR_LIGHT_GREY;
        m_controls.m_imgHarvestIconAllyPlusTurf.color = CommonDefine.GUI_COLOR_LIGHT_GREY;

        m_controls.m_lblHarvestRateOwned.color = CommonDefine.GUI_COLOR_LIGHT_GREY;
        m_controls.m_txtHarvestRateOwned.color = CommonDefine.GUI_COLOR_LIGHT_GREY;
        m_controls.m_imgHarvestIconOwned.color = CommonDefine.GUI_COLOR_LIGHT_GREY;
        m_controls.m_txtPawnCoinRateOwned.color = CommonDefine.GUI_COLOR_LIGHT_GREY;

        m_controls.m_lblHarvestRateTurf.color = CommonDefine.GUI_COLOR_LIGHT_GREY;
        m_controls.m_txtHarvestRateTurf.color = CommonDefine.GUI_COLOR_LIGHT_GREY;
        m_controls.m_imgHarvestIconTurf.color = CommonDefine.GUI_COLOR_LIGHT_GREY;
        // Every row was greyed just above; the branches below light only the first case that
        // matches, in the order owner and influenced, ally and influenced, owner only, influenced
        // only. Pawn coins apply only to the two owner cases.
        long lightedHarvestRate = 0;
        long lightedPawnCoinRate = 0;
        bool hasLightedInfo = true;
        bool hasPawnCoins = false;
        if (isEnemy && isInfluenced)
        {
            // Owned + Turf
            hasPawnCoins = true;
            lightedHarvestRate = InsideResourceRatePlusTurf;
            lightedPawnCoinRate = rateInfo.PAWN_COINS_PER_HOUR;
            m_controls.m_lblHarvestRateOwnedPlusTurf.color = CommonDefine.GUI_COLOR_ORANGE;
            m_controls.m_txtHarvestRateOwnedPlusTurf.color = CommonDefine.GUI_COLOR_ORANGE;
            m_controls.m_imgHarvestIconOwnedPlusTurf.color = CommonDefine.GUI_COLOR_ORANGE;
            m_controls.m_txtPawnCoinRateOwnedPlusTurf.color = CommonDefine.GUI_COLOR_ORANGE;
            m_controls.m_lblWhatYoureGettingCategory.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32185");
        }
        else if (isAlly && isInfluenced)
        {
            // Ally + Turf
            lightedHarvestRate = InsideResourceRatePlusOutside;
            m_controls.m_lblHarvestRateAllyPlusTurf.color = CommonDefine.GUI_COLOR_ORANGE;
            m_controls.m_txtHarvestRateAllyPlusTurf.color = CommonDefine.GUI_COLOR_ORANGE;
            m_controls.m_imgHarvestIconAllyPlusTurf.color = CommonDefine.GUI_COLOR_ORANGE;
            m_controls.m_lblWhatYoureGettingCategory.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32188");
        }
        else if (isEnemy)
        {
            // Owned
            hasPawnCoins = true;
            lightedHarvestRate = InsideResourceRate;
            lightedPawnCoinRate = rateInfo.PAWN_COINS_PER_HOUR;
            m_controls.m_lblHarvestRateOwned.color = CommonDefine.GUI_COLOR_ORANGE;
            m_controls.m_txtHarvestRateOwned.color = CommonDefine.GUI_COLOR_ORANGE;
            m_controls.m_imgHarvestIconOwned.color = CommonDefine.GUI_COLOR_ORANGE;
            m_controls.m_txtPawnCoinRateOwned.color = CommonDefine.GUI_COLOR_ORANGE;
            m_controls.m_lblWhatYoureGettingCategory.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32186");
        }
        else if (isInfluenced)
        {
            // Turf
            lightedHarvestRate = OutsideResourceRate;
            m_controls.m_lblHarvestRateTurf.color = CommonDefine.GUI_COLOR_ORANGE;
            m_controls.m_txtHarvestRateTurf.color = CommonDefine.GUI_COLOR_ORANGE;
            m_controls.m_imgHarvestIconTurf.color = CommonDefine.GUI_COLOR_ORANGE;
            m_controls.m_lblWhatYoureGettingCategory.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32187");
        }
        else
        {
            hasLightedInfo = false;
        }
        // When no case matched, the "not owned" panel replaces the "what you're getting" panel,
        // and the rate labels then show 0.
        m_controls.m_goWhatYoureGettingOwned.SetActive(hasLightedInfo);
        m_controls.m_goWhatYoureGettingNotOwned.SetActive(!hasLightedInfo);
        m_controls.m_goWhatYoureGettingPawnCoins.SetActive(hasPawnCoins);
        m_controls.m_txtWhatYoureGettingHarvestRate.text = string.Format("{0}/{1}", TextHelper.Display(lightedHarvestRate), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
        m_controls.m_txtWhatYoureGettingPawnCoinRate.text = string.Format("{0}/{1}", TextHelper.Display(lightedPawnCoinRate), NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33322"));
        m_controls.m_imgWhatYoureGettingHarvestRate.sprite = SpriteSheetCommon.GetLootSpriteByResourceNodeType((GAME.eRESOURCE_NODE_TYPE)_nodeInfo.nResourceType);
    }

    // the first of my survivors on the node (the abandon dialog names it)
    private NkSoldierInfo GetSoldierOnNode(int nodePosIndex)
    {
        // Scans the ready soldiers and returns the first one whose position type is resource node
        // and whose node position index matches. It returns null if none does.
        foreach (NkSoldierInfo solInfo in NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList().GetList().Values)
        {
            if (solInfo.GetSolPosType() == (byte)ITEM.eGET_TYPE.RESOURCE_NODE && solInfo.GetResourceNodePosIndex() == nodePosIndex)
            {
                return solInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Checks the first sSize profiles. No non-null profile gives text 32072. A null profile, or
    /// one with a different clan name, after a first occupant gives 32040. Otherwise it returns
    /// 32041. For example, [clan A, null] gives 32040, and [null, clan A, clan A] gives 32041.
    /// </summary>
    private string GetStatusText(PROTOCOL.GAME.GS_CHAR_PROFILE_ACK[] _charProfiles, short sSize)
	{
		bool isUser = false;
		string clanName = null;
		bool isEnemy = false;

		// Nulls before the first occupant are skipped. After the first occupant, any null or any
		// change of clan ends the loop early.
		for (int i = 0; i < sSize; ++i)
		{
			PROTOCOL.GAME.GS_CHAR_PROFILE_ACK charProfile = _charProfiles[i];
			if (charProfile != null)
			{
				string csClanName = new string(charProfile.szClanName);
				if (isUser == true && string.Compare(clanName, csClanName) != 0)
				{
					isEnemy = true;
					break;
				}
				else
				{
					clanName = csClanName;
					isUser = true;
				}
			}
			else
			{
				// Once an occupant has been seen, a null entry counts the same as a rival.
				if (isUser == true)
				{
					isEnemy = true;
					break;
				}
			}
		}

		if (isUser == false)
		{
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32072");
		}
		else
		{
			if (isEnemy == true)
			{
				return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32040");
			}
			else
			{
				return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32041");
			}
		}
	}

    /// <summary>
    /// Shows notify text 5663 as a system message.
    /// </summary>
    private void OnClickDisabledBattle()
    {
        string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5663");

        Main_UI_SystemMessage_UGUI.ADDMessage(message);
    }

    /// <summary>
    /// Reports the level lock only when the player is below the constant, with the unlock level put
    /// into the text's parameter. At or above that level, a click does nothing.
    /// </summary>
    private void OnClickAttackDisabled()
    {
        int levelTarget = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.RESOURCE_NODE_LOCK_PLAYER_LEVEL);
        if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel() < levelTarget)
        {
            string strMessage = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage,
                NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5717"),
                "UnlockLevelFullDistricts",
                TextHelper.Display(levelTarget));
            Main_UI_SystemMessage_UGUI.ADDMessage(strMessage);
            return;
        }
    }

    /// <summary>
    /// Handler for the disabled button when SetComponent finds no daily attacks left.
    /// </summary>
    private void OnClickDisabledNoAttacks()
    {
        string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6017");

        Main_UI_SystemMessage_UGUI.ADDMessage(message);
    }

    /// <summary>
    /// Used by SetInfo when the node is not influenced.
    /// </summary>
    private void OnClickDisabledRange()
    {
        string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6018");

        Main_UI_SystemMessage_UGUI.ADDMessage(message);
    }

    /// <summary>
    /// Used by SetInfo while an attack cooldown is running and attacks remain.
    /// </summary>
    private void OnClickDisabledCooldown()
    {
        string message = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("6019");

        Main_UI_SystemMessage_UGUI.ADDMessage(message);
    }

    /// <summary>
    /// Opens the low-currency popup in battle mini-shop mode and uses the result of the form lookup
    /// without a null check.
    /// </summary>
    private void NotEnoughPVPEnergy()
    {
        Shop_LowCurrency_UGUI kPopup = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
        kPopup.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_BATTLE, 1337979, 0, 0);
    }

    /// <summary>
    /// Maps each of the five listed node types to its interface text in upper case; any other value
    /// gives an empty string.
    /// </summary>
    private string GetResourceName(GAME.eRESOURCE_NODE_TYPE resourceNodeType)
    {
        switch (resourceNodeType)
        {
            case GAME.eRESOURCE_NODE_TYPE.FOOD:
                return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33010").ToUpper();
            case GAME.eRESOURCE_NODE_TYPE.WATER:
                return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33011").ToUpper();
            case GAME.eRESOURCE_NODE_TYPE.TITANIUM:
                return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33012").ToUpper();
            case GAME.eRESOURCE_NODE_TYPE.MONEY:
                return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33013").ToUpper();
            case GAME.eRESOURCE_NODE_TYPE.INFORMATION:
                return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33014").ToUpper();
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns the player ID on the first profile of the node at that position index, or -1 for an
    /// index out of range or an empty first slot. charProfileLists must have been set through
    /// SetResourceNodeList first.
    /// </summary>
    public Int64 GetOwningPlayer(int resourceNodePositionIndex)
    {
        if (resourceNodePositionIndex < 0 || resourceNodePositionIndex >= charProfileLists.Count || charProfileLists[resourceNodePositionIndex][0] == null)
            return -1;
        else
            return charProfileLists[resourceNodePositionIndex][0].i64PlayerID;
    }

    private void ClickedPlayerSlot(GameObject clickedObject, long personID, long person1ID, long person2ID, long person3ID, UnityAction _clanCallback, UnityAction _abandonCallback, UnityAction _attackCallback, UnityAction _profileCallback)
    {
    }


}
