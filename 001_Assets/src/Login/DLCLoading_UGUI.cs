/*
 * Shows a download progress screen. SetFilesToDownload hands the file list to ExternalStorageMap.
 * Its progress callback drives the slider and percentage text, and its done callback closes the
 * form. Closing the form then runs the caller's callback from OnClose.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalvovio;

public class DLCLoading_UGUI : Form_UGUI
{
    DLCLoading_Controls m_Controls;
    List<string> m_filesToDownload = new List<string>();

    public delegate void DoneLoadingCallback();
    DoneLoadingCallback m_doneLoadingCallback;

    /// <summary>
    /// The panel's root must carry a DLCLoading_Controls component, because every later method
    /// reads through m_Controls.
    /// </summary>
    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Downloading_Assets", FormLayer_UGUI.MAIN);

        m_Controls = Panel.GetComponent<DLCLoading_Controls>();
    }

    public override void SetComponent()
    {
        m_Controls.m_txtLoadingLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203076");
        m_Controls.m_txtLoadingPercentage.text = "0%";

        // The slider runs from 0 to 1, matching the fraction passed to UpdateCallback.
        m_Controls.m_sliderLoading.maxValue = 1.0f;
        m_Controls.m_sliderLoading.minValue = 0.0f;
        m_Controls.m_sliderLoading.value = 0.0f;
    }

    public void SetFilesToDownload(List<string> filesToDownload, DoneLoadingCallback callback, ExternalStorageMapDLCBlockCallback DLCBlockageCallback)
    {
        m_filesToDownload = filesToDownload;
        m_doneLoadingCallback = callback;

        ExternalStorageMap.DownloadFilesAndTriggerCallback(m_filesToDownload, DoneCallback, UpdateCallback, DLCBlockageCallback);
    }
    
    public void UpdateCallback(float percentageCompleted)
    {
        m_Controls.m_sliderLoading.value = percentageCompleted;

        // The fraction is scaled to percent, so 0.25 shows as 25%.
        m_Controls.m_txtLoadingPercentage.text = (percentageCompleted * 100.0f).ToString() + "%"; 
    }

    public void DLCBlockageCallback(string fileName)
    {
        NrTSingleton<Analytics>.Instance.SendDLCBlockMessage(fileName);
    }

    public void DoneCallback()
    {
        Close();
    }

    public override void OnClose()
    {
        // Runs on every close, so SetFilesToDownload must have stored a callback before the form
        // closes.
        m_doneLoadingCallback();
    }
}
