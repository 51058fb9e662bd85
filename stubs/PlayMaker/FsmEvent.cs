// Stand-in for PlayMaker (HutongGames.PlayMaker.FsmEvent): named events, one shared instance per name.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        private static readonly Dictionary<string, FsmEvent> s_events = new Dictionary<string, FsmEvent>();

        private readonly string m_name;

        private FsmEvent(string name)
        {
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
        }

        public static FsmEvent Finished
        {
            get { return GetFsmEvent("FINISHED"); }
        }

        public static FsmEvent GetFsmEvent(string name)
        {
            lock (s_events)
            {
                FsmEvent fsmEvent;
                if (!s_events.TryGetValue(name, out fsmEvent))
                {
                    fsmEvent = new FsmEvent(name);
                    s_events.Add(name, fsmEvent);
                }
                return fsmEvent;
            }
        }

        public static bool IsNullOrEmpty(FsmEvent fsmEvent)
        {
            return fsmEvent == null || string.IsNullOrEmpty(fsmEvent.m_name);
        }

        public override string ToString()
        {
            return m_name;
        }
    }
}
