using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Teldetec.Framework.Stage
{
    /////////////////////////////////////////////////////////////////////////// class : Scene
    // The scene the game is in.
    public static class Scene
    {
        public enum Type
        {
            LOGIN,
            WORLD_SELECT,
            PREPARE_GAME,
            TERRITORY,
            TERRITORY_VIEW = TERRITORY,
            BASE,
            BARRACK,
            MYROOM,
            BARONNODE,
            BATTLE,
            INFINITY_BATTLE,
            INFINITY_BATTLE_READY,
            WAIT_TO_BASERAID,
            SCROLL_EDITOR,
        }

        static Type s_curScene = Type.LOGIN;

        public static Type CurScene
        {
            get { return s_curScene; }
        }

        public static bool IsCurScene(Type type)
        {
            return s_curScene == type;
        }

        public static void ChangeSceneType(Type type)
        {
            s_curScene = type;
            global::Main.s_sceneChangeEvent.Invoke(type);
        }
    }

    /////////////////////////////////////////////////////////////////////////// class : AStage
    // One stage of the game: entered and left by the StageSystem; its tasks run a step each frame, the serial ones
    // one after the other, the parallel ones side by side.
    public abstract class AStage
    {
        List<IEnumerator> m_serialTasks = new List<IEnumerator>();
        List<IEnumerator> m_parallelTasks = new List<IEnumerator>();

        public abstract Scene.Type SceneType();

        public virtual void OnPrepareSceneChange()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        // a message of the packet handlers to the current stage; false if the stage does not take it
        public virtual bool HandleMessage(string strMessage, object[] args)
        {
            return false;
        }

        // each frame once the serial tasks are done
        protected virtual void OnUpdateAfterStagePrework()
        {
        }

        protected void StartTaskSerial(IEnumerator task)
        {
            m_serialTasks.Add(task);
        }

        protected void StartTaskPararell(IEnumerator task)
        {
            m_parallelTasks.Add(task);
        }

        protected void ResetCoTasks()
        {
            m_serialTasks.Clear();
            m_parallelTasks.Clear();
        }

        public void Update()
        {
            if (m_serialTasks.Count > 0)
            {
                if (!m_serialTasks[0].MoveNext())
                {
                    m_serialTasks.RemoveAt(0);
                }
            }

            foreach (IEnumerator task in m_parallelTasks.ToArray())
            {
                if (!task.MoveNext())
                {
                    m_parallelTasks.Remove(task);
                }
            }

            if (m_serialTasks.Count == 0)
            {
                OnUpdateAfterStagePrework();
            }
        }
    }

    /////////////////////////////////////////////////////////////////////////// class : StageSystem
    // The current stage. A move is done on the next frame: the old stage is left, the new one prepared and entered.
    public static class StageSystem
    {
        // the stage class of each scene (found by name, as the stages come into the build)
        static readonly Dictionary<Scene.Type, string> s_stageClasses = new Dictionary<Scene.Type, string>()
        {
            { Scene.Type.WORLD_SELECT, "StageWorldSelect" },
            { Scene.Type.PREPARE_GAME, "StagePrepareGame" },
            { Scene.Type.TERRITORY, "Stage_Territory" },
            { Scene.Type.WAIT_TO_BASERAID, "StageWaitGoToBaseRaid" },
        };

        static AStage s_currentStage = null;
        static bool s_bReserved = false;
        static Scene.Type s_reservedScene;

        public static AStage CurrentStage
        {
            get { return s_currentStage; }
        }

        public static void MoveStage(Scene.Type type)
        {
            s_bReserved = true;
            s_reservedScene = type;
        }

        // changes the stage at once (no stage class: only the scene type changes)
        public static void SetStage(Scene.Type type)
        {
            s_bReserved = false;
            if (null != s_currentStage)
            {
                s_currentStage.OnExit();
                s_currentStage = null;
            }

            AStage stage = CreateStage(type);
            if (null == stage)
            {
                Scene.ChangeSceneType(type);
                return;
            }

            s_currentStage = stage;
            stage.OnPrepareSceneChange();
            stage.OnEnter();
        }

        public static bool CurrentStageHandleMessage(string strMessage, params object[] args)
        {
            if (null == s_currentStage)
            {
                return false;
            }
            return s_currentStage.HandleMessage(strMessage, args);
        }

        public static void Update()
        {
            if (s_bReserved)
            {
                SetStage(s_reservedScene);
            }

            if (null != s_currentStage)
            {
                s_currentStage.Update();
            }
        }

        static AStage CreateStage(Scene.Type type)
        {
            string className;
            if (!s_stageClasses.TryGetValue(type, out className))
            {
                return null;
            }

            System.Type stageType = typeof(AStage).Assembly.GetType(className);
            if (null == stageType)
            {
                TsLog.LogWarning("StageSystem: stage class not built: " + className);
                return null;
            }
            return (AStage)Activator.CreateInstance(stageType, true);
        }
    }
}
