/*
 * Builds one dictionary of app, device, SDK and config values for this install, read from the
 * client config, Unity's Application and SystemInfo, and static values on NxAnalytics. Platform
 * checks choose the device type, device name and OS platform strings. Each key comes from JsonKeys
 * and is added once, since Dictionary.Add throws on a repeated key.
 */
using System.Collections.Generic;
using Cyletix.UnityNxSignal;
using UnityEngine;
namespace Cyletix.UnityNxSignal
{
	internal class NxSDKGeneratedValues {
		/// <summary>
		/// Needs a config that answers getConfigValue for the partner id and sdk_version_config
		/// keys, and NxAnalytics.Instance already set, because ENVIRONMENT is read from it.
		/// </summary>
		public static Dictionary<string,System.Object> generateStaticValues(NxClientAnalyticsConfig clientAnalyticsConfig) {
			Dictionary<string,System.Object> staticMap = new Dictionary<string,System.Object> ();
			staticMap.Add(JsonKeys.ANALYTICS_PARTNER_ID, clientAnalyticsConfig.getConfigValue(JsonKeys.ANALYTICS_PARTNER_ID));
			staticMap.Add(JsonKeys.COMMON_PARAMETER_APP_TYPE, "unity");
			staticMap.Add(JsonKeys.COMMON_PARAMETER_APP_LOCALE, Application.systemLanguage.ToString());
			staticMap.Add(JsonKeys.SPECIAL_PARAMETER_ENV,NxAnalytics.Instance.ENVIRONMENT);
			// Starts as "tablet". On Android or iPhone it becomes "phone" when NxUtils.isTablet
			// finds a diagonal of 6.5 inches or less, and every other platform, editors included,
			// gets "Desktop".
			string deviceType = "tablet";
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
				if(!NxUtils.isTablet()){
					deviceType = "phone";
				}
			}else{
				deviceType = "Desktop";
			}
			staticMap.Add(JsonKeys.COMMON_PARAMETER_APP_VERSION, NxAnalytics.APP_VERSION);
			staticMap.Add(JsonKeys.COMMON_PARAMETER_PLATFORM_DEVICE_ID, SystemInfo.deviceUniqueIdentifier);
			staticMap.Add(JsonKeys.COMMON_PARAMETER_PLATFORM_DEVICE_ID_TYPE, "aaid");
			staticMap.Add(JsonKeys.COMMON_PARAMETER_DEVICE_TYPE, deviceType);
			staticMap.Add(JsonKeys.COMMON_PARAMETER_DEVICE_MAKE, SystemInfo.deviceType.ToString());
			staticMap.Add(JsonKeys.COMMON_PARAMETER_DEVICE_MODEL, SystemInfo.deviceModel.ToString());
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
				staticMap.Add(JsonKeys.COMMON_PARAMETER_DEVICE_NAME, SystemInfo.deviceName.ToString());
			}else{
				staticMap.Add(JsonKeys.COMMON_PARAMETER_DEVICE_NAME, "PC");
			}
			// Windows and macOS editors report "Editor". Any platform not listed here, such as a
			// WebGL or Linux build, falls through to "Facebook_Arcade".
			if(Application.platform == RuntimePlatform.IPhonePlayer){
				staticMap.Add(JsonKeys.COMMON_PARAMETER_OS_PLATFORM, "iOS");
			}else if(Application.platform == RuntimePlatform.Android){
				staticMap.Add(JsonKeys.COMMON_PARAMETER_OS_PLATFORM, "Android");
			}else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor ){
				staticMap.Add(JsonKeys.COMMON_PARAMETER_OS_PLATFORM, "Editor");
			}else{
				staticMap.Add(JsonKeys.COMMON_PARAMETER_OS_PLATFORM, "Facebook_Arcade");
			}
			staticMap.Add(JsonKeys.COMMON_PARAMETER_OS_NAME, SystemInfo.operatingSystem.ToString());
			staticMap.Add(JsonKeys.COMMON_PARAMETER_SDK_VERSION, NxAnalytics.SDK_VERSION);
			staticMap.Add(JsonKeys.COMMON_PARAMETER_SDK_VERSION_CONFIG, clientAnalyticsConfig.getConfigValue(JsonKeys.COMMON_PARAMETER_SDK_VERSION_CONFIG));
			return staticMap;
		}

	}
}
