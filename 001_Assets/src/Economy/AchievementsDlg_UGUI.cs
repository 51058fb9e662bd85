/*
 * Builds and runs an achievements screen with campaign, daily and event tabs. It turns the
 * AchievementManager's achievement data into a scrolling list of rows, shows the reward "spoils"
 * for the selected row and lets the player claim them. Each tab toggle leads to
 * SetAchievementList. That method rebuilds two priority-sorted lists (claimable rows first, then
 * in-progress rows) and makes one row per entry through DisplayAchievement;
 * GetAchievementButtonByID depends on that same row order. Clicking a row stores
 * m_selectedAchievementId and calls PopulateSpoils, which shows cached loot or asks the manager
 * for it. Update counts down to the end of the daily period and, once it has passed, re-requests
 * daily achievements no more than once every 30 seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using PROTOCOL;
using GAME;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine.UI;
using UnityEngine.Events;

public class AchievementsDlg_UGUI : Form_UGUI
{
    //////////////////////////////////////////////////////////////////////////
    // typedef

    private enum ACHIEVEMENT_MODE
    {
        /// <summary>
        /// CLAIM is given to rows built from completed but uncollected entries, and IN_PROGRESS to
        /// rows for entries not yet completed.
        /// </summary>
        CLAIM = 0,
        IN_PROGRESS,
        COMPLETE,
    };

    /// <summary>
    /// One entry of the two sorted lists. m_unlockDate is filled only for CLAIM entries.
    /// </summary>
    private class AchievementStructure
    {
        public ACHIEVEMENT_DATA m_achievementInfo = new ACHIEVEMENT_DATA();
        public ACHIEVEMENT_MODE m_mode = AchievementsDlg_UGUI.ACHIEVEMENT_MODE.IN_PROGRESS;
        public long m_unlockDate;
    };

    //////////////////////////////////////////////////////////////////////////
    // variables

    private long m_selectedAchievementId = -1;
    /// <summary>
    /// Fetched from the panel in InitializeComponent. Every other method dereferences it, so
    /// InitializeComponent must run before any of them.
    /// </summary>
    private AchievementsDlg_Controls m_Controls;
    /// <summary>
    /// Row objects in the order they are shown. They are destroyed and the list is cleared on every
    /// rebuild, and GetAchievementButton indexes straight into it.
    /// </summary>
    private List<GameObject> m_achievements = new List<GameObject>();
    /// <summary>
    /// The tab currently shown; it starts as campaign. The tab listeners compare against it, so
    /// choosing the tab that is already shown does not rebuild the list.
    /// </summary>
    private GAME.eAchievementType m_selectedAchievementKind = GAME.eAchievementType.GAT_CAMPAIGN;
    /// <summary>
    /// Looked up by object name in SetComponent. It is null when no such root object exists.
    /// </summary>
    private GameObject m_territoryViewDLG;

    /// <summary>
    /// Set only when the daily tab is loaded. Until then it stays 0, so UpdateRefreshTime treats
    /// the period as over and asks for daily achievements at its 30-second pace.
    /// </summary>
    private long m_achievementEndTime;       // Actual timestamp of when it expires end of day
    /// <summary>
    /// Starts at 0, so once the period is over the first request goes out on the next Update.
    /// </summary>
    private long m_timeOfLastDailyAsk;

    /// <summary>
    /// Claimable (completed, uncollected) entries, kept in ascending display priority. They are
    /// displayed before the in-progress list.
    /// </summary>
    private List<AchievementStructure> m_completedAchievementsSortedList = new List<AchievementStructure>();
    /// <summary>
    /// In-progress entries, also in ascending display priority. They are displayed after all
    /// claimable entries.
    /// </summary>
    private List<AchievementStructure> m_achievementSortedList = new List<AchievementStructure>();

    /// <summary>
    /// Static, so a request made before the dialog opens carries over to the next instance.
    /// SetComponent uses it once and then resets it to GAT_NONE.
    /// </summary>
    private static eAchievementType s_startingTab = eAchievementType.GAT_NONE;

    /// <summary>
    /// Asks the next opening of the screen to start on a given tab.
    /// </summary>
    public static void SetStartingTab(eAchievementType type)
    {
        // Only campaign and daily are accepted. Any other value clears the request, so the event
        // tab can't be preselected this way.
        if (type == eAchievementType.GAT_CAMPAIGN || type == eAchievementType.GAT_DAILY)
            s_startingTab = type;
        else
            s_startingTab = eAchievementType.GAT_NONE;
    }

    //////////////////////////////////////////////////////////////////////////
    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Social/Achievements_new", FormLayer_UGUI.MAIN);

        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;

        m_Controls = this.Panel.GetComponent<AchievementsDlg_Controls>();

        Main_HUD_Dlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;

        if (dlg != null)
        {
            // hide the main HUD
            dlg.Hide();
        }
    }

    /// <summary>
    /// Wires up the buttons and tab listeners, then picks the starting tab and builds its list. The
    /// tab is chosen in this order: the static s_startingTab request, then the first tab holding
    /// claimable achievements (campaign before daily), then whatever toggle state the prefab
    /// already has.
    /// </summary>
    public override void SetComponent()
    {
        // Exit and close buttons are optional in the prefab; each one found closes the screen the
        // same way.
        if (m_Controls.m_btnExit != null)
            m_Controls.m_btnExit.onClick.AddListener(() => CloseAchievementsScreen());

        if (m_Controls.m_btnClose != null)
            m_Controls.m_btnClose.onClick.AddListener(() => CloseAchievementsScreen());

        // Initialize Texts & Labels
        m_Controls.m_txtTitle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("31000");

        // Initialize Tabs
        m_Controls.m_toggleEventAchievements.gameObject.SetActive(false);

        // Add Tab Button Events
        m_Controls.m_toggleCampaignAchievements.onValueChanged.AddListener((bool isOn) =>
        {
            // Calls with isOn false come from a toggle being switched off and are ignored. A tab
            // that is already selected isn't rebuilt.
            if (m_selectedAchievementKind != eAchievementType.GAT_CAMPAIGN && isOn)
                SetAchievementList(eAchievementType.GAT_CAMPAIGN);
        });
        // Same guard as the campaign tab, for the daily list.
        m_Controls.m_toggleDailyAchievements.onValueChanged.AddListener((bool isOn) =>
        {
            if (m_selectedAchievementKind != eAchievementType.GAT_DAILY && isOn)
                SetAchievementList(eAchievementType.GAT_DAILY);
        });
        // Same guard for the event tab, which is hidden above but still wired up.
        m_Controls.m_toggleEventAchievements.onValueChanged.AddListener((bool isOn) =>
        {
            if (m_selectedAchievementKind != eAchievementType.GAT_SPECIAL && isOn)
                SetAchievementList(eAchievementType.GAT_SPECIAL);
        });
        // Initialize Achievements List (default to displaying campaign achievements unless they are all complete);
        // or if coming from a toast notification
        if (s_startingTab != eAchievementType.GAT_NONE)
        {
            // Setting isOn can already trigger the listener and rebuild the list. The explicit
            // SetAchievementList calls further down build it again either way.
            if (s_startingTab == eAchievementType.GAT_CAMPAIGN)
                m_Controls.m_toggleCampaignAchievements.isOn = true;
            else if (s_startingTab == eAchievementType.GAT_DAILY)
                m_Controls.m_toggleDailyAchievements.isOn = true;
            // Cleared so that a later opening without a request falls back to the claimable-based
            // default.
            s_startingTab = eAchievementType.GAT_NONE;
        }
        else
        {
            // Also refreshes the notification badges on all tabs. GAT_MAX comes back when nothing
            // is claimable, and then neither toggle is forced on.
            eAchievementType foundAchievementType = CheckForUnlockedAchievements();
            if (foundAchievementType == eAchievementType.GAT_CAMPAIGN)
                m_Controls.m_toggleCampaignAchievements.isOn = true;
            else if (foundAchievementType == eAchievementType.GAT_DAILY)
                m_Controls.m_toggleDailyAchievements.isOn = true;
        }
        // Builds the list for whichever toggle is on. If more than one were on, each call clears
        // the rows of the one before, so the last one wins.
        if (m_Controls.m_toggleCampaignAchievements.isOn)
            SetAchievementList(eAchievementType.GAT_CAMPAIGN);
        if (m_Controls.m_toggleDailyAchievements.isOn)
            SetAchievementList(eAchievementType.GAT_DAILY);
        if (m_Controls.m_toggleEventAchievements.isOn)
            SetAchievementList(eAchievementType.GAT_SPECIAL);

        // Initialize Buttons
        m_Controls.m_btnClaimRewards.gameObject.SetActive(false);
        // Claims whatever row is selected at the moment of the click. The button stays hidden
        // until ShowSpoils reveals it for a completed selection.
        m_Controls.m_btnClaimRewards.onClick.AddListener(() =>
        {
            NrTSingleton<AchievementManager>.Instance.CollectAchievement(m_selectedAchievementId);
        });

        // Both claim buttons start hidden, and ShowSpoils decides which one to show.
        m_Controls.m_btnLockedClaimRewards.gameObject.SetActive(false);

        // The "no achievements" text starts hidden; SetAchievementList turns it on when a tab has
        // no rows.
        m_Controls.m_txtNoAchievements.gameObject.SetActive(false);

        // Initialize bottom resources
        m_Controls.m_btnHardCurrency.onClick.AddListener(OnClickHardCurrency);
        // Currency texts are filled once here. The method is public so they can be refreshed
        // later.
        UpdateCurrentResources();

        // A path starting with "/" makes GameObject.Find look only at root objects; it returns
        // null when there is no match.
        m_territoryViewDLG = GameObject.Find("/TerritoryMap(Clone)");

        // Send packet update if unit kill achievements have completed before achievements were received
        NrTSingleton<AchievementManager>.Instance.CheckSocialAchievements();

        // The activity instance ID pushed here is popped again in OnClose.
        NrTSingleton<StateTracker>.Instance.PushActivityInstanceID();
    }

    /// <summary>
    /// Runs every frame the form updates.
    /// </summary>
    public override void Update()
    {
        base.Update();

        // Runs whichever tab is shown, so the daily re-request check keeps going while campaign or
        // event rows are displayed.
        UpdateRefreshTime();
    }

    //////////////////////////////////////////////////////////////////////////
    // implementation

    private void CloseAchievementsScreen()
    {
        // Closing leads to OnClose, which restores the main HUD.
        Close();
    }

    /// <summary>
    /// Undoes what opening did: the tracker entries are popped and the main HUD hidden in
    /// InitializeComponent is shown again.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();

        // The screen view is popped with the tab shown at the moment of closing.
        NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_ACHIEVEMENTS, m_selectedAchievementKind.ToString());
        NrTSingleton<StateTracker>.Instance.PopActivityInstanceID();

        Main_HUD_Dlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;

        if (dlg != null)
        {
            // show main HUD
            dlg.Show();
            // Called only when the HUD form exists, right after it is shown.
            dlg.ReturnFromDlg();
        }
    }

    /// <summary>
    /// Reads the first item count for the hard-currency and gold product types and shows them in
    /// the bottom bar.
    /// </summary>
    public void UpdateCurrentResources()
    {
        int nCurrHardCurrency = NkUserInventory.GetInstance().Get_First_ItemCnt((int)PRODUCT_TYPE.HARD_CURRENCY);
        m_Controls.m_txtHardCurrency.text = TextHelper.Display(nCurrHardCurrency);

        int nCurrSoftCurrency = NkUserInventory.GetInstance().Get_First_ItemCnt((int)PRODUCT_TYPE.GOLD);
        m_Controls.m_txtSoftCurrency.text = TextHelper.Display(nCurrSoftCurrency);
    }

    /// <summary>
    /// Searches all descendants, including inactive ones, and toggles only the first object named
    /// "notif". If no such child exists, nothing changes.
    /// </summary>
    private void ToggleButtonNotif(DalvovioToggle toggleButton, bool isVisible)
    {
        Transform[] components = toggleButton.GetComponentsInChildren<Transform>(true);
        foreach (Transform component in components)
        {
            if (component.name == "notif")
            {
                component.gameObject.SetActive(isVisible);
                break;
            }
        }
    }

    /// <summary>
    /// Returns true on the first completed, uncollected entry of the given type that the player's
    /// level allows. It checks fewer conditions than SetAchievementList: there is no prerequisite
    /// test and no active-daily-ID test.
    /// </summary>
    private bool HasUnlockedAchievements(eAchievementType achievementType, int playerLevel)
    {
        List<ACHIEVEMENT_STATUS> completedAchievementList = NrTSingleton<AchievementManager>.Instance.GetCompletedAchievementList();

        for (int i = 0; i < completedAchievementList.Count; i++)
        {
            // A value of 0 means the reward has not been collected yet.
            if (completedAchievementList[i].ui8IsCollected == 0)
            {
                ACHIEVEMENT_DATA achievementData = NrTSingleton<AchievementManager>.Instance.GetAchievementByID(completedAchievementList[i].i64AchievementID);
                if (achievementData == null)
                    continue;

                // For example, an entry with minimum level 10 is skipped for a level-8 player.
                if (achievementData.i8AchievementType != (int)achievementType || achievementData.i16MinLevel > playerLevel)
                    continue;

                // if Achievement is from yesterday remove Achievement because server should be generating new daily ones now
                if (achievementType == eAchievementType.GAT_DAILY && completedAchievementList[i].i64UnlockDate < NrTSingleton<AchievementManager>.Instance.GetAchievementStartTime())
                    continue;

                // One match is enough to decide the badge, so the loop ends here.
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Turns each tab's badge on or off. It returns the first of campaign, then daily, that has
    /// something to claim, or GAT_MAX when neither does; the event tab only gets a badge and is
    /// never returned.
    /// </summary>
    private eAchievementType CheckForUnlockedAchievements()
    {
        // Toggle Notification for Campaign & Daily tabs; depending on if any Incomplete objectives are 100% completed
        int playerLevel = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel();

        // GAT_MAX means "none found". Because campaign is tested first, campaign is returned when
        // both tabs have claimable entries.
        eAchievementType foundAchievementType = eAchievementType.GAT_MAX;

        if (HasUnlockedAchievements(eAchievementType.GAT_CAMPAIGN, playerLevel) == true)
        {
            ToggleButtonNotif(m_Controls.m_toggleCampaignAchievements, true);
            if (foundAchievementType == eAchievementType.GAT_MAX)
                foundAchievementType = eAchievementType.GAT_CAMPAIGN;
        }
        else
            ToggleButtonNotif(m_Controls.m_toggleCampaignAchievements, false);
        
        if (HasUnlockedAchievements(eAchievementType.GAT_DAILY, playerLevel) == true)
        {
            ToggleButtonNotif(m_Controls.m_toggleDailyAchievements, true);
            if (foundAchievementType == eAchievementType.GAT_MAX)
                foundAchievementType = eAchievementType.GAT_DAILY;
        }
        else
            ToggleButtonNotif(m_Controls.m_toggleDailyAchievements, false);

        // The event badge is set, but the event tab never affects the returned starting tab.
        if (HasUnlockedAchievements(eAchievementType.GAT_SPECIAL, playerLevel) == true)
        {
            ToggleButtonNotif(m_Controls.m_toggleEventAchievements, true);
        }
        else
            ToggleButtonNotif(m_Controls.m_toggleEventAchievements, false);
        // SetComponent uses this value to choose the starting tab; SetAchievementList ignores it.
        return foundAchievementType;
    }

    /// <summary>
    /// Acts only when the id still matches the current selection, so a late call for a row that is
    /// no longer selected changes nothing. When the loot isn't cached it is requested from the
    /// manager, and the spoils stay hidden until this is called again with the same id.
    /// </summary>
    public void PopulateSpoils(long selectedAchievementId)
    {
        if (m_selectedAchievementId == selectedAchievementId)
        {
            // Hidden first so that slots left over from a previous selection with more rewards
            // don't stay visible.
            HideSpoils();

            ACHIEVEMENT_LOOT achievementLootData = NrTSingleton<AchievementManager>.Instance.GetAchievementLootByID(selectedAchievementId);
            
            if (achievementLootData != null)
            {
                Debug.Log("ACHIEVEMENTS_DEBUG: POPULATE SPOILS for Achievement " + selectedAchievementId.ToString());
                ShowSpoils(achievementLootData);
            }
            else
            {
                NrTSingleton<AchievementManager>.Instance.GetLootData(selectedAchievementId);
                Debug.Log("ACHIEVEMENTS_DEBUG: loot data exists for Achievement " + selectedAchievementId.ToString());
            }
        }
    }

    /// <summary>
    /// Rebuilds the current tab. This also clears the selection and hides the spoils.
    /// </summary>
    public void RefreshAchievements()
    {
        SetAchievementList(m_selectedAchievementKind);
    }

    /// <summary>
    /// Rebuilds one tab. It refreshes the badges, resets the selection, destroys the old rows,
    /// collects claimable and in-progress entries into priority-sorted lists, then makes one row
    /// per entry, claimable rows first.
    /// </summary>
    private void SetAchievementList(eAchievementType achievementKind)
    {
        // Toggle Notification for Campaign & Daily tabs; depending on if any Incomplete objectives are 100% completed
        CheckForUnlockedAchievements();

        // The rows are remade, so no row is selected. Setting -1 lets the first click on any row
        // pass the row listener's check.
        m_selectedAchievementId = -1;
        m_selectedAchievementKind = achievementKind;

        // Pushed on every rebuild, but OnClose pops only once.
        NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_ACHIEVEMENTS, m_selectedAchievementKind.ToString());

        if (m_selectedAchievementKind == eAchievementType.GAT_DAILY)
        {
            // The daily end time is captured only here, when the daily tab loads.
            m_achievementEndTime = NrTSingleton<AchievementManager>.Instance.GetAchievementEndTime();
            m_Controls.m_txtRefreshTimerLabel.gameObject.SetActive(true);
            m_Controls.m_txtRefreshTimer.gameObject.SetActive(true);
        }
        else
        {
            m_Controls.m_txtRefreshTimerLabel.gameObject.SetActive(false);
            m_Controls.m_txtRefreshTimer.gameObject.SetActive(false);
        }

        // Reset Sorted Lists
        m_completedAchievementsSortedList.Clear();
        m_achievementSortedList.Clear();

        // Clear current achievement list
        if (m_Controls.m_objInProgAchievement == null)
            return;

        // The in-progress row object is the template that DisplayAchievement clones. The template
        // itself stays hidden, and each clone is activated on its own.
        m_Controls.m_objInProgAchievement.SetActive(false);

        HideSpoils();

        // Destroy is carried out at the end of the frame. Clearing the list right away keeps row
        // indices in line with the new rows.
        foreach (GameObject achievement in m_achievements)
        {
            GameObject.Destroy(achievement);
        }
        m_achievements.Clear();

        // Only these daily IDs belong to the current period. Daily entries not in this list are
        // skipped in both loops.
        List<long> activeDailyAchievement = NrTSingleton<AchievementManager>.Instance.GetDailyAchievementIDs();

        int playerLevel = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetLevel();

        // Add unlocked achievements before in progress ones.
        List<ACHIEVEMENT_STATUS> completedAchievementList = NrTSingleton<AchievementManager>.Instance.GetCompletedAchievementList();

        for (int i = 0; i < completedAchievementList.Count; i++)
        {
            ACHIEVEMENT_STATUS achievementStatus = completedAchievementList[i];

            // Completed entries whose reward was already collected are not shown at all.
            if (achievementStatus.ui8IsCollected == 0)
            {
                ACHIEVEMENT_DATA achievementData = NrTSingleton<AchievementManager>.Instance.GetAchievementByID(achievementStatus.i64AchievementID);
                if (achievementData == null)
                    continue;

                if (achievementData.i8AchievementType != (int)achievementKind || achievementData.i16MinLevel > playerLevel)
                    continue;

                // if Achievement is a Daily Achievement and it no longer exists in the available list, don't process it, this was only causing the achievement to appear in the completed, non-collectable state
                if (achievementData.i8AchievementType == (int)eAchievementType.GAT_DAILY && activeDailyAchievement.Contains(achievementData.i64AchievementId) == false)
                    continue;

                // A prerequisite ID of 0 means none. Otherwise the entry appears only after the
                // previous achievement in its chain has been collected.
                if (achievementData.i64PrevAchievementId != 0 && NrTSingleton<AchievementManager>.Instance.IsCollected(achievementData.i64PrevAchievementId) == false)
                    continue;

                AchievementStructure completedAchievement = new AchievementStructure();

                completedAchievement.m_achievementInfo = NrTSingleton<AchievementManager>.Instance.GetAchievementByID(achievementStatus.i64AchievementID);
                // Completed entries are marked CLAIM, which makes DisplayAchievement draw them
                // full.
                completedAchievement.m_mode = ACHIEVEMENT_MODE.CLAIM;
                completedAchievement.m_unlockDate = achievementStatus.i64UnlockDate;

                // Determine where to place achievement -- before first one with higher display priority
                int position = 0;
                // Stable insertion: the new entry goes before the first entry with a strictly
                // higher priority. For example, priorities [1,3,5] and a new 3 give position 2, so
                // the list becomes [1,3,3(new),5]; equal priorities keep the order they arrived
                // in.
                for (position = 0; position < m_completedAchievementsSortedList.Count; position++)
                {
                    if (m_completedAchievementsSortedList[position].m_achievementInfo.i16DisplayPriority > completedAchievement.m_achievementInfo.i16DisplayPriority)
                        break;
                }

                // A position equal to Count means no higher priority was found, so the entry is
                // appended.
                if (position < m_completedAchievementsSortedList.Count)
                    m_completedAchievementsSortedList.Insert(position, completedAchievement);
                else
                    m_completedAchievementsSortedList.Add(completedAchievement);
            }
        }

        // Finally iterate through the non-completed achievements
        List<ACHIEVEMENT_DATA> achievementList = NrTSingleton<AchievementManager>.Instance.GetAchievementList();

        // In-progress pass: achievements not yet completed, filtered the same way by tab, level,
        // active daily ID and prerequisite.
        for (int i = 0; i < achievementList.Count; i++)
        {
            if (achievementList[i].i8AchievementType == (int)eAchievementType.GAT_DAILY && activeDailyAchievement.Contains(achievementList[i].i64AchievementId) == false)
                continue;

            // if the achievement has been completed or we aren't at the tab of the current achievement type, then continue
            if (NrTSingleton<AchievementManager>.Instance.IsCompleted(achievementList[i].i64AchievementId) ||
                achievementList[i].i8AchievementType != (int)achievementKind || 
                achievementList[i].i16MinLevel > playerLevel)
            {
                continue;
            }
            // if the preReq achievement hasn't been collected, continue
            if (achievementList[i].i64PrevAchievementId != 0 &&
                NrTSingleton<AchievementManager>.Instance.IsCollected(achievementList[i].i64PrevAchievementId) == false)
            {
                continue;
            }

            // Entries from this loop are marked IN_PROGRESS, so their slider reflects the actual
            // stat count.
            AchievementStructure curAchievement = new AchievementStructure();

            curAchievement.m_achievementInfo = NrTSingleton<AchievementManager>.Instance.GetAchievementByID(achievementList[i].i64AchievementId);
            curAchievement.m_mode = ACHIEVEMENT_MODE.IN_PROGRESS;

            // Determine where to place achievement -- before first one with higher display priority
            int position = 0;
            // Same stable insertion by display priority as the claimable list.
            for (position = 0; position < m_achievementSortedList.Count; position++)
            {
                if (m_achievementSortedList[position].m_achievementInfo.i16DisplayPriority > curAchievement.m_achievementInfo.i16DisplayPriority)
                    break;
            }

            if (position < m_achievementSortedList.Count)
                m_achievementSortedList.Insert(position, curAchievement);
            else
                m_achievementSortedList.Add(curAchievement);
        }

        // If the daily period has ended, the in-progress daily rows are dropped. The claimable
        // rows are still shown.
        long kCurTime = PublicMethod.GetCurTime();
        if (achievementKind == eAchievementType.GAT_DAILY && kCurTime > m_achievementEndTime)
        {
            // If the previous daily achievements refreshed, the server wouldn't have those cached anymore so just clear it without re-displaying the stale achievements
            m_achievementSortedList.Clear();
        }

        // Sorted List Display Performed here:
        if (m_completedAchievementsSortedList.Count > 0 || m_achievementSortedList.Count > 0)
        {
            // Claimable rows are displayed first, then in-progress rows. GetAchievementButtonByID
            // works out indices from this same order.
            m_Controls.m_txtNoAchievements.gameObject.SetActive(false);
            foreach (AchievementStructure achievement in m_completedAchievementsSortedList)
            {
                // The unlock date is passed as 0 for every row.
                DisplayAchievement(achievement.m_achievementInfo, achievement.m_mode, 0, achievementKind);
            }
            foreach (AchievementStructure achievement in m_achievementSortedList)
            {
                DisplayAchievement(achievement.m_achievementInfo, achievement.m_mode, 0, achievementKind);
            }
        }
        else
        {
            // Shown when both lists are empty, including after expired daily rows are cleared.
            m_Controls.m_txtNoAchievements.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Gives the tab currently shown.
    /// </summary>
    public GAME.eAchievementType CurrentAchievementKind()
    {
        return m_selectedAchievementKind;
    }

    /// <summary>
    /// Deactivates every spoil slot and both claim buttons.
    /// </summary>
    void HideSpoils()
    {
        for (int i = 0; i < m_Controls.m_spoils.Length; i++)
            m_Controls.m_spoils[i].SetActive(false);

        m_Controls.m_btnLockedClaimRewards.gameObject.SetActive(false);
        m_Controls.m_btnClaimRewards.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the slot at spoilIndex with a patch reward through SpriteSheetCommon, using child
    /// paths inside the slot, and shows the slot.
    /// </summary>
    void SetPatchData(int spoilIndex, ACHIEVEMENT_REWARD_PATCH rewardPatch)
    {
        GameObject spoilData = m_Controls.m_spoils[spoilIndex];

        SpriteSheetCommon.SetSpoilPatch(spoilData,
                                        rewardPatch.i32PatchId,
                                        "text/amount_txt",
                                        "img",
                                        "raw_img",
                                        "soldier_shard",
                                        "patch");

        spoilData.SetActive(true);
    }

    /// <summary>
    /// Item rewards past the last slot are silently left out.
    /// </summary>
    void SetSpoilData(int spoilIndex, ACHIEVEMENT_REWARD_ITEM rewardItem)
    {
        if (spoilIndex < m_Controls.m_spoils.Length)
        {
            GameObject spoilData = m_Controls.m_spoils[spoilIndex];
            SpriteSheetCommon.SetSpoilItemIcon( spoilData,
                            rewardItem.i32ItemUnique,
                            rewardItem.i32Amount,
                            "img",
                            "img/gear",
                            "raw_img",
                            "soldier_shard",
                            "patch", 
                            "text/amount_txt", 
                            true);
            spoilData.SetActive(true);
        }
    }

    /// <summary>
    /// Soldier shard rewards: the character kind and shard count are drawn into the slot. Rewards
    /// past the last slot are left out.
    /// </summary>
    void SetSpoilData(int spoilIndex, ACHIEVEMENT_REWARD_SOLDIER rewardSoldier)
    {
        if (spoilIndex < m_Controls.m_spoils.Length)
        {
            GameObject spoilData = m_Controls.m_spoils[spoilIndex];
            SpriteSheetCommon.SetSoldierShard(  spoilData,
                                                rewardSoldier.i32CharKind,
                                                rewardSoldier.i32NumShards,
                                                "text/amount_txt",
                                                "img",
                                                "img/gear",
                                                "raw_img",
                                                "patch",
                                                "soldier_shard",
                                                "soldier_shard/msk/portrait",
                                                true,
                                                0);
            spoilData.SetActive(true);
        }
    }

    //method to show the items in spoils
    void ShowSpoils(ACHIEVEMENT_LOOT lootData)
    {
        // Slots are filled in order: patches, then items, then soldiers. For example, 1 patch, 2
        // items and 1 soldier use slots 0, 1–2 and 3.
        if (lootData != null)
        {
            int spoilIndex = 0;

            for (int i = 0; i < lootData.m_rewardPatches.Count; i++)
            {
                SetPatchData(spoilIndex, lootData.m_rewardPatches[i]);
                spoilIndex++;
            }
            for (int i = 0; i < lootData.m_rewardItems.Count; i++)
            {
                SetSpoilData(spoilIndex, lootData.m_rewardItems[i]);
                spoilIndex++;
            }
            for (int i = 0; i < lootData.m_rewardSoldiers.Count; i++)
            {
                SetSpoilData(spoilIndex, lootData.m_rewardSoldiers[i]);
                spoilIndex++;
            }
            // Only turn on ClaimRewards button if achievement is completed
            if (NrTSingleton<AchievementManager>.Instance.IsCompleted(m_selectedAchievementId))
            {
                // Checks m_selectedAchievementId rather than the loot's own id. PopulateSpoils
                // calls this only when the two match.
                m_Controls.m_btnLockedClaimRewards.gameObject.SetActive(false);
                m_Controls.m_btnClaimRewards.gameObject.SetActive(true);
            }
            else
            {
                m_Controls.m_btnLockedClaimRewards.gameObject.SetActive(true);
                m_Controls.m_btnClaimRewards.gameObject.SetActive(false);
            }
        }
    }

    //method to display a single achievement item
    void DisplayAchievement(ACHIEVEMENT_DATA achievementInfo, ACHIEVEMENT_MODE DisplayMode, long UnlockDate = 0, eAchievementType achievementKind = GAME.eAchievementType.GAT_CAMPAIGN)
    {
        // Clones the template row and finds its parts by child name. The template must have
        // children with these names, because the texts and slider object are used directly below.
        GameObject AchievementObject = GameObject.Instantiate<GameObject>(m_Controls.m_objInProgAchievement);
        DalvovioToggle achievementToggle = AchievementObject.GetComponent<DalvovioToggle>();

        Text achievementHeaderText = null;
        Text achievementDescriptionText = null;
        GameObject progressSlider = null;
        Text progressTotalText = null;
        Text progressCurrText = null;

        Transform[] components = AchievementObject.GetComponentsInChildren<Transform>(true);

        // Includes inactive children. If several share a name, the last one in hierarchy order is
        // kept.
        foreach (Transform component in components)
        {
            switch (component.name)
            {
                case "achievement_header":
                    achievementHeaderText = component.GetComponent<Text>();
                    break;
                case "achievement_txt":
                    achievementDescriptionText = component.GetComponent<Text>();
                    break;
                case "in_progress_slider":
                    progressSlider = component.gameObject;
                    break;
                case "in_progress_tot":
                    progressTotalText = component.GetComponent<Text>();
                    break;
                case "in_progress_curr":
                    progressCurrText = component.GetComponent<Text>();
                    break;
            }
        }

        // The lambda captures this row's data. Turning a different row on selects it and loads its
        // spoils; turning a row off does nothing.
        achievementToggle.onValueChanged.AddListener((bool isOn) =>
        {
            if (m_selectedAchievementId != achievementInfo.i64AchievementId && isOn)
            {
                m_selectedAchievementId = achievementInfo.i64AchievementId;
                PopulateSpoils(achievementInfo.i64AchievementId);
            }
        });

        // Three progress cases. Both trigger params are -1: a yes/no stat shown as 0 or 1 of 1.
        // Only param1 is -1: the count for the stat type is measured against param0. param1 is
        // set: param0 is passed on as an extra GetCount argument and the target is param1. Slider
        // values are percentages from 0 to 100.
        Slider achievementSlider = progressSlider.GetComponent<Slider>();
        if (achievementInfo.i64TriggerParam1 == -1)
        {
            if (achievementInfo.i64TriggerParam0 == -1)
            {
                progressCurrText.text = "0";
                progressTotalText.text = "/1";
                if (achievementSlider != null)
                {
                    // The achievement counts as done once the stat is present at all.
                    if (NrTSingleton<StatManager>.Instance.StatIsPresent(achievementInfo.i16StatType))
                    {
                        progressCurrText.text = "1";
                        achievementSlider.value = 100;
                        SetAchievementFillColor(AchievementObject, CommonDefine.GUI_COLOR_RED_PROGRESS);
                    }
                    else
                    {
                        achievementSlider.value = 0;
                    }
                }
            }
            else
            {
                long statCur = NrTSingleton<StatManager>.Instance.GetCount(achievementInfo.i16StatType, achievementKind);

                progressCurrText.text = statCur.ToString();
                progressTotalText.text = "/" + achievementInfo.i64TriggerParam0.ToString();

                if (achievementSlider != null)
                {
                    // The slider is drawn full when the target is reached, or whenever the row is
                    // CLAIM even if the local count is lower.
                    if (statCur >= achievementInfo.i64TriggerParam0 || DisplayMode == ACHIEVEMENT_MODE.CLAIM)
                    {
                        // The text shows the target when capping is on or when the count is below
                        // it; otherwise the real count stays. Target 10, count 12: "12/10" with
                        // cap 0, "10/10" with cap 1. Count 7 in CLAIM gives "10/10".
                        if ((achievementInfo.i8CapAtCompletion != 0) || (statCur < achievementInfo.i64TriggerParam0))
                            progressCurrText.text = achievementInfo.i64TriggerParam0.ToString();

                        achievementSlider.value = 100;
                        SetAchievementFillColor(AchievementObject, CommonDefine.GUI_COLOR_RED_PROGRESS);
                    }
                    else
                    {
                        // The cast to float comes before the division, so 3 of 10 gives 30 instead
                        // of the 0 that long division would give.
                        achievementSlider.value = (float)statCur / achievementInfo.i64TriggerParam0 * 100;
                    }
                }
            }
        }
        else
        {
            // Here param0 is passed on to GetCount with the stat type, and param1 is the target.
            long statCur = NrTSingleton<StatManager>.Instance.GetCount(achievementInfo.i16StatType, achievementInfo.i64TriggerParam0, achievementKind);

            progressCurrText.text = statCur.ToString();
            progressTotalText.text = "/" + achievementInfo.i64TriggerParam1.ToString();

            if (achievementSlider != null)
            {
                // Same full-slider and capping rules as the case above, with param1 as the target.
                if (statCur >= achievementInfo.i64TriggerParam1 || DisplayMode == ACHIEVEMENT_MODE.CLAIM)
                {
                    if ((achievementInfo.i8CapAtCompletion != 0) || (statCur < achievementInfo.i64TriggerParam1))
                        progressCurrText.text = achievementInfo.i64TriggerParam1.ToString();

                    achievementSlider.value = 100;
                    SetAchievementFillColor(AchievementObject, CommonDefine.GUI_COLOR_RED_PROGRESS);
                }
                else
                {
                    // For example, a count of 4 with a target of 8 gives 50.
                    achievementSlider.value = (float)statCur / achievementInfo.i64TriggerParam1 * 100;
                }
            }
        }

        // The numeric name key is turned into a string, which is the key the text manager expects.
        achievementHeaderText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(achievementInfo.i64NameKey.ToString());

        // Replace descriptions that vary with multiple strings
        string descriptionText = null;
        descriptionText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(achievementInfo.i64DescKey.ToString());

        // The description is written only when the lookup returns text.
        if (descriptionText != null)
        {
            achievementDescriptionText.text = descriptionText;
        }
        else
        {
            achievementDescriptionText.text = "TODO: Problem with descriptions for some reason";
        }

        // SetParent keeps world scale by default, so the scale is set back to 1. Only rows
        // attached here are added to m_achievements.
        if (m_Controls.m_objContentPanel != null)
        {
            AchievementObject.transform.SetParent(m_Controls.m_objContentPanel.transform);
            AchievementObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            AchievementObject.SetActive(true);
            m_achievements.Add(AchievementObject);
        }
    }

    /// <summary>
    /// Recolours the first descendant named "Fill", which must carry an Image.
    /// </summary>
    private void SetAchievementFillColor(GameObject achievementObject, Color fillColor)
    {
        Transform[] components = achievementObject.GetComponentsInChildren<Transform>(true);
        foreach (Transform component in components)
        {
            if (component.name == "Fill")
            {
                component.GetComponent<Image>().color = fillColor;
                break;
            }
        }
    }

    /// <summary>
    /// Returns null when the index is out of range.
    /// </summary>
    public GameObject GetAchievementButton(int index)
    {
        if (0 > index || index >= m_achievements.Count)
            return null;

        return m_achievements[index];
    }

    /// <summary>
    /// Walks the claimable list, then the in-progress list, in display order to find the row index.
    /// For example, with 2 claimable rows, the third in-progress entry is at index 4.
    /// </summary>
    public GameObject GetAchievementButtonByID(int id)
    {
        int index = 0;

        foreach (AchievementStructure completedAchievement in m_completedAchievementsSortedList)
        {
            if (id == completedAchievement.m_achievementInfo.i64AchievementId)
                return GetAchievementButton(index);
            index++;
        }

        foreach (AchievementStructure activeAchievement in m_achievementSortedList)
        {
            if (id == activeAchievement.m_achievementInfo.i64AchievementId)
                return GetAchievementButton(index);
            index++;
        }
        return null;
    }

    private void OnClickHardCurrency()
    {
    }

    /// <summary>
    /// After the end time, the remaining time stays 0 and the request is sent again once more than
    /// 30 seconds have passed since the last one.
    /// </summary>
    private void UpdateRefreshTime()
    {
        long kCurTime = PublicMethod.GetCurTime();
        long remainingTime = 0;

        if (kCurTime > m_achievementEndTime)
        {
            if (kCurTime - m_timeOfLastDailyAsk > 30) // if 30 seconds have gone by since the daily achievements were last asked for
            {
                AskForDailyAchievements();
            }
        }
        else
            remainingTime = m_achievementEndTime - kCurTime;

        // The countdown text is written only while the daily tab is shown.
        if (m_selectedAchievementKind == eAchievementType.GAT_DAILY)
        {
            // Remaining seconds are cast to int for formatting.
            string strRemainTime = TextHelper.SecondsToHoursMinutesLeft((int)remainingTime);
            m_Controls.m_txtRefreshTimer.text = strRemainTime;
        }
    }

    /// <summary>
    /// Sends an empty daily request. The time is stamped at send, so the 30-second limit applies
    /// even before any reply arrives.
    /// </summary>
    private void AskForDailyAchievements()
    {
        PROTOCOL.GAME.GS_DAILY_ACHIEVEMENTS_REQ request = new PROTOCOL.GAME.GS_DAILY_ACHIEVEMENTS_REQ();
        SendPacket.GetInstance().SendObject((ushort)eGameEvent.ACHIEVEMENT_DAILY_REQ, request);

        m_timeOfLastDailyAsk = PublicMethod.GetCurTime();
    }

    /// <summary>
    /// Only sets the toggle. Its listener rebuilds the list when this tab isn't already shown.
    /// </summary>
    public void OpenCampaignPanel()
    {
        m_Controls.m_toggleCampaignAchievements.isOn = true;
    }

    /// <summary>
    /// Same as OpenCampaignPanel, for the daily tab.
    /// </summary>
    public void OpenDailyPanel()
    {
        m_Controls.m_toggleDailyAchievements.isOn = true;
    }
};
