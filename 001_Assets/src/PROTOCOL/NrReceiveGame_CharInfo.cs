/*
 * Applies server packets about characters, soldiers, portraits, chapters and the warehouse to the
 * client's shared singletons. Most handlers first read a header packet from the
 * NkDeserializePacket. They then read a count-driven series of sub-records from the same stream,
 * so each handler's read order has to match the packet layout. Characters are found through
 * NkCharManager, either by their char unique or as the character at id 1. Dialogs from
 * FormsManager_UGUI are refreshed only when they are open. Warehouse acknowledgements pop queued
 * purchase requests from StateTracker and report them to Analytics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PROTOCOL
{
    internal partial class NrReceiveGame
    {
        /// <summary>
        /// Rebuilds soldier data for the character at id 1. The header is followed by SolCount
        /// SOLDIER_INFO records, then BattleSkillCount battle-skill records, then PatchSkillCount
        /// patch-skill records, then SolSubDataCount sub-data records, read in that order. If the
        /// character or its person info is missing, the method returns before any packet is read,
        /// so nothing is consumed from the stream.
        /// </summary>
        public static void GS_SOLDIERS_NFY(NkDeserializePacket kDeserializePacket)
        {
            NrCharUser charUser = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
            if (charUser == null)
            {
                return;
            }
            NrPersonInfoBase personInfo = charUser.GetPersonInfo();
            if (personInfo == null)
            {
                return;
            }
            PROTOCOL.GAME.GS_SOLDIERS_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SOLDIERS_NFY>();
            NrMyCharInfo myCharData = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
            // The deployed combat power is zeroed at the start of the refresh, and nothing in this
            // method sets it again.
            myCharData.DepolyCombatPower = 0L;
            NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
            List<long> _dungeonSolList = new List<long>();
            for (int i = 0; i < (int)packet.SolCount; i++)
            {
                global::GAME.SOLDIER_INFO solInfo = kDeserializePacket.GetPacket<global::GAME.SOLDIER_INFO>();
                _dungeonSolList.Add(solInfo.SolID);
                // The soldier's position type picks where the record goes: type 1 is stored in the
                // person info at slot SolPosIndex, and type 7 becomes the user soldier and also
                // sets the analytics player level. Every other type is added to the ready list.
                if (solInfo.SolPosType == 1)
                {
                    personInfo.SetSoldierInfo((int)solInfo.SolPosIndex, solInfo);
                }
                else if (solInfo.SolPosType == 7)
                {
                    NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.SetUserSoldier(solInfo);
                    NrTSingleton<Analytics>.Instance.SetPlayerLevel(solInfo.Level);
                }
                else
                {
                    readySolList.AddSolInfo(solInfo, null, null, false);
                }
            }
            for (int i = 0; i < (int)packet.BattleSkillCount; i++)
            {
                // Each skill record is read before the soldier lookup, so a record whose SolID is
                // not found is still consumed and the following records stay aligned.
                global::GAME.SOLDIER_SIMPLE_BATTLESKILL_INFO simpleSkill = kDeserializePacket.GetPacket<global::GAME.SOLDIER_SIMPLE_BATTLESKILL_INFO>();
                NkSoldierInfo soldier = personInfo.GetSoldierInfoFromSolID(simpleSkill.SolID);
                if (soldier == null)
                {
                    continue;
                }
                soldier.SetBattleSkillData((int)simpleSkill.SkillIndex, ref simpleSkill.BattleSkillData);
            }
            for (int i = 0; i < (int)packet.PatchSkillCount; i++)
            {
                global::GAME.SOLDIER_SIMPLE_PATCHSKILL_INFO simpleSkill = kDeserializePacket.GetPacket<global::GAME.SOLDIER_SIMPLE_PATCHSKILL_INFO>();
                NkSoldierInfo soldier = personInfo.GetSoldierInfoFromSolID(simpleSkill.SolID);
                if (soldier == null)
                {
                    continue;
                }
                soldier.SetPatchSkillData((int)simpleSkill.SkillIndex, ref simpleSkill.PatchSkillData);
                // The skill data is stored in every case, but PatchManager is told about an
                // equipped patch only when PatchID is above zero; a PatchID of 0 registers
                // nothing.
                if (0 < simpleSkill.PatchSkillData.PatchID)
                {
                    NrTSingleton<PatchManager>.Instance.SetPatchEquipped(simpleSkill.SolID, simpleSkill.PatchSkillData.PatchID);
                }
            }
            for (int i = 0; i < (int)packet.SolSubDataCount; i++)
            {
                // Sub-data records follow the same read-then-look-up pattern, keyed by nSolID, and
                // pass the type and value through unchanged.
                global::GAME.SOLDIER_SUBDATA solSubData = kDeserializePacket.GetPacket<global::GAME.SOLDIER_SUBDATA>();
                NkSoldierInfo soldier = personInfo.GetSoldierInfoFromSolID(solSubData.nSolID);
                if (soldier == null)
                {
                    continue;
                }
                soldier.SetSolSubData(solSubData.nSubDataType, solSubData.nSubDataValue);
            }
            // The model is refreshed last, from the face kind and grade held in m_kMyCharInfo
            // after all soldier records above have been applied.
            int _ParamInt1 = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetFaceCharKind();
            byte _ParamByte1 = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetFaceSolGrade();
            charUser.ChangeCharModel(_ParamInt1, _ParamByte1);
        }
        /// <summary>
        /// Updates a character found by CharUnique with its world id, model, parts, sub character
        /// kind and guild name. The SUBCHAR_INFO record that follows the header is read only inside
        /// the found branch. When no NrCharUser matches, that record is left unread.
        /// </summary>
        public static void GS_USERCHAR_INFO_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_USERCHAR_INFO_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_USERCHAR_INFO_ACK>();
            NrCharUser charUser = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique(packet.CharUnique) as NrCharUser;
            if (charUser != null)
            {
                NkCharIDInfo charIDInfo = charUser.GetIDInfo();
                if (charIDInfo != null)
                {
                    // The world id is written only when the character has ID info; the model and
                    // parts are applied either way.
                    charIDInfo.m_nWorldID = packet.WorldID;
                }
                charUser.ChangeCharModel(packet.kShapeInfo.nFaceCharKind, packet.kShapeInfo.nFaceGrade);
                charUser.ChangeCharPartInfo(packet.kShapeInfo.kPartInfo, true, true);
                global::GAME.SUBCHAR_INFO subCharInfo = kDeserializePacket.GetPacket<global::GAME.SUBCHAR_INFO>();
                charUser.SetSubCharKindFromList(subCharInfo.i32SubCharKind);
                string textGuildName = TKString.NEWString(packet.szCharGuildName);
                // An empty guild name leaves the guild display untouched.
                if (textGuildName != string.Empty)
                {
                    // The portrait flag decides the second argument: with the flag set, GuildID is
                    // passed twice; without it, 0 is passed in its place while GuildID is still
                    // given as the third argument.
                    if (packet.bCharGuildPortrait)
                    {
                        charUser.SetUserGuildName(textGuildName, packet.GuildID, packet.GuildID);
                    }
                    else
                    {
                        charUser.SetUserGuildName(textGuildName, 0L, packet.GuildID);
                    }
                }
            }
        }
        /// <summary>
        /// Applies another character's appearance. If the character does not exist yet, the shape
        /// is stored as reserved part info keyed by CharUnique in NkCharManager.
        /// </summary>
        public static void GS_CHARPART_INFO_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_CHARPART_INFO_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CHARPART_INFO_NFY>();
            NrCharUser charUser = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique(packet.CharUnique) as NrCharUser;
            if (charUser != null)
            {
                // A packet whose person id matches m_kMyCharInfo.m_PersonID is ignored here.
                if (charUser.GetPersonInfo().GetPersonID() == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
                {
                    return;
                }
                // A positive i32CharKind means a class change, and the shape info in the packet is
                // then not applied; zero or negative applies the face and parts from kShapeInfo
                // instead.
                if (0 < (int)packet.i32CharKind)
                {
                    charUser.SetClassChange((int)packet.i32CharKind);
                }
                else
                {
                    charUser.ChangeCharModel(packet.kShapeInfo.nFaceCharKind, packet.kShapeInfo.nFaceGrade);
                    charUser.ChangeCharPartInfo(packet.kShapeInfo.kPartInfo, true, true);
                }
            }
            else
            {
                NrTSingleton<NkCharManager>.Instance.SetReservedCharPartInfo(packet.CharUnique, packet.kShapeInfo.nFaceCharKind, packet.kShapeInfo.nFaceGrade, packet.kShapeInfo.kPartInfo);
            }
        }
        public static void GS_NPC_POSLIST_ACK(NkDeserializePacket kDeserializePacket)
        {
        }
        /// <summary>
        /// Overwrites the money total with the value from the packet rather than adding to it. It
        /// then asks each of four dialogs to redraw its resource display, skipping any that are not
        /// open.
        /// </summary>
        public static void GS_GMCOMMAND_CMONEY_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_GMCOMMAND_CMONEY_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GMCOMMAND_CMONEY_NFY>();
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_Money = packet.i64NewMoney;
            Main_HUD_Dlg_UGUI main_HUD_Dlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
            if (main_HUD_Dlg_UGUI != null)
            {
                main_HUD_Dlg_UGUI.UpdateCurrentResources();
            }
            Battle_SimulationDlg_UGUI battle_SimulationDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_SIMULATION_POPUP_DLG) as Battle_SimulationDlg_UGUI;
            if (battle_SimulationDlg_UGUI != null)
            {
                battle_SimulationDlg_UGUI.UpdateResources();
            }
            MissionDlg_UGUI missionDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MISSION_DLG) as MissionDlg_UGUI;
            if (missionDlg_UGUI != null)
            {
                missionDlg_UGUI.UpdateResources();
            }
            AchievementsDlg_UGUI achievementsDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.ACHIEVEMENT_DLG) as AchievementsDlg_UGUI;
            if (achievementsDlg_UGUI != null)
            {
                achievementsDlg_UGUI.UpdateCurrentResources();
            }
        }
        public static void GS_GMCOMMAND_CITEM_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_GMCOMMAND_CITEM_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GMCOMMAND_CITEM_NFY>();
            // The item is handed to the inventory with -1 and false as the remaining arguments.
            NkUserInventory.GetInstance().SetInfo(packet.item, -1, false);
        }
        public static void GS_GMCOMMAND_PWTIME_NFY(NkDeserializePacket kDeserializePacket)
        {
        }
        public static void GS_GMCOMMAND_SCENE_ACK(NkDeserializePacket kDeserializePacket)
        {
            NrTSingleton<NkCharManager>.Instance.InitChar3DModelAll();
        }
        public static void GS_SERVER_CHARINFO_ACK(NkDeserializePacket kDeserializePacket)
        {
        }
        /// <summary>
        /// Only a zero Result resets NkCharManager and sends the "Rcv_GoToPrepareGameStage"
        /// message; any other result is ignored without a message.
        /// </summary>
        public static void GS_AUTH_SESSION_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_AUTH_SESSION_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_AUTH_SESSION_ACK>();
            if (0 == (int)packet.Result)
            {
                // The character manager is reset before the stage message is handled, so the next
                // stage starts from an empty character set.
                NrTSingleton<NkCharManager>.Instance.Init(false);
                GameMessage.MsgHandler.Handle("Rcv_GoToPrepareGameStage", new object[0]);
            }
        }
        public static void GS_MAKE_CHAR_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_MAKE_CHAR_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAKE_CHAR_NFY>();
            NrTSingleton<NkCharManager>.Instance.SetChar(packet.MakeCharInfo, true, false);
        }
        /// <summary>
        /// Creates m_shNumberChar characters, reading one NEW_MAKECHAR_INFO record per character
        /// from the stream after the header.
        /// </summary>
        public static void GS_MAKEMANY_CHAR_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_MAKEMANY_CHAR_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAKEMANY_CHAR_NFY>();
            int newCharCount = (int)packet.m_shNumberChar;
            for (int i = 0; i < newCharCount; i++)
            {
                global::GAME.NEW_MAKECHAR_INFO info = kDeserializePacket.GetPacket<global::GAME.NEW_MAKECHAR_INFO>();
                NrTSingleton<NkCharManager>.Instance.SetChar(info, true, false);
            }
        }
        /// <summary>
        /// Reserved make info for the unique is dropped first, so a character that was queued but
        /// not yet built is discarded. An existing character is then deleted only if its 3D step is
        /// not DIED.
        /// </summary>
        public static void GS_DELETE_CHAR_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_DELETE_CHAR_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_DELETE_CHAR_NFY>();
            NrTSingleton<NkCharManager>.Instance.DelReservedCharMakeInfo(packet.m_shCharUnique);
            NrCharBase charBase = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique(packet.m_shCharUnique);
            if (charBase != null && charBase.Get3DCharStep() != NrCharBase.e3DCharStep.DIED)
            {
                NrTSingleton<NkCharManager>.Instance.DeleteChar(charBase.GetID());
            }
        }
        /// <summary>
        /// Reads m_shNumberChar DEL_CHAR_INFO records. Like the single delete, it drops reserved
        /// make info and then deletes the found character, but it does not check for the DIED step.
        /// </summary>
        public static void GS_DELETEMANY_CHAR_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_DELETEMANY_CHAR_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_DELETEMANY_CHAR_NFY>();
            int nDelCharCount = (int)packet.m_shNumberChar;
            global::GAME.DEL_CHAR_INFO info = null;
            NrCharBase charBase = null;
            for (int i = 0; i < nDelCharCount; i++)
            {
                info = kDeserializePacket.GetPacket<global::GAME.DEL_CHAR_INFO>();
                NrTSingleton<NkCharManager>.Instance.DelReservedCharMakeInfo(info.CharUnique);
                charBase = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique(info.CharUnique);
                if (charBase != null)
                {
                    NrTSingleton<NkCharManager>.Instance.DeleteChar(charBase.GetID());
                }
            }
        }
        /// <summary>
        /// Applies i32UpdateCount level or experience updates to soldiers of the one character
        /// named by i16CharUnique. That character is looked up again on every pass.
        /// </summary>
        public static void GS_SOLDIER_UPDATE_INFO_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_SOLDIER_UPDATE_INFO_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SOLDIER_UPDATE_INFO_NFY>();
            List<NkSoldierInfo> list = new List<NkSoldierInfo>();
            int i = 0;
            NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
            for (int j = 0; j < (int)packet.i32UpdateCount; j++)
            {
                // The record is read at the top of each pass, so it is consumed even when the
                // character, soldier or kind info is missing and the later checks skip it.
                global::GAME.SOLDIER_UPDATE_INFO info = kDeserializePacket.GetPacket<global::GAME.SOLDIER_UPDATE_INFO>();
                NrCharUser charUser = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique((short)packet.i16CharUnique) as NrCharUser;
                if (charUser != null)
                {
                    NkSoldierInfo solInfo = charUser.GetPersonInfo().GetSoldierInfoFromSolID(info.nSolID);
                    if (solInfo != null)
                    {
                        // Updates go ahead only for soldiers whose char kind has an entry in
                        // NrCharKindInfoManager.
                        NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(solInfo.GetCharKind());
                        if (charKindInfo != null)
                        {
                            bool isNew = true;
                            i = 0;
                            while (i < list.Count)
                            {
                                if (list[i].GetSolID() == solInfo.GetSolID())
                                {
                                    isNew = false;
                                    break;
                                }
                                else
                                {
                                    i++;
                                }
                            }
                            if (isNew)
                            {
                                list.Add(solInfo);
                            }
                            // Update type 0 is a level change and type 1 sets experience from
                            // nUpdateData; any other type is read and ignored.
                            switch (info.nUpdateType)
                            {
                                case 0:
                                    // nUpdateData is narrowed to short for the level.
                                    solInfo.SetLevel((short)info.nUpdateData);
                                    // The level-up notification with text "99203" is queued only
                                    // when the soldier is the one named in the person's basic
                                    // info.
                                    if (solInfo.GetSolID() == charUser.GetPersonInfo().GetBasicInfo().m_nSolID)
                                    {
                                        string notifyMessageLevelUp = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99203");
                                        NrTSingleton<NotificationManager>.Instance.EnqueueNotification(notifyMessageLevelUp);
                                    }
                                    // This runs after SetLevel, so whatever GetMaxHP works out
                                    // from the soldier already sees the new level. The soldier is
                                    // then left at full HP with no shield.
                                    solInfo.SetHP(solInfo.GetMaxHP());
                                    solInfo.SetShield(0);
                                    NrCharUser myChar = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
                                    if (myChar != null)
                                    {
                                        // When the updated character is the one at id 1, a soldier
                                        // alarm is added. For any other character, the LEVELUP
                                        // effect is played instead, and only if effects are
                                        // enabled.
                                        if (myChar.GetID() == charUser.GetID())
                                        {
                                            AlarmManager.GetInstance().AddSolAlarm(info.nSolID);
                                        }
                                        else
                                        {
                                            if (NrTSingleton<NkClientLogic>.Instance.IsEffectEnable())
                                            {
                                                NrTSingleton<NkEffectManager>.Instance.AddEffect("LEVELUP", charUser);
                                            }
                                        }
                                    }
                                    break;
                                case 1:
                                    solInfo.SetExp(info.nUpdateData);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets one soldier's status and battle position on the person info at id 1. It does
        /// nothing when the person info or the soldier is not found.
        /// </summary>
        public static void GS_SOLDIER_STATUS_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_SOLDIER_STATUS_UPDATE_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SOLDIER_STATUS_UPDATE_NFY>();
            NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
            if (charPersonInfo != null)
            {
                NkSoldierInfo soldier = charPersonInfo.GetSoldierInfoFromSolID(packet.SolID);
                if (soldier == null)
                {
                    return;
                }
                soldier.SetSolStatus(packet.SolStatus);
                soldier.SetBattlePos(packet.BattlePos);
            }
        }
        /// <summary>
        /// Applies status and battle position to a fixed six slots taken from parallel arrays in
        /// the packet. A SolID of 0 or below marks an empty slot. For example, SolID {12, 0, 0, 0,
        /// 0, 0} updates only the soldier with id 12 from slot 0.
        /// </summary>
        public static void GS_SOLDIER_GROUPSTATUS_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_SOLDIER_GROUPSTATUS_UPDATE_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SOLDIER_GROUPSTATUS_UPDATE_NFY>();
            NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
            if (charPersonInfo != null)
            {
                for (int i = 0; i < 6; i++)
                {
                    if (packet.SolID[i] <= 0L)
                    {
                        continue;
                    }
                    NkSoldierInfo soldier = charPersonInfo.GetSoldierInfoFromSolID(packet.SolID[i]);
                    if (soldier == null)
                    {
                        continue;
                    }
                    soldier.SetSolStatus(packet.SolStatus[i]);
                    soldier.SetBattlePos(packet.BattlePos[i]);
                }
            }
        }
        public static void GS_ECO_OBJECT_MAKECHAR_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_ECO_OBJECT_MAKECHAR_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ECO_OBJECT_MAKECHAR_ACK>();
            // Only NrCharObject characters play the make-monster animation; any other kind of
            // character at that unique is skipped.
            NrCharObject charObject = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique(packet.i16ObjCharUnique) as NrCharObject;
            if (charObject != null)
            {
                charObject.MakeMonsterAnimation();
            }
        }
        /// <summary>
        /// Makes a character sit at PosSit facing PosLookAt, moving it there first when needed.
        /// </summary>
        public static void GS_ECO_CHAR_SIT_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_ECO_CHAR_SIT_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ECO_CHAR_SIT_ACK>();
            NrCharBase charBase = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique(packet.i16CharUnique);
            if (charBase != null)
            {
                // The movement path is used only when the character has a move component and a
                // ready 3D model; otherwise the pose is written straight into person info below.
                if (charBase.m_kCharMove != null && charBase.IsReady3DModel() == true)
                {
                    // Distance is measured on the x and z plane only, so height differences are
                    // ignored. For example, a root at (0, y, 0) and a seat at (0.6, y, 0.8) are
                    // about 1.0 apart. That is above 0.5, so the character does not sit in place.
                    Vector2 vPos = new Vector2(charBase.m_k3DChar.GetRootGameObject().transform.position.x, charBase.m_k3DChar.GetRootGameObject().transform.position.z);
                    Vector2 vSitPos = new Vector2(packet.PosSit.x, packet.PosSit.z);
                    if (Vector2.Distance(vPos, vSitPos) > 0.5f)
                    {
                        // A zero target position is treated here as having no current destination.
                        // A character that is already moving only gets SitDown(false), while an
                        // idle one is first sent to PosSit.
                        Vector3 vCharMoveDest = charBase.m_kCharMove.GetTargetPos();
                        if (vCharMoveDest != Vector3.zero)
                        {
                            charBase.SitDown(false, packet.PosLookAt);
                        }
                        else
                        {
                            charBase.MoveTo(packet.PosSit);
                            charBase.SitDown(false, packet.PosLookAt);
                        }
                    }
                    else
                    {
                        // Within 0.5 units the character sits at once with SitDown(true), without
                        // any move.
                        charBase.SitDown(true, packet.PosLookAt);
                    }
                }
                else
                {
                    // Without a ready model, the position and a level facing direction are stored
                    // for later use. For example, a seat at (1, 0, 1) and a look-at point of (4,
                    // 2, 5) give the direction (3, 0, 4), because y is forced to 0.
                    charBase.GetPersonInfo().SetCharPos(packet.PosSit.x, packet.PosSit.y, packet.PosSit.z);
                    Vector3 vLookDir = new Vector3(packet.PosLookAt.x - packet.PosSit.x, 0, packet.PosLookAt.z - packet.PosSit.z);
                    charBase.GetPersonInfo().SetDirection(vLookDir.x, vLookDir.y, vLookDir.z);
                    // Any reserved move target is cleared so it does not override the stored seat
                    // position.
                    charBase.ClearReservedMoveTarget();
                }
            }
        }
        /// <summary>
        /// Sets the whole status word on an existing character. When the character is absent and
        /// bit 32 of Status is set, its reserved make info is dropped instead.
        /// </summary>
        public static void GS_SET_CHAR_STATUS_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_SET_CHAR_STATUS_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SET_CHAR_STATUS_ACK>();
            NrCharBase charBase = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique(ack.CharUnique);
            if (charBase != null)
            {
                charBase.SetCharState_ALL(ack.Status);
            }
            else if ((ack.Status & 32L) != 0L)
            {
                NrTSingleton<NkCharManager>.Instance.DelReservedCharMakeInfo(ack.CharUnique);
            }
        }
        public static void GS_SET_CHAR_GROUP_STATUS_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_SET_CHAR_GROUP_STATUS_ACK ack = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SET_CHAR_GROUP_STATUS_ACK>();
            // Reads StatusCount CHAR_STATUS_INFO records and applies the same rule as the
            // single-status handler to each one.
            for (int i = 0; i < (int)ack.StatusCount; i++)
            {
                global::GAME.CHAR_STATUS_INFO csInfo = kDeserializePacket.GetPacket<global::GAME.CHAR_STATUS_INFO>();
                NrCharBase charBase = NrTSingleton<NkCharManager>.Instance.GetCharByCharUnique(csInfo.CharUnique);
                if (charBase != null)
                {
                    charBase.SetCharState_ALL(csInfo.Status);
                }
                else if ((csInfo.Status & 32L) != 0L)
                {
                    NrTSingleton<NkCharManager>.Instance.DelReservedCharMakeInfo(csInfo.CharUnique);
                }
            }
        }
        public static void GS_UPDATE_SOLDIER_ENHANCE(NkDeserializePacket kDeserializePacket)
        {
        }
        public static void GS_RECOMMEND_ADD_ACK(NkDeserializePacket kDeserializePacket)
        {
        }
        /// <summary>
        /// Reports the result of a data reload to the system message area and to the chat log.
        /// Result 0 fills notify text "291" with the name under the "ndtname" parameter. Any other
        /// result uses a plain "Reload Fail" line.
        /// </summary>
        public static void GS_RELOAD_NDT_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_RELOAD_NDT_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_RELOAD_NDT_ACK>();
            string strMsg = string.Empty;
            if (0 == packet.i32Result)
            {
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMsg, NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("291"), "ndtname", TKString.NEWString(packet.strNDT));
                Main_UI_SystemMessage_UGUI.ADDMessage(strMsg, SYSTEM_MESSAGE_TYPE.QUEST_INFO);
            }
            else
            {
                strMsg = string.Format("Reload Fail {0}", TKString.NEWString(packet.strNDT));
                Main_UI_SystemMessage_UGUI.ADDMessage(strMsg, SYSTEM_MESSAGE_TYPE.RESULT);
            }
            string strSender = "[RELOAD]";
            // Both outcomes are pushed as a GM_COMMAND chat line from sender "[RELOAD]", carrying
            // the same text shown above.
            NrTSingleton<ChatManager>.Instance.PushMsg(CHAT_TYPE.GM_COMMAND, strSender, 0L, strMsg);
        }
        /// <summary>
        /// Passed as the completion callback for the portrait image requests below; it ignores the
        /// texture and parameter.
        /// </summary>
        public static void ReqWebUserImageCallback(Texture2D txtr, object _param)
        {
        }
        /// <summary>
        /// Handles a portrait change in three cases, by person id and login flag. It does nothing
        /// when GetMyCharInfo returns null.
        /// </summary>
        public static void GS_USER_PORTRAIT_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_USER_PORTRAIT_NFY nfy = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_USER_PORTRAIT_NFY>();
            NrMyCharInfo myInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
            if (myInfo != null)
            {
                // For this player's own person id, a zero result marks the portrait as present. It
                // is fetched with false at login time and with true otherwise. A nonzero result
                // changes nothing.
                if (nfy.bLogInTime && myInfo.m_PersonID == nfy.i64PersonID)
                {
                    if (0 == nfy.i32Result)
                    {
                        myInfo.UserPortrait = true;
                        myInfo.GetUserPortrait(false);
                    }
                }
                else if (myInfo.m_PersonID == nfy.i64PersonID)
                {
                    if (0 == nfy.i32Result)
                    {
                        myInfo.UserPortrait = true;
                        myInfo.GetUserPortrait(true);
                    }
                }
                else
                {
                    // For any other person, the result is not checked: the cached image for that
                    // person's portrait URL is removed and requested again.
                    string strWebFileURL = NrTSingleton<NkCharManager>.Instance.GetUserPortraitURL(nfy.i64PersonID);
                    global::GAME.USER_FRIEND_INFO info = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_kFriendInfo.GetFriend(nfy.i64PersonID);
                    Teldetec.Memory.WebFileCache.RemoveEventItem(strWebFileURL);
                    Teldetec.Memory.WebFileCache.RequestImageWebFile(strWebFileURL, new Teldetec.Memory.WebFileCache.ReqTextureCallback(NrReceiveGame.ReqWebUserImageCallback), null);
                    // A matching friend entry is marked as having a portrait; people who are not
                    // friends only get the image request.
                    if ((object)info != null)
                    {
                        info.ui8UserPortrait = 1;
                    }
                }
            }
        }
        /// <summary>
        /// Records each unlocked chapter. The territory dialog is looked up once before the loop
        /// and may be null.
        /// </summary>
        public static void GS_UNLOCKED_CHAPTERS_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_UNLOCKED_CHAPTERS_NFY packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_UNLOCKED_CHAPTERS_NFY>();
            TerritoryViewDlg_UGUI territoryViewDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
            for (int i = 0; i < (int)packet.i32Count; i++)
            {
                global::GAME.UNLOCKED_CHAPTERS_INFO acquiredChaptersInfo = kDeserializePacket.GetPacket<global::GAME.UNLOCKED_CHAPTERS_INFO>();
                // A chapter's building is lit only when AddToUnlockedChapters returns true and the
                // territory dialog is open.
                if (NrTSingleton<CampaignManager>.Instance.AddToUnlockedChapters(acquiredChaptersInfo.i32ChapterID))
                {
                    if (territoryViewDlg_UGUI != null)
                    {
                        territoryViewDlg_UGUI.LightCampaignBuilding(acquiredChaptersInfo.i32ChapterID);
                    }
                }
            }
        }
        public static void GS_WAREHOUSE_COLLECT_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_WAREHOUSE_COLLECT_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_WAREHOUSE_COLLECT_ACK>();
            for (int i = 0; i < (int)packet.m_itemCount; i++)
            {
                global::GAME.ITEM_EDIT_INFO info = kDeserializePacket.GetPacket<global::GAME.ITEM_EDIT_INFO>();
            }
            // After the item records are read, the open warehouse dialog is told about the
            // collection and the wallet dialog starts closing its warehouse tooltip.
            WarehouseDlg_UGUI warehouseDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.WAREHOUSE_DLG) as WarehouseDlg_UGUI;
            if (warehouseDlg_UGUI != null)
            {
                warehouseDlg_UGUI.OnRecv_GS_WAREHOUSE_COLLECT_ACK();
            }
            PlayerWalletDlg_UGUI playerWalletDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.PLAYER_WALLET_DLG) as PlayerWalletDlg_UGUI;
            if (playerWalletDlg_UGUI != null)
            {
                playerWalletDlg_UGUI.StartClosingWarehouseTooltip();
            }
        }
        /// <summary>
        /// Settles a pending warehouse upgrade purchase. At most one request is popped, and only if
        /// the head of the queue is a warehouse upgrade.
        /// </summary>
        public static void GS_WAREHOUSE_UPGRADE_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_WAREHOUSE_UPGRADE_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_WAREHOUSE_UPGRADE_ACK>();
            // A nonzero result shows notify text "678" and discards the request without analytics;
            // success pops it and sends an econ sink event for it.
            if (0 != packet.m_nResult)
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("678"), SYSTEM_MESSAGE_TYPE.RESULT);
                PurchaseRequest request = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
                if (request != null && request.m_purchaseType == ePurchaseType.ePurchaseType_WAREHOUSE_UPGRADE)
                {
                    NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
                }
            }
            else
            {
                PurchaseRequest request = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
                if (request != null && request.m_purchaseType == ePurchaseType.ePurchaseType_WAREHOUSE_UPGRADE)
                {
                    NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
                    NrTSingleton<Analytics>.Instance.SendWarehouseUpgradeEconSinkEvent(request);
                }
            }
        }
        /// <summary>
        /// Settles pending warehouse exchanges by popping every consecutive WAREHOUSE_EXCHANGE
        /// request at the head of the queue. For example, [EXCHANGE, EXCHANGE, UPGRADE] pops two
        /// requests and stops at UPGRADE.
        /// </summary>
        public static void GS_WAREHOUSE_SUPPLY_EXCHANGE_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_WAREHOUSE_SUPPLY_EXCHANGE_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_WAREHOUSE_SUPPLY_EXCHANGE_ACK>();
            // On failure, notify text "5771" is shown and the requests are popped without
            // analytics.
            if (0 != packet.m_nResult)
            {
                Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5771"), SYSTEM_MESSAGE_TYPE.RESULT);
                PurchaseRequest request = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
                while (request != null && request.m_purchaseType == ePurchaseType.ePurchaseType_WAREHOUSE_EXCHANGE)
                {
                    NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
                    request = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
                }
            }
            else
            {
                // On success, one exchange event is sent for the destination item and amount
                // received, then one sink event for each popped request.
                NrTSingleton<Analytics>.Instance.SendWarehouseExchangeEconEvent(packet.i32ItemUniqueDst, packet.i32DstReceived);
                PurchaseRequest request = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
                while (request != null && request.m_purchaseType == ePurchaseType.ePurchaseType_WAREHOUSE_EXCHANGE)
                {
                    NrTSingleton<Analytics>.Instance.SendWarehouseExchangeEconSinkEvent(request);
                    NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
                    request = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
                }
            }
        }
        /// <summary>
        /// Rebuilds the supply report. It clears the open warehouse dialog, reads
        /// i32NumResourceNodes resource records into both the dialog and an array, refreshes the
        /// dialog, and then raises s_warehouseSupplyReportAckEvent with the array.
        /// </summary>
        public static void GS_WAREHOUSE_SUPPLY_REPORT_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_WAREHOUSE_SUPPLY_REPORT_ACK packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_WAREHOUSE_SUPPLY_REPORT_ACK>();
            WarehouseDlg_UGUI warehouseDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.WAREHOUSE_DLG) as WarehouseDlg_UGUI;
            if (warehouseDlg_UGUI != null)
            {
                warehouseDlg_UGUI.ClearSupplyReport();
            }
            // The array is sized from the packet count before any record is read. A negative count
            // throws here, and zero produces an empty array that is still passed to the event.
            global::GAME.SUPPLY_REPORT_RESOURCE_INFO[] arrSupplyReportResourceInfo = new global::GAME.SUPPLY_REPORT_RESOURCE_INFO[packet.i32NumResourceNodes];
            for (int i = 0; i < packet.i32NumResourceNodes; i++)
            {
                global::GAME.SUPPLY_REPORT_RESOURCE_INFO info = kDeserializePacket.GetPacket<global::GAME.SUPPLY_REPORT_RESOURCE_INFO>();
                if (warehouseDlg_UGUI != null)
                {
                    warehouseDlg_UGUI.AddResourceNode(info);
                }

                arrSupplyReportResourceInfo[i] = info;
            }
            if (warehouseDlg_UGUI != null)
            {
                warehouseDlg_UGUI.RefreshSupplyReport();
            }

            // The event is raised whether or not the warehouse dialog is open, so listeners get
            // the full array either way.
            s_warehouseSupplyReportAckEvent.Invoke(arrSupplyReportResourceInfo);
        }
    }
}
