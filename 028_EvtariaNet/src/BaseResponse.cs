using System.Net;

namespace Evtaria.Net
{
    /// <summary>
    /// Represents a Base Response object for Rest
    /// </summary>
    public abstract class BaseResponse
    {
        /// <summary>
        /// Gets or sets the status code.
        /// </summary>
        /// <value>The status code.</value>
        public HttpStatusCode StatusCode { get; set; }
        /// <summary>
        /// Gets or sets the status description.
        /// </summary>
        /// <value>The status description.</value>
        public string StatusDescription { get; set; }
    }
}
