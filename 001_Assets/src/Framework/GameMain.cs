using System.Collections;
using UnityEngine;
using GameMessage;

/////////////////////////////////////////////////////////////////////////// class : GameMain
// The start of the program: creates the managers, registers the messages and opens the login form.
public class GameMain : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // the analytics SDK's bridge: a component of the start scene in Unity
        gameObject.AddComponent<NativeSystemCallbackBehavior>();
        // the UI's input goes through the tutorial's input lock: a component of the start scene's canvas in Unity
        DalvovioUtility.ExclusiveGraphicRaycaster.AddTo(GameObject.Find("UGUI Canvas"));

        MsgHandler.Register("CreateForm_UGUI", new System.Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
        MsgHandler.Register("IsNPCTalkState", new System.Func<bool>(IsNPCTalkState));
        MsgHandler.Register("PortraitFileName", new System.Func<int, int, string>(UIImageBundleManager.PortraitFileName));
        GameMessage.Private.FacadeHandler.Register();

        NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
        gameObject.AddComponent<NmMainFrameWork>();
        NrTSingleton<FormsManager_UGUI>.Instance.Initialize();
        PROTOCOL.NrReceiveGame.RegisterReceivePacketFunction();
        PROTOCOL.NetReceiver.SetReceiveFunction(PROTOCOL.NrReceiveGame.Receive_GamePacket);
    }

    void Start()
    {
        NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MOBILE_LOGIN_DLG);
        StartCoroutine(LoadQuestSystemInfo());
    }

    // the quest definitions, from the file the quest system names
    IEnumerator LoadQuestSystemInfo()
    {
        QuestSystem.QuestSystemManager quests = NrTSingleton<QuestSystem.QuestSystemManager>.Instance;
        WWW www = new WWW(quests.GetLocalFilePath());
        yield return www;
        quests.InitQuestSystemInfo(www);
    }

    void Update()
    {
        NrTSingleton<FormsManager_UGUI>.Instance.Update();
    }

    void LateUpdate()
    {
        NrTSingleton<FormsManager_UGUI>.Instance.LateUpdate();
    }

    static bool IsNPCTalkState()
    {
        return false;
    }
}
