// Stand-in for the Helpshift customer-support SDK: no support screen here; calls are written to the log.
using System.Collections.Generic;
using UnityEngine;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        private static readonly HelpshiftSdk s_instance = new HelpshiftSdk();

        public static HelpshiftSdk getInstance()
        {
            return s_instance;
        }

        public void setUserIdentifier(string userIdentifier)
        {
            Debug.Log("[Helpshift] user " + userIdentifier);
        }

        public void showFAQsWithMeta(Dictionary<string, object> metadata)
        {
            Debug.Log("[Helpshift] FAQs are not available (" + metadata.Count + " metadata fields)");
        }
    }
}
