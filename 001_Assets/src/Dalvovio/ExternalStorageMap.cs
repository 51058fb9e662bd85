using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Dalvovio
{
    public delegate void ExternalStorageMapDLCBlockCallback(string fileName);

    /////////////////////////////////////////////////////////////////////////// class : ExternalStorageMap
    // The downloadable content kept on the device's storage: downloaded from the "dlc/" folder of the download base.
    public static class ExternalStorageMap
    {
        public const string DLC_FOLDER = "dlc/";

        public static string StorageRoot
        {
            get { return Path.Combine(Application.persistentDataPath, "external"); }
        }

        // devices that cannot keep the downloaded content: one device model a line
        public static bool IsBlacklisted()
        {
            TextAsset blacklist = Resources.Load("Common/device_blacklist") as TextAsset;
            if (null == blacklist)
            {
                return false;
            }

            foreach (string line in blacklist.text.Split('\n'))
            {
                if (line.Trim().Length > 0 && string.Equals(line.Trim(), SystemInfo.deviceModel, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        // A data file of the game, downloaded to the device, shipped in the streaming assets or still to download: false
        // when the device cannot keep downloads and it is not shipped. When downloaded the path becomes its full file://
        // URL, otherwise it stays relative, to be read from the protocol root; storageRoot gets the device's storage folder.
        public static bool GetExternalStoragePath(ref string relativePath, ref string storageRoot)
        {
            storageRoot = StorageRoot;
            if (!IsBlacklisted() && FileIsDownloaded(relativePath))
            {
                relativePath = new Uri(Path.Combine(StorageRoot, relativePath)).AbsoluteUri;
                return true;
            }
            return !IsBlacklisted() || File.Exists(Path.Combine(Application.streamingAssetsPath, relativePath));
        }

        // fileName: relative to the storage, or the file:// URL GetExternalStoragePath made of it
        public static bool FileIsDownloaded(string fileName)
        {
            if (fileName.Contains("://"))
            {
                return File.Exists(new Uri(fileName).LocalPath);
            }
            return File.Exists(Path.Combine(StorageRoot, fileName));
        }

        // Downloads the files one after the other (those on the device already count as done); update gets the part
        // done (0..1), block the name of a file the server does not give; done comes after the last one.
        public static void DownloadFilesAndTriggerCallback(List<string> files, Action done, Action<float> update, ExternalStorageMapDLCBlockCallback block)
        {
            DownloadNext(new List<string>(files), 0, done, update, block);
        }

        static void DownloadNext(List<string> files, int index, Action done, Action<float> update, ExternalStorageMapDLCBlockCallback block)
        {
            while (index < files.Count && FileIsDownloaded(files[index]))
            {
                index++;
                update((float)index / files.Count);
            }

            if (index >= files.Count)
            {
                done();
                return;
            }

            string fileName = files[index];
            if (NmMainFrameWork.m_showFilesBeingDownloaded)
            {
                TsLog.Log("Downloading " + fileName);
            }
            NmMainFrameWork.m_instance.DownloadFileFromS3(PROTOCOL.NetSettings.DownloadBase + DLC_FOLDER + fileName, (bytes) =>
            {
                if (bytes.Length == 0)
                {
                    block(fileName);
                }
                else
                {
                    string path = Path.Combine(StorageRoot, fileName);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, bytes);
                }
                update((float)(index + 1) / files.Count);
                DownloadNext(files, index + 1, done, update, block);
            });
        }
    }
}
