using Evtaria.Common.Definitions;

namespace Evtaria.Models.Modules
{
    /// <summary>
    /// Used for MessagingSubmit
    /// </summary>
    public class MessageRoute
    {
        #region Properties
        /// <summary>
        /// Database id
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Name of the message route. Used for display
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The media type
        /// </summary>
        public MediaType.MediaTypes MediaType { get; set; }

        /// <summary>
        ///  The Prefixes.  ex: {"sms:", "sms://", "sms2:", "sms2://", etc}   The first occurrance will be returned
        /// </summary>
        public string[] Prefixes { get; set; }

        /// <summary>
        /// Determines which route, and therefore channel and service, the message gets handled by
        /// </summary>
        public string Service { get; set; }

        /// <summary>
        /// Determines the specific route to handle a message, for cases where there are multiple routes defined for the same module service
        /// </summary>
        public string ServiceID { get; set; }
        #endregion
    }
}
