/*
 * Collects analytics events in Unity, stores each one as a JSON file under the persistent data
 * path and uploads them in batches. The NxAnalytics singleton is set up by init, which loads or
 * writes the config, gets a signature and arms a one-shot timer. SendMessage then adds the common
 * fields and passes the event along a chain of tasks: validation on one background thread, saving
 * on the file thread, queueing for transfer, posting on the web thread, and deleting the file once
 * the post succeeds. Each NxAnalyticsExecutorThread runs its queued tasks one at a time, and each
 * task reports back through delegate fields, so the handlers run on those worker threads. The
 * files on disk hold the lasting copy of each event, and the two in-memory transfer queues can be
 * rebuilt from them at any time.
 */
using Cyletix.JSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Cyletix.UnityNxSignal
{
    /// <summary>
    /// Singleton that holds the pipeline state. init must run before SendMessage, because conf,
    /// CYLETIX_PATH and the timer are only set there.
    /// </summary>
    public class NxAnalytics
    {
        /// <summary>
        /// Part of every PlayerPrefs key and of the data folder name, so each environment keeps its
        /// own device id, session and stored events. init overwrites it.
        /// </summary>
        public string ENVIRONMENT = "dev";
        /// <summary>
        /// Signature text sent with each uploaded event. Enqueueing and uploads start only once it
        /// holds at least two characters.
        /// </summary>
        public static string sig = string.Empty;
        public static string SDK_VERSION = "2.0.0.1";
        public static string APP_VERSION = "0.1";
        public bool hasInternet = true;

        /// <summary>
        /// With the default environment, keys built from this prefix look like "Nx-dev-Sessionid".
        /// </summary>
        public string PLAYER_PREF_KEY_PREFIX
        {
            get
            {
                return "Nx-" + ENVIRONMENT + "-";
            }
        }
        public string PLAYER_PREF_SESSION_ID
        {
            get
            {
                return PLAYER_PREF_KEY_PREFIX + "Sessionid";
            }
        }
        public string PLAYER_PREF_LASET_EVENT_SENT
        {
            get
            {
                return PLAYER_PREF_KEY_PREFIX + "LastSent";
            }
        }
        public string PLAYER_PREF_SIGNATURE
        {
            get
            {
                return PLAYER_PREF_KEY_PREFIX + "Signature";
            }
        }
        public string PLAYER_PREF_DEVIDE_ID
        {
            get
            {
                return PLAYER_PREF_KEY_PREFIX + "DeviceId";
            }
        }

        /// <summary>
        /// API key, either passed to init or read from "api_key" in the settings resource.
        /// </summary>
        private string _appid;
        private Dictionary<string, object> _defaultvalues;
        /// <summary>
        /// Three workers are created for each instance: one for file reads, saves and deletes, one
        /// for web calls (config, signature and uploads), and one for validation. Tasks queued on
        /// the same worker run strictly in queue order.
        /// </summary>
        private NxAnalyticsExecutorThread _filesThread;
        private NxAnalyticsExecutorThread _WebThread;
        private NxAnalyticsExecutorThread _validationThread;
        /// <summary>
        /// Pending uploads. Priority events go to the second queue, which Webcalltimer drains
        /// first. Both queues drop an event that the comparer finds already queued.
        /// </summary>
        private NxAnalyticsConcurrentUniqueElement<JSONObject> _readyForTransfer;
        private NxAnalyticsConcurrentUniqueElement<JSONObject> _readyForTransferWithPriority;
        /// <summary>
        /// One-shot timer. Every path through Webcalltimer re-arms it 5 seconds out, so at most one
        /// tick is pending at a time.
        /// </summary>
        private System.Threading.Timer _webCallTimer;
        private int _webCallFailCount;
        /// <summary>
        /// Set to false when a tick finds no internet or no signature. The next good tick sets it
        /// back and reloads the queues from disk.
        /// </summary>
        private bool isReadyForTransfer = true;

        /// <summary>
        /// Root folder, set by init to persistentDataPath/CYLETIX-&lt;env&gt;. Until init sets it,
        /// the derived paths lack this prefix.
        /// </summary>
        public string CYLETIX_PATH;

        public string ANALYTICS_PATH
        {
            get
            {
                return CYLETIX_PATH + Path.DirectorySeparatorChar + "Data";
            }
        }

        public string CONFIG_PATH
        {
            get
            {
                return CYLETIX_PATH + Path.DirectorySeparatorChar + "Conf";
            }
        }

        /// <summary>
        /// Private so that the only instance comes from Instance. The worker threads start here,
        /// before init runs.
        /// </summary>
        private NxAnalytics()
        {
            _filesThread = new NxAnalyticsExecutorThread();
            _WebThread = new NxAnalyticsExecutorThread();
            _validationThread = new NxAnalyticsExecutorThread();
            _readyForTransfer = new NxAnalyticsConcurrentUniqueElement<JSONObject>(new MessageEqualityComparer());
            _readyForTransferWithPriority = new NxAnalyticsConcurrentUniqueElement<JSONObject>(new MessageEqualityComparer());
            _webCallFailCount = 0;
        }

        /// <summary>
        /// Queues one read task on the file thread for each file in the data folder. Each parsed
        /// event then goes through CheckAndEnqueueForTransfer.
        /// </summary>
        private void ReadEventFromFileSystem()
        {
            string[] files = Directory.GetFiles(ANALYTICS_PATH);
            foreach (string file in files)
            {
                NxAnalyticsReadFilesTask task = new NxAnalyticsReadFilesTask(file);
                task.OnSuccess += OnReadSuccess;
                task.OnFail += OnReadFail;
                _filesThread.QueueTask(task);
            }
        }

        /// <summary>
        /// Asks the config server for a newer config on the web thread, sending the current
        /// config's version. A failure only logs a warning and leaves conf as it is.
        /// </summary>
        private void CheckAndGetConfig()
        {
            NxAnalyticsConfigFileWebCallTask configFileCall = new NxAnalyticsConfigFileWebCallTask(null, conf.getAnalyticsConfig());
            configFileCall.OnSuccessWithConfig += OnNewConfigFound;
            configFileCall.OnFail += data => NxLogger.Instance.LogWarning("Failed to get config file");
            _WebThread.QueueTask(configFileCall);
        }

        /// <summary>
        /// Runs on the web thread. A valid new config replaces conf even if writing it to disk
        /// fails. In that case the next init reads the old file, or finds no file if the delete had
        /// already gone through.
        /// </summary>
        private void OnNewConfigFound(string configJson)
        {
            JSONObject confObject = new JSONObject(configJson);
            NxAnalyticsConfiguration newConfig = new NxAnalyticsConfiguration(confObject);
            if (newConfig.isValid())
            {
                try
                {
                    File.Delete(CONFIG_PATH + Path.DirectorySeparatorChar + "cyletix_conf.json");
                    File.WriteAllText(CONFIG_PATH + Path.DirectorySeparatorChar + "cyletix_conf.json", configJson);
                }
                catch (Exception ex)
                {
                    NxLogger.Instance.LogWarning("Failed to save new configuration file: " + ex.Message);
                }
                conf = newConfig;
            }
            else
            {
                NxLogger.Instance.LogWarning("New config file is invalid: " + configJson);
            }
        }

        //SINGLETON
        private static NxAnalytics _instance = null;
        private static readonly object _lock = new object();
        private NxAnalyticsConfiguration conf;

        /// <summary>
        /// Double-checked locking. The outer check skips the lock once the instance exists, and the
        /// inner check stops two threads that both saw null from each building an instance.
        /// </summary>
        public static NxAnalytics Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new NxAnalytics();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Replaces the extra fields merged into every later event. Passing null turns that merge
        /// off.
        /// </summary>
        public void setDefaultValues(Dictionary<string, object> defaultvalues)
        {
            _defaultvalues = defaultvalues;
        }

        /// <summary>
        /// The order of steps matters. The paths need ENVIRONMENT, the config must be loaded before
        /// events are read or web tasks are built, and the timer must exist before the signature
        /// task is queued, because OnSignatureSuccess calls Change on it.
        /// </summary>
        public void init(string appid, string env, Dictionary<string, object> defaultvalues)
        {
            _appid = appid;
            // A null or empty appid means the key comes from the "settings" resource.
            if (appid == null || appid == string.Empty)
            {
                var textAsset = Resources.Load("settings") as TextAsset;
                JSONObject configObject = new JSONObject(textAsset.text);
                _appid = configObject.getString("api_key");
            }
            NxLogger.Instance.LogInfo("API KEY loaded");
            _defaultvalues = defaultvalues;
            ENVIRONMENT = env;

            CYLETIX_PATH = Application.persistentDataPath + Path.DirectorySeparatorChar + "CYLETIX-" + ENVIRONMENT;

            Directory.CreateDirectory(CYLETIX_PATH);
            Directory.CreateDirectory(ANALYTICS_PATH);
            Directory.CreateDirectory(CONFIG_PATH);

            // The first run copies the bundled "config" resource to disk. Later runs use the saved
            // file, which OnNewConfigFound may have replaced.
            if (!File.Exists(CONFIG_PATH + Path.DirectorySeparatorChar + "cyletix_conf.json"))
            {
                var textAsset = Resources.Load("config") as TextAsset;
                string defaultConfig = textAsset.text;
                File.WriteAllText(CONFIG_PATH + Path.DirectorySeparatorChar + "cyletix_conf.json", defaultConfig);
            }
            string fileConfig = File.ReadAllText(CONFIG_PATH + Path.DirectorySeparatorChar + "cyletix_conf.json");
            JSONObject fileConfigJSON = new JSONObject(fileConfig);
            conf = new NxAnalyticsConfiguration(fileConfigJSON);
            // An invalid config stops init with an exception, before any events are read or any
            // web calls are queued.
            if (!conf.isValid())
            {
                throw new Exception(string.Empty);
            }
            NxLogger.Instance.LogInfo("Config file loaded");

            NxSDKGeneratedValues.generateStaticValues(conf.getAnalyticsConfig());

            // Events left from earlier runs are queued only if a signature is already set when
            // each read finishes. The rest stay on disk until RestartTransfers reads them again.
            ReadEventFromFileSystem();

            // The device id is a GUID made once and kept in PlayerPrefs under the environment's
            // key.
            if (!PlayerPrefs.HasKey(PLAYER_PREF_DEVIDE_ID))
            {
                PlayerPrefs.SetString(PLAYER_PREF_DEVIDE_ID, Guid.NewGuid().ToString());
                NxLogger.Instance.LogInfo("Create Device ID: " + PlayerPrefs.GetString(PLAYER_PREF_DEVIDE_ID));
            }
            CheckAndGetConfig();
            // Created disabled, with due time and period both -1. It starts only once a signature
            // is known.
            _webCallTimer = new System.Threading.Timer(Webcalltimer, null, -1, -1);

            // A saved signature is reused. Otherwise a new one is requested with the API key and
            // device id, and the timer starts in OnSignatureSuccess. If that request fails,
            // nothing arms the timer during this run.
            if (!File.Exists(CONFIG_PATH + Path.DirectorySeparatorChar + "sig.json"))
            {
                Dictionary<string, object> requestMessage = new Dictionary<string, object>();
                requestMessage.Add("api_key", _appid);
                requestMessage.Add(JsonKeys.COMMON_PARAMETER_CYLETIX_DEVICE_ID, PlayerPrefs.GetString(PLAYER_PREF_DEVIDE_ID));
                NxAnalyticsSignatureWebCallTask webCallSignaturTask = new NxAnalyticsSignatureWebCallTask(requestMessage, conf.getAnalyticsConfig());
                webCallSignaturTask.OnSuccessWithSignature += OnSignatureSuccess;
                webCallSignaturTask.OnFailWithResponse += OnSignatureFail;
                webCallSignaturTask.OnFail += data => OnSignatureFail(data, null);
                _WebThread.QueueTask(webCallSignaturTask);
            }
            else
            {
                sig = File.ReadAllText(CONFIG_PATH + Path.DirectorySeparatorChar + "sig.json");
                _webCallTimer.Change(5000, -1);
                NxLogger.Instance.LogInfo("Signature loaded from file system");
            }
        }


        public void OnSignatureFail(object data, System.Net.HttpWebResponse response)
        {
            NxLogger.Instance.LogWarning("Failed to create sig for app_key: " + _appid);
        }

        /// <summary>
        /// Runs on the web thread. Saves the signature for later runs, starts the upload timer and
        /// reloads the queues from disk, because CheckAndEnqueueForTransfer turned away every event
        /// saved before now.
        /// </summary>
        public void OnSignatureSuccess(object data, string signature)
        {
            sig = signature;

            File.WriteAllText(CONFIG_PATH + Path.DirectorySeparatorChar + "sig.json", signature);
            _webCallTimer.Change(5000, -1);
            NxLogger.Instance.LogInfo("Signature succesfully acquired from API");

            RestartTransfers();
        }

        /// <summary>
        /// Builds the full event on the caller's thread and hands it to the validation thread.
        /// Saving and upload follow later through the task callbacks.
        /// </summary>
        public void SendMessage(string eventType, Dictionary<string, object> message)
        {
            NxLogger.Instance.LogInfo("Event received: " + eventType);
            // Concat followed by GroupBy keeps the first value for each key, so caller fields win
            // over generated values, and both win over the default values merged below. For
            // example, message {"a":1} with defaults {"a":2,"b":3} gives {"a":1,"b":3}.
            Dictionary<string, object> messageWithDefaultValues = message
                .Concat(NxSDKGeneratedValues.generateStaticValues(conf.getAnalyticsConfig()))
                .GroupBy(d => d.Key).ToDictionary(d => d.Key, d => d.First().Value);

            if (_defaultvalues != null)
            {
                messageWithDefaultValues = messageWithDefaultValues
                .Concat(_defaultvalues)
                .GroupBy(d => d.Key).ToDictionary(d => d.Key, d => d.First().Value);
            }
            // The session id starts at 0 and goes up by one when more than
            // IDLE_TIME_FOR_SESSION_ID_CHANGE_MINUTES seconds have passed since the last event.
            // The first event ever has lastEvent 0, so it gets session 1.
            int sessionId = 0;
            if (PlayerPrefs.HasKey(PLAYER_PREF_SESSION_ID))
            {
                sessionId = PlayerPrefs.GetInt(PLAYER_PREF_SESSION_ID);
            }

            long lastEvent = 0;
            if (PlayerPrefs.HasKey(PLAYER_PREF_LASET_EVENT_SENT))
            {
                long.TryParse(PlayerPrefs.GetString(PLAYER_PREF_LASET_EVENT_SENT), out lastEvent);
            }
            // Seconds since the epoch, derived from NxUtils milliseconds. For example, with the
            // last event at 1000, an event at 1250 keeps the session, while one at 1301 (301 >
            // 300) starts a new one.
            long nowLong = NxUtils.GetTimeInMilliseconds() / 1000;
            if (nowLong - lastEvent > IDLE_TIME_FOR_SESSION_ID_CHANGE_MINUTES)
            {
                sessionId++;
                PlayerPrefs.SetInt(PLAYER_PREF_SESSION_ID, sessionId);
            }
            PlayerPrefs.SetString(PLAYER_PREF_LASET_EVENT_SENT, nowLong.ToString());

            // These keys are added with Add, so the message and the defaults must not already hold
            // them, or Dictionary.Add throws ArgumentException.
            messageWithDefaultValues.Add(JsonKeys.COMMON_PARAMETER_BATCH_OFFLINE, Application.internetReachability == NetworkReachability.NotReachable);
            messageWithDefaultValues.Add(JsonKeys.COMMON_PARAMETER_EVENT_TYPE, eventType);
            messageWithDefaultValues.Add(JsonKeys.COMMON_PARAMETER_SESSION_ID, sessionId);
            messageWithDefaultValues.Add(JsonKeys.COMMON_PARAMETER_APPLICATION_TIMESTAMP, (float)nowLong);
            messageWithDefaultValues.Add(JsonKeys.COMMON_PARAMETER_CYLETIX_DEVICE_ID, PlayerPrefs.GetString(PLAYER_PREF_DEVIDE_ID));

            NxAnalyticsValidationTask validationTask = new NxAnalyticsValidationTask(messageWithDefaultValues, conf);
            validationTask.OnSuccess += OnValidationSuccess;
            validationTask.OnFailWithException += OnValidationFail;
            _validationThread.QueueTask(validationTask);
        }

        private void OnReadSuccess(object data)
        {
            CheckAndEnqueueForTransfer(data);
        }
        private void OnReadFail(object data)
        {
        }

        /// <summary>
        /// Runs on the validation thread. Wraps the event with a new GUID as event_id. That id
        /// becomes the file name on save, and the delete task uses it to find the file later.
        /// </summary>
        private void OnValidationSuccess(object data)
        {
            JSONObject eventObject = new JSONObject();
            eventObject.put("event_id", Guid.NewGuid().ToString());
            eventObject.put("payload", NxUtils.toEventJSON(data as Dictionary<string, object>, conf));
            NxLogger.Instance.LogInfo("Event successfully validate: " + eventObject.convertToString());
            NxAnalyticsSaveTask saveTask = new NxAnalyticsSaveTask(eventObject);
            saveTask.OnSuccess += OnSaveSuccess;
            saveTask.OnFail += OnSaveFailed;
            _filesThread.QueueTask(saveTask);
        }

        /// <summary>
        /// Only NxValidationException is logged. Any other exception, including one thrown by
        /// OnValidationSuccess, is dropped, and the event is not saved.
        /// </summary>
        private void OnValidationFail(object data, Exception ex)
        {
            if (ex is NxValidationException)
            {
                NxLogger.Instance.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// Runs on the file thread once the event file exists, so each new event is on disk before
        /// it can be queued.
        /// </summary>
        private void OnSaveSuccess(object data)
        {
            JSONObject messageObject = data as JSONObject;
            NxLogger.Instance.LogInfo("Event saved: " + messageObject.convertToString());
            CheckAndEnqueueForTransfer(data);
        }

        /// <summary>
        /// Shared by fresh saves, disk reads and failed uploads. The priority comes from the
        /// payload's "et" field, and a priority above 0 sends the event to the priority queue. When
        /// the SDK is not ready, the event is not queued, but its file stays for a later
        /// RestartTransfers.
        /// </summary>
        private void CheckAndEnqueueForTransfer(object data)
        {
            // sig.Count() counts characters through LINQ, so an empty or one-character signature
            // counts as absent.
            if (isReadyForTransfer && sig != null && sig.Count() > 1)
            {
                JSONObject eventObject = data as JSONObject;
                string eventType = eventObject.getJSONObject("payload").getString("et");
                if (conf.GetEventPriority(eventType) > 0)
                {
                    _readyForTransferWithPriority.Enqueue(eventObject);
                }
                else
                {
                    _readyForTransfer.Enqueue(eventObject);
                }
            }
            else
            {
                NxLogger.Instance.LogInfo("Not ready to transfer data to server isReadyForTransfer: " + isReadyForTransfer + " signature present: " + (sig != null && sig.Count() > 1));
            }
        }

        private void OnSaveFailed(object data)
        {
            JSONObject messageObject = data as JSONObject;
            NxLogger.Instance.LogInfo("Failed to save event: " + messageObject.convertToString());
        }

        private void RestartWebTimer()
        {
            _webCallTimer.Change(5000, -1);
        }

        /// <summary>
        /// Runs on a thread-pool thread. When coming back from an offline or unsigned state, it
        /// first reloads the queues from disk. It then drains both queues into one batch, priority
        /// events first, and posts it. With nothing to send, it only re-arms the timer.
        /// </summary>
        private void Webcalltimer(object state)
        {
            if (hasInternet && sig != null && sig.Count() > 1)
            {
                if (!isReadyForTransfer)
                {
                    isReadyForTransfer = true;
                    RestartTransfers();
                }
                ArrayList payloadArray = new ArrayList();
                while (_readyForTransferWithPriority.Count > 0)
                {
                    payloadArray.Add(_readyForTransferWithPriority.Dequeue());
                }
                while (_readyForTransfer.Count > 0)
                {
                    payloadArray.Add(_readyForTransfer.Dequeue());
                }

                // The timer is re-armed here only when nothing is sent. Otherwise OnWebCallSuccess
                // or OnWebCallFailed re-arms it after the post, so posts never overlap.
                if (payloadArray.Count == 0)
                {
                    RestartWebTimer();
                }
                else
                {
                    NxAnalyticsPayloadWebCallTask payloadTask = new NxAnalyticsPayloadWebCallTask(payloadArray, conf.getAnalyticsConfig());
                    payloadTask.OnSuccess += OnWebCallSuccess;
                    payloadTask.OnFail += OnWebCallFailed;
                    _WebThread.QueueTask(payloadTask);
                }
            }
            else
            {
                // A tick without a signature also lands here and marks the queues stale, so the
                // next good tick rebuilds them.
                NxLogger.Instance.LogInfo("No available internet connection");
                isReadyForTransfer = false;
                RestartWebTimer();
            }
        }

        /// <summary>
        /// Swaps in empty queues and rereads every stored event file, so each event still on disk
        /// is queued again.
        /// </summary>
        private void RestartTransfers()
        {
            _readyForTransfer = new NxAnalyticsConcurrentUniqueElement<JSONObject>(new MessageEqualityComparer());
            _readyForTransferWithPriority = new NxAnalyticsConcurrentUniqueElement<JSONObject>(new MessageEqualityComparer());
            ReadEventFromFileSystem();
            NxLogger.Instance.LogInfo("Transfer restarted");
        }

        /// <summary>
        /// Runs on the web thread. Queues a delete of each sent event's file on the file thread and
        /// resets the failure count.
        /// </summary>
        private void OnWebCallSuccess(object data)
        {
            NxLogger.Instance.LogInfo("Event sent succefully");
            _webCallFailCount = 0;
            ArrayList eventArray = data as ArrayList;
            foreach (JSONObject eventJSON in eventArray)
            {
                NxAnalyticsDeleteTask deleteTask = new NxAnalyticsDeleteTask(eventJSON);
                deleteTask.OnSuccess += OnDeleteSucceded;
                deleteTask.OnFail += OnDeleteFailed;
                _filesThread.QueueTask(deleteTask);
            }
            RestartWebTimer();
        }

        /// <summary>
        /// A failed batch goes back through CheckAndEnqueueForTransfer. It is retried on the next
        /// tick, or left on disk if the SDK is no longer ready.
        /// </summary>
        private void OnWebCallFailed(object data)
        {
            NxLogger.Instance.LogWarning("Event failed to send");
            _webCallFailCount++;
            ArrayList eventArray = data as ArrayList;
            foreach (JSONObject eventJSON in eventArray)
            {
                CheckAndEnqueueForTransfer(eventJSON);
            }
            RestartWebTimer();
        }

        private void OnDeleteSucceded(object data)
        {
            NxLogger.Instance.LogInfo("Event deleted succefully");
        }

        private void OnDeleteFailed(object data)
        {
            NxLogger.Instance.LogWarning("Event failed to delete");
        }

        /// <summary>
        /// Compared with a difference in seconds, so this value means 300 seconds.
        /// </summary>
        static long IDLE_TIME_FOR_SESSION_ID_CHANGE_MINUTES = 300;
    }

    /// <summary>
    /// Base for the work units run by NxAnalyticsExecutorThread. _data is the input and is passed
    /// back to the callbacks. Run calls the delegates directly, on the executor's thread.
    /// </summary>
    internal abstract class INxAnalyticsTask
    {
        public delegate void success(object data);
        public delegate void fail(object data);
        public success OnSuccess;
        public fail OnFail;

        protected object _data;
        public INxAnalyticsTask(object data)
        {
            _data = data;
        }
        public abstract void Run();
    }

    internal class NxAnalyticsValidationTask : INxAnalyticsTask
    {
        private NxAnalyticsConfiguration _conf;
        public delegate void failWithException(object data, Exception ex);
        public failWithException OnFailWithException;

        public NxAnalyticsValidationTask(object data, NxAnalyticsConfiguration conf)
            : base(data)
        {
            _conf = conf;
        }

        /// <summary>
        /// The success callback is called inside the try, so an exception it throws is also
        /// reported through OnFailWithException.
        /// </summary>
        public override void Run()
        {
            try
            {
                _conf.validateEventData(_data as Dictionary<string, object>);
                OnSuccess(_data);
            }
            catch (Exception ex)
            {
                OnFailWithException.Invoke(_data, ex);
            }

        }
    }

    /// <summary>
    /// Posts the API key and device id to api/create_sig under the environment's API URL, and
    /// reports the "sig" value that comes back.
    /// </summary>
    internal class NxAnalyticsSignatureWebCallTask : WebCallTask
    {
        static string SIGNATURE_PATH_URL = "api/create_sig";
        public delegate void successwithsignature(object data, string signature);
        public successwithsignature OnSuccessWithSignature;
        public delegate void failwithresponse(object data, System.Net.HttpWebResponse response);
        public failwithresponse OnFailWithResponse;

        public NxAnalyticsSignatureWebCallTask(object data, NxClientAnalyticsConfig conf) : base(data, conf)
        {
            SERVER_URL = conf.getApiUrl(NxAnalytics.Instance.ENVIRONMENT) + SIGNATURE_PATH_URL;
        }

        public override void Run()
        {
            try
            {
                var jsonDict = _data as Dictionary<string, object>;
                JSONObject jsonObject = new JSONObject(jsonDict);
                System.Net.WebResponse response;
                string result = PostData(jsonObject.convertToString(), out response);
                // The status check is a substring match on the description text. Any other status
                // goes to OnFailWithResponse, and a false or missing success flag goes to OnFail.
                if (!((System.Net.HttpWebResponse)response).StatusDescription.Contains("OK"))
                {
                    OnFailWithResponse.Invoke(_data, (System.Net.HttpWebResponse)response);
                }
                else
                {
                    JSONObject responseJSON = new JSONObject(result);
                    bool success = false;
                    // Accepts either "success" or "Success" as the flag key. With neither key
                    // present, the call counts as failed.
                    if (responseJSON.ContainsKey("success"))
                    {
                        success = responseJSON.getBool("success");
                    }
                    else if (responseJSON.ContainsKey("Success"))
                    {
                        success = responseJSON.getBool("Success");
                    }

                    if (success)
                    {
                        OnSuccessWithSignature.Invoke(_data, responseJSON.getString("sig"));
                    }
                    else
                    {
                        OnFail.Invoke(_data);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, whether from the post or from parsing the reply, ends in OnFail.
                OnFail.Invoke(_data);
            }

        }
    }

    internal class NxAnalyticsSaveTask : INxAnalyticsTask
    {

        public NxAnalyticsSaveTask(object data) : base(data) { }

        /// <summary>
        /// Writes only the payload to &lt;event_id&gt;.json in the data folder, overwriting any
        /// file with that name. The id is kept only in the file name.
        /// </summary>
        public override void Run()
        {
            JSONObject eventObject = _data as JSONObject;
            string fileGuid = eventObject.getString("event_id");
            JSONObject payloadObject = eventObject.getJSONObject("payload");
            string eventPath = NxAnalytics.Instance.ANALYTICS_PATH + Path.DirectorySeparatorChar + fileGuid + ".json";
            File.WriteAllText(eventPath, payloadObject.convertToString());
            OnSuccess.Invoke(_data);
        }
    }

    internal class NxAnalyticsReadFilesTask : INxAnalyticsTask
    {
        public NxAnalyticsReadFilesTask(object data) : base(data) { }

        public override void Run()
        {
            string path = _data as string;
            string contents = File.ReadAllText(path);

            int lastDirPos = path.LastIndexOf(Path.DirectorySeparatorChar);
            // Strips the folder and the five-character ".json" extension. For "D/ab.json" (length
            // 9, last separator at 1) the length is 9-6-1 = 2, which gives "ab". This expects
            // every file in the folder to end in ".json".
            int length = path.Length - 6 - lastDirPos;
            string fileGuid = path.Substring(lastDirPos + 1, length);

            JSONObject payloadJSON = new JSONObject(contents);
            JSONObject eventObject = new JSONObject();
            eventObject.put("event_id", fileGuid);
            eventObject.put("payload", payloadJSON);
            // Rebuilds the same {event_id, payload} shape that OnValidationSuccess creates, so
            // events read from disk are handled like fresh ones.
            OnSuccess.Invoke(eventObject);
        }
    }

    internal class NxAnalyticsPayloadWebCallTask : WebCallTask
    {
        public NxAnalyticsPayloadWebCallTask(object data, NxClientAnalyticsConfig conf)
            : base(data, conf)
        {
            SERVER_URL = conf.getApiUrl(NxAnalytics.Instance.ENVIRONMENT) + "api/raw";
        }

        /// <summary>
        /// Puts the signature into each payload and posts them all as one {"e": [...]} body to
        /// api/raw. The original ArrayList goes to the callbacks, so they can delete or requeue the
        /// same events.
        /// </summary>
        public override void Run()
        {
            try
            {
                ArrayList events = _data as ArrayList;
                JSONArray eventsArray = new JSONArray();
                foreach (JSONObject rawEvent in events)
                {
                    JSONObject payloadObject = rawEvent.getJSONObject("payload");
                    payloadObject.put("sig", NxAnalytics.sig);
                    eventsArray.addValue(payloadObject);
                }
                System.Net.WebResponse response;
                JSONObject postObject = new JSONObject();
                postObject.put("e", eventsArray);
                string result = PostData(postObject.convertToString(), out response);
                // Uses the same substring status check as the signature call. Any exception also
                // counts as a failure.
                if (!((System.Net.HttpWebResponse)response).StatusDescription.Contains("OK"))
                {
                    NxLogger.Instance.LogError("Failed to send Requs to: " + SERVER_URL + " payload: " + postObject.convertToString() + " Response:" + response.ToString());
                    OnFail.Invoke(_data);
                }
                else
                {
                    OnSuccess.Invoke(_data);
                }
            }
            catch (Exception ex)
            {
                NxLogger.Instance.LogError("Failed to send Requs to: " + SERVER_URL + " exception: " + ex.Message);
                OnFail.Invoke(_data);
            }
        }
    }

    /// <summary>
    /// Worker that runs queued tasks one at a time in FIFO order, polling every 100 ms while the
    /// queue is empty. As a background thread, it doesn't keep the process alive.
    /// </summary>
    internal class NxAnalyticsExecutorThread
    {
        private System.Threading.Thread _thread;
        private NxAnalyticsConcurrentQueue<INxAnalyticsTask> _queue;

        public NxAnalyticsExecutorThread()
        {
            _queue = new NxAnalyticsConcurrentQueue<INxAnalyticsTask>();
            _thread = new System.Threading.Thread(Execute);
            _thread.IsBackground = true;
            _thread.Start();
        }

        /// <summary>
        /// Stops the thread and throws away pending tasks by replacing the queue.
        /// </summary>
        public void Abort()
        {
            _thread.Abort();
            _queue = new NxAnalyticsConcurrentQueue<INxAnalyticsTask>();
        }

        public void QueueTask(INxAnalyticsTask task)
        {
            _queue.Enqueue(task);
        }

        /// <summary>
        /// The loop never exits on its own. After Abort, the thread ends with ThreadAbortException.
        /// </summary>
        private void Execute()
        {
            while (true)
            {
                while (_queue.Count > 0)
                {
                    INxAnalyticsTask task = _queue.Dequeue();
                    task.Run();
                }
                System.Threading.Thread.Sleep(100);
            }
        }
    }

    internal class NxAnalyticsDeleteTask : INxAnalyticsTask
    {

        public NxAnalyticsDeleteTask(object data) : base(data) { }

        /// <summary>
        /// Deletes &lt;event_id&gt;.json. File.Delete doesn't throw for a missing file, so deleting
        /// the same event twice still succeeds.
        /// </summary>
        public override void Run()
        {
            JSONObject eventObject = _data as JSONObject;
            string fileGuid = eventObject.getString("event_id");
            string eventPath = NxAnalytics.Instance.ANALYTICS_PATH + Path.DirectorySeparatorChar + fileGuid + ".json";
            File.Delete(eventPath);
            OnSuccess.Invoke(_data);
        }
    }

    /// <summary>
    /// Fetches a config from api/config under the config server URL, sending the current config's
    /// version.
    /// </summary>
    internal class NxAnalyticsConfigFileWebCallTask : WebCallTask
    {
        static string SIGNATURE_PATH_URL = "api/config";
        public delegate void successwithconfig(string config);
        public successwithconfig OnSuccessWithConfig;

        public NxAnalyticsConfigFileWebCallTask(object data, NxClientAnalyticsConfig conf) : base(data, conf)
        {
            SERVER_URL = conf.getConfigServerURLs(NxAnalytics.Instance.ENVIRONMENT) + SIGNATURE_PATH_URL;
        }

        public override void Run()
        {
            try
            {
                Dictionary<string, object> request = new Dictionary<string, object>()
                {
                    { "current_version", _conf.getConfigValue(JsonKeys.COMMON_PARAMETER_SDK_VERSION_CONFIG) }
                };
                string response = GetData(request);
                // An empty response is taken to mean there is no new config, and it fires no
                // callback at all.
                if (response.Length > 0)
                {
                    OnSuccessWithConfig.Invoke(response);
                }
            }
            catch (Exception)
            {
                OnFail.Invoke(_data);
            }
        }
    }

    /// <summary>
    /// Thread-safe FIFO that skips an item when the given comparer finds an equal one already
    /// queued. That check scans the whole queue, so Enqueue is O(n).
    /// </summary>
    internal class NxAnalyticsConcurrentUniqueElement<T>
    {
        private Queue<T> queue;
        readonly object syncLock = new object();
        readonly System.Collections.Generic.IEqualityComparer<T> comperer;

        public NxAnalyticsConcurrentUniqueElement(System.Collections.Generic.IEqualityComparer<T> comp)
        {
            queue = new Queue<T>();
            comperer = comp;
        }

        public int Count
        {
            get
            {
                lock (syncLock)
                {
                    return queue.Count;
                }
            }
        }

        public void Enqueue(T obj)
        {
            lock (syncLock)
            {
                if (!queue.Contains(obj, comperer))
                {
                    queue.Enqueue(obj);
                }
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when the queue is empty, as Queue&lt;T&gt; does, so
        /// callers check Count first.
        /// </summary>
        public T Dequeue()
        {
            lock (syncLock)
            {
                return queue.Dequeue();
            }
        }

        public void Clear()
        {
            lock (syncLock)
            {
                queue.Clear();
            }
        }
    }

    /// <summary>
    /// Plain lock-guarded FIFO, used as the task queue of each executor thread.
    /// </summary>
    internal class NxAnalyticsConcurrentQueue<T>
    {
        private Queue<T> queue;
        readonly object syncLock = new object();

        public NxAnalyticsConcurrentQueue()
        {
            queue = new Queue<T>();
        }

        public int Count
        {
            get
            {
                lock (syncLock)
                {
                    return queue.Count;
                }
            }
        }

        public void Enqueue(T obj)
        {
            lock (syncLock)
            {
                queue.Enqueue(obj);
            }
        }

        public T Dequeue()
        {
            lock (syncLock)
            {
                return queue.Dequeue();
            }
        }

        public void Clear()
        {
            lock (syncLock)
            {
                queue.Clear();
            }
        }
    }

    /// <summary>
    /// Contract for checking one parameter value. With a void result, an implementation can reject
    /// a value only by throwing or through a side effect.
    /// </summary>
    public interface ParamRestriction
    {
        void validateValue(object value);
    }
}
