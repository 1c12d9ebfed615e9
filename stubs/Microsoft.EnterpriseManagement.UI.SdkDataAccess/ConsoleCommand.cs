// Stands in for the Service Manager console's SDK (not served): the members that the console
// commands of 012 and 013 call. The console, a WPF host that runs on Windows only, is not rebuilt:
// it creates a command class named by a management pack's console task and calls ExecuteCommand
// with the nodes selected in its view; a command asks the view to refresh through
// RequestViewRefresh.
using System;
using System.Collections.Generic;
using Microsoft.EnterpriseManagement.ConsoleFramework;

namespace Microsoft.EnterpriseManagement.ConsoleFramework
{
    /// <summary>
    /// A node of the console's view: an object's properties by name ("$Id$" is its ID).
    /// </summary>
    public class NavigationModelNodeBase
    {
        private readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return m_properties[propertyName]; }
            set { m_properties[propertyName] = value; }
        }
    }

    /// <summary>
    /// The console task that started a command.
    /// </summary>
    public class NavigationModelNodeTask
    {
    }
}

namespace Microsoft.EnterpriseManagement.UI.SdkDataAccess
{
    public abstract class ConsoleCommand
    {
        /// <summary>
        /// Raised when the command asks the console to reload its view.
        /// </summary>
        public event EventHandler ViewRefreshRequested;

        public virtual void ExecuteCommand(IList<NavigationModelNodeBase> nodes, NavigationModelNodeTask task, ICollection<string> parameters)
        {
        }

        protected void RequestViewRefresh()
        {
            EventHandler handler = ViewRefreshRequested;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
