/*
 * Holds fixed string values in static fields of plain holder classes: an incident interface name,
 * four-step severity, urgency and impact scales, and two slot names. The classes have no
 * behaviour, and their empty constructors add nothing to the static values.
 */
using Evtaria.Common;

namespace Evtaria.Modules.BMCRConnector
{
	#region InterfaceUrls

	public class InterfaceUrls
	{
		public InterfaceUrls()
		{
		}

        /// <summary>
        /// The value is a service name with no scheme or host, not a full address.
        /// </summary>
        public static string IncidentInterface = "EVTARIA_IncidentInterface_WS";
    }
	#endregion

	#region Severities

	public class Severities
	{
		public Severities()
		{
		}

        // FOR JAVA implementation: THE FIRST CHARACTERS OF EACH SEVERITY MUST BE UNIQUE =>

        public static string LOW = "Low";
        public static string MEDIUM = "Medium";
        public static string HIGH = "High";
        public static string CRITICAL = "Critical";
    }

    #endregion
    
    #region Urgency

    public class Urgencies
    {
		public Urgencies()
		{
		}

        /// <summary>
        /// These are the same four strings as Severities, so a value alone does not show which
        /// scale it came from.
        /// </summary>
        public static string LOW = "Low";
        public static string MEDIUM = "Medium";
        public static string HIGH = "High";
        public static string CRITICAL = "Critical";
    }
    #endregion

    #region Impact
    public class Impacts
    {
        public Impacts()
        {
        }
        #region constants
        /// <summary>
        /// Each impact value joins a level and a scope with a slash, for example Minor/Localized.
        /// </summary>
        public static string Minor = "Minor/Localized";
        public static string Moderate = "Moderate/Limited";
        public static string Significant = "Significant/Large";
        public static string Extensive = "Extensive/Widespread";
        #endregion
    }
	#endregion

	#region Slots

	public class Slots
	{
		public Slots()
		{
		}

		#region constants
		/// <summary>
		/// The slot names are the singular forms of the Urgencies and Impacts class names.
		/// </summary>
		public static string Urgency = "Urgency";
		public static string Impact = "Impact";
		#endregion
	}

	#endregion
}
