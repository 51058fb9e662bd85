/*
 * Handles the world server's replies during connection, login and account setup: key exchange,
 * client verification, world login, the character list, character create, delete and rename, world
 * server info, relogin and several small notices. Each static handler first reads its fixed header
 * struct with GetPacket; for packets that carry a list, it then reads the count of further records
 * given in that header from the same deserializer, in order. State is shared through singletons,
 * mainly NkCharManager's account and character info, NrMainSystem, NkAutoRelogin, the Analytics
 * login funnel and Global.Client. The login steps chain through MsgHandler messages and outgoing
 * requests: the key notice requests verification, the verify reply requests world login, and the
 * login reply asks for the character list or a game server auth session.
 */
using System;
using UnityEngine;
using Teldetec.Framework.Stage;
using ConstVariable;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using PROTOCOL.WORLD;
using GameMessage;
using GameMessage.Private;


namespace PROTOCOL
{	
	internal partial class NrReceiveGame
	{
		// MessageHandle
		// World 서버로 부터 날아오는 패킷을 처리하는 곳.

		// 서버에서 암호화된 패킷을 받을 때, public key 값을 알려주는 패킷
		// 이 정보가 들어오면 이후 모든 클라이언트의 패킷은 암호화 된 형태로 보내진다.
		public static void WS_ENCRYPTKEY_NFY(NkDeserializePacket kDeserializePacket)
		{
            WS_ENCRYPTKEY_NFY kPacket = kDeserializePacket.GetPacket<WS_ENCRYPTKEY_NFY>();

			if(NrTSingleton<NrGlobalReference>.Instance.IsEnableLog)
			{
				TsLog.LogWarning("RECEIVED WS_ENCRYPTKEY_NFY");
			}
			// The send keys are set before any of the branches below run, so whatever those
			// callbacks or the verify request send already uses the new key.
			SendPacket.GetInstance().SetEncryptKey(kPacket.ui8Key1_send, kPacket.ui8Key2_send, false);

			// Only one branch runs. A world move takes precedence over a pending relogin, and only
			// a fresh connection dispatches the client verify request.
			if(NrTSingleton<CMovingServer>.Instance.IsMovingWorld())
			{
				NrTSingleton<CMovingServer>.Instance.OnReceivedEncryptKey();
			
				if(NrTSingleton<NrGlobalReference>.Instance.IsEnableLog)
				{
					TsLog.LogWarning("Reason : Moving World");
				}
			}
			else if(NrTSingleton<NkAutoRelogin>.Instance.IsWaitingEncryptKey())
			{
				NrTSingleton<NkAutoRelogin>.Instance.OnReceivedEncryptKey();
				
				if(NrTSingleton<NrGlobalReference>.Instance.IsEnableLog)
				{
					TsLog.LogWarning("Reason : Relogin");
				}
			}
			else
			{
				MsgHandler.Handle("Req_CLIENT_VERIFY_REQ");
			}
			
			// This funnel step is recorded in all three cases, including moves and relogins.
			NrTSingleton<Analytics>.Instance.SendFunnelStep(eFunnelStep.eFunnelStep_WS_ENCRYPTKEY_NFY);
		}

        public static void WS_USER_HEARTBEAT_ACK(NkDeserializePacket kDeserializePacket)
		{
            WS_USER_HEARTBEAT_ACK kPacket = kDeserializePacket.GetPacket<WS_USER_HEARTBEAT_ACK>();
			// The tick count from the heartbeat reply is stored in NkClientLogic as the server's
			// current tick.
			NrTSingleton<NkClientLogic>.Instance.SetServerTickCount( kPacket.TickCount );
		}

        public static void WS_CLIENT_MSG_ACK(NkDeserializePacket kDeserializePacket)
		{
            WS_CLIENT_MSG_ACK kPacket = kDeserializePacket.GetPacket<WS_CLIENT_MSG_ACK>();

			// The server acknowledges a sent message by its sequence ID, and that entry is dropped
			// from SendPacket's message cache.
			SendPacket.GetInstance().RemoveMessagefromCache(kPacket.i64SequenceID);
		}

        // game 서버인증키 요청
        public static void WS_CLIENT_VERIFY_ACK( NkDeserializePacket kDeserializePacket)
		{
            Debug.LogWarning("WS_CLIENT_VERIFY_ACK received.");

            WS_CLIENT_VERIFY_ACK kPacket = kDeserializePacket.GetPacket<WS_CLIENT_VERIFY_ACK>();

			if(NrTSingleton<NrGlobalReference>.Instance.IsEnableLog)
			{
				Debug.LogWarning("WS_CLIENT_VERIFY_ACK. [RESULT: " + kPacket.Result + "] [Version: " + kPacket.nPatchVersion + "]");
			}

            // A non-zero Result means verification failed. The game connection is closed, and the
            // login funnel is closed and its instance ID popped, the same pair of Analytics calls
            // used on the other login failure paths.
            if (kPacket.Result != 0)
			{
				BaseNet_Game.GetInstance().Quit();
				NrTSingleton<Analytics>.Instance.CloseFunnel(eFunnelType.eFunnelType_LOGIN);
				NrTSingleton<Analytics>.Instance.PopInstanceID();
			}
			else
			{
				NrTSingleton<Analytics>.Instance.SendFunnelStep(eFunnelStep.eFunnelStep_WS_CLIENT_VERIFY_ACK);
				ushort wWSPort = 4000;
				// The port comes from the NrMainSystem string. A parse failure is only logged,
				// together with the IP, and the world login is still requested below.
				if(!ushort.TryParse(NrTSingleton<NrMainSystem>.Instance.m_strWorldServerPort, out wWSPort))
				{
					TsLog.LogError("ERROR WORLD CONNECT IP: " + NrTSingleton<NrMainSystem>.Instance.m_strWorldServerIP + "\tPORT:" + NrTSingleton<NrMainSystem>.Instance.m_strWorldServerPort);
				}

				// The world login is dispatched as a message with the IP string and port. If the
				// handler reports false, the login funnel is closed as on a failed verify.
				bool bSuccess = MsgHandler.Handle("RequestWorldLogin", new object[]{NrTSingleton<NrMainSystem>.Instance.m_strWorldServerIP, wWSPort});
				if(!bSuccess)
				{
					NrTSingleton<Analytics>.Instance.CloseFunnel(eFunnelType.eFunnelType_LOGIN);
					NrTSingleton<Analytics>.Instance.PopInstanceID();
				}
				
				NrTSingleton<Analytics>.Instance.SendFunnelStep(eFunnelStep.eFunnelStep_WS_CONNECT);
			}
		}

		// 로그인 ACK.
        public static void WS_USER_LOGIN_ACK(NkDeserializePacket kDeserializePacket)
        {
            Debug.LogWarning("Login for world server.");

            WS_USER_LOGIN_ACK kPacket = kDeserializePacket.GetPacket<WS_USER_LOGIN_ACK>();

            Debug.Log("RECEIVE WS_USER_LOGIN_ACK [RESULT: " + kPacket.Result + "]");

            if (kPacket.Result != 0)
            {
				// When ui8BlockMode is 1 the network dialog's BANNED flag is set and no disconnect
				// dialogue is shown here. Any other value shows the disconnect dialogue. In both
				// cases the connection is then closed.
				if(kPacket.ui8BlockMode == 1)
				{
					MessageBoxNetworkDlg_UGUI.BANNED = true;
				}
				else
				{
					NmMainFrameWork.m_instance.ShowDisconnectedDialogue(false, false, false, string.Empty);
				}
				
				BaseNet_Game.GetInstance().Quit();

				NrTSingleton<Analytics>.Instance.CloseFunnel(eFunnelType.eFunnelType_LOGIN);
				NrTSingleton<Analytics>.Instance.PopInstanceID();
            }
            else
            {
				NrTSingleton<Analytics>.Instance.SendFunnelStep(eFunnelStep.eFunnelStep_WS_USER_LOGIN_ACK);

				// 모바일은 항상 재접속이 이루어질 수 있으므로 UID와 SessionKey를 보관했다가 
				// 재접속이 발생할 경우에 이용하도록 한다.
				NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_UID				= kPacket.UID;
				// These fields are copied into the shared account info. The auth session requests
				// in this file read UID and session key back from there, not from this packet.
				NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_siAuthSessionKey	= kPacket.SessionKey;

				long uidToSave = kPacket.i64AccountWorldInfoKey;
				NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_i64AccountWorldInfoKey = uidToSave;
				// The account world key and master level are stored as received, with no check.
				NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_nMasterLevel		= kPacket.nMasterLevel;

				// 최초 로그인할 때 받는 authkey를 저장한다.
				NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_szAuthKey = TKString.NEWString(kPacket.szNewAuthKey);

				// The confirm fields are stored unchanged for later use by other code.
				NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_nConfirmCheck = kPacket.nConfirmCheck;
				NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_nGetConfirmItem = kPacket.nGetConfirmItem;

				// 채팅 금지 여부
				NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_nChatBlockDate = kPacket.tUnblockDate;

				// 로그인 후 자동 릴로그인, KeepLive 시스템 활성화
				if( !TsPlatform.IsWeb )
				{
					// Auto relogin is switched on for every non-web platform once login succeeds.
					NrTSingleton<NkAutoRelogin>.Instance.SetActivity(true);
				}

				// The relogin flag is cleared because a full login has now completed.
				NrTSingleton<NrMainSystem>.Instance.m_ReLogin = false;

				// A PersonID of 0 means no character is selected yet, so the character list is
				// requested and WS_CHARLIST_ACK picks one. Otherwise the game server auth session
				// is requested at once for the known character.
				if (NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID == 0)
				{
					WS_CHARLIST_REQ kPacket_REQ = new WS_CHARLIST_REQ();
					SendPacket.GetInstance().SendObject((int)PROTOCOL.WORLD.ID.eWORLD_PACKET_ID.WS_CHARLIST_REQ, kPacket_REQ);
					Debug.LogWarning("WS_CHARLIST_REQ SEND");
				}
				else
				{
					NrTSingleton<Analytics>.Instance.SetPersonID(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID);

					GS_AUTH_SESSION_REQ kPacket_REQ = new GS_AUTH_SESSION_REQ();
					kPacket_REQ.UID			= NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_UID;
					kPacket_REQ.SessionKey	= NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_siAuthSessionKey;
					kPacket_REQ.PersonID	= NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
					// The moving-world path sends the same request with mode 300 instead.
					kPacket_REQ.nMode		= 200;

					SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.PID_GS_AUTH_SESSION_REQ, kPacket_REQ);
				}

				// The auth key is saved to PlayerPrefs. The log that follows reads it back and
				// prints only whether it matches, never the key itself.
				PlayerPrefs.SetString(NrPrefsKey.PLAYER_PREFS_MOBILEAUTHKEY, NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_szAuthKey);
				TsLog.LogWarning("PlayerPrefs.SetString AuthKey saved = {0}", NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_szAuthKey == PlayerPrefs.GetString(NrPrefsKey.PLAYER_PREFS_MOBILEAUTHKEY));

				// The auth platform type used for this login is stored so the next start can read
				// it.
				PlayerPrefs.SetInt(NrPrefsKey.LAST_AUTH_PLATFORM, NrTSingleton<NkClientLogic>.Instance.GetAuthPlatformType());

				if (TsPlatform.IsAndroid)
				{
					SERVICE.eSERVICE_AREA nCurrentArea = NrTSingleton<NrGlobalReference>.Instance.GetCurrentServiceArea();

					// Push token registration happens only on Android builds.
					TsPlatform.Operator.RegisterPushToken();
				}
			}
        }

        public static void WS_USER_LOGIN_MOVING_WORLD_ACK(NkDeserializePacket kDeserializePacket)
        {
            // Reply to the login made after moving to another world server. On success, the game
            // server session is opened for the character the server names.
            WS_USER_LOGIN_MOVING_WORLD_ACK kPacket = kDeserializePacket.GetPacket<WS_USER_LOGIN_MOVING_WORLD_ACK>();
            Debug.Log("RECEIVE WS_USER_LOGIN_MOVING_WORLD_ACK [RESULT: " + kPacket.Result + "]");
			
            if (kPacket.Result != 0)
            {
				// A failed move login falls back to a full relogin through NrMainSystem.
				NrTSingleton<NrMainSystem>.Instance.ReLogin( true );
            }
            else
            {
				GS_AUTH_SESSION_REQ kPacket_REQ = new GS_AUTH_SESSION_REQ();
				kPacket_REQ.UID			= NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_UID;
				kPacket_REQ.SessionKey	= NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.m_siAuthSessionKey;
				// PersonID is taken from this packet. The normal login path uses the locally
				// stored character instead.
				kPacket_REQ.PersonID	= kPacket.PersonID;
				kPacket_REQ.nMode		= 300;

				SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.PID_GS_AUTH_SESSION_REQ, kPacket_REQ);
				
				
				if( !TsPlatform.IsWeb )
				{
					// Auto relogin is switched on again for non-web platforms, as after a normal
					// login.
					NrTSingleton<NkAutoRelogin>.Instance.SetActivity(true);
				}
			}
        }

		// 이름 중복 체크 응답
        public static void WS_NAME_DUPLICATION_CHECK_ACK(NkDeserializePacket kDeserializePacket)
        {
            WS_NAME_DUPLICATION_CHECK_ACK kPacket = kDeserializePacket.GetPacket<WS_NAME_DUPLICATION_CHECK_ACK>();
			// Only a success sends ConfirmCharName to the current stage. Result 2 and every other
			// failure just show a different notice each, and the stage is not told.
			if(kPacket.Result == (int)eRESULT.SUCC)
			{
				string notify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("1");
	            Main_UI_SystemMessage_UGUI.ADDMessage(notify);
	            StageSystem.CurrentStageHandleMessage("ConfirmCharName", true);
			}
			else if(kPacket.Result == 2)
            {
            	Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("90"));
			}
			else
			{
				string notify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("91");
				Main_UI_SystemMessage_UGUI.ADDMessage(notify);
			}
		}

        public static void WS_CREATE_CHAR_ACK(NkDeserializePacket kDeserializePacket)
        {
			WS_CREATE_CHAR_ACK kPacket = kDeserializePacket.GetPacket<WS_CREATE_CHAR_ACK>();

			if(kPacket.Result == (int)eRESULT.SUCC)
			{
	            // The creation reply is turned into the same record type that WS_CHARLIST_ACK
	            // reads, with level 1 and a LastLoginTime of 0. The new character then goes
	            // through the same SetChar path as listed ones.
	            WS_CHARLIST_ACK.NEW_CHARLIST_INFO kInfo = new WS_CHARLIST_ACK.NEW_CHARLIST_INFO();
	            kInfo.PersonID =  kPacket.PersonID;
	            kInfo.szCharName = kPacket.szCharName;
	            kInfo.Level = 1;
	            kInfo.SolID = kPacket.SolID;
	            kInfo.CharKind = kPacket.CharKind;
	            kInfo.kBasePart.SetData(kPacket.kBasePart);
	            kInfo.LastLoginTime = 0;
	            
				// 최초 생성 후 char list 에 넣는다.
				int nIndex = NrTSingleton<NkCharManager>.Instance.SetChar ( kInfo, true );
				
				NrCharUser kUser = NrTSingleton<NkCharManager>.Instance.GetChar(nIndex) as NrCharUser;
				// If the entry is not an NrCharUser or has no leader soldier, the handler returns
				// early. The notice, the CreateComplete stage message and the game server connect
				// are then all skipped.
				if ( kUser == null )
				{
					return;
				}

				
				NkSoldierInfo kSoldierinfo = kUser.GetPersonInfo().GetLeaderSoldierInfo();
				if ( kSoldierinfo == null )
				{
					return;
				}
				
				// Leader stats are recalculated before the notice and stage message, so the stage
				// can show them.
				kSoldierinfo.UpdateSoldierStatInfo();
				string st = string.Empty;
				string notify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("75");
		        // The notify template's Char_Name parameter is replaced with the new name,
		        // converted from the packet's character array.
		        NrTSingleton<CTextParser>.Instance.ReplaceParam( ref st, notify, "Char_Name", TKString.NEWString(kPacket.szCharName));
		        Main_UI_SystemMessage_UGUI.ADDMessage(st);
				
                StageSystem.CurrentStageHandleMessage("CreateComplete", true);
                
                // A PersonID of 0 stops the automatic game server connect, but creation still
                // counts as complete for the stage.
                if( kPacket.PersonID != 0 )
                {
	                NrTSingleton<NrMainSystem>.Instance.SetLatestPersonID( kPacket.PersonID.ToString() );
					MsgHandler.Handle( "Req_CONNECT_GAMESERVER_REQ", kPacket.PersonID );
				}
			}
			else
			{
				// The failure text is the eRESULT name of the code. A value not in the enum prints
				// as its number.
				Main_UI_SystemMessage_UGUI.ADDMessage(((eRESULT)kPacket.Result).ToString());
				NrTSingleton<NrLogSystem>.Instance.AddString("can not create your avatar.", true);
				return;
			}
        }

        public static void WS_DELETE_CHAR_ACK(NkDeserializePacket kDeserializePacket)
        {
            WS_DELETE_CHAR_ACK kPacket = kDeserializePacket.GetPacket<WS_DELETE_CHAR_ACK>();
			
			if (kPacket.Result == (int)eRESULT.SUCC)
			{
				// The character is looked up by PersonID. If it is not loaded locally, a
				// successful delete changes nothing on screen.
				NrCharBase pkCharBase = NrTSingleton<NkCharManager>.Instance.GetCharByPersonID(kPacket.nPersonID);
				
                if (pkCharBase != null)
				{
                    // The account slot is cleared by character ID first, then the character is
                    // released from the manager.
                    NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.DelSlotChar(pkCharBase.GetID());
                    NrTSingleton<NkCharManager>.Instance.ReleaseChar(pkCharBase);

					// Message에서 가져온다.
					string st = string.Empty;
					string notify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("76");
					NrTSingleton<CTextParser>.Instance.ReplaceParam( ref st, notify, "Char_Name", pkCharBase.GetPersonInfo().GetCharName());
					Main_UI_SystemMessage_UGUI.ADDMessage(st);
					// The stage is told to refresh the displayed avatars after the slot is freed.
					StageSystem.CurrentStageHandleMessage("DisplayAvatar", true);
				}
			}
			else if ( kPacket.Result == (int)-10 )
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("265"));
				return;
			}
			else if( kPacket.Result == (int)-20 )
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("374"));
				return;
			}
			else if ( kPacket.Result == (int)-30 )
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("373"));
				return;
			}
			else if( kPacket.Result == (int)eRESULT.ERR_NOT_PLAYABLE_AREA)
			{
				string st = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("265");
				Main_UI_SystemMessage_UGUI.ADDMessage(st);
			}
			else
			{
				Main_UI_SystemMessage_UGUI.ADDMessage(string.Format("DELETE FAIL"));
				return;
			}
        }

        public static void WS_CHANNEL_LIST_ACK(NkDeserializePacket kDeserializePacket)
        {
			// The channel records follow the header. Each must be read in turn so that the
			// deserializer's position stays correct.
			WS_CHANNEL_LIST_ACK kPacket = kDeserializePacket.GetPacket<WS_CHANNEL_LIST_ACK>();
			
			int Num = kPacket.NumChannels;

			CHANNEL_STATE_INFO[] pkCSI = new CHANNEL_STATE_INFO[Num];
			for( int i=0; i<Num; i++ )
			{
				pkCSI[i] = kDeserializePacket.GetPacket<CHANNEL_STATE_INFO>();
			}
		}

		//World 전체 서버 통합 : 서버에서 전체 서버 정보 수신
		public static void WS_ALL_WORLDSERVER_INFO_ACK(NkDeserializePacket kDeserializePacket)
		{
            WS_ALL_WORLDSERVER_INFO_ACK kPacket = kDeserializePacket.GetPacket<WS_ALL_WORLDSERVER_INFO_ACK>();

			NrMyCharInfo userInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			// The channel ID is kept as a string in the local character info, and also as a number
			// in Global.Client below.
			userInfo.m_szChannel = kPacket.byCHID.ToString();
			
			// World 전체 서버 통합 추가
			Global.Client.m_MyWS = kPacket.i16WSID;
			Global.Client.m_MyCH = kPacket.byCHID;
			
			Global.Client.m_WorldServer_Count = kPacket.i16WS_INFO_Count;
			// The server info array is rebuilt with the header's count, and the records are read
			// in order. If no record's i32SVID matches the own world server ID, the server name
			// and world type keep their previous values.
			Global.Client.m_WorldServer_Infos = new WorldServer_INFO[Global.Client.m_WorldServer_Count];
			Global.Client.m_MyOriginWS = kPacket.i32OrginWorldID;

			for( int i=0; i < Global.Client.m_WorldServer_Count; i++ )
			{
				Global.Client.m_WorldServer_Infos[i] = kDeserializePacket.GetPacket<WorldServer_INFO>();
				
				if( Global.Client.m_MyWS == Global.Client.m_WorldServer_Infos[i].i32SVID )
				{
					// The name and world type arrays are turned into strings with
					// TKString.NEWString.
					userInfo.m_szServerName = TKString.NEWString( Global.Client.m_WorldServer_Infos[i].szName );
					userInfo.m_szWorldType = TKString.NEWString( Global.Client.m_WorldServer_Infos[i].szWorldType );
				}
			}

			char[]	szIP = new char[16];
			int		Port = 0;
			// The union world server address is filled in through ref parameters. It and the
			// lookup for ID 1 below are only logged, and the same buffer and port variable are
			// reused for both.
			bool bResult = Global.Client.GetInstance().Get_UnionWorldServer_Info( ref szIP, ref Port );
			string Uniion_IP = TKString.NEWString( szIP );
			
			Debug.Log("Get_UnionWorldServer_Info szIP : " + Uniion_IP + " Port : " + Port.ToString() + " BOOL : " + bResult.ToString() );

			bResult = Global.Client.GetInstance().Get_WorldServer_InfoFromID( 1, ref szIP, ref Port );

			string Gruop_IP = TKString.NEWString( szIP );

			Debug.Log( "Get_WorldServer_InfoFromID szIP : " + Gruop_IP + " Port : " + Port.ToString() + " BOOL : " + bResult.ToString() );
		}

        public static void WS_CHARLIST_ACK(NkDeserializePacket kDeserializePacket)
        {
			// The character list reply: slots are rebuilt from the records, then one character is
			// chosen and the game server connect is started.
			WS_CHARLIST_ACK kPacket = kDeserializePacket.GetPacket<WS_CHARLIST_ACK>();

			// On failure the notice is shown and the slot list is left as it was, because
			// InitSlotChar below has not run yet.
			if (kPacket.Result != (int)eRESULT.SUCC)
			{
  				string notify = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("83");
 				Main_UI_SystemMessage_UGUI.ADDMessage(notify);
				return;
			}
			
			// Slots are reset before refilling, so characters left over from an earlier list do
			// not stay.
			NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.InitSlotChar();

            long highestLoginTime = 0;			
			long lLocatePersonID = 0;
            WS_CHARLIST_ACK.NEW_CHARLIST_INFO highestLogonChar = null;

			// 캐릭터 개수만큼 가져온다
			for( int i = 0; i < kPacket.NumChars; i++ )
			{
				WS_CHARLIST_ACK.NEW_CHARLIST_INFO kInfo = kDeserializePacket.GetPacket<WS_CHARLIST_ACK.NEW_CHARLIST_INFO>();
				bool isLateCharacter = false;

				// A record is flagged only when it raises the running maximum login time and that
				// time is non-zero. For times 5, 9 and 7 the flags are true, true and false, so
				// more than one record can be flagged, and the last flagged one is the most
				// recent.
				if(highestLoginTime < kInfo.LastLoginTime)
                {
                    highestLoginTime = kInfo.LastLoginTime;
                    if(kInfo.LastLoginTime != 0) 
					{
						isLateCharacter = true;
					}
                }
				
				// char list 에 넣는다.
				NrTSingleton<NkCharManager>.Instance.SetChar ( kInfo ,isLateCharacter);

				// lLocatePersonID keeps the first non-zero PersonID in record order.
				if(lLocatePersonID == 0L)
					lLocatePersonID = kInfo.PersonID;

                // highestLogonChar is the record with the highest Level. Ties keep the earlier
                // one: for levels 10, 30 and 30 the second record wins.
                if (highestLogonChar == null || (highestLogonChar != null && highestLogonChar.Level < kInfo.Level))
                    highestLogonChar = kInfo;
			}

			// 빌딩 및 부대 정보가 다 있으니, 갱신해주자.
			for( int i = 0; i < 3; i++ )
			{
				int nCharID   = NrTSingleton<NkCharManager>.Instance.m_kCharAccountInfo.GetCharID( i + 1 );
				NrCharUser kUser = NrTSingleton<NkCharManager>.Instance.GetChar(nCharID) as NrCharUser;
				if ( kUser != null )
				{
					NkSoldierInfo kSoldierinfo = kUser.GetPersonInfo().GetLeaderSoldierInfo();
					if ( kSoldierinfo != null )
					{
						kSoldierinfo.UpdateSoldierStatInfo();
					}
				}
			}

			// This flag is set even when the list is empty.
			NrTSingleton<NkCharManager>.Instance.CharacterListSetComplete = true;

            // Analytics and the latest PersonID use the highest-level character, while the connect
            // request uses lLocatePersonID. For records A at level 10 and B at level 30, B is
            // saved as latest and A is sent to connect. The stage then moves to world select.
            if (kPacket.NumChars > 0 && lLocatePersonID != 0)
			{
                NrTSingleton<Analytics>.Instance.SetPersonID(highestLogonChar.PersonID);

                NrTSingleton<NrMainSystem>.Instance.SetLatestPersonID(highestLogonChar.PersonID.ToString());

                MsgHandler.Handle ("Req_CONNECT_GAMESERVER_REQ", lLocatePersonID);
                FacadeHandler.MoveStage(Teldetec.Framework.Stage.Scene.Type.WORLD_SELECT);
			}

			return;
		}

        public static void WS_CHANGE_CHAR_NAME_ACK(NkDeserializePacket kDeserializePacket)
        {
            WS_CHANGE_CHAR_NAME_ACK kPacket = kDeserializePacket.GetPacket<WS_CHANGE_CHAR_NAME_ACK>();
            if (kPacket.nResult == (int)eRESULT.SUCC)
            {
				// The name arrives as a fixed character array, and its trailing null padding is
				// trimmed before use.
				string st = new string(kPacket.szNewName);
                st = st.TrimEnd(new char[]{'\0'});
                // The renamed name is written into the person info returned for 1. The HUD and
                // territory forms are then refreshed only if they currently exist.
                NrPersonInfoUser myInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
                myInfo.SetCharName(st);
                
                Main_HUD_Dlg_UGUI kGameUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
                if(kGameUI != null)
                    kGameUI.UpdatePlayerData();

                TerritoryViewDlg_UGUI kTerritoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
                if (kTerritoryViewDlg != null)
                    kTerritoryViewDlg.UpdatePlayerBuildingName();

			}

			// The event fires with nResult for success and failure alike, after any local updates.
			s_nameSetEvent.Invoke(kPacket.nResult);
		}

        public static void WS_CONNECT_GAMESERVER_ACK(NkDeserializePacket kDeserializePacket)
        {
            WS_CONNECT_GAMESERVER_ACK kPacket = kDeserializePacket.GetPacket<WS_CONNECT_GAMESERVER_ACK>();
            Debug.LogWarning("WS_CONNECT_GAMESERVER_ACK. [RESULT:" + kPacket.Result + "]");

            // A failed game server connect only closes the connection. Success is passed on as the
            // Rcv_WS_CONNECT_GAMESERVER_ACK message.
            if (kPacket.Result != 0)
            {
				BaseNet_Game.GetInstance().Quit();
            }
            else
            {
                Debug.LogWarning("###GAMESERVER CONNECT###");
				MsgHandler.Handle( "Rcv_WS_CONNECT_GAMESERVER_ACK" );
            }
        }
		public static void WS_USER_RELOGIN_ACK(NkDeserializePacket kDeserializePacket)
		{
			WS_USER_RELOGIN_ACK kPacket = kDeserializePacket.GetPacket<WS_USER_RELOGIN_ACK>();
			Debug.LogWarning("WS_USER_RELOGIN_ACK RESULT:" + kPacket.Result);
			// An invalid login on mobile is passed to NkAutoRelogin's failure handling. On other
			// platforms a full relogin is forced.
			if( kPacket.Result == (int)eRESULT.ERR_INVALID_LOGIN )
			{
				if( TsPlatform.IsMobile )
				{
					NrTSingleton<NkAutoRelogin>.Instance.OnReloginFailed();
				}
				else
				{
					NrTSingleton<NrMainSystem>.Instance.ReLogin( true );
				}
			}
			else if( kPacket.Result != (int)eRESULT.SUCC )
			{
				// Every other failure code, including the prevent-addiction one, shows the same
				// disconnect dialogue.
				if (kPacket.Result == (int)eRESULT.ERR_REF_PREVENT_ADDICTION_SYSTEM)
				{
					NmMainFrameWork.m_instance.ShowDisconnectedDialogue( false, false, false, string.Empty );
				}
				else
				{
					NmMainFrameWork.m_instance.ShowDisconnectedDialogue( false, false, false, string.Empty );
				}
			}
			else
			{
				// Success tells NkAutoRelogin that the relogin finished.
				NrTSingleton<NkAutoRelogin>.Instance.OnReloginSuccessed();
			}
		}

        public static void WS_USER_LOGIN_OUT_NFY(NkDeserializePacket kDeserializePacket)
        {
			WS_USER_LOGIN_OUT_NFY kPacket = kDeserializePacket.GetPacket<WS_USER_LOGIN_OUT_NFY>();

			// Only Result 0 closes the connection. Any other value is ignored.
			if(kPacket.Result == 0)
			{
				BaseNet_Game.GetInstance().Quit();
			}
		}

		public static void WS_PLATFORMID_SET_ACK(NkDeserializePacket kDeserializePacket)
		{
			WS_PLATFORMID_SET_ACK kPacket = kDeserializePacket.GetPacket<WS_PLATFORMID_SET_ACK>();
			
			Debug.LogWarning("WS_PLATFORMID_SET_ACK RESULT:" + kPacket.Result);
			
			if( kPacket.Result != (int)eRESULT.SUCC )
			{
				
			}
			else
			{
				// On success the platform link is marked active and a notice is shown.
				NmFacebookManager.instance.FacebookActive = true;
				Main_UI_SystemMessage_UGUI.ADDMessage( NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("716"));
			}

		}
		
		public static void WS_OTPAUTH_ACK(NkDeserializePacket kDeserializePacket)
		{
			WS_OTPAUTH_ACK kPacket = kDeserializePacket.GetPacket<WS_OTPAUTH_ACK>();
			
			Debug.LogWarning("WS_OTPAUTH_ACK RESULT:" + kPacket.Result);
			
			// A failure stores an empty key for the request type, which replaces any previous key.
			// A success stores the key converted to a string.
			if( kPacket.Result != (int)eRESULT.SUCC )
			{
				NrTSingleton<NkClientLogic>.Instance.SetOTPAuthKey(kPacket.nOTPRequestType, string.Empty);
				Main_UI_SystemMessage_UGUI.ADDMessage( NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("508") );
			}
			else
			{
				NrTSingleton<NkClientLogic>.Instance.SetOTPAuthKey(kPacket.nOTPRequestType, TKString.NEWString(kPacket.szOTPAuthKey));
			}
		}
		
		public static void WS_PLAYLOCK_REWAED_ACK(NkDeserializePacket kDeserializePacket)
		{
			WS_PLAYLOCK_REWAED_ACK kPacket = kDeserializePacket.GetPacket<WS_PLAYLOCK_REWAED_ACK>();
			
			Debug.LogWarning("WS_PLAYLOCK_REWAED_ACK RESULT:" + kPacket.Result);
			
			// Every result except ERR_ALREADY_USE_DEVICEID, success included, sets the sent flag
			// in PlayerPrefs to 1.
			if( kPacket.Result != (int)eRESULT.ERR_ALREADY_USE_DEVICEID )
			{
				PlayerPrefs.SetInt(NrPrefsKey.PLAYER_PLAYLOCKDEVICEID_SEND, 1);
			}
			else
			{
				
			}
		}
		
		public static void WS_COUPON_USE_ACK(NkDeserializePacket kDeserializePacket)
		{
			WS_COUPON_USE_ACK kPacket = kDeserializePacket.GetPacket<WS_COUPON_USE_ACK>();
		
			// A success shows nothing here. Two errors show a box with their ranges filled in, and
			// every other error shows a generic box.
			if( kPacket.i32Result != (int)eRESULT.SUCC )
			{
				string szMsg = string.Empty;
				
				switch(kPacket.i32Result)
				{
				case (int)eRESULT.ERR_COUPON_CREATE_DATE_NOT_IN_STAGET_DATE:
					{
                        // Both packet times are converted with GetDueDate, and only the year,
                        // month and day of each are put into the message.
                        System.DateTime kCreateDate = PublicMethod.GetDueDate(kPacket.i64CreateDate_Limit);
                        System.DateTime kExpireDate = PublicMethod.GetDueDate(kPacket.i64EndTime);

                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref szMsg, NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("193")
                                                                                    , "createyear", kCreateDate.Year
                                                                                    , "createmonth", kCreateDate.Month
                                                                                    , "createday", kCreateDate.Day
                                                                                    , "expireyear", kExpireDate.Year
                                                                                    , "expiremonth", kExpireDate.Month
                                                                                    , "expireday", kExpireDate.Day);

                        NrTSingleton<UnityForms.FormsManager>.Instance.ShowMessageBox(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("556"),
                            szMsg, eMsgType.NETWORK, null);
					}
					break;
				case (int)eRESULT.ERR_COUPON_USER_LEVEL_NOT_IN_SATGE_LEVEL:
					{
                        // The allowed level range from the packet fills the minlevel and maxlevel
                        // parameters.
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref szMsg, NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("192"), "minlevel", kPacket.i16StartLevel, "maxlevel", kPacket.i16EndLevel);
                        NrTSingleton<UnityForms.FormsManager>.Instance.ShowMessageBox(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("556"),
                            szMsg, eMsgType.NETWORK, null);
					}
					break;
				default:
					NrTSingleton<UnityForms.FormsManager>.Instance.ShowMessageBox(NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("923"),
					                                           NrTSingleton<NrTextMgr>.Instance.GetTextFromMessageBox("85"),
					                                           eMsgType.NETWORK, null);
					break;
				}
			}
		}
		
		/// <summary>
		/// These callbacks take an object argument and ignore it. This one quits the game.
		/// </summary>
		public static void On_OK(object a_oObject)
		{		
			NrTSingleton<NrMainSystem>.Instance.QuitGame();
		}
		
		public static void On_OK_URL(object a_oObject)
		{
			// The platform value is "ios" on iPhone and "android" everywhere else. It goes into
			// the update page address with the web domain and the mobile ID, which is then opened
			// in the browser.
			string sUrl = "android";
			
			if( TsPlatform.IsIPhone )
			{
				sUrl = "ios";
			}
			
			sUrl = string.Format ( "https://{0}/mobile/updateurl.aspx?code={1}&platform={2}", NrGlobalReference.strWebPageDomain, NrGlobalReference.MOBILEID, sUrl);
			
			Application.OpenURL ( sUrl );
		}
		
		public static void On_LoginOUT_OK(object a_oObject)
		{	
			// The stored mobile auth info is deleted before quitting, so it is gone by the next
			// start.
			NrMobileAuthSystem.Instance.Auth.DeleteAuthInfo();
			NrTSingleton<NrMainSystem>.Instance.QuitGame();
		}
		
		public static void WS_SUPPORTER_ADD_ACK(NkDeserializePacket kDeserializePacket)
		{
		}

		public static void WS_CONTENTSLIMIT_ACK(NkDeserializePacket kDeserializePacket)
		{
			WS_CONTENTSLIMIT_ACK kPacket = kDeserializePacket.GetPacket<WS_CONTENTSLIMIT_ACK>();

			// 리스트 초기화.
			if( 0 < kPacket.i16Count)
			{
				NrTSingleton<ContentsLimitManager>.Instance.Clear();
			}
		
			// 정보 세팅
			for( int i=0; i<kPacket.i16Count ; ++i )
			{
				CONTENTSLIMIT_DATA kData = kDeserializePacket.GetPacket<CONTENTSLIMIT_DATA>();
				NrTSingleton<ContentsLimitManager>.Instance.AddLimitData(kData);
			}

			// A reload value of 1 calls SetReload after all records have been added.
			if( kPacket.i8Reload == (sbyte)1 )
			{
				NrTSingleton<ContentsLimitManager>.Instance.SetReload();
			}
		}

		public static void WS_PLATFORM_INVITE_FRIENDS_ACK(NkDeserializePacket kDeserializePacket)
		{
			// The packet body is not read. A success notice is shown whenever this reply arrives.
			Main_UI_SystemMessage_UGUI.ADDMessage( NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("629"));
		}

	}

}
