/*
 * Shows a revenge (retaliation) match summary and lets the player start that match. SetComponent
 * binds the prefab's widgets by object name and registers the button handlers. SetInfo takes the
 * server's retaliation info reply. It fills the name, rank and resource texts, stores the battle
 * record ID and the enemy's battle totals in fields, and then has RefreshMyStats write those
 * totals as one multi-line text. SetComponent must run before SetInfo, because SetInfo writes into
 * the Text fields that SetComponent finds. The battle button sends whatever record ID SetInfo last
 * stored, so before SetInfo it sends 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PVP_RetaliationDlg_UGUI : Form_UGUI
{
    public PVP_RetaliationDlg_UGUI()
    {

    }

    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/DLG_UGUI/PvP/PvP Retaliation", FormLayer_UGUI.MAIN);
    }

    public override void SetComponent()
    {
        // Passing true includes inactive objects, so widgets hidden in the prefab are still bound.
        // If several objects share a name, the last one in traversal order overwrites the field.
        Transform[] findComponents = Panel.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < findComponents.Length; ++i)
        {
            switch(findComponents[i].name)
            {
                case "x_button":
                    m_btnClose = findComponents[i].GetComponent<Button>();
                    break;
                case "btn_battle":
                    m_btnBattle = findComponents[i].GetComponent<Button>();
                    break;

                case "Player":
                    // These child paths are relative to the "Player" object. If a path is missing,
                    // FindChild returns null and GetComponent throws.
                    m_txtEnemyName = findComponents[i].FindChild("txt_player_name").GetComponent<Text>();
                    m_txtEnemyClanName = findComponents[i].FindChild("txt_ClanName").GetComponent<Text>();
                    m_txtEnemyLevel = findComponents[i].FindChild("star/txt_lvl").GetComponent<Text>();
                    break;

                case "Ranking":
                    m_txtPlayerRank = findComponents[i].FindChild("txt_your_rank").GetComponent<Text>();
                    m_txtEnemyRank = findComponents[i].FindChild("txt_enemy_rank").GetComponent<Text>();
                    break;

                case "Resources":
                    // The prefab has a "Resources" child inside the "Resources" group, as the
                    // "Resources/rsc_..." paths show. Without this check, the inner object would
                    // also match, and its lookups would find nothing.
                    if (findComponents[i].parent == Panel.transform)
                    {
                        m_txtStealableFood = findComponents[i].FindChild("Resources/rsc_food/txt_obtained").GetComponent<Text>();
                        m_txtStealableGrain = findComponents[i].FindChild("Resources/rsc_water/txt_obtained").GetComponent<Text>();
                        m_txtStealableOre = findComponents[i].FindChild("Resources/rsc_ore/txt_obtained").GetComponent<Text>();
                        m_txtStealableRoots = findComponents[i].FindChild("Resources/rsc_oil/txt_obtained").GetComponent<Text>();
                        m_txtStealableDarkMatter = findComponents[i].FindChild("Resources/rsc_dm/txt_obtained").GetComponent<Text>();
                        m_txtRetrievableFood = findComponents[i].FindChild("Resources/rsc_food/txt_retrieve").GetComponent<Text>();
                        m_txtRetrievableGrain = findComponents[i].FindChild("Resources/rsc_water/txt_retrieve").GetComponent<Text>();
                        m_txtRetrievableOre = findComponents[i].FindChild("Resources/rsc_ore/txt_retrieve").GetComponent<Text>();
                        m_txtRetrievableRoots = findComponents[i].FindChild("Resources/rsc_oil/txt_retrieve").GetComponent<Text>();
                        m_txtRetrievableDarkMatter = findComponents[i].FindChild("Resources/rsc_dm/txt_retrieve").GetComponent<Text>();
                    }
                    break;

                case "Stats":
                    m_txtMyStats = findComponents[i].FindChild("txt_target").GetComponent<Text>();
                    break;
            }
        }

        //닫기 버튼
        m_btnClose.onClick.AddListener(() => { Close(); });

        //보복하기 버튼
        m_btnBattle.onClick.AddListener(() =>
        { 
            // The lambda reads m_nInfinityBattleRecordID when the button is clicked, not when the
            // handler is added, so it always uses the latest SetInfo value. The request is sent in
            // revenge mode with the friendly flag cleared.
            PROTOCOL.GAME.GS_INFIBATTLE_MATCH_REQ infiMatchSend = new PROTOCOL.GAME.GS_INFIBATTLE_MATCH_REQ();
            infiMatchSend.i8Mode = (byte)eBATTLE_MODE.BATTLE_MODE_REVENGE;
            infiMatchSend.i64InfinityBattleRecordID = m_nInfinityBattleRecordID;
            infiMatchSend.i8IsFriendlyBattle = 0;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GP_INFIBATTLE_MATCH_REQ, infiMatchSend);
        });
    }


    /// <summary>
    /// The server's name fields are char arrays, which are turned into strings. Every number goes
    /// through TextHelper.Display before it is shown.
    /// </summary>
    public void SetInfo(PROTOCOL.GAME.GS_INFIBATTLE_RETALIATION_INFO_GET_ACK ACK)
    {
        //인피니티 배틀 레코드 대한 ID
        m_nInfinityBattleRecordID = ACK.i64InfinityBattleRecordID;

        //적 닉
        m_txtEnemyName.text = new string(ACK.strEnemyName);

        //적 클랜 이름
        m_txtEnemyClanName.text = new string(ACK.strEnemyGuildName);

        //적 레벨
        m_txtEnemyLevel.text = TextHelper.Display(ACK.i16EnemyCharLevel);

        //내 세계 랭킹
        m_txtPlayerRank.text = TextHelper.Display(ACK.i32PlayerRank);

        //적 세계 랭킹
        m_txtEnemyRank.text = TextHelper.Display(ACK.i32EnemyRank);

        //빼앗긴 식량
        m_txtStealableFood.text = TextHelper.Display(ACK.i64StealableSoftCurrency);

        //빼앗긴 곡식
        m_txtStealableGrain.text = TextHelper.Display(ACK.i32StealableResource2);

        //빼앗긴 철
        m_txtStealableOre.text = TextHelper.Display(ACK.i32StealableResource3);

        //빼앗긴 고무
        m_txtStealableRoots.text = TextHelper.Display(ACK.i32StealableResource4);

        //빼앗긴 다크 매터
        m_txtStealableDarkMatter.text = TextHelper.Display(ACK.i32StealableResource5);

        //찾을 수 있는 식량
        m_txtRetrievableFood.text = TextHelper.Display(ACK.i64RetrievableSoftCurrency);

        //찾을 수 있는 곡식
        m_txtRetrievableGrain.text = TextHelper.Display(ACK.i32RetrievableResource2);

        //찾을 수 있는 철
        m_txtRetrievableOre.text = TextHelper.Display(ACK.i32RetrievableResource3);

        //찾을 수 있는 고무
        m_txtRetrievableRoots.text = TextHelper.Display(ACK.i32RetrievableResource4);

        //찾을 수 있는 다크 매터
        m_txtRetrievableDarkMatter.text = TextHelper.Display(ACK.i32RetrievableResource5);


        //적이 준 피해 합
        long lBasic = ACK.i64SubDataValue[(int)eINFI_ARGUMENT_VALUE_TYPE.INFI_ARGUMENT_VALUE_TOTAL_HIT_MELEE];
        // Each total is read from the reply's i64SubDataValue array, indexed by an
        // eINFI_ARGUMENT_VALUE_TYPE member cast to int.
        long lSkill = ACK.i64SubDataValue[(int)eINFI_ARGUMENT_VALUE_TYPE.INFI_ARGUMENT_VALUE_TOTAL_HIT_SKILL];
        long lDOT = ACK.i64SubDataValue[(int)eINFI_ARGUMENT_VALUE_TYPE.INFI_ARGUMENT_VALUE_TOTAL_DMG_DOT];
        // The dealt total adds all three kinds, while the "special" line takes only the DOT part.
        // For example, basic 100, skill 50 and DOT 20 give a dealt total of 170, a basic value of
        // 100 and a special value of 20.
        m_nEnemyDamageDealt = lBasic + lSkill + lDOT;
        m_nEnemyBasicDamageDealt = lBasic;
        m_nEnemySpecialDamageDealt = lDOT;

        //막은 피해 합
        m_nEnemyDamageBlocked = ACK.i64SubDataValue[(int)eINFI_ARGUMENT_VALUE_TYPE.INFI_ARGUMENT_VALUE_TOTAL_DEF];

        //소모된 스킬 카운트 합
        m_nEnemyActionPointsUsed = ACK.i64SubDataValue[(int)eINFI_ARGUMENT_VALUE_TYPE.INFI_ARGUMENT_VALUE_TOTAL_CONSUME_SKILL_COUNT];

        //적의 총 공격력 합
        m_nEnemyTotalATK = ACK.i64SubDataValue[(int)eINFI_ARGUMENT_VALUE_TYPE.INFI_ARGUMENT_VALUE_SUM_CHAR_ATTACK_POWER];

        //적의 총 방어력 합
        m_nEnemyTotalDEF = ACK.i64SubDataValue[(int)eINFI_ARGUMENT_VALUE_TYPE.INFI_ARGUMENT_VALUE_SUM_CHAR_DEFENSE_POWER];

        //적의 총 특수 능력치 합 
        m_nEnemyTotalSPL = ACK.i64SubDataValue[(int)eINFI_ARGUMENT_VALUE_TYPE.INFI_ARGUMENT_VALUE_SUM_CHAR_SPECIAL_POWER];

        //적의 총 체력 합
        m_nEnemyTotalHP = ACK.i64SubDataValue[(int)eINFI_ARGUMENT_VALUE_TYPE.INFI_ARGUMENT_VALUE_SUM_CHAR_LIFE_POWER];

        // Called last, so it formats the fields that were just assigned.
        RefreshMyStats();
    }


    /// <summary>
    /// Builds the stats block from the stored fields rather than from the reply, so it shows
    /// whatever SetInfo assigned most recently.
    /// </summary>
    private void RefreshMyStats()
    {
        string strEnemyDamageDealt = TextHelper.Display(m_nEnemyDamageDealt);
        string strEnemyBasicDamageDealt = TextHelper.Display(m_nEnemyBasicDamageDealt);
        string strEnemySpecialDamageDealt = TextHelper.Display(m_nEnemySpecialDamageDealt);
        string strEnemyDamageBlocked = TextHelper.Display(m_nEnemyDamageBlocked);
        string strEnemyActionPointsUsed = TextHelper.Display(m_nEnemyActionPointsUsed);
        // This line is always the literal "0"; no field feeds it.
        string strEnemyBlockedCount = "0";
        string strEnemyTotalATK = TextHelper.Display(m_nEnemyTotalATK);
        string strEnemyTotalDEF = TextHelper.Display(m_nEnemyTotalDEF);
        string strEnemyTotalSPL = TextHelper.Display(m_nEnemyTotalSPL);
        string strEnemyTotalHP = TextHelper.Display(m_nEnemyTotalHP);

        // One value per line in a fixed order, each followed by a newline, including the last.
        // Adding or removing a line shifts every value after it.
        string strMyStats = string.Empty;
        strMyStats += strEnemyDamageDealt       + Environment.NewLine;
        strMyStats += strEnemyBasicDamageDealt  + Environment.NewLine;
        strMyStats += strEnemySpecialDamageDealt+ Environment.NewLine;
        strMyStats += strEnemyDamageBlocked     + Environment.NewLine;
        strMyStats += strEnemyActionPointsUsed  + Environment.NewLine;
        strMyStats += strEnemyBlockedCount      + Environment.NewLine;
        strMyStats += strEnemyTotalATK          + Environment.NewLine;
        strMyStats += strEnemyTotalDEF          + Environment.NewLine;
        strMyStats += strEnemyTotalSPL          + Environment.NewLine;
        strMyStats += strEnemyTotalHP           + Environment.NewLine;
        
        m_txtMyStats.text = strMyStats;
    }


    #region Fields
    //닫기 버튼
    Button m_btnClose;

    //보복하기 버튼
    Button m_btnBattle;
    
    //적 닉네임
    Text m_txtEnemyName;
    
    //적 클랜 이름
    Text m_txtEnemyClanName;

    //적 레벨
    Text m_txtEnemyLevel;

    //플레이어 월드 랭킹
    Text m_txtPlayerRank;

    //상대 월드 랭킹
    Text m_txtEnemyRank;

    //내 스텟 목록
    Text m_txtMyStats;

    //훔쳐간 식량
    Text m_txtStealableFood;

    //훔쳐간 곡식
    Text m_txtStealableGrain;

    //훔쳐간 철
    Text m_txtStealableOre;

    //훔쳐간 고무
    Text m_txtStealableRoots;

    //훔쳐간 다크 매터
    Text m_txtStealableDarkMatter;

    //되찾을 수 있는 식량
    Text m_txtRetrievableFood;

    //되찾을 수 있는 곡식
    Text m_txtRetrievableGrain;

    //되찾을 수 있는 철
    Text m_txtRetrievableOre;

    //되찾을 수 있는 고무
    Text m_txtRetrievableRoots;

    //되찾을 수 있는 다크 매터
    Text m_txtRetrievableDarkMatter;


    //인피니티배틀 레코드에 대한 ID
    long m_nInfinityBattleRecordID;

    /// <summary>
    /// Enemy battle totals that SetInfo fills and RefreshMyStats formats. All of them are 0 until
    /// SetInfo runs.
    /// </summary>
    long m_nEnemyDamageDealt;
    long m_nEnemyBasicDamageDealt;
    long m_nEnemySpecialDamageDealt;
    long m_nEnemyDamageBlocked;
    long m_nEnemyActionPointsUsed;
    long m_nEnemyTotalATK;
    long m_nEnemyTotalDEF;
    long m_nEnemyTotalSPL;
    long m_nEnemyTotalHP;    

	#endregion

}
