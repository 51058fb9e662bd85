using UnityEngine;

/////////////////////////////////////////////////////////////////////////// class : TsPlatform
public static class TsPlatform
{
    static TsPlatformOperator s_operator = new TsPlatformOperator();

    // the services of the device's platform
    public static TsPlatformOperator Operator
    {
        get { return s_operator; }
    }

    public static bool IsEditor
    {
        get { return Application.isEditor; }
    }

    public static bool IsAndroid
    {
        get { return Application.platform == RuntimePlatform.Android; }
    }

    public static bool IsIPhone
    {
        get { return Application.platform == RuntimePlatform.IPhonePlayer; }
    }

    public static bool IsMobile
    {
        get { return IsAndroid || IsIPhone; }
    }

    public static bool IsWeb
    {
        get { return Application.platform == RuntimePlatform.WebGLPlayer; }
    }

    // a line of the device's log file (kept in the persistent data folder)
    public static void FileLog(string str)
    {
        TsLog.Log(str);
        System.IO.File.AppendAllText(System.IO.Path.Combine(Application.persistentDataPath, "FileLog.txt"), System.DateTime.Now.ToString("u") + " " + str + "\n");
    }
}

/////////////////////////////////////////////////////////////////////////// class : TsPlatformOperator
public class TsPlatformOperator
{
    // asked once a login went through; the device's push service answers with the token later
    public bool m_bPushTokenRequested = false;

    public void RegisterPushToken()
    {
        m_bPushTokenRequested = true;
        TsLog.Log("RegisterPushToken");
    }
}
