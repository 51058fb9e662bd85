/*
 * Builds the FTUE manager's requests and sends them to the game server through the shared
 * SendPacket instance. One request asks for the saved modules and carries no data. The other saves
 * a module's state by name.
 */
using PROTOCOL;
using PROTOCOL.GAME.ID;

namespace FtueSystem
{
    /////////////////////////////////////////////////////////////////////////// class : ManagerRequests
    // The requests of the FTUE manager to the game server.
    static class ManagerRequests
    {
        // the answer is GS_FTUE_GET_MODULES_ACK
        public static void SendLoadModules()
        {
            SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_FTUE_GET_MODULES_REQ, new GS_FTUE_GET_MODULES_REQ());
        }

        public static void SendSaveModule(string moduleName, string stateName)
        {
            GS_FTUE_SAVE_MODULE_REQ req = new GS_FTUE_SAVE_MODULE_REQ();
            // Both names are written into the packet's fields by reference through
            // TKString.StringChar before it is sent.
            TKString.StringChar(moduleName, ref req.szModuleName);
            TKString.StringChar(stateName, ref req.szStateName);
            SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_FTUE_SAVE_MODULE_REQ, req);
        }
    }
}
