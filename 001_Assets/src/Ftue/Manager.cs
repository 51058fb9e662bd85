using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace FtueSystem
{
    /////////////////////////////////////////////////////////////////////////// class : Manager
    // The tutorial (FTUE) modules: the saved state of each module as the server sent it (GS_FTUE_GET_MODULES_ACK),
    // the module being run, and the pause the territory map sets while a building animates.
    public class Manager : NrTSingleton<Manager>
    {
        public class PauseChangeEvent : UnityEvent<bool> { }

        public class ModuleCompletedEvent : UnityEvent<string> { }

        // fired when the server's module states are in
        public UnityEvent m_onModulesLoaded = new UnityEvent();

        // fired with the new value when the pause changes
        public PauseChangeEvent m_onManagerPauseChange = new PauseChangeEvent();

        // fired with the module name when the current module is completed
        public ModuleCompletedEvent m_onModuleCompletedEvent = new ModuleCompletedEvent();

        // module name -> the last state saved for it
        Dictionary<string, string> m_moduleStates = new Dictionary<string, string>();

        string m_currentModule = null;
        bool m_inModule = false;
        bool m_paused = false;

        //=============================================================================================================
        private Manager()
        {
        }

        //=============================================================================================================
        // back to the start: no module states, no module, not paused (on disconnect)
        public void Reset()
        {
            ClearModuleProgress();
            SetCurrentModule(null);
            m_paused = false;
        }

        //=============================================================================================================
        // asks the server for the saved module states; the answer is GS_FTUE_GET_MODULES_ACK
        public void RequestLoadModules()
        {
            ManagerRequests.SendLoadModules();
        }

        public void ClearModuleProgress()
        {
            m_moduleStates.Clear();
        }

        public void SetModuleState(string moduleName, string stateName)
        {
            if (string.IsNullOrEmpty(moduleName))
            {
                return;
            }
            m_moduleStates[moduleName] = stateName;
        }

        //=============================================================================================================
        // the module being run: null when the cycler is choosing one
        public void SetCurrentModule(string moduleName, bool started = false)
        {
            m_currentModule = moduleName;
            m_inModule = started && null != moduleName;
        }

        public bool InModule()
        {
            return m_inModule;
        }

        public string GetCurrentModuleName()
        {
            return null == m_currentModule ? string.Empty : m_currentModule;
        }

        // the state saved for the current module, or "" when it has none
        public string GetCurrentModuleState()
        {
            string stateName;
            if (null == m_currentModule || !m_moduleStates.TryGetValue(m_currentModule, out stateName))
            {
                return string.Empty;
            }
            return stateName;
        }

        // true when the current module was saved before: it resumes at the saved state
        public bool HasStartedCurrentModule()
        {
            return null != m_currentModule && m_moduleStates.ContainsKey(m_currentModule);
        }

        // keeps the state as the current module's checkpoint and saves it on the server
        public void SaveCurrentModule(string stateName)
        {
            if (null == m_currentModule)
            {
                Debug.LogWarning("FtueSystem.Manager: saving state \"" + stateName + "\" outside a module");
                return;
            }
            m_moduleStates[m_currentModule] = stateName;
            ManagerRequests.SendSaveModule(m_currentModule, stateName);
        }

        public void SetCurrentModuleCompleted()
        {
            if (null == m_currentModule)
            {
                return;
            }
            m_inModule = false;
            m_onModuleCompletedEvent.Invoke(m_currentModule);
        }

        //=============================================================================================================
        public bool IsPaused()
        {
            return m_paused;
        }

        public void SetPaused(bool paused)
        {
            if (m_paused == paused)
            {
                return;
            }
            m_paused = paused;
            m_onManagerPauseChange.Invoke(paused);
        }
    }
}
