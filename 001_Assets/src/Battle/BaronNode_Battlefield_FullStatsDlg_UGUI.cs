/*
 * Shows a scoreboard for a baron node challenge between a challenger clan and an owner clan, with
 * points, per-clan stats, a countdown to the challenge end and up to two recent attacks per clan.
 * SetComponent caches widgets by name from the panel prefab. SetStats comes next: it sets the end
 * time, header, clan names and totals, and hides all four recent-attack rows.
 * AddChallengerRecentAttack and AddOwnerRecentAttack then reveal and fill rows 0 and 1 for each
 * side, reading the clan names that SetStats wrote. Update recomputes the countdown every time it
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BaronNode_Battlefield_FullStatsDlg_UGUI : Form_UGUI {

    private Button m_btnClose;
    private Text m_txtHeader;
    private Text m_lblDetails;
    private Text m_lblTimeLeft;
    private Text m_txtTimeLeft;
    private Text m_txtChallenger;
    private Text m_txtOwner;
    private Text m_txtChallengerTotalPoints;
    private Text m_txtOwnerTotalPoints;
    private Text m_txtChallengerClanName;
    private Text m_txtOwnerClanName;
    private Text m_lblChallengerRecentAttacks;
    private Transform m_xformChallengerBase1;
    private Text m_txtChallengerAttackerName1;
    private Text m_txtChallengerAttackerClanName1;
    private Text m_txtChallengerDefenderName1;
    private Text m_txtChallengerDefenderClanName1;
    private Text m_txtChallengerNumPoints1;
    private Transform m_xformChallengerBase2;
    private Text m_txtChallengerAttackerName2;
    private Text m_txtChallengerAttackerClanName2;
    private Text m_txtChallengerDefenderName2;
    private Text m_txtChallengerDefenderClanName2;
    private Text m_txtChallengerNumPoints2;
    private Text m_lblOwnerRecentAttacks;
    private Transform m_xformOwnerBase1;
    private Text m_txtOwnerAttackerName1;
    private Text m_txtOwnerAttackerClanName1;
    private Text m_txtOwnerDefenderName1;
    private Text m_txtOwnerDefenderClanName1;
    private Text m_txtOwnerNumPoints1;
    private Transform m_xformOwnerBase2;
    private Text m_txtOwnerAttackerName2;
    private Text m_txtOwnerAttackerClanName2;
    private Text m_txtOwnerDefenderName2;
    private Text m_txtOwnerDefenderClanName2;
    private Text m_txtOwnerNumPoints2;

    /// <summary>
    /// Time at which the countdown reaches zero, in the same units as PublicMethod.GetCurTime; it
    /// is 0 until SetStats runs, so the countdown shows an empty string before then.
    /// </summary>
    private long m_challengeEndsTimestamp;

    public override void InitializeComponent()
    {
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
        InstantiatePanel("Mobile/DLG_UGUI_NEW/Territory/Baron Scoreboard", FormLayer_UGUI.MAIN);
    }

    public override void SetComponent()
    {
        // Inactive children are included, so rows that start hidden are still found.
        Transform[] Childs = Panel.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in Childs)
        {
            switch (child.name)
            {
                case "BTN_Close":
                    m_btnClose = child.GetComponent<Button>();
                    break;

                case "txt_header":
                    m_txtHeader = child.GetComponent<Text>();
                    break;

                case "lbl_details":
                    m_lblDetails = child.GetComponent<Text>();
                    break;

                case "txt_challenger":
                    m_txtChallenger = child.GetComponent<Text>();
                    break;

                case "txt_champ":
                    m_txtOwner = child.GetComponent<Text>();
                    break;

                // FindChild paths are relative to the matched object, so the time-left label and
                // value are its direct children 'lbl' and 'txt'.
                case "Border":
                    m_lblTimeLeft = child.FindChild("lbl").GetComponent<Text>();
                    m_txtTimeLeft = child.FindChild("txt").GetComponent<Text>();
                    break;

                case "Challenger":
                    m_txtChallengerTotalPoints = child.FindChild("Score/txt_score").GetComponent<Text>();
                    m_txtChallengerClanName = child.FindChild("txt_clanname").GetComponent<Text>();
                    break;

                case "Champion":
                    m_txtOwnerTotalPoints = child.FindChild("Score/txt_score").GetComponent<Text>();
                    m_txtOwnerClanName = child.FindChild("txt_clanname").GetComponent<Text>();
                    break;

                // recent_1 and recent_2 hold the challenger clan's attacks and recent_3 and
                // recent_4 the owner clan's; each row's 'base' transform is later mirrored, and
                // its parent is the object that is shown or hidden.
                case "Recent Battles":
                    m_lblChallengerRecentAttacks = child.FindChild("lbl_clan1").GetComponent<Text>();
                    m_xformChallengerBase1 = child.FindChild("recent_1/base");
                    m_txtChallengerAttackerName1 = child.FindChild("recent_1/txt_atk_player").GetComponent<Text>();
                    m_txtChallengerAttackerClanName1 = child.FindChild("recent_1/txt_atk_clan").GetComponent<Text>();
                    m_txtChallengerDefenderName1 = child.FindChild("recent_1/txt_def_player").GetComponent<Text>();
                    m_txtChallengerDefenderClanName1 = child.FindChild("recent_1/txt_def_clan").GetComponent<Text>();
                    m_txtChallengerNumPoints1 = child.FindChild("recent_1/txt_score").GetComponent<Text>();
                    m_xformChallengerBase2 = child.FindChild("recent_2/base");
                    m_txtChallengerAttackerName2 = child.FindChild("recent_2/txt_atk_player").GetComponent<Text>();
                    m_txtChallengerAttackerClanName2 = child.FindChild("recent_2/txt_atk_clan").GetComponent<Text>();
                    m_txtChallengerDefenderName2 = child.FindChild("recent_2/txt_def_player").GetComponent<Text>();
                    m_txtChallengerDefenderClanName2 = child.FindChild("recent_2/txt_def_clan").GetComponent<Text>();
                    m_txtChallengerNumPoints2 = child.FindChild("recent_2/txt_score").GetComponent<Text>();
                    m_lblOwnerRecentAttacks = child.FindChild("lbl_clan2").GetComponent<Text>();
                    m_xformOwnerBase1 = child.FindChild("recent_3/base");
                    m_txtOwnerAttackerName1 = child.FindChild("recent_3/txt_atk_player").GetComponent<Text>();
                    m_txtOwnerAttackerClanName1 = child.FindChild("recent_3/txt_atk_clan").GetComponent<Text>();
                    m_txtOwnerDefenderName1 = child.FindChild("recent_3/txt_def_player").GetComponent<Text>();
                    m_txtOwnerDefenderClanName1 = child.FindChild("recent_3/txt_def_clan").GetComponent<Text>();
                    m_txtOwnerNumPoints1 = child.FindChild("recent_3/txt_score").GetComponent<Text>();
                    m_xformOwnerBase2 = child.FindChild("recent_4/base");
                    m_txtOwnerAttackerName2 = child.FindChild("recent_4/txt_atk_player").GetComponent<Text>();
                    m_txtOwnerAttackerClanName2 = child.FindChild("recent_4/txt_atk_clan").GetComponent<Text>();
                    m_txtOwnerDefenderName2 = child.FindChild("recent_4/txt_def_player").GetComponent<Text>();
                    m_txtOwnerDefenderClanName2 = child.FindChild("recent_4/txt_def_clan").GetComponent<Text>();
                    m_txtOwnerNumPoints2 = child.FindChild("recent_4/txt_score").GetComponent<Text>();
                    break;
            }
        }

        m_btnClose.onClick.AddListener(OnClickClose);
        // These two labels hold fixed text, so they are set once here rather than in SetStats.
        m_lblDetails.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32201");
        m_lblTimeLeft.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32202");
    }

    public override void Update()
    {
        // Recomputed on every Update so the countdown ticks while the dialog is open.
        UpdateChallengeTimeLeft();
    }

    private void UpdateChallengeTimeLeft()
    {
        long curTime = PROTOCOL.PublicMethod.GetCurTime();
        // secondsLeft stays 0 once the end time has passed, so an expired challenge shows an empty
        // string rather than a negative time; with an end of 1000 and a current time of 940, 60
        // seconds are formatted.
        long secondsLeft = 0;
        if (m_challengeEndsTimestamp > curTime)
        {
            secondsLeft = m_challengeEndsTimestamp - curTime;
        }
        string timeLeft = string.Empty;
        if (secondsLeft > 0)
        {
            timeLeft = TextHelper.SecondsToTimeLeft((int)secondsLeft, false);
        }
        m_txtTimeLeft.text = timeLeft;
    }

    public void SetStats(PROTOCOL.GAME.GS_BARONNODE_BATTLEFIELD_FULL_STATS_ACK ACK)
    {
        // With a creation time of 1,000,000 the end becomes 1,172,800, since 2*24*60*60 is 172,800
        // seconds.
        m_challengeEndsTimestamp = (ACK.i64ChallengeCreatedTimestamp + (2 * 24 * 60 * 60)); // 2 days after the challenge was created, the challenge will end

        // Called at once so the countdown text is right before the next Update.
        UpdateChallengeTimeLeft();

        string header = string.Empty;
        // Territory and clan names are NUL-padded char arrays; trimming keeps the padding out of
        // the header and the clan name labels.
        string territoryName = new string(ACK.szTerritoryName);
        territoryName = territoryName.TrimEnd('\0');
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref header, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32200"), "TerritoryName", territoryName);
        m_txtHeader.text = header;

        string challengerClanName = new string(ACK.strChallengerGuildName);
        challengerClanName = challengerClanName.TrimEnd('\0');
        string subheader1 = string.Empty;
        // Both subheaders use the same text template 32203, with only the clan name changed.
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref subheader1, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32203"), "ClanName", challengerClanName);
        m_txtChallengerClanName.text = challengerClanName;
        m_lblChallengerRecentAttacks.text = subheader1;
        // The challenger's figures fill m_txtChallenger; SetClanStats is reused below for the
        // owner with the owner's fields and widgets.
        SetClanStats(ACK.i32ChallengerTotalPoints,
            ACK.i32ChallengerTotalAttacksLeft,
            ACK.i32ChallengerTotalDamageDealt,
            ACK.i32ChallengerTotalKills,
            ACK.i32ChallengerTotalWavesLost,
            new string(ACK.strChallengerPlayerNameWithMostKills),
            m_txtChallengerTotalPoints,
            m_txtChallenger
        );

        string ownerClanName = new string(ACK.strOwnerGuildName);
        ownerClanName = ownerClanName.TrimEnd('\0');
        string subheader2 = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref subheader2, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32203"), "ClanName", ownerClanName);
        m_txtOwnerClanName.text = ownerClanName;
        m_lblOwnerRecentAttacks.text = subheader2;
        SetClanStats(ACK.i32OwnerTotalPoints,
            ACK.i32OwnerTotalAttacksLeft,
            ACK.i32OwnerTotalDamageDealt,
            ACK.i32OwnerTotalKills,
            ACK.i32OwnerTotalWavesLost,
            new string(ACK.strOwnerPlayerNameWithMostKills),
            m_txtOwnerTotalPoints,
            m_txtOwner
        );

        // hide all the view recent attacks, we'll enable these later
        m_xformChallengerBase1.parent.gameObject.SetActive(false);
        m_xformChallengerBase2.parent.gameObject.SetActive(false);
        m_xformOwnerBase1.parent.gameObject.SetActive(false);
        m_xformOwnerBase2.parent.gameObject.SetActive(false);
    }

    public void SetClanStats(int totalPoints, int totalAttacksLeft, int totalDamageDealt, int totalKills, int totalWavesLost, string playerNameWithMostKills, Text m_txtTotalPoints, Text m_txtClanStats)
    {
        // Every number is formatted by TextHelper.Display first; the points string is then indexed
        // character by character.
        string strTotalPoints = TextHelper.Display(totalPoints);
        string strTotalAttacks = TextHelper.Display(totalAttacksLeft);
        string strDamageDealt = TextHelper.Display(totalDamageDealt);
        string strKills = TextHelper.Display(totalKills);
        string strWavesLost = TextHelper.Display(totalWavesLost);

        // Points are laid out as two characters separated by three spaces. Below 10 a leading 0 is
        // added, so 7 becomes '0   7'; otherwise the first two characters are used, so 42 becomes
        // '4   2' and any character past the second is not shown.
        if (totalPoints < 10)
        {
            m_txtTotalPoints.text = string.Format("0{0}{1}", "   ", strTotalPoints);
        }
        else
        {
            m_txtTotalPoints.text = string.Format("{0}{1}{2}", strTotalPoints[0], "   ", strTotalPoints[1]);
        }

        // Builds five lines in fixed order: attacks left, damage dealt, kills, waves lost, then
        // the name of the player with most kills, each followed by a newline, the last one
        // included.
        string strClanStats = string.Empty;
        strClanStats += strTotalAttacks + Environment.NewLine;
        strClanStats += strDamageDealt + Environment.NewLine;
        strClanStats += strKills + Environment.NewLine;
        strClanStats += strWavesLost + Environment.NewLine;
        strClanStats += playerNameWithMostKills + Environment.NewLine;
        m_txtClanStats.text = strClanStats;
    }

    public void AddChallengerRecentAttack(int index, PROTOCOL.BARONNODE_BATTLEFIELD_ATTACK_INFO challengerAttackInfo)
    {
        // Only indexes 0 and 1 have rows, and any other index is ignored. The clan names are read
        // from the labels SetStats filled, so this call must follow SetStats.
        if (index == 0)
        {
            // Shows the row object that SetStats hid, then fills it.
            m_xformChallengerBase1.parent.gameObject.SetActive(true);
            SetRecentAttack(
                m_txtChallengerAttackerName1,
                m_txtChallengerAttackerClanName1,
                m_txtChallengerDefenderName1,
                m_txtChallengerDefenderClanName1,
                m_txtChallengerNumPoints1,
                m_xformChallengerBase1,
                challengerAttackInfo,
                m_txtChallengerClanName.text,
                m_txtOwnerClanName.text);
        }
        else if (index == 1)
        {
            m_xformChallengerBase2.parent.gameObject.SetActive(true);
            SetRecentAttack(
                m_txtChallengerAttackerName2,
                m_txtChallengerAttackerClanName2,
                m_txtChallengerDefenderName2,
                m_txtChallengerDefenderClanName2,
                m_txtChallengerNumPoints2,
                m_xformChallengerBase2,
                challengerAttackInfo,
                m_txtChallengerClanName.text,
                m_txtOwnerClanName.text
            );
        }
    }

    public void AddOwnerRecentAttack(int index, PROTOCOL.BARONNODE_BATTLEFIELD_ATTACK_INFO ownerAttackInfo)
    {
        // Mirrors AddChallengerRecentAttack with the clans swapped: the owner clan is the attacker
        // and the challenger clan the defender.
        if (index == 0)
        {
            m_xformOwnerBase1.parent.gameObject.SetActive(true);
            SetRecentAttack(
                m_txtOwnerAttackerName1,
                m_txtOwnerAttackerClanName1,
                m_txtOwnerDefenderName1,
                m_txtOwnerDefenderClanName1,
                m_txtOwnerNumPoints1,
                m_xformOwnerBase1,
                ownerAttackInfo,
                m_txtOwnerClanName.text,
                m_txtChallengerClanName.text
            );
        }
        else if (index == 1)
        {
            m_xformOwnerBase2.parent.gameObject.SetActive(true);
            SetRecentAttack(
                m_txtOwnerAttackerName2,
                m_txtOwnerAttackerClanName2,
                m_txtOwnerDefenderName2,
                m_txtOwnerDefenderClanName2,
                m_txtOwnerNumPoints2,
                m_xformOwnerBase2,
                ownerAttackInfo,
                m_txtOwnerClanName.text,
                m_txtChallengerClanName.text
            );
        }
    }

    private void SetRecentAttack(
        Text txtAttackerName,
        Text txtAttackerClanName,
        Text txtDefenderName,
        Text txtDefenderClanName,
        Text txtNumPoints,
        Transform xformBase,
        PROTOCOL.BARONNODE_BATTLEFIELD_ATTACK_INFO attackInfo,
        string attackerClanName,
        string defenderClanName)
    {
        // Player names are built straight from their char arrays, while the clan names arrive as
        // strings already trimmed from the clan labels.
        txtAttackerName.text = new string(attackInfo.szAttackerName);
        txtAttackerClanName.text = attackerClanName;

        txtDefenderName.text = new string(attackInfo.szDefenderName);
        txtDefenderClanName.text = defenderClanName;

        // The points earned also decide which way the row faces in the lines below.
        txtNumPoints.text = TextHelper.Display(attackInfo.i8NumPointsEarned);

        // flip the entry direction (images will now be flipped)
        if (attackInfo.i8NumPointsEarned == 0)
        {
            // Math.Abs makes the sign depend only on this attack and not on an earlier call: with
            // an x of 1.5, zero points give 1.5 and any other value gives -1.5, even if the row
            // was already mirrored.
            xformBase.localScale = new Vector3(Math.Abs(xformBase.localScale.x), xformBase.localScale.y, xformBase.localScale.z);
        }
        else
        {
            xformBase.localScale = new Vector3(Math.Abs(xformBase.localScale.x) * (-1), xformBase.localScale.y, xformBase.localScale.z);
        }
    }

    /// <summary>
    /// Hooked to the close button in SetComponent.
    /// </summary>
    private void OnClickClose()
    {
        Close();
    }
}
