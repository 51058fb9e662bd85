/*
 * Handles incoming game-server packets for resource reports, baron territory nodes, gacha pools
 * and drops, story chat and comment tracking, and character load and relogin. Each handler pulls a
 * fixed header with GetPacket. Where the header carries a count, it then pulls that many follow-on
 * records from the same NkDeserializePacket, so records must be read in the order the stream
 * carries them. Results go either to an open UGUI form fetched through FormsManager_UGUI, which is
 * skipped when the form is null, or into singleton managers and PlayerPrefs. Several handlers
 * answer by sending a new request through SendPacket, such as a fresh node info request or a story
 * chat page request.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GAME;
using UnityEngine;
using Teldetec.Memory;



using Teldetec.Framework.Stage;
using Teldetec.Framework;
using Teldetec.Framework.Logging;
using PROTOCOL;
using UnityForms;

namespace PROTOCOL
{
	partial class NrReceiveGame
	{
        /// <summary>
        /// Reads the notification header. When it reports at least one notification, exactly one
        /// mailbox record is read after it, and only that record is examined even if i32NumNotifs
        /// is larger.
        /// </summary>
        static public void GS_RESOURCE_NODE_NOTIFS_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_RESOURCE_NODE_NOTIFS_GET_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_RESOURCE_NODE_NOTIFS_GET_ACK>();
            if (kPacket.i32NumNotifs > 0)
            {
                PROTOCOL.GAME.GS_MAILBOX_INFO kPacketInfo = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MAILBOX_INFO>();
                if (kPacketInfo.ui8IsNew != 0)
                {
                    string strMsg = string.Empty;
                    // Only mail type 30001 is parsed. Its preview text holds newline-separated
                    // integers in groups of three per entry: earned amount, a vault value, and
                    // capacity.
                    if (kPacketInfo.i32MailType == 30001)
                    {
                        string tmpStr = new string(kPacketInfo.szMsgPreview);
                        string[] strlist = tmpStr.Split("\n"[0]);
                        Dictionary<int, ResourceReportData> reportlist = new Dictionary<int, ResourceReportData>();
                        bool shouldShowDlg = false;

                        for (int i = 0; i < 5; i++)
                        {
                            ResourceReportData report_item = new ResourceReportData();
                            report_item.m_earned = int.Parse(strlist[i * 3]);
                            // A vault value of zero or below marks the vault as full, and any
                            // positive value marks it as not full.
                            report_item.m_vault_full = int.Parse(strlist[i * 3 + 1]) <= 0 ? true : false;
                            report_item.m_capacity = int.Parse(strlist[i * 3 + 2]);
                            reportlist[i] = report_item;
                            // The dialog is wanted once any entry's earned amount exceeds ten
                            // percent of its capacity. Earned 12 of capacity 100 gives 0.12 and
                            // sets the flag, while 10 of 100 gives exactly 0.1 and does not.
                            if ((float)report_item.m_earned / (float)report_item.m_capacity > 0.1f)
                            {
                                shouldShowDlg = true;
                            }
                        }

                        if (shouldShowDlg)
                        {
                            var motdDlg = (MOTDMainDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MOTD_MAIN_DLG);
                            if (motdDlg != null)
                            {
                                motdDlg.Show();
                                // Moving the panel to the last sibling draws it above the other UI
                                // under the same parent.
                                motdDlg.Panel.gameObject.transform.SetAsLastSibling();
                            }
                        }
                    }
                }
            }
        }
		
		/// <summary>
		/// Forwards the baron node info to the territory view dialog. When that form isn't
		/// available, the packet is dropped.
		/// </summary>
		static public void GS_BARON_NODE_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_BARON_NODE_INFO_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BARON_NODE_INFO_ACK>();
			TerritoryViewDlg_UGUI tv_dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if( tv_dlg != null )
				tv_dlg.OnRecvBaronNodeInfoAck(kPacket);
		}
		
		/// <summary>
		/// Uses the same forwarding pattern as the node info handler, for the clan idle state.
		/// </summary>
		static public void GS_BARON_NODE_INFO_CLAN_IDLE_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_BARON_NODE_INFO_CLAN_IDLE_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BARON_NODE_INFO_CLAN_IDLE_ACK>();
			TerritoryViewDlg_UGUI tv_dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if( tv_dlg != null )
				tv_dlg.OnRecvClanIdleAck(kPacket);
		}
		
		/// <summary>
		/// Uses the same forwarding pattern, for the clan attack state.
		/// </summary>
		static public void GS_BARON_NODE_INFO_CLAN_ATTACK_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_BARON_NODE_INFO_CLAN_ATTACK_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BARON_NODE_INFO_CLAN_ATTACK_ACK>();
			TerritoryViewDlg_UGUI tv_dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if( tv_dlg != null )
				tv_dlg.OnRecvClanAttackAck(kPacket);
		}
		
		/// <summary>
		/// Uses the same forwarding pattern, for the boss idle state.
		/// </summary>
		static public void GS_BARON_NODE_INFO_BOSS_IDLE_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_IDLE_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_IDLE_ACK>();
			TerritoryViewDlg_UGUI tv_dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if( tv_dlg != null )
				tv_dlg.OnRecvBossIdleAck(kPacket);
		}
		
		/// <summary>
		/// Unlike the other baron handlers, the header here is followed by i32RosterCount roster
		/// records. All of them are read before the dialog lookup, so they are consumed from the
		/// stream even when no dialog is open.
		/// </summary>
		static public void GS_BARON_NODE_INFO_BOSS_ATTACK_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_ATTACK_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_ATTACK_ACK>();
			
			// A roster count of zero yields an empty array, which is still passed to the dialog.
			global::GAME.BARON_NODE_ROSTER_INFO[] kRosterPacketList = new global::GAME.BARON_NODE_ROSTER_INFO[kPacket.i32RosterCount];
			for (int i = 0; i < kPacket.i32RosterCount; i++)
			{
				global::GAME.BARON_NODE_ROSTER_INFO kRosterPacket = kDeserializePacket.GetPacket<global::GAME.BARON_NODE_ROSTER_INFO>();
				kRosterPacketList[i] = kRosterPacket;
			}
			
			TerritoryViewDlg_UGUI tv_dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if( tv_dlg != null )
				tv_dlg.OnRecvBossAttackAck(kPacket, kRosterPacketList);
		}
		
		/// <summary>
		/// Applies the update to an open territory view, then asks the server for the full node
		/// info of the player's own territory whether or not the dialog exists.
		/// </summary>
		static public void GS_BARON_NODE_UPDATE_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_BARON_NODE_UPDATE_NFY kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BARON_NODE_UPDATE_NFY>();
			TerritoryViewDlg_UGUI tv_dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
			if( tv_dlg != null )
				tv_dlg.OnRecvBaronNodeUpdate(kPacket);
			
			PROTOCOL.GAME.GS_BARON_NODE_INFO_REQ kInfoPacket = new PROTOCOL.GAME.GS_BARON_NODE_INFO_REQ();
			kInfoPacket.i64PersonID = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
			// The territory ID is narrowed to int before being stored in the 64-bit field.
			kInfoPacket.i64TerritoryID = (int)NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryID;
			SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_BARON_NODE_INFO_REQ, kInfoPacket);
		}
		
		/// <summary>
		/// Takes no action; the packet body is not read.
		/// </summary>
		static public void GS_TICKET_SELL_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
		}
		
		/// <summary>
		/// Takes no action; the packet body is not read.
		/// </summary>
		static public void GS_SOLGUIDE_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
		}
		
		/// <summary>
		/// On result 0, writes the returned common-flag value into the matching soldier and
		/// announces when the factory-reset protection flag is set. Non-zero results and unknown
		/// soldier IDs change nothing.
		/// </summary>
		static public void GS_SOLSUBDATA_COMMONFLAG_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_SOLSUBDATA_COMMONFLAG_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_SOLSUBDATA_COMMONFLAG_ACK>();
			
			if( 0 == kPacket.i32Result )
			{
				NkSoldierInfo pkSoldierInfo = (NkSoldierInfo)NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetSoldierInfoBySolID(kPacket.i64SolID);
				if( null != pkSoldierInfo )
				{
					pkSoldierInfo.SetSolSubData((Int32)SOL_SUBDATA_TYPE.SOL_SUBDATA_TYPE_COMMON_FLAG, kPacket.i64SubDataValue);
					
					// The flag is tested on the value just stored, so the message appears on every
					// success whose flags include protection, not only when that bit newly
					// changes.
					if( pkSoldierInfo.IsAtbCommonFlag((Int64)COMMON_FLAG.TO_BE_PROTECTED_FROM_FACTORY_RESET) )
					{
						Main_UI_SystemMessage_UGUI.ADDMessage( NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("722"), SYSTEM_MESSAGE_TYPE.YELLOW_BAR );
					}
				}
			}
		}
		
		/// <summary>
		/// Rebuilds the black market state from scratch. Reset clears it, then i8GachaInfoCount
		/// pool records and i8GachaDataCount extended records are read in that order, matching
		/// their order in the stream.
		/// </summary>
		static public void GS_GACHA_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_GACHA_INFO_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GACHA_INFO_ACK>();
			
			NrTSingleton<BlackMarketManager>.Instance.Reset();
			
			for( int i = 0; i < kPacket.i8GachaInfoCount; ++i )
			{
				GACHA_POOL_INFO kPoolInfo = kDeserializePacket.GetPacket<GACHA_POOL_INFO>();
				NrTSingleton<BlackMarketManager>.Instance.AddPoolInfo( kPoolInfo );
			}
			
			for( int i = 0; i < kPacket.i8GachaDataCount; ++i )
			{
				GACHA_POOL_EXTENDED_DATA kPoolData = kDeserializePacket.GetPacket<GACHA_POOL_EXTENDED_DATA>();
				NrTSingleton<BlackMarketManager>.Instance.AddPoolExtendedData( kPoolData );
			}
			
			// Images are refreshed only after both lists are loaded. SetReady comes last, so the
			// manager is marked ready only once its data and images are in place.
			NrTSingleton<BlackMarketManager>.Instance.RefreshPanelImages();
			
			NrTSingleton<BlackMarketManager>.Instance.SetReady();
		}
		
		/// <summary>
		/// The notification body is read but its fields are not used. It only prompts a new gacha
		/// info request, so the pool data can be fetched again.
		/// </summary>
		static public void GS_GACHA_INFO_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_GACHA_INFO_NFY kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GACHA_INFO_NFY>();
			PROTOCOL.GAME.GS_GACHA_INFO_REQ kRequestPacket = new PROTOCOL.GAME.GS_GACHA_INFO_REQ();
			SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_GACHA_INFO_REQ, kRequestPacket );
		}
		
		/// <summary>
		/// Passes a successful (result 0) gacha result to the black market dialog when it is open.
		/// Failures and a closed dialog are ignored.
		/// </summary>
		static public void GS_GACHA_DATA_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_GACHA_DATA_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GACHA_DATA_ACK>();

			if (kPacket.i32Result == 0)
			{            
				BlackMarketDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BLACK_MARKET_DLG) as BlackMarketDlg_UGUI;

				if (dlg != null )
				{
					dlg.OnRecv_GS_GACHA_DATA_ACK(kPacket);
				}
			}
		}

		/// <summary>
		/// The deserializer itself is passed on, so the dialog reads any reward records that follow
		/// the header.
		/// </summary>
		static public void GS_GACHA_REWARD_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_GACHA_REWARD_NFY kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GACHA_REWARD_NFY>();

			BlackMarketDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BLACK_MARKET_DLG) as BlackMarketDlg_UGUI;

			if (dlg != null)
			{
				dlg.OnRecv_GS_GACHA_REWARD_NFY(kPacket, kDeserializePacket);
			}
		}

		/// <summary>
		/// On result 0 with the drops dialog open, clears the dialog with Init. It then adds
		/// i16NumRewardItems item records followed by i16NumRewardSoldiers soldier records in
		/// stream order, and redraws once with Refresh.
		/// </summary>
		static public void GS_GACHA_POSSIBLE_DROPS_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_GACHA_POSSIBLE_DROPS_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_GACHA_POSSIBLE_DROPS_ACK>();
			if (kPacket.i32Result == 0)
			{
				BlackMarketDropsDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BLACK_MARKET_DROPS_DLG) as BlackMarketDropsDlg_UGUI;
				if (dlg != null)
				{
					dlg.Init();
					// Drop records are read only when the dialog exists and the result is 0;
					// otherwise they stay unread in the packet.
					for (int i = 0; i < kPacket.i16NumRewardItems; ++i)
					{
						GACHA_REWARD_ITEM kItem = kDeserializePacket.GetPacket<GACHA_REWARD_ITEM>();
						dlg.AddItemDrop(kItem);
					}
					for (int i = 0; i < kPacket.i16NumRewardSoldiers; ++i)
					{
						GACHA_REWARD_SOLDIER kSoldier = kDeserializePacket.GetPacket<GACHA_REWARD_SOLDIER>();
						dlg.AddSoldierDrop(kSoldier);
					}
					dlg.Refresh();
				}
			}
		}

        /// <summary>
        /// Reads nTotalNum story chat records, then remembers the highest story chat ID seen per
        /// channel in PlayerPrefs, chosen by nType. Type 3 uses a shared key, type 0 a key built
        /// from the character name, and type 1 a key built from the character name plus the guild
        /// name; other types store nothing.
        /// </summary>
        static public void GS_STORYCHAT_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_STORYCHAT_GET_ACK kPacket = kDeserializePacket.GetPacket<GS_STORYCHAT_GET_ACK>();
            int nTotalNum = kPacket.nTotalNum;
            
            if (0 < nTotalNum)
            {
                StoryChat_Info[] saInfo = new StoryChat_Info[nTotalNum];
                for (int i = 0; i < nTotalNum; i++)
                {
                    saInfo[i] = kDeserializePacket.GetPacket<StoryChat_Info>();
                }

                // Only the first record's ID is compared. The stored value is kept as a string and
                // rewritten only when the new ID is larger: stored 120 with incoming 125 becomes
                // 125, while incoming 118 leaves 120.
                if (3 == kPacket.nType)
                {
                    // This key is not prefixed with the character name, so it is shared by every
                    // character on the device.
                    string strKey = "ReplayStoryChatID";

                    bool bHasKey = PlayerPrefs.HasKey(strKey);
                    if (false == bHasKey)
                    {
                        PlayerPrefs.SetString(strKey, saInfo[0].nStoryChatID.ToString());
                    }
                    else
                    {
                        string strPrevStoryChatId = PlayerPrefs.GetString(strKey);
                        long lPrevStoryChatId = long.Parse(strPrevStoryChatId);

                        if (saInfo[0].nStoryChatID > lPrevStoryChatId)
                        {
                            PlayerPrefs.SetString(strKey, saInfo[0].nStoryChatID.ToString());
                        }
                    }
                }
                else if (0 == kPacket.nType)
                {
                    NrPersonInfoUser pkPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(NkCharManager.SELF);
                    if (null == pkPersonInfo)
                    {
                        // Without the player's own person info no key can be built, so nothing is
                        // stored.
                        return;
                    }
                    string strName = pkPersonInfo.GetCharName();
                    string strKey = strName + "NewStoryChatID";

                    bool bHasKey = PlayerPrefs.HasKey(strKey);
                    if (false == bHasKey)
                    {
                        PlayerPrefs.SetString(strKey, saInfo[0].nStoryChatID.ToString());
                    }
                    else
                    {
                        string strPrevStoryChatId = PlayerPrefs.GetString(strKey);
                        long lPrevStoryChatId = long.Parse(strPrevStoryChatId);

                        if (saInfo[0].nStoryChatID > lPrevStoryChatId)
                        {
                            PlayerPrefs.SetString(strKey, saInfo[0].nStoryChatID.ToString());
                        }
                    }
                }
                else if (1 == kPacket.nType)
                {
                    NrPersonInfoUser pkPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(NkCharManager.SELF);
                    if (null == pkPersonInfo)
                    {
                        return;
                    }
                    // The key is the character name directly followed by the guild name, with no
                    // separator or suffix.
                    string strName = pkPersonInfo.GetCharName() + NrTSingleton<NewGuildManager>.Instance.GetGuildName();
                    string strKey = strName;

                    bool bHasKey = PlayerPrefs.HasKey(strKey);
                    if (false == bHasKey)
                    {
                        PlayerPrefs.SetString(strKey, saInfo[0].nStoryChatID.ToString());
                    }
                    else
                    {
                        string strPrevStoryChatId = PlayerPrefs.GetString(strKey);
                        long lPrevStoryChatId = long.Parse(strPrevStoryChatId);

                        if (saInfo[0].nStoryChatID > lPrevStoryChatId)
                        {
                            PlayerPrefs.SetString(strKey, saInfo[0].nStoryChatID.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After a story chat post, reloads the first page of that channel. When nNewLastCommentID
        /// is zero or more, it is first stored as the character's last comment ID; otherwise a
        /// positive m_nStoryChatID alone triggers the reload.
        /// </summary>
        static public void GS_STORYCHAT_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_STORYCHAT_SET_ACK kPacket = kDeserializePacket.GetPacket<GS_STORYCHAT_SET_ACK>();

            if (-1 < kPacket.nNewLastCommentID)
            {
                NrPersonInfoUser pkPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(NkCharManager.SELF);
                if (null == pkPersonInfo)
                {
                    // Returning here also skips the reload request.
                    return;
                }
                string strName = pkPersonInfo.GetCharName();
                // Writes unconditionally, unlike the comment-ID handlers below, which only move
                // the value upward. This same key is the one they compare against.
                PlayerPrefs.SetString(strName + "NewCommentID", kPacket.nNewLastCommentID.ToString());

                // Requests page 1 of the same channel type, with no first or last story ID and
                // bNextRequest set to 0.
                GS_STORYCHAT_GET_REQ kPacketReq = new GS_STORYCHAT_GET_REQ();
                kPacketReq.nPersonID = NrTSingleton<NkCharManager>.Instance.GetChar(NkCharManager.SELF).GetPersonID();
                kPacketReq.nType = (Byte)kPacket.m_nType;
                kPacketReq.nPage = 1;
                kPacketReq.nPageSize = 4;// 스토리 갯수                
                kPacketReq.nFirstStoryChatID = 0;
                kPacketReq.nLastStoryChatID = 0;
                kPacketReq.bNextRequest = 0;
                SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_STORYCHAT_GET_REQ, kPacketReq);
            }
            else if (0 < kPacket.m_nStoryChatID)
            {
                // Reached only when no new comment ID came back, so the character's stored comment
                // ID is left untouched.
                GS_STORYCHAT_GET_REQ kPacketReq = new GS_STORYCHAT_GET_REQ();
                kPacketReq.nPersonID = NrTSingleton<NkCharManager>.Instance.GetChar(NkCharManager.SELF).GetPersonID();
                kPacketReq.nType = (Byte)kPacket.m_nType;
                kPacketReq.nPage = 1;
                kPacketReq.nPageSize = 4;// 스토리 갯수                
                kPacketReq.nFirstStoryChatID = 0;
                kPacketReq.nLastStoryChatID = 0;
                kPacketReq.bNextRequest = 0;
                SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_STORYCHAT_GET_REQ, kPacketReq);
            }        
        }

        /// <summary>
        /// Consumes nTotalNum comment records from the packet; nothing further is done with them
        /// here.
        /// </summary>
        static public void GS_STORYCOMMENT_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_STORYCOMMENT_GET_ACK kPacket = kDeserializePacket.GetPacket<GS_STORYCOMMENT_GET_ACK>();
            int nTotalNum = kPacket.nTotalNum;
            if (0 < nTotalNum)
            {
                StoryComment_Info[] saInfo = new StoryComment_Info[nTotalNum];
                for (int i = 0; i < nTotalNum; i++)
                {
                    saInfo[i] = kDeserializePacket.GetPacket<StoryComment_Info>();
                }
            }
        }

        static public void GS_STORYCOMMENT_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
        }

        /// <summary>
        /// Reads nTotalNum like records without a positive-count guard. A count of zero creates an
        /// empty array and reads nothing.
        /// </summary>
        static public void GS_STORYCHATLIKE_GET_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_STORYCHATLIKE_GET_ACK kPacket = kDeserializePacket.GetPacket<GS_STORYCHATLIKE_GET_ACK>();
            int nTotalNum = kPacket.nTotalNum;

            StoryChatLike_Info[] saInfo = new StoryChatLike_Info[nTotalNum];
            for (int i = 0; i < nTotalNum; i++)
            {
                saInfo[i] = kDeserializePacket.GetPacket<StoryChatLike_Info>();
            }
        }

        static public void GS_STORYCHATLIKE_SET_ACK(NkDeserializePacket kDeserializePacket)
        {
        }

        /// <summary>
        /// Raises the story chat notice flag when the server's latest comment ID is newer than the
        /// one stored for this character under its name plus NewCommentID.
        /// </summary>
        static public void GS_STORYCOMMENT_LASTCOMMENTID_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_STORYCOMMENT_LASTCOMMENTID_ACK kPacket = kDeserializePacket.GetPacket<GS_STORYCOMMENT_LASTCOMMENTID_ACK>();
            NrPersonInfoUser pkPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(NkCharManager.SELF);
            if (null == pkPersonInfo)
            {
                return;
            }
            string strName = pkPersonInfo.GetCharName();

            // A negative ID means nothing is recorded.
            if (-1 < kPacket.nNewLastStoryCommentID)
            {
                // The first ID ever seen is stored silently without raising the notice. Later,
                // stored 40 with incoming 42 sets NoticeStoryChat and stores 42, while incoming 40
                // or less does nothing.
                if (false == PlayerPrefs.HasKey(strName + "NewCommentID"))
                {
                    PlayerPrefs.SetString(strName + "NewCommentID", kPacket.nNewLastStoryCommentID.ToString());
                }
                else
                {
                    long prevNewLastCommentID = long.Parse(PlayerPrefs.GetString(strName + "NewCommentID"));

                    if (kPacket.nNewLastStoryCommentID > prevNewLastCommentID)
                    {
                        NrTSingleton<UIDataManager>.Instance.NoticeStoryChat = true;
                        PlayerPrefs.SetString(strName + "NewCommentID", kPacket.nNewLastStoryCommentID.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same comparison and notice rule as the last-comment-ID handler above, for a
        /// new-comment packet.
        /// </summary>
        static public void GS_NEWSTORYCOMMENT_ACK(NkDeserializePacket kDeserializePacket)
        {
            GS_NEWSTORYCOMMENT_ACK kPacket = kDeserializePacket.GetPacket<GS_NEWSTORYCOMMENT_ACK>();
            NrPersonInfoUser pkPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(NkCharManager.SELF);
            if (null == pkPersonInfo)
            {
                return;
            }
            string strName = pkPersonInfo.GetCharName();

            if (-1 < kPacket.nNewLastStoryCommentID)
            {
                if (false == PlayerPrefs.HasKey(strName + "NewCommentID"))
                {
                    PlayerPrefs.SetString(strName + "NewCommentID", kPacket.nNewLastStoryCommentID.ToString());
                }
                else
                {
                    long prevNewLastCommentID = long.Parse(PlayerPrefs.GetString(strName + "NewCommentID"));

                    if (kPacket.nNewLastStoryCommentID > prevNewLastCommentID)
                    {
                        NrTSingleton<UIDataManager>.Instance.NoticeStoryChat = true;
                        PlayerPrefs.SetString(strName + "NewCommentID", kPacket.nNewLastStoryCommentID.ToString());
                    }
                }
            }
        }

		/// <summary>
		/// Drops the cached copy of the outgoing message that the server acknowledges by sequence
		/// ID.
		/// </summary>
		static public void GS_CLIENT_MSG_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_CLIENT_MSG_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CLIENT_MSG_ACK>();
			SendPacket.GetInstance().RemoveMessagefromCache(kPacket.i64SequenceID);
		}

		/// <summary>
		/// Sets up the player's own character on entering the game world. Three records are read in
		/// stream order: the load header, the character make info, and, after character setup, the
		/// sub-character info.
		/// </summary>
		static public void GS_LOAD_CHAR_NFY(NkDeserializePacket kDeserializePacket)
		{			
			PROTOCOL.GAME.GS_LOAD_CHAR_NFY kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LOAD_CHAR_NFY>();
			global::GAME.NEW_MAKECHAR_INFO kCharPacket = kDeserializePacket.GetPacket<global::GAME.NEW_MAKECHAR_INFO>();

			// Server time and local time since startup are captured together, so both values refer
			// to the same moment.
			PublicMethod.SERVERTIME = kPacket.nServerTime;
			PublicMethod.CLIENTTIME = Time.realtimeSinceStartup;

			NrTSingleton<NkClientLogic>.Instance.SetGameWorld(true);		
			// SetMyChar runs before SetChar, and the self character is looked up only after
			// SetChar, so its ID info and base parts can be filled from the header.
			NrTSingleton<NkCharManager>.Instance.SetMyChar(kPacket);	
			NrTSingleton<NkCharManager>.Instance.SetChar(kCharPacket, false, false);
			NrCharUser pkCharUser = NrTSingleton<NkCharManager>.Instance.GetChar(NkCharManager.SELF) as NrCharUser;
			if( pkCharUser != null )
			{
				NkCharIDInfo pCharIDInfo = pkCharUser.GetIDInfo();
				if( pCharIDInfo != null )
				{
					pCharIDInfo.m_nWorldID = kPacket.WorldID;
				}

				NrPersonInfoUser pkPersonInfoUser = pkCharUser.GetPersonInfo() as NrPersonInfoUser;
				pkPersonInfoUser.SetBasePart( kPacket.kPartInfo.m_kBasePart);
			}
			Debug.LogWarning("PersonID :" +kPacket.PersonID);

			// Read even when the self character wasn't found, which keeps the record consumed from
			// the stream.
			global::GAME.SUBCHAR_INFO kSubCharPacket = kDeserializePacket.GetPacket<global::GAME.SUBCHAR_INFO>();
			if (pkCharUser != null)
			{
				pkCharUser.SetSubCharKindFromList(kSubCharPacket.i32SubCharKind);
			}

			// Marks the game as connected and the client ready once the character data is in
			// place.
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_bGameConnected = true;
			NrTSingleton<NkClientLogic>.Instance.SetReadyResponse(true);

			// 게임 내 정보 저장
			NrPersonInfoUser pkPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(NkCharManager.SELF);
			if (pkPersonInfo != null)
			{
				// The own level is saved to PlayerPrefs only when person info exists.
				PlayerPrefs.SetInt(NrPrefsKey.PLAYER_LEVEL, pkPersonInfo.GetLevel(0L));
			}

			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.InfinityBattle_Rank = kPacket.i32InfinityBattle_Rank;
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.InfinityBattle_OldRank = kPacket.i32InfinityBattle_OldRank;
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.InfinityBattle_ELO = kPacket.i32InfinityBattle_ELO;
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.InfiBattleStraightWin = kPacket.i32InfiBattleStraightWin;
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.InfiBattleCount = kPacket.i32InfiBattleCount;
			NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.HP_Auth = kPacket.i32HP_Auth;

			// For MapUnique 122 through 138 nothing happens. Otherwise, for any map but 2, a local
			// patch level that differs from the maximum is saved as the maximum and a relogin
			// starts. MapUnique 130 skips; MapUnique 5 with local level 3 and maximum 4 saves 4
			// and relogs.
			if ( 121 < kPacket.MapUnique && kPacket.MapUnique < 139 )
			{
			}
			else if ( 2 != kPacket.MapUnique && NPatch.Launcher.Instance.LocalPatchLevel != NPatch.Launcher.Instance.PatchLevelMax )
			{
				NPatch.Launcher.Instance.SavePatchLevel( NPatch.Launcher.Instance.PatchLevelMax );
				NrTSingleton<NrMainSystem>.Instance.ReLogin(false);
			}

			// These requests go out on every load, including when a relogin was just started
			// above.
			NrTSingleton<AchievementManager>.Instance.RequestHistoryUpdate(true);
			NrTSingleton<FtueSystem.Manager>.Instance.RequestLoadModules();

            NrTSingleton<NkPushNotificationManager>.Instance.RequestIsEnabled();
			NrTSingleton<LeaderboardManager>.Instance.RequestRewards();
		}

		/// <summary>
		/// Stores the server's intro text in my-char info, converted from its character buffer by
		/// TKString.NEWString.
		/// </summary>
		static public void GS_CHARACTER_INTRO_MSG_NFY(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_CHARACTER_INTRO_MSG_NFY kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CHARACTER_INTRO_MSG_NFY>();
			NrMyCharInfo pkMyChar = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			pkMyChar.IntroMsg = TKString.NEWString(kPacket.szIntromsg);
		}

		/// <summary>
		/// The set acknowledgement applies the server's returned text the same way, so the stored
		/// intro follows the server's copy.
		/// </summary>
		static public void GS_CHARACTER_INTRO_MSG_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_CHARACTER_INTRO_MSG_SET_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CHARACTER_INTRO_MSG_SET_ACK>();
			NrMyCharInfo pkMyChar = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			pkMyChar.IntroMsg = TKString.NEWString(kPacket.szIntromsg);
		}
		
		
		/// <summary>
		/// Refreshes the self character and my-char info from the relogin reply, recovers from an
		/// interrupted battle, and flushes any cached outgoing messages.
		/// </summary>
		static public void GS_CLIENT_RELOGIN_ACK(NkDeserializePacket kDeserializePacket)
		{
			PROTOCOL.GAME.GS_CLIENT_RELOGIN_ACK kPacket = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_CLIENT_RELOGIN_ACK>();
			NrCharUser pkCharUser = NrTSingleton<NkCharManager>.Instance.GetChar(NkCharManager.SELF) as NrCharUser;
			if( pkCharUser != null )
			{
				NkCharIDInfo pCharIDInfo = pkCharUser.GetIDInfo();
				if( pCharIDInfo != null )
				{
					pCharIDInfo.m_nWorldID = kPacket.WorldID;
				}

				NrPersonInfoUser pkPersonInfoUser = pkCharUser.GetPersonInfo() as NrPersonInfoUser;
			
				pkPersonInfoUser.SetPersonID( kPacket.PersonID );
				pkPersonInfoUser.SetBasePart( kPacket.kPartInfo.m_kBasePart);

				pkCharUser.SetCharState( kPacket.CharState );
			}
			// Person ID, money and map are copied into my-char info separately from the character
			// object above, and only when that info exists.
			NrMyCharInfo pkMyCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
			if( pkMyCharInfo != null )
			{
				pkMyCharInfo.m_PersonID = kPacket.PersonID;
				pkMyCharInfo.m_Money = kPacket.Money;
				pkMyCharInfo.m_kCharMapInfo.MapUnique = kPacket.MapUnique;
			}

			// A BFID of -1 while the battle scene is current is treated as the battle being gone.
			// Any running Babel macro is stopped, and if no result dialog is showing, a reward
			// request with unique -1 is sent and the result flow starts in observer mode.
			if (kPacket.BFID == -1)
			{
				if (Scene.IsCurScene(Scene.Type.BATTLE))
				{
					// 바벨 뽀시기 에러 처리
					if (NrTSingleton<NkBabelMacroManager>.Instance.IsMacro() == true)
					{
						NrTSingleton<NkBabelMacroManager>.Instance.SetStatus(eBABEL_MACRO_STATUS.eBABEL_MACRO_STATUS_NONE, 0f);
						UIDataManager.MuteSound(false);
						NrTSingleton<NkBabelMacroManager>.Instance.SetStop(false);
					}
					
					// Checking the result dialog keeps this from requesting the reward and showing
					// results a second time when they are already on screen.
					if (!NrTSingleton<FormsManager>.Instance.IsShow(G_ID.BATTLE_RESULT_DLG))
					{
						PROTOCOL.GAME.GS_BATTLE_SREWARD_REQ sendPakcet = new PROTOCOL.GAME.GS_BATTLE_SREWARD_REQ();
						sendPakcet.m_nRewardUnique = -1;
						SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_BATTLE_SREWARD_REQ, sendPakcet);
						
						Battle.BATTLE.Observer = true;
						GameMessage.MsgHandler.Handle("Rcv_BATTLE_RESULT");
					}
				}
			}

			//방금 재접속 했으니까, 캐싱되어있는 메시지 플러쉬 해줌
			int nCachedCnt = SendPacket.GetInstance().GetNumCachedMessages();
			// The count is logged to analytics before the flush; with nothing cached, neither step
			// happens.
			if(  nCachedCnt > 0  )
			{
				string strLog = string.Format( "TCP - Flushing {0} Messages", nCachedCnt.ToString() );
				NrTSingleton<Analytics>.Instance.SendErrorMessageEvent(strLog);
				SendPacket.GetInstance().FlushQueue( );
			}
		}
	}
}
