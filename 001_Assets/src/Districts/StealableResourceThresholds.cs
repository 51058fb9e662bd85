/*
 * Loads per-district-level thresholds from a data file when the component wakes, and answers
 * lookups by level from the resulting map. If the path resolves to an empty string, or the
 * download reports an error, the map stays empty and every lookup yields int.MaxValue.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using TsGameModel;

using TsLibs;

using TsBundle;

using Dalvovio;


public class StealableResourceThresholds : MonoBehaviour
{
    /// <summary>
    /// Keyed by district_level and holding the row's value; a later row with the same level
    /// overwrites an earlier one.
    /// </summary>
    Dictionary<int, int> m_thresholdsMap = new Dictionary<int, int>();
	
    void Awake()
    {
        StartCoroutine(_LoadNDT());
    }

    System.Collections.IEnumerator _LoadNDT()
    {
		if ( GetLocalFilePath() != string.Empty)
		{
		
			WWW www = new WWW(GetLocalFilePath());
		
			yield return www;
		
		    if (www.error == null)
		    {
				
				TsDataReader ndt = new TsDataReader();
		        ndt.load(www.bytes);
		        foreach (TsDataReader.Row row in ndt)
		        {
					int value = row.getInt("value");
					int district = row.getInt("district_level");
		            m_thresholdsMap[district] = value;
				}
				
				yield break;

			}
		}
    }
	
	public string GetLocalFilePath()
	{
		string ndtPath = string.Format("data/{0}/{1}.ndt", "gamedata/ndt", "stealable_resource_thresholds");
		string pathOnPhone = string.Empty;
		string bundleExternalRootPath = string.Empty;
		// May rewrite ndtPath in place; when no external storage is found the empty pathOnPhone is
		// returned, which _LoadNDT treats as nothing to load.
		bool isFoundExternalStorage = Dalvovio.ExternalStorageMap.GetExternalStoragePath(ref ndtPath, ref bundleExternalRootPath);
		
		if (isFoundExternalStorage)
        {
			if (ndtPath.Contains("://"))
			{
				pathOnPhone = ndtPath;			
			}
			else
			{
				pathOnPhone = TsBundle.Option.GetProtocolRootPathWithoutData(TsBundle.Option.DataSource) +ndtPath;
			}
        }
		
		return pathOnPhone;
	
	}
	
    public int GetThresholdByDistrictLevel(int level)
    {
        if (m_thresholdsMap.ContainsKey(level))
        {
            return m_thresholdsMap[level];
        }
        else
        {
            // Also returned for every level until the coroutine has finished loading.
            return int.MaxValue;
        }
    }
}
