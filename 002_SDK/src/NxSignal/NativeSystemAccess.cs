using Cyletix.JSON;
using Cyletix.UnityNxSignal;
using UnityEngine;

namespace Cyletix.NxUnityBridge
{
	// Bridge to the native SDK: the native side answers with JSON messages sent to the registered callback object.
	public class NativeSystemAccess
	{
		private static NativeSystemAccess _instance = null;
		private static readonly object _lock = new object();
		private static MonoBehaviour _callback;

		public static NativeSystemAccess Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (_lock)
					{
						if (_instance == null)
						{
							_instance = new NativeSystemAccess();
						}
					}
				}
				return _instance;
			}
		}

		public static void setCallBack(MonoBehaviour callback)
		{
			_callback = callback;
#if UNITY_ANDROID
			AndroidJavaClass communicator = new AndroidJavaClass("com.nexonm.bridge.UnityCommunicator");
			communicator.CallStatic("setCallbackObject", _callback.gameObject.name);
#endif
		}

		// Each parameter of the message names what the native side reports.
		public void recivedMessageFromNative(string msg)
		{
			JSONObject message = new JSONObject(msg);
			foreach (string key in message.getKeySet())
			{
				if (key == JsonKeys.COMMON_PARAMETER_CYLETIX_DEVICE_ID)
				{
					NxSignal.cyletixDeviceId = message.getString(key);
				}
				else if (key == "has_internet")
				{
					NxSignal.Instance.hasInternet(message.getBool(key));
				}
				else
				{
					NxLogger.Instance.LogWarning("Unknown native message parameter: " + key);
				}
			}
		}
	}
}
