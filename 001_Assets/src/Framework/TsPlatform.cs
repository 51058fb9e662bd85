using UnityEngine;

/////////////////////////////////////////////////////////////////////////// class : TsPlatform
public static class TsPlatform
{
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

    public static void FileLog(string str)
    {
        TsLog.Log(str);
    }
}
