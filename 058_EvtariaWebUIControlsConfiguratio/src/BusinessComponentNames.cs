/*
 * Holds the string names of the business components as constants, plus two static arrays that
 * group them. ALL_NAMES lists 18 of the 21 constants and leaves out MM7SERVER, SERVICE_ENGINE and
 * KERNEL, while SERVICE_NAMES is a 9-name subset of ALL_NAMES. The values are plain strings, so
 * comparisons against them are exact unless the caller says otherwise.
 */
namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
	public class BusinessComponentNames
	{
		public const string EMAIL						= "E-Mail";
		public const string SMS_MMS						= "SMS-MMS";
		public const string UCP							= "UCP";
		public const string SMPP						= "SMPP";
		public const string CIMD2						= "CIMD2";
		public const string SONICMQ						= "SonicMQ";
		/// <summary>
		/// BusinessComponentService compares its parent component's Name to this value with
		/// string.Equals to switch its address lookup to the HttpClient and HttpServer lists.
		/// </summary>
		public const string HTTPXMSC					= "HttpXmsc";
        public const string SMPPSERVERSERVICE           = "SMPP Server";
        public const string TWOWAYSOAP                  = "twowaysoap";
        public const string MM7SERVER                   = "MM7Server";
        public const string INTERNAL_SMTP_MANAGER       = "Internal SMTP Manager";
        public const string FILE_INTERFACE              = "Internal File Interface Manager";
        public const string SNMP                        = "SNMPModule";
        public const string MMSEND                      = "MMSEND";
        public const string BILLING_MODELS              = "BillingModels";
        public const string BILLING_PRICES              = "BillingPrices";
        public const string BILLING_GENERAL_SETTINGS    = "BillingGeneralSettings";
        public const string SPLITTING                   = "SMS Splitting";
        public const string SYSTEM                      = "System";
        public const string SERVICE_ENGINE              = "ServiceEngine";
        public const string KERNEL                      = "Kernel";

		/// <summary>
		/// This is a public static field that isn't readonly, so any code can swap the array or
		/// overwrite its elements, and every later reader sees that change.
		/// </summary>
		public static string[] ALL_NAMES = new string[]
		{
			EMAIL,
			SMS_MMS,
			UCP,
			SMPP,
			CIMD2,
			SONICMQ,
			HTTPXMSC,
            SMPPSERVERSERVICE,
            TWOWAYSOAP,
            INTERNAL_SMTP_MANAGER,
			SYSTEM,
            SPLITTING,
            SNMP,
            BILLING_MODELS,
            BILLING_PRICES,
            BILLING_GENERAL_SETTINGS,
            MMSEND,
            FILE_INTERFACE
		};

		public static string[] SERVICE_NAMES = new string[]
		{
			EMAIL,
			SMS_MMS,
			UCP,
			SMPP,
			CIMD2,
			SONICMQ,
			HTTPXMSC,
            BILLING_MODELS,
            BILLING_PRICES
		};
    }
}
