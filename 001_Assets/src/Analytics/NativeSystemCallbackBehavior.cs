using UnityEngine;
using Cyletix;
using Cyletix.NxUnityBridge;
using Cyletix.JSON;

public class NativeSystemCallbackBehavior : NativeSystemCallback {

    private string key;
    private NativeSystemAccess nativeSystemInstance;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);

        string key_zone = "dev";

        if(Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXEditor
           && Debug.isDebugBuild == false)
            key_zone = "prod";

        //Resources폴더로부터 Json방식 파일을 읽어옵니다.
        TextAsset asset = Resources.Load("settings") as TextAsset;

        //asset.text을 통해 해당 파일의 내용을 문자열로 읽어옵니다.
        JSONObject jsonObj = new JSONObject(asset.text);

        //getString을 통해 api_key 정보를 읽어옵니다.
        key = jsonObj.getString("api_key");

        //다음은 사용할 플랫폼 별 필수 호출 함수입니다.
#if UNITY_ANDROID
        //currentActivity 를 획득합니다.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        //UnityCommunicator를 읽어옵니다.
        var helper = new AndroidJavaClass("com.nexonm.bridge.UnityCommunicator");

        //SDK 초기화를 진행합니다.
        helper.CallStatic("initSDK", activity, new AndroidJavaObject("java.lang.String", key),
                                    new AndroidJavaObject("java.lang.String",key_zone));
#endif
        //SDK 인스턴스를 생성합니다.
        nativeSystemInstance = NativeSystemAccess.Instance;

        //네이티브 콜백을 받을 인스턴스를 등록합니다.
        NativeSystemAccess.setCallBack(this);

        //NxSignal 인스턴스를 초기화합니다.
        NxSignal nxSignal = NxSignal.Instance;
    }

    public override void nativeCallBack(string msg)
    {
        /**
         * 네이티브에 의해 콜백이 온 경우 수행되는 함수입니다.
         * 전달 받은 Json 형태 문자열을 파싱하여 각 파라미터에 해당하는 동작을 수행합니다
         */
        nativeSystemInstance.recivedMessageFromNative(msg);
    }

    void Update()
    {
        NxSignal.Instance.hasInternet(Application.internetReachability != NetworkReachability.NotReachable);
    }
}
