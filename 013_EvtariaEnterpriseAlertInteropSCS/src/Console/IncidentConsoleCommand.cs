/*
 * Runs the console task that sends a selected incident to Enterprise Alert. ExecuteCommand accepts
 * exactly one task parameter and passes it on as the notification workflow name. The handler
 * builds IncidentForwardArgs, forwards through a short-lived ServerFramework connection and
 * refreshes the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.EnterpriseManagement.ConsoleFramework;
using System.Windows;

using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Server;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework;
using Microsoft.EnterpriseManagement.UI.SdkDataAccess;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Console
{
    public class IncidentConsoleCommand : ConsoleCommand
    {        
        public override void ExecuteCommand(IList<NavigationModelNodeBase> nodes, NavigationModelNodeTask task, ICollection<string> parameters)
        {
            // Any count other than one ends the task silently, including an empty set.
            if (parameters.Count != 1)
                return;

            string parameter = "";
            // Reads the single element through the enumerator, because an ICollection has no
            // indexer.
            using (IEnumerator<string> t = parameters.GetEnumerator())
            {
                while (t.MoveNext())
                {
                    parameter = t.Current;
                    break;
                }
            }

            HandleForwardToEACommand(nodes, task, parameters, parameter);
        }

        private void HandleForwardToEACommand(IList<NavigationModelNodeBase> nodes, NavigationModelNodeTask task, ICollection<string> parameters, String strNotificationWorkflow)
        {            
                String strWorkItemID = string.Empty;
                // The last selected node's ID wins, and an empty selection leaves an empty string
                // that the Guid constructor rejects.
                foreach (NavigationModelNodeBase node in nodes)
                {
                    strWorkItemID = node["$Id$"].ToString();
                }

                using (ServerFramework sf = new ServerFramework())
                {
                    sf.Connect();
                    // IncidentForwarder.BeforeForward appends the fixed task "NewEvent" to the
                    // incident's automation task list, at most once.
                    IncidentForwardArgs args = new IncidentForwardArgs(new Guid(strWorkItemID), strNotificationWorkflow, "NewEvent");
                    sf.ForwardWorkItemToEA(args);
                }

                this.RequestViewRefresh();
        }
    }
}
