using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Teldetec.Framework.Stage;

/////////////////////////////////////////////////////////////////////////// class : NmMainFrameWork
// The frame of the running game: pumps the network, the stages, the session upkeep, the quest timers and the tooltips
// each frame, downloads the login's files and shows the network popups.
public class NmMainFrameWork : MonoBehaviour
{
    public delegate void CallBack(byte[] bytes);

    public static NmMainFrameWork m_instance = null;

    // Time.time when the application last got the focus back
    public static float hasFocusTime = -100f;

    // cheats: the frame rate once a second, the files of the downloadable content as they come
    public static bool showFPS = false;
    public static bool m_showFilesBeingDownloaded = false;

    float m_fFPSTime = 0f;
    int m_nFPSFrames = 0;

    // less than 1 GB for the game
    public static bool LowMemoryDevice = false;

    static bool s_useS3Logs = false;
    static readonly HttpClient s_http = new HttpClient();

    // work finished on other threads, whose callback runs on the main thread
    List<KeyValuePair<Task, Action>> m_pending = new List<KeyValuePair<Task, Action>>();

    // the battery saver (the "SavePower" pref) halves the frame rate
    public static void ApplySmartFPS()
    {
        Application.targetFrameRate = PlayerPrefs.GetInt("SavePower", 0) == 1 ? 30 : 60;
    }

    void Awake()
    {
        m_instance = this;
        PROTOCOL.BaseNet_Login.GetInstance().m_kOnLost = NrTSingleton<NkAutoRelogin>.Instance.OnConnectionLost;

        long memory = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
        LowMemoryDevice = memory > 0 && memory < 1024L * 1024L * 1024L;
    }

    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            hasFocusTime = Time.time;
        }
    }

    void Update()
    {
        for (int i = 0; i < m_pending.Count; i++)
        {
            if (m_pending[i].Key.IsCompleted)
            {
                Action callback = m_pending[i].Value;
                m_pending.RemoveAt(i);
                i--;
                callback();
            }
        }

        if (showFPS)
        {
            m_nFPSFrames++;
            if (Time.realtimeSinceStartup - m_fFPSTime >= 1f)
            {
                TsLog.Log("FPS: " + (m_nFPSFrames / (Time.realtimeSinceStartup - m_fFPSTime)).ToString("0.0"));
                m_fFPSTime = Time.realtimeSinceStartup;
                m_nFPSFrames = 0;
            }
        }

        PROTOCOL.NetReceiver.Update();
        NrTSingleton<NkAutoRelogin>.Instance.Update();
        StageSystem.Update();
        NrTSingleton<QuestSystem.QuestSystemManager>.Instance.UpdateQuests();
        QuestSystem.Quest.UpdateAllTimerTexts();
        NrTSingleton<TooltipManager>.Instance.Update();
    }

    void RunOnMainThread<T>(Task<T> task, Action<T> callback, T failed)
    {
        m_pending.Add(new KeyValuePair<Task, Action>(task, () => callback(task.Status == TaskStatus.RanToCompletion ? task.Result : failed)));
    }

    public static string GetPrettyName(MethodBase method)
    {
        return method.DeclaringType.Name + "." + method.Name;
    }

    public static void SetUseS3Logs(bool useS3Logs)
    {
        s_useS3Logs = useS3Logs;
    }

    // The file of the url is read from the download base of the settings; a missing file gives no bytes.
    public void DownloadFileFromS3(string url, CallBack callback)
    {
        RunOnMainThread(Download(PROTOCOL.NetSettings.MapUrl(url)), (bytes) => callback(bytes), new byte[0]);
    }

    static async Task<byte[]> Download(string url)
    {
        HttpResponseMessage response = await s_http.GetAsync(url).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            return new byte[0];
        }
        return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
    }

    // whether the login server answers at all
    public void CheckNetwork(Action<bool> callback)
    {
        PROTOCOL.NetSettings.Load();
        RunOnMainThread(CanConnect(PROTOCOL.NetSettings.LoginHost, PROTOCOL.NetSettings.LoginPort), callback, false);
    }

    // whether the login host has an IPv4 address (a NAT64-only network has none)
    public void CheckNetworkIPv4(Action<bool> callback)
    {
        PROTOCOL.NetSettings.Load();
        RunOnMainThread(HasIPv4(PROTOCOL.NetSettings.LoginHost), callback, false);
    }

    static async Task<bool> CanConnect(string host, int port)
    {
        using (TcpClient client = new TcpClient())
        {
            Task connect = client.ConnectAsync(host, port);
            if (await Task.WhenAny(connect, Task.Delay(3000)).ConfigureAwait(false) != connect || connect.IsFaulted)
            {
                return false;
            }
            return client.Connected;
        }
    }

    static async Task<bool> HasIPv4(string host)
    {
        IPAddress[] addresses = await Dns.GetHostAddressesAsync(host).ConfigureAwait(false);
        return Array.Exists(addresses, (address) => address.AddressFamily == AddressFamily.InterNetwork);
    }

    // The log of a failed login goes with the error code when the S3 log flag is set.
    public void UploadLog(int errorCode = 0)
    {
        if (s_useS3Logs)
        {
            TsLog.LogWarning("UploadLog errorCode = " + errorCode);
        }
    }

    public void ShowBlacklistDialogue()
    {
        ShowNetworkMessageBox("SetBlacklist");
    }

    public void ShowDisconnectedDialogue(bool bLowMemory)
    {
        if (bLowMemory)
        {
            ShowNetworkMessageBox("SetLowMemory");
        }
        else
        {
            ShowDisconnectedDialogue(false, false, false, string.Empty);
        }
    }

    public void ShowDisconnectedDialogue(bool bBanned, bool bMaintenance, bool bUpdate, string strMessage)
    {
        TsLog.LogWarning("Disconnected: banned=" + bBanned + " maintenance=" + bMaintenance + " update=" + bUpdate + " " + strMessage);

        NrTSingleton<NkAutoRelogin>.Instance.SetActivity(false);
        NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(G_ID_UGUI.RECONNECTING_DLG);

        if (bBanned)
        {
            ShowNetworkMessageBox("SetBanned");
        }
        else if (bMaintenance)
        {
            ShowNetworkMessageBox("SetMaintenance", strMessage);
        }
        else if (bUpdate)
        {
            ShowNetworkMessageBox("SetUpdate");
        }
        else
        {
            ShowNetworkMessageBox("SetDisconnect");
        }
    }

    // Opens the network popup and calls its setter; the setters are found by name as the popup's class is (FormFactory).
    static void ShowNetworkMessageBox(string setter, params object[] args)
    {
        Form_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MESSAGEBOX_NETWORK_DLG);
        if (null == dlg)
        {
            TsLog.LogError("No network popup for " + setter);
            return;
        }
        dlg.GetType().GetMethod(setter).Invoke(dlg, args);
    }
}
