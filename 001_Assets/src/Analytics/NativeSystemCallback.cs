using UnityEngine;

/// <summary>
/// The base nativeCallBack ignores every message, so a subclass must override it to act on native
/// callbacks.
/// </summary>
public class NativeSystemCallback:MonoBehaviour
{
    /**
     * 네이티브로부터 콜백을 받기 위해 사용자가 정의해야 하는 Base Class입니다.
     * MonoBehavior 를 상속받기 때문에 Component을 가진 GameObject에 추가해야 동작합니다.
     * 반드시 이 클래스를 상속받은 하위 클래스를 만들어야 합니다.
     * 초기화 과정 NativeSystemAccess.setCallBack(MonoBehavior getCallback())로 셋팅해주어야 합니다
     */
    public virtual void nativeCallBack(string msg)
    {
        /**
         * 네이티브에 의해 콜백이 온 경우 수행되는 함수입니다.
         * 전달 받은 Json 형태 문자열을 파싱하여 각 파라미터에 해당하는 동작을 수행합니다
         * 구체화(Override)하여 사용합니다
         */
    }

}
