/*
 * Holds the string keys for reading analytics configuration JSON and for naming event parameters.
 * They are grouped as analytics settings, logging, adapters, events, revenue, column specs and
 * common parameters. The fields are static but neither const nor readonly, so they are shared
 * process-wide and any assignment changes the key for every reader. Several fields share one
 * value; for example, PARAMETERS and ADAPTER_PARAMETERS both hold "parameters", so a value alone
 * does not tell which group a key belongs to.
 */
namespace Cyletix.UnityNxSignal
{
	internal class JsonKeys{
		/// <summary>
		/// ANALYTICS_PARTNER_ID is both the config lookup key and the key under which
		/// NxSDKGeneratedValues emits the partner value.
		/// </summary>
		public static string ANALYTICS_CONFIGURATION = "analytics_configuration";
		public static string ANALYTICS_PARTNER_ID = "partner_id";
		public static string ANALYTICS_APP_ID = "app_id";
		public static string ANALYTICS_API_SERVER_URL = "api_server_url";
		public static string ANALYTICS_CONFIG_SERVER_URL = "config_server_url"; 
		public static string ANALYTICS_PREFERRED_DATA_FORMAT = "preferred_data_format";
		public static string ANALYTICS_SDK_ACTIVATED = "sdk_activated";
		public static string ANALYTICS_SDK_ENVIRONMENT = "sdk_environment";
		public static string ANALYTICS_EVENT_PROCESSING_TRIGGERS = "event_processing_triggers";
		public static string ANALYTICS_TRIGGER_EVENTS = "trigger_events";
		/// <summary>
		/// Field names and values differ here: ANALYTICS_EVENTS_QUEUE_THRESHOLD holds
		/// "number_of_events_in_queue_flush_threshold" and ANALYTICS_TIME_TILL_BATCH_SENDING holds
		/// "time_till_batch_sending_to_server". Search config files by value.
		/// </summary>
		public static string ANALYTICS_EVENTS_QUEUE_THRESHOLD = "number_of_events_in_queue_flush_threshold";
		public static string ANALYTICS_TIME_TILL_BATCH_SENDING = "time_till_batch_sending_to_server";
		
		public static string ANALYTICS_MAX_QUEUE_SIZE = "max_acceptable_queue_size";
		public static string ANALYTICS_SEND_COOLDOWN = "send_cooldown";
		public static string ANALYTICS_EVENT_STORAGE_LIMIT = "event_storage_limit"; 
		public static string ANALYTICS_EVENT_STORAGE_LIMIT_TYPE = "event_storage_limit_type"; 
		public static string ANALYTICS_MAX_EVENTS_PER_BATCH = "max_events_per_batch_send"; 
		public static string ANALYTICS_BATCH_COMPRESSION_ENABLED = "batch_compression_enabled";
		public static string ANALYTICS_BATCH_COMPRESSION_LEVEL = "batch_compression_level";
		public static string ANALYTICS_MAX_EVENTS_DROPPABLE = "max_events_droppable";
		public static string ANALYTICS_HIGH_PRIORITY_EVENTS_DROPPABLE = "high_priority_events_droppable"; 
		public static string ANALYTICS_HIGH_PRIORITY_THRESHOLD = "high_priority_threshold";
		
		public static string LOGGING_LEVEL = "logging_level";
		public static string LOGGING_REMOTE_LOGGING = "remote_logging";
		public static string LOGGING_MAX_LOG_SIZE = "max_log_size";
		
		/// <summary>
		/// Adapter keys reuse generic values. ADAPTER_ENABLED is "enabled",
		/// ADAPTER_PARAMETER_REQUIRED matches PARAMETER_REQUIRED, and
		/// ADAPTER_PARAMETER_RESTRICTIONS matches PARAMETER_RESTRICTIONS. Only the object being
		/// read separates adapter settings from column specs.
		/// </summary>
		public static string ADAPTERS = "adapters";
		public static string ADAPTER_IDENTIFIER = "adapter_identifier";
		public static string ADAPTER_ENABLED = "enabled";
		public static string ADAPTER_DATA = "data";
		public static string ADAPTER_IOS_DATA = "ios_data";
		public static string ADAPTER_ANDROID_DATA = "android_data";
		public static string ADAPTER_DATA_ANDROID_PACKAGE = "android_package";
		public static string ADAPTER_EVENTS_SUPPORTED = "events_supported"; 
		public static string ADAPTER_PARAMETERS = "parameters"; 
		public static string ADAPTER_PARAMETER_NAME = "parameter_name";
		public static string ADAPTER_PARAMETER_REQUIRED = "required";
		public static string ADAPTER_PARAMETER_DATA_TYPE = "data_type";
		public static string ADAPTER_PARAMETER_VALUE_SOURCE = "parameter_value_source";
		public static string ADAPTER_PARAMETER_OVERWRITE_PARAMETER_VALUE = "overwrite_parameter_value";
		public static string ADAPTER_PARAMETER_RESTRICTIONS = "restrictions"; 
		public static string ADAPTER_PARAMETER_RESTRICTION_VALID_VALUES = "valid_values";
		

		/// <summary>
		/// Event names end in "_f" in their values (launch_f, econ_f, purchase_f), though the field
		/// names do not.
		/// </summary>
		public static string EVENTS = "events";
		public static string EVENT_PRIORITY = "priority";
		public static string EVENT_LAUNCH = "launch_f";
		public static string EVENT_LAUNCH_TYPE = "launch_type";
		public static string EVENT_ECON = "econ_f";
		public static string EVENT_ECON_TYPE = "econ_type";
		public static string EVENT_ECON_VIRTUAL_CURRENCY_TYPE = "virtual_currency_type";
		public static string EVENT_ECON_VIRTUAL_CURRENCY_AMOUNT = "virtual_currency_amount";
		public static string EVENT_ECON_VIRTUAL_CURRENCY_BALANCE = "virtual_currency_balance";
		public static string EVENT_ECON_SOURCE = "source";
		public static string EVENT_ECON_ACTION = "action";
		public static string EVENT_ECON_TARGET = "target";
		public static string EVENT_REVENUE = "purchase_f";
		public static string EVENT_REVENUE_SKU_DETAILS = "nx_revenue_sku_details";
		public static string EVENT_REVENUE_RECEIPT = "nx_revenue_receipt";

		////	Revenue Event Keys
		public static string EVENT_REVENUE_STORE_ID = "store_id"; 
		/// <summary>
		/// Revenue detail values equal the field name after its prefix, lower-cased; for example,
		/// EVENT_REVENUE_IAP_SKU is "iap_sku".
		/// </summary>
		public static string EVENT_REVENUE_PAYMENT_TYPE = "payment_type";
		public static string EVENT_REVENUE_DISPLAYED_PRICE ="displayed_price";
		public static string EVENT_REVENUE_PRICE_LOCALE = "price_locale";
		public static string EVENT_REVENUE_IAP_SKU = "iap_sku";
		public static string EVENT_REVENUE_RECEIPT_ID = "receipt_id";
		public static string EVENT_REVENUE_NUMERIC_PRICE = "numeric_price";
		
		/// <summary>
		/// ColumnSpec reads column_name, shortname, required, transport_type, value_source and
		/// restrictions. It chooses its restriction from transport_type, not from
		/// PARAMETER_DATA_TYPE.
		/// </summary>
		public static string PARAMETERS = "parameters";
		public static string PARAMETERS_FOR_ALL_EVENTS = "parameters_for_all_events"; 
		public static string PARAMETER_COLUMN_NAME = "column_name";
		public static string PARAMETER_SHORTNAME = "shortname";  
		public static string PARAMETER_REQUIRED = "required";
		public static string PARAMETER_DATA_TYPE = "data_type";
		public static string PARAMETER_VALUE_SOURCE = "value_source";
		public static string PARAMETER_RESTRICTIONS = "restrictions"; 
		/// <summary>
		/// These restriction keys hold the same values as the RESTRICTION_* fields in EventKeys.
		/// EventKeys also has "length_min", which has no field here.
		/// </summary>
		public static string PARAMETER_LENGTH = "length";
		public static string PARAMETER_REGEX_PATTERN = "pattern";
		public static string PARAMETER_VALID_VALUES = "valid_values";
		public static string PARAMETER_RANGE = "range";
		public static string PARAMETER_RANGE_MIN_EXCLUSIVE = "range_min_exclusive";
		public static string PARAMETER_RANGE_MAX_EXCLUSIVE = "range_max_exclusive";
		
		public static string PARAMETER_TRANSPORT_TYPE = "transport_type";
		/// <summary>
		/// NxSDKGeneratedValues pairs this "env" key with NxAnalytics.Instance.ENVIRONMENT. It is a
		/// separate key from ANALYTICS_SDK_ENVIRONMENT ("sdk_environment").
		/// </summary>
		public static string SPECIAL_PARAMETER_ENV = "env";
		/// <summary>
		/// NxSDKGeneratedValues fills every key from app_type through sdk_version_config except
		/// cyletix_device_id and developer_device_id.
		/// </summary>
		public static string COMMON_PARAMETER_APP_TYPE = "app_type";
		public static string COMMON_PARAMETER_APP_VERSION = "app_version";
		public static string COMMON_PARAMETER_APP_LOCALE = "app_locale";
		public static string COMMON_PARAMETER_CYLETIX_DEVICE_ID = "cyletix_device_id";
		public static string COMMON_PARAMETER_PLATFORM_DEVICE_ID = "platform_device_id";
		public static string COMMON_PARAMETER_PLATFORM_DEVICE_ID_TYPE = "platform_device_id_type";
		public static string COMMON_PARAMETER_DEVELOPER_DEVICE_ID = "developer_device_id";
		public static	string COMMON_PARAMETER_DEVICE_TYPE = "device_type";
		public static	string COMMON_PARAMETER_DEVICE_MAKE = "device_make";
		public static	string COMMON_PARAMETER_DEVICE_MODEL = "device_model";
		public static	string COMMON_PARAMETER_DEVICE_NAME = "device_name";
		public static	string COMMON_PARAMETER_OS_PLATFORM = "os_platform";
		public static	string COMMON_PARAMETER_OS_NAME = "os_name";
		public static	string COMMON_PARAMETER_SDK_VERSION = "sdk_version";
		public static	string COMMON_PARAMETER_SDK_VERSION_CONFIG = "sdk_version_config";
		/// <summary>
		/// NxSDKGeneratedValues sets none of the keys from signature through batch_offline.
		/// </summary>
		public static	string COMMON_PARAMETER_SIGNATURE = "signature";
		public static	string COMMON_PARAMETER_DEVELOPER_PLAYER_ID = "developer_player_id";
		public static	string COMMON_PARAMETER_SESSION_ID = "session_id";
		/// <summary>
		/// NxUtils.toEventJSON reads this key to find an event's column specs, and it holds the
		/// same value as EventKeys.EVENT_TYPE.
		/// </summary>
		public static	string COMMON_PARAMETER_EVENT_TYPE = "event_type";
		public static	string COMMON_PARAMETER_APPLICATION_TIMESTAMP = "app_ts";
		public static	string COMMON_PARAMETER_BATCH_OFFLINE = "batch_offline";

	}
}
