using System;
using System.Resources;
using System.Threading;
using System.Globalization;
using Evtaria.Modules.ServiceNowConnector.Resources;

namespace Evtaria.Modules.ServiceNowConnector.Modules
{
	#region Enum ServiceHealths 

	/// <summary>
	/// The service health. For use with the
	/// type <seealso cref="ServiceStatus"/>
	/// </summary>
	public enum ServiceHealths
	{
		/// <summary>
		/// Unknown 
		/// </summary>
		Unknown,
		/// <summary>
		/// The service is not running.
		/// </summary>
		Inactive,
		/// <summary>
		/// The service is starting.
		/// </summary>
		Starting,
		/// <summary>
		/// The Service is stopping.
		/// </summary>
		Stopping,
		/// <summary>
		/// The service is stopped.
		/// </summary>
		Stopped,
		/// <summary>
		/// The service works fine.
		/// </summary>
		OK,
		/// <summary>
		/// There is a problem which does not effect the service consistency.
		/// </summary>
		Warning,
		/// <summary>
		/// The is a problem which effects the service consistency.
		/// </summary>
		Error
	}
	#endregion

	#region Class ServiceStatus implementation

	/// <summary>
	/// Describes the actual service status.
	/// </summary>
	[Serializable]
	public class ServiceStatus
	{
		/// <summary>
		/// The health of the service.
		/// </summary>
		public ServiceHealths ServiceHealth
		{
			// Serializable with public setters, so every property may be changed after
			// construction.
			set;
			get;
		}
		/// <summary>
		/// The key which refers to the message if the service health is not
		/// <see cref="ServiceHealths.OK"/>.
		/// </summary>
		public string MessageStringTableKey
		{
			set;
			get;
		}
		/// <summary>
		/// The format parameters for the message. Can be NULL if the message
		/// does not need any parameters.
		/// </summary>
		public object[] MessageFormatParameters
		{
			set;
			get;
		}
		/// <summary>
		/// The last exception occured in the service.
		/// </summary>
		public Exception LastException
		{
			set;
			get;
		}

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="ServiceStatus"/> class.
		/// Sets all fields and properties to default values.
		/// </summary>
		/// <param name="serviceHealth">
		/// The health of the service.
		/// </param>
		public ServiceStatus(ServiceHealths serviceHealth)
		{
			ServiceHealth = serviceHealth;
			MessageStringTableKey = null;
			// Null parameters mean the resource text is returned unformatted.
			MessageFormatParameters = null;
			LastException = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServiceStatus"/> class.
		/// Sets all fields and properties to default values.
		/// </summary>
		/// <param name="serviceHealth">
		/// The health of the service.
		/// </param>
		/// <param name="strMessageStringTableKey">
		/// The key within the string table (Evtaria.Modules.ServiceNowConnector.Resources.StringTable) which refers to the message if 
		/// the serviceHealth
		/// is not <see cref="ServiceHealths.OK"/>.
		/// </param>
		/// <param name="formatParameters">
		/// Format parameters for the message. Can be NULL if the message
		/// does not need any parameters.
		/// </param>
		public ServiceStatus(ServiceHealths serviceHealth, string strMessageStringTableKey,
			params object[] formatParameters)
		{
			ServiceHealth = serviceHealth;
			MessageStringTableKey = strMessageStringTableKey;
			// With params, calling without format values gives an empty array, not null;
			// FormatMessage treats empty and null alike.
			MessageFormatParameters = formatParameters;
			LastException = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ServiceStatus"/> class.
		/// Sets all fields and properties to default values.
		/// </summary>
		/// <param name="serviceHealth">
		/// The health of the service.
		/// </param>
		/// <param name="ex">
		/// The last exception occured in the service.
		/// </param>
		/// <param name="strMessageStringTableKey">
		/// The key within the string table (Evtaria.Modules.ServiceNowConnector.Resources.StringTable) which refers to the message if 
		/// the serviceHealth
		/// is not <see cref="ServiceHealths.OK"/>.
		/// </param>
		/// <param name="formatParameters">
		/// Format parameters for the message. Can be NULL if the message
		/// does not need any parameters.
		/// </param>
		public ServiceStatus(ServiceHealths serviceHealth, Exception ex,
			string strMessageStringTableKey, params object[] formatParameters)
		{
			ServiceHealth = serviceHealth;
			MessageStringTableKey = strMessageStringTableKey;
			MessageFormatParameters = formatParameters;
			// The exception is only stored; none of the ToString overloads include it in the text.
			LastException = ex;
		}

		// Construction
		#endregion

		#region Overrides, To String
		/// <summary>
		/// Converts this instance to string. 
		/// Overrides the default object behaviour.
		/// </summary>
		/// <returns>
		/// Returns the string representation of the object.
		/// </returns>
		public override string ToString()
		{
			// This gives the plain enum name with no translation; the ResourceManager overloads
			// give the translated text.
			return ServiceHealth.ToString();
		}


		/// <summary>
		/// Converts this instance to a translated string.
		/// First the message resource with the key 
		/// <see cref="MessageStringTableKey"/> is queried.
		/// 
		/// If this resource can't be formatted the service health and
		/// then object's ToString() is returned.
		/// </summary>
		/// <param name="resourceManager">
		/// A resource manager to look up the health messages.
		/// </param>
		/// <returns>
		/// The translated string.
		/// </returns>
		public string ToString(ResourceManager resourceManager)
		{
			// A null culture is later replaced by the current thread's culture.
			return ToString(resourceManager, null);
		}

		/// <summary>
		/// Converts this instance to a translated string.
		/// First the message resource with the key 
		/// <see cref="MessageStringTableKey"/> is queried.
		/// 
		/// If this resource can't be formatted the service health and
		/// then object's ToString() is returned.
		/// </summary>
		/// <param name="culture">
		/// The culture used for the translation.
		/// </param>
		/// <param name="resourceManager">
		/// A resource manager to look up the health messages.
		/// </param>
		/// <returns>
		/// The translated string.
		/// </returns>
		public string ToString(ResourceManager resourceManager, CultureInfo culture)
		{
			// Try to format our own message
			string strMessage = FormatMessage(resourceManager, culture);

			// If strMessage is a valid string return it, otherwise try to format ours
			if (string.IsNullOrEmpty(strMessage) == true)
			{
				// Try to format a default message
				strMessage = FormatMessage(StringTable.ResourceManager, culture);
			}

			// Still not any message available, try to return the health as string
			if (string.IsNullOrEmpty(strMessage) == true)
			{
				// The health text is looked up in the default string table only, never in the
				// caller's resource manager.
				strMessage = HealthToString(StringTable.ResourceManager, culture);
			}

			// Last try out: use the ToString of the service health
			if (string.IsNullOrEmpty(strMessage) == true)
			{
				// The enum name always produces a non-empty string, so ToString never returns null
				// or empty.
				strMessage = ServiceHealth.ToString();
			}

			return strMessage;
		}

		/// <summary>
		/// Tries to format the <see cref="MessageStringTableKey"/>.
		/// </summary>
		/// <param name="resourceManager">
		/// A resource manager to query the string table.
		/// </param>
		/// <param name="culture">
		/// A culture to lookup the message.
		/// </param>
		/// <returns>
		/// Returns NULL in case of an error otherwise
		/// the formatted string.
		/// </returns>
		private string FormatMessage(ResourceManager resourceManager, CultureInfo culture)
		{
			// No message string table available or message string table key assigned
			if (resourceManager == null || string.IsNullOrEmpty(MessageStringTableKey) == true)
			{
				// Without a key there is nothing to look up, so both the caller's resource manager
				// and the default string table are skipped.
				return null;
			}

			// Use the current culture 
			if (culture == null)
			{
				// A null culture means the current thread's culture, so the same status can
				// produce different text on different threads.
				culture = Thread.CurrentThread.CurrentCulture;
			}

			try
			{
				// A missing key yields null rather than an exception, and null or empty text
				// counts as no message so ToString can move on to the next fallback.
				string strMessage = resourceManager.GetString(MessageStringTableKey, culture);

				// No message found
				if (string.IsNullOrEmpty(strMessage) == true)
				{
					return null;
				}

				// If there are format parameters available 
				// use the .NET Framework conform string.Format() 
				// method
				if (MessageFormatParameters != null && MessageFormatParameters.Length > 0)
				{
					// string.Format is called only when at least one parameter exists, so a
					// resource text holding literal braces passes through unchanged when no
					// parameters are given.
					return string.Format(strMessage, MessageFormatParameters);
				}

				return strMessage;
			}
			catch (FormatException)
			{
			}
			catch
			{
			}

			// Any failure, including a format string whose placeholders need more parameters than
			// were supplied, ends here as null instead of reaching the caller.
			return null;
		}

		/// <summary>
		/// Converts the service health to a string representation
		/// using the ResourceManager. If there is no translation available 
		/// and returns NULL
		/// </summary>
		/// <param name="resourceManager">
		/// A resource manager to lookup the message
		/// for the actual service health.
		/// </param>
		/// <param name="culture">
		/// A <see cref="T:System.Globalization.CultureInfo"/> object.
		/// </param>
		/// <returns>
		/// The message associated with the specified key.
		/// Returns NULL if there is no appropriate message.
		/// </returns>
		public string HealthToString(ResourceManager resourceManager, CultureInfo culture)
		{
			if (resourceManager == null)
			{
				return null;
			}

			if (culture == null)
			{
				// A null culture falls back to the current thread's culture, as in FormatMessage.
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
						// Error maps to the generic unknown-error text because the health alone
						// carries no detail about the specific error.
						return resourceManager.GetString("SERVICE_STATUS_ERROR_UNKNOWN", culture);
					case ServiceHealths.Stopping:
						return resourceManager.GetString("SERVICE_STATUS_STOPPING", culture);
					case ServiceHealths.Stopped:
						return resourceManager.GetString("SERVICE_STATUS_STOPPED", culture);
				}
			}
			catch
			{
			}

			// Reached when the lookup throws, or when the health holds a value that no case
			// matches, such as an integer cast to the enum.
			return null;
		}
		// Overrides, To String
		#endregion
	}
	// Class ServiceStatus implementation 
	#endregion
}
