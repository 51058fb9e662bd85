/*
 * Drives analytics funnels from a PlayMaker state: each entry fires a start, step or end call with
 * a numeric id, then leaves a breadcrumb naming the current module and state. Funnel ids sit on a
 * static stack shared by every instance, so a START in one state is matched by an END in a later
 * one. The latest START id is also written to PlayerPrefs, so END and STEP can recover it when the
 * stack is empty. Entering through the "Begin Module" transition finishes without firing anything.
 */
namespace Dalvovio.Ftue.Actions
{
    using FtueSystem;
    using UnityEngine;
    using System.Collections.Generic;
    using System;

    [HutongGames.PlayMaker.ActionCategory("DalvovioFunctions")]
    [HutongGames.PlayMaker.Tooltip("Starts an analytic event")]
    public class AnalyticEvent : HutongGames.PlayMaker.FsmStateAction
    {
        /// <summary>
        /// PlayerPrefs key that holds the most recent START id as a decimal string.
        /// </summary>
        const string m_ftue_id = "FTUE_ANALYTICS_ID";

        public enum FUNNEL_TYPE
        {
            START = 0,
            END,
            STEP
        }

        public FUNNEL_TYPE m_funnel = FUNNEL_TYPE.STEP;
        public string m_str = string.Empty;

        /// <summary>
        /// Shared by all instances and kept across state changes: START pushes, END pops and STEP
        /// reads the top.
        /// </summary>
        static Stack<long> s_ids = new Stack<long>();

        public override void Reset()
        {
            base.Reset();
            m_funnel = FUNNEL_TYPE.START;
            m_str = string.Empty;
        }

        public override void OnEnter()
        {
            // Returning here skips both the funnel call and the breadcrumb when the state is
            // entered through that event.
            if ("Begin Module" == Fsm.LastTransition.EventName)
            {
                Finish();
                return;
            }
            
            base.OnEnter();

            Fire();

            MarkBreadcrumb();

            Finish();
        }

        public void Fire()
        {
            switch (m_funnel)
            {
                // we push id value to stack now with this on start we assume properly close funnel all the time
                case FUNNEL_TYPE.START:
                    { 
                        // The current time serves as the id, and a later END pops this same value.
                        long id =  PROTOCOL.PublicMethod.GetCurTime();
                        s_ids.Push(id);
                        Analytics.Instance.StartFunnel(m_str, id);

                        // save to player's preferences. this is needed in case of losing top item on stack and play again
                        PlayerPrefs.SetString(m_ftue_id, id.ToString());
                    }
                    break;

                case FUNNEL_TYPE.END:
                    {
                        long id = 0;

                        //this is only to assure that everything funnel open would be closed
                        if (s_ids.Count == 0)
                        {
                            // PlayerPrefs.GetString returns an empty string for a missing key,
                            // which is the case logged below.
                            string savedId = PlayerPrefs.GetString(m_ftue_id);
                            if (savedId == string.Empty)
                            {
                                Debug.LogError("Mismatch analytic event in ftue... No id to pop.");
                                break;
                            }

                            // Convert.ToInt64 throws if the stored text is not a valid integer.
                            s_ids.Push(Convert.ToInt64(savedId));
                        }

                        id = s_ids.Pop();
                        Analytics.Instance.CloseFunnel(m_str, id);
                    }
                    break;

                case FUNNEL_TYPE.STEP:
                    {
                        long id = 0;

                        // STEP reads the id from PlayerPrefs each time rather than from the stack,
                        // then pushes it so that Peek returns it.
                        string savedId = PlayerPrefs.GetString(m_ftue_id);
                        if(savedId == string.Empty)
                        {
                            Debug.LogError("Mismatch analytic event in ftue... No id to peek.");
                            break;
                        }
                        s_ids.Push(Convert.ToInt64(savedId));

                        id = s_ids.Peek();
                        Analytics.Instance.SendFunnelStep(m_str, id);
                    }
                    break;
            }
        }

        public void MarkBreadcrumb()
        {
            // Example: module "Intro" in state "Shop" gives Ftue Module: "Intro" State: "Shop".
            string breadcrums = "Ftue Module: \"" + Manager.Instance.GetCurrentModuleName() + "\" State: \"" + Fsm.ActiveStateName + "\"";

            Crittercism.LeaveBreadcrumb(breadcrums);
        }
    }
}
