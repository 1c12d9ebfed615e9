/*
 * Records a service health value with an optional message resource key, format arguments,
 * exception and a UTC creation time, and turns it into display text. ToString tries its sources in
 * a fixed order: the instance's own ResourceManager, then the caller's default manager, then
 * StringTable's manager, each through FormatMessage with the message key. If none of them gives
 * text, HealthToString maps the health value to a fixed key in StringTable, and the last fallback
 * is the enum name. Every constructor, the copying ones included, stamps Timestamp with the
 * current UTC time.
 */
namespace Evtaria.Modules
{
    using System;
    using System.Globalization;
    using System.Resources;
    using System.Threading;

    public class ServiceStatus
    {
        /// <summary>
        /// Backing field for ErrorCode, where zero means no code has been set.
        /// </summary>
        int m_nErrorCode;

        #region properties

        public ServiceHealths ServiceHealth { get; private set; }
        public String MessageStringTableKey { get; private set; }
        public Object[] MessageFormatParameters { get; private set; }
        public Exception LastException { get; private set; }
        public DateTime Timestamp { get; private set; }
        
        // override the default resources if not null
        public ResourceManager ResourceManager { get; set; }
        // make it settable but don't use any other default value
        public int ErrorCode 
        {
            // An Error status never reports code 0: an Error status whose code was never set reads
            // back -1, and the getter also stores that -1. A code set to 5 reads back 5, but
            // setting 0 on an Error status still reads back -1.
            get
            {
                if (m_nErrorCode == 0 && ServiceHealth == ServiceHealths.Error)
                {
                    m_nErrorCode = -1;
                }

                return m_nErrorCode;
            }
            set
            {
                m_nErrorCode = value;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Reads status.ServiceHealth, so a null argument throws NullReferenceException before the
        /// other constructor runs.
        /// </summary>
        public ServiceStatus(ServiceStatus status)
            : this(status, status.ServiceHealth)
        {
        }

        /// <summary>
        /// Copies the message key, the exception and the same format argument array, but not
        /// ErrorCode or ResourceManager. Timestamp gets a fresh time instead of the source's.
        /// </summary>
        public ServiceStatus(ServiceStatus status, ServiceHealths serviceHealth)
        {
            ServiceHealth = serviceHealth;
            MessageStringTableKey = status.MessageStringTableKey;
            MessageFormatParameters = status.MessageFormatParameters;
            LastException = status.LastException;
            Timestamp = DateTime.UtcNow;
        }

        public ServiceStatus(ServiceHealths serviceHealth)
        {
            ServiceHealth = serviceHealth;
            MessageStringTableKey = null;
            MessageFormatParameters = null;
            LastException = null;
            Timestamp = DateTime.UtcNow;
        }

        /// <summary>
        /// If no format arguments are passed, formatParameters is an empty array, and FormatMessage
        /// then returns the resource text unformatted.
        /// </summary>
        public ServiceStatus(ServiceHealths serviceHealth, String strMessageStringTableKey, params Object[] formatParameters)
        {
            ServiceHealth = serviceHealth;
            MessageStringTableKey = strMessageStringTableKey;
            MessageFormatParameters = formatParameters;
            LastException = null;
            Timestamp = DateTime.UtcNow;
        }

        public ServiceStatus(ServiceHealths serviceHealth, Exception ex, String strMessageStringTableKey, params Object[] formatParameters)
        {
            ServiceHealth = serviceHealth;
            MessageStringTableKey = strMessageStringTableKey;
            MessageFormatParameters = formatParameters;
            LastException = ex;
            Timestamp = DateTime.UtcNow;
        }
        #endregion

        #region string conversion

        /// <summary>
        /// Uses no default manager and the current thread's culture.
        /// </summary>
        public override String ToString()
        {
            return ToString(null, null);
        }

        public String ToString(ResourceManager resourceManager)
        {
            return ToString(resourceManager, null);
        }

        public String ToString(ResourceManager resourceManagerDefault, CultureInfo culture)
        {
            String strRet = null;

            // A null or empty result at any step passes control to the next source.
            if (this.ResourceManager != null)
            {
                strRet = FormatMessage(this.ResourceManager, culture);
            }

            if (String.IsNullOrEmpty(strRet))
            {
                if (resourceManagerDefault != null)
                {
                    strRet = FormatMessage(resourceManagerDefault, culture);
                }
            }

            if (String.IsNullOrEmpty(strRet))
            {
                strRet = FormatMessage(StringTable.ResourceManager, culture);
            }

            // Reached when there is no message key or no manager holds it; a Warning status
            // without a key gives StringTable's SERVICE_STATUS_WARNING text.
            if (String.IsNullOrEmpty(strRet))
            {
                strRet = HealthToString(StringTable.ResourceManager, culture);
            }

            if (String.IsNullOrEmpty(strRet))
            {
                // Last resort, for example "Warning" or "NotLicensed".
                strRet = ServiceHealth.ToString();
            }

            return strRet;
        }

        /// <summary>
        /// Returns null instead of throwing, so that ToString can try its next source.
        /// </summary>
        private String FormatMessage(ResourceManager resourceManager, CultureInfo culture)
        {
            if (resourceManager == null)
            {
                return null;
            }

            if (String.IsNullOrEmpty(MessageStringTableKey))
            {
                return null;
            }

            if (culture == null)
            {
                culture = Thread.CurrentThread.CurrentCulture;
            }

            try
            {
                // A key that the manager does not contain gives null here, which counts as no
                // message.
                String strPreFormattedMessage = resourceManager.GetString(MessageStringTableKey, culture);

                if (String.IsNullOrEmpty(strPreFormattedMessage))
                {
                    return null;
                }

                // Placeholders are filled from the arguments: "{0} failed" with ["Mail"] gives
                // "Mail failed". A placeholder index beyond the argument count throws
                // FormatException, which is caught below and turns into null.
                if (MessageFormatParameters != null && MessageFormatParameters.Length > 0)
                {
                    return String.Format(strPreFormattedMessage, MessageFormatParameters);
                }
                else
                {
                    return strPreFormattedMessage;
                }

            }
            catch (FormatException)
            {
            }
            catch (Exception)
            {
            }

            return null;
        }

        public String HealthToString(ResourceManager resourceManager)
        {
            return HealthToString(resourceManager, null);
        }

        /// <summary>
        /// Each listed health maps to one fixed resource key, and Error maps to the generic
        /// unknown-error text. A health value not in the switch, or a lookup that throws, returns
        /// null.
        /// </summary>
        public String HealthToString(ResourceManager resourceManager, CultureInfo culture)
        {
            if (resourceManager == null)
            {
                return null;
            }

            // A null culture is resolved the same way as in FormatMessage.
            if (culture == null)
            {
                culture = Thread.CurrentThread.CurrentCulture;
            }

            try
            {
                switch (ServiceHealth)
                {
                    case ServiceHealths.Unknown:
                        return resourceManager.GetString("SERVICE_STATUS_UNKNOWN", culture);
                    case ServiceHealths.Inactive:
                        return resourceManager.GetString("SERVICE_STATUS_INACTIVE", culture);
                    case ServiceHealths.Starting:
                        return resourceManager.GetString("SERVICE_STATUS_STARTING", culture);
                    case ServiceHealths.OK:
                        return resourceManager.GetString("SERVICE_STATUS_OK", culture);
                    case ServiceHealths.Warning:
                        return resourceManager.GetString("SERVICE_STATUS_WARNING", culture);
                    case ServiceHealths.Error:
                        return resourceManager.GetString("SERVICE_STATUS_ERROR_UNKNOWN", culture);
                    case ServiceHealths.Stopping:
                        return resourceManager.GetString("SERVICE_STATUS_STOPPING", culture);
                    case ServiceHealths.Stopped:
                        return resourceManager.GetString("SERVICE_STATUS_STOPPED", culture);
                    case ServiceHealths.NotLicensed:
                        return resourceManager.GetString("SERVICE_STATUS_NOT_LICENSED", culture);
                }
            }
            catch
            { }

            return null;
        }
        #endregion
    }

}
