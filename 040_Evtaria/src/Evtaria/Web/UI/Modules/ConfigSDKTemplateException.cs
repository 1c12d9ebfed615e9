using System;

namespace Evtaria.Web.UI.Modules
{
    /// <summary>
    /// Error class for providers.
    /// </summary>
    public class ConfigSDKTemplateException : Exception
    {
        /// <summary>
        /// Provider exception.
        /// </summary>
        public ConfigSDKTemplateException(string strMessage, Exception innerException)
            : base(strMessage, innerException)
        {
        }
    }
}
