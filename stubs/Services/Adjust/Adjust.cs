// Stand-in for the Adjust attribution SDK (com.adjust.sdk): events are written to the log, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        private readonly string m_eventToken;
        private readonly List<string> m_callbackParameters = new List<string>();
        private string m_revenue = string.Empty;

        public AdjustEvent(string eventToken)
        {
            m_eventToken = eventToken;
        }

        public void addCallbackParameter(string key, string value)
        {
            m_callbackParameters.Add(key + "=" + value);
        }

        public void setRevenue(double amount, string currency)
        {
            m_revenue = " revenue " + amount + " " + currency;
        }

        public override string ToString()
        {
            return m_eventToken + m_revenue + (m_callbackParameters.Count > 0 ? " " + string.Join(",", m_callbackParameters) : string.Empty);
        }
    }

    public static class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            // Unlike the SDK, which queues the event, revenue and callback parameters included,
            // for sending to Adjust, this only logs it.
            Debug.Log("[Adjust] event " + adjustEvent);
        }
    }
}
