using System;
using UnityEngine;

namespace Dalvovio
{
    /////////////////////////////////////////////////////////////////////////// class : ExternalStorageMap
    public static class ExternalStorageMap
    {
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
    }
}
