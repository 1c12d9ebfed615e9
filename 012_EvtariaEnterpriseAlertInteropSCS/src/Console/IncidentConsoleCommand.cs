/*
 * Forwards the selected incident to Enterprise Alert from a console task. ExecuteCommand reads the
 * single task parameter as the name of an incident property. The handler sets that property to
 * true on the incident, then calls ForwardWorkItemToEA through a FrameworkClient bound to the
 * configured SDK server. The view is refreshed afterwards.
 */
namespace Evtaria.EnterpriseAlert.Interop.SCSM.Console
{
    using Microsoft.EnterpriseManagement.ConsoleFramework;
    using Microsoft.EnterpriseManagement.UI.SdkDataAccess;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;

    public class IncidentConsoleCommand : ConsoleCommand
    {
        public override void ExecuteCommand(IList<NavigationModelNodeBase> nodes, NavigationModelNodeTask task, ICollection<string> parameters)
        {
            // Any other number of parameters, including none, makes the task do nothing.
            if (parameters.Count == 1)
            {
                var strNotificationWorkflow = "";
                var enumerator = parameters.GetEnumerator();
                // The loop exits after one read, so it just takes the only element of the
                // collection.
                while (enumerator.MoveNext())
                {
                    strNotificationWorkflow = enumerator.Current;
                    break;
                }
                HandleForwardToEACommand(nodes, task, parameters, strNotificationWorkflow);
            }
        }

        private void HandleForwardToEACommand(IList<NavigationModelNodeBase> nodes, NavigationModelNodeTask task, ICollection<string> parameters, string strNotificationWorkflow)
        {
            string incident_ID = string.Empty;
            // The last node's "$Id$" wins. With no nodes, the empty id makes the Guid constructor
            // below throw a FormatException.
            foreach (var node in nodes)
            {
                incident_ID = node["$Id$"].ToString();
            }

            using (FrameworkClient fwClient = new FrameworkClient())
            {
                // A missing registry value yields the "localhost" default and a missing key yields
                // null, which the ?? turns into "localhost".
                string strServerName = (Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\System Center\2010\Service Manager\Console\User Settings", "SDKServiceMachine", "localhost") ?? "localhost").ToString();
                fwClient.ServerName = strServerName;
                List<ManagementPackMeta> lstManagementPacks = new List<ManagementPackMeta>();
                lstManagementPacks.Add(new ManagementPackMeta("Evtaria.EnterpriseAlert.Library", "1.0.0.0", ManagementPackMeta.MPTypes.MP_sealed, Resources.EVTARIA_MPs_KEYTOKEN));
                lstManagementPacks.Add(new ManagementPackMeta("Evtaria.EnterpriseAlert.Templates", "1.0.0.0", ManagementPackMeta.MPTypes.MP_sealed, Resources.EVTARIA_MPs_KEYTOKEN));
                lstManagementPacks.Add(new ManagementPackMeta("Evtaria.EnterpriseAlert.Resources", "1.0.0.0", ManagementPackMeta.MPTypes.MPB_unsealed));

                foreach (var mp in lstManagementPacks)
                {
                    fwClient.InitMP(mp);
                }

                var incident_GUID = new Guid(incident_ID);

                // An empty parameter skips the property update and only forwards the incident.
                // Otherwise, for a parameter "X", the incident is updated with X = true.
                if(!string.IsNullOrEmpty(strNotificationWorkflow)) {
                    var keyValues = new Dictionary<string, object>();
                    keyValues.Add(strNotificationWorkflow, true);
                    fwClient.UpdateIncident(incident_GUID, keyValues);
                }

                // Runs after the optional update, in the same client session.
                fwClient.ForwardWorkItemToEA(incident_GUID);
            }

            RequestViewRefresh();
        }

    }
}
