/*
 * Holds only a name for a web request handler, in one private field that the Name property reads
 * and writes without any checks.
 */
using System.Runtime.CompilerServices;
namespace Evtaria.Web.Services.WebTemplates
{
    /// <summary>
    /// Represents a web request handler.
    /// </summary>
    public class WebHandler
    {
        #region fields
        private string m_strName;
        #endregion

        #region properties
        /// <summary>
        /// Gets or sets the name of this webrequesthandler.
        /// </summary>
        public string Name { get => m_strName; set => m_strName = value; }
        #endregion
    }
}
