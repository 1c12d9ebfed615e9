// Stands in for an Operations Manager 2012 management server's rules and operations console: a
// plain stand-in. It raises the alerts typed into it in the management group stand-in's store
// (shared through a file with the connector, which connects to the same server name) and shows an
// alert's state.
//   OperationsManager2012StandIn.exe [server name, default localhost]
//   Error;Disk full;The disk C: is full;SRV01   raises an alert on the computer SRV01
//   ?<alert id>                                 prints its resolution state, ticket id and last comment
using System;
using System.Linq;
using Microsoft.EnterpriseManagement;
using Microsoft.EnterpriseManagement.Configuration;

namespace OperationsManager2012StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            OperationsManagerServer server = OperationsManagerServer.Connect(args.Length > 0 ? args[0] : "localhost");
            Console.WriteLine("Management group {0}: type Severity;Name;Description;Computer or ?AlertId.", server.Name);
            string strLine;
            while ((strLine = Console.ReadLine()) != null)
            {
                try
                {
                    if (strLine.StartsWith("?"))
                    {
                        var alert = server.GetAlert(Guid.Parse(strLine.Substring(1).Trim()));
                        Console.WriteLine(alert == null ? "No such alert." : string.Format("{0} {1}: state {2}, ticket {3}, {4}", alert.Id, alert.Name, alert.ResolutionState, alert.TicketId, alert.GetMonitoringAlertHistory().Last().Comments));
                        continue;
                    }
                    string[] parts = strLine.Split(';');
                    if (parts.Length != 4)
                        continue;
                    var severity = (ManagementPackAlertSeverity)Enum.Parse(typeof(ManagementPackAlertSeverity), parts[0].Trim(), true);
                    Guid alertId = server.RaiseAlert(severity, parts[1].Trim(), parts[2].Trim(), server.AddComputer(parts[3].Trim()));
                    Console.WriteLine("Alert {0} raised.", alertId);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }
    }
}
