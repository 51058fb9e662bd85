using UnityEngine;

namespace FtueSystem
{
    /////////////////////////////////////////////////////////////////////////// class : ManagerRequests
    // The requests of the FTUE manager to the game server.
    // The request packets (GS_FTUE_GET_MODULES_REQ, GS_FTUE_SAVE_MODULE_REQ {szModuleName, szStateName}) are not
    // in the protocol yet: until they are, a request is only logged.
    static class ManagerRequests
    {
        public static void SendLoadModules()
        {
            Debug.LogWarning("FtueSystem.Manager: GS_FTUE_GET_MODULES_REQ is not in the protocol; modules not requested");
        }

        public static void SendSaveModule(string moduleName, string stateName)
        {
            Debug.LogWarning("FtueSystem.Manager: GS_FTUE_SAVE_MODULE_REQ is not in the protocol; \"" + moduleName + "\" = \"" + stateName + "\" not saved");
        }
    }
}
