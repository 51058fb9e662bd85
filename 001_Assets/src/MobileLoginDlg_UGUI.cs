/*
 * Runs the login dialog. It binds its controls by child name, and in the editor the login button
 * opens server selection instead of logging in. A device login first checks the blacklist, then
 * downloads a logging flag and a maintenance file from S3. An empty maintenance file lets login go
 * on: with a non-empty UUID, a version JSON is downloaded and the entry keyed by the bundled
 * version data picks the login server address and port before the login request is sent. Non-empty
 * maintenance content is shown in the disconnect dialog instead.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using UnityEngine.UI;
using GameMessage;
using SimpleJSON;
using Dalvovio;

using Debug=UnityEngine.Debug;

public class MobileLoginDlg_UGUI : Form_UGUI
{
  //Servers are taken directly from "version.txt"
  InputField inputFieldUUID;
  Button buttonLogin;

  GameObject connectingObj;
  GameObject uuidObj;

  public override void InitializeComponent()
  {
    InstantiatePanel("Mobile/DLG_UGUI/MOBILELOGIN_DLG", FormLayer_UGUI.MAIN);
  }

  /// <summary>
  /// Children are matched by exact name, inactive ones included. If inputFieldUUID or buttonLogin
  /// is missing, the lines after the loop will throw.
  /// </summary>
  public override void SetComponent()
  {
    Transform[] transfChildren = Panel.GetComponentsInChildren<Transform>(true);

    foreach(Transform transfChild in transfChildren) {
      switch(transfChild.name) {
        case "inputFieldUUID":
          inputFieldUUID = transfChild.GetComponent<InputField>();
          break;
        case "buttonLogin":
          buttonLogin = transfChild.GetComponent<Button>();
          break;
        case "BGPanel":
          uuidObj = transfChild.gameObject;
          break;
        case "connecting":
          connectingObj = transfChild.gameObject;
          break;
      }
    }

    inputFieldUUID.inputType = InputField.InputType.Standard;
    buttonLogin.onClick.AddListener(LoginButton_Click);
  }

  void LoginButton_Click() {
    if (TsPlatform.IsEditor) {
			Hide();
			NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SERVER_SELECT_DLG).Show();
		} else {
			Login();
		}
  }

  private void LoginAgain(object obj)
  {
    ((MobileLoginDlg_UGUI)obj).Login();
  }

  /// <summary>
  /// The view switches to connecting before any check runs, and each outcome below either hides the
  /// dialog or restores the input view.
  /// </summary>
  public void Login() 
  {
    Crittercism.SetUsername(GetUUID());
    Crittercism.LeaveBreadcrumb(NmMainFrameWork.GetPrettyName(System.Reflection.MethodBase.GetCurrentMethod()));

    uuidObj.SetActive(false);
    connectingObj.SetActive(true);

    if (ExternalStorageMap.IsBlacklisted())
    {
      NmMainFrameWork.m_instance.ShowBlacklistDialogue();
      Hide();
      return;
    }

    // Get S3 Logging flag
    DownloadFileFromS3(
      "https://s3.dualstack.us-west-2.amazonaws.com/soc.maintenance/s3logging.txt",

      (bytes) =>
      {
        // An empty download turns S3 logging off, and any content turns it on. This request is not
        // ordered against the maintenance check.
        bool s3Logging = true;
        if (bytes.Length == 0)
        {
          s3Logging = false;
        }
        NmMainFrameWork.SetUseS3Logs(s3Logging);
      }
    );

    // Check if server is under maintenance
    DownloadFileFromS3(
      "https://s3.dualstack.us-west-2.amazonaws.com/soc.maintenance/maintenance.txt",

      (bytes) =>
      {
        // An empty maintenance file means the servers are open.
        if (bytes.Length == 0)
        {
          if (!string.IsNullOrEmpty(GetUUID()))
          {
            Crittercism.LeaveBreadcrumb("Normal Login");
            // These are defaults. The IP and login port are replaced from the version entry, while
            // the world port stays "4001".
            string LoginIP = "login.game.example";
            int LoginPORT = 6000;
            string WorldServerIP = LoginIP;
            string WorldServerPort = "4001";

            // Look for the server version to check here for dev or live and pull the corresponding IP address from there
            DownloadFileFromS3(
              "https://s3.dualstack.us-west-2.amazonaws.com/soc.maintenance/version.txt",

              (versionBytes) => {
                if (versionBytes.Length == 0) {
                  NmMainFrameWork.m_instance.ShowDisconnectedDialogue(false,false,false,string.Empty);
                  TsLog.LogError("Failed to download version.txt!");
                }else {
                  System.IO.StreamReader versionStream = new System.IO.StreamReader(new System.IO.MemoryStream(versionBytes));
                  string versionStr = versionStream.ReadToEnd();
                  JSONNode versionNode = JSON.Parse(versionStr);

                  TextAsset versionData = Resources.Load("Common/versiondata") as TextAsset;
                  Debug.LogError("VERSION DATA: " + versionData.text);
                  Debug.LogError("VERSION JSON: " + versionNode);
                  // The lookup key is the exact text of the bundled versiondata resource. For
                  // example, text "1.0" selects {"1.0":{"ip":…,"port":6000}}, and a missing entry
                  // ends in the disconnect dialog.
                  if (versionNode[versionData.text] != null && versionNode[versionData.text] != string.Empty) {
                    LoginIP = (string)versionNode[versionData.text]["ip"];
                    WorldServerIP = LoginIP;
                    LoginPORT = versionNode[versionData.text]["port"].AsInt;
                    
                    PROTOCOL.BaseNet_Login.GetInstance().SetServerIPandPort(LoginIP, LoginPORT);
                    NrTSingleton<NrMainSystem>.Instance.m_strWorldServerIP = WorldServerIP;
                    NrTSingleton<NrMainSystem>.Instance.m_strWorldServerPort = WorldServerPort;
                    GameMessage.MsgHandler.Handle("Save_LOGIN_USER_REQ", GetUUID());
                  }else {
                    NmMainFrameWork.m_instance.ShowDisconnectedDialogue(false,false,false,string.Empty);
                    Hide();
                    TsLog.LogError("Failed to parse version.txt!");
                  }
                }
              }
            );
          }
          else
          {
            // With an empty UUID, the input view is restored before the exception is thrown.
            uuidObj.SetActive(true);
            connectingObj.SetActive(false);
            throw new Exception("Invalid UUID");
          }
          return;
        }
        // Prepare and display message for users.
        // StreamReader is messed up if the Maintenance.txt is not empty, so we don't use StreamReader at all if there is something in the file
        // (because having "content" in the file means the game is in maintenance mode and people should not break into the game during maintenance mode)
        else // There is content in Maintenance.txt, meaning the game is in maintenance mode.
        {
          // The maintenance text is passed to the disconnect dialog as its message.
          System.IO.StreamReader maintenanceStream = new System.IO.StreamReader( new System.IO.MemoryStream(bytes) );
          string maintenanceStr = maintenanceStream.ReadToEnd();

          NmMainFrameWork.m_instance.ShowDisconnectedDialogue(false, true, false, maintenanceStr);
          Hide();
        }
      }
    );
  }

  public void SetUUID(string uuid) {
    inputFieldUUID.text = uuid;
  }

  public string GetUUID() {
    // Trimmed, so a UUID made only of whitespace counts as empty in Login.
    return inputFieldUUID.text.Trim();
  }

  //----------------------------------------------------------------------------------------------------
  public void DownloadFileFromS3(string url, NmMainFrameWork.CallBack callback)
  {
    NmMainFrameWork.m_instance.DownloadFileFromS3(url, callback);
  }
}
