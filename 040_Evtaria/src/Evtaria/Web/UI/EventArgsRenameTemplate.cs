using System;

namespace Evtaria.Web.UI
{
    #region EventArgsRenameTemplate
    /// <summary>
    /// EventArgs Object that contain information about the name of a template that should
    /// be renamed
    /// </summary>
    public class EventArgsRenameTemplate : EventArgs
    {
        /// <summary>
        /// Returns the name of the template
        /// </summary>
        public string TemplateName
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the new Name of the Template
        /// </summary>
        public string NewDisplayName
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strTemplateName">Template name</param>
        /// <param name="strNewDisplayName">New Name of the Template</param>
        public EventArgsRenameTemplate(string strTemplateName, string strNewDisplayName)
        {
            TemplateName = strTemplateName;
            NewDisplayName = strNewDisplayName;
        }
    }
    #endregion
}
