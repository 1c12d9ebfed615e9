// Stands in for the Operations Manager 2007 server (see ConnectorFrameworkStandIn.cs): serves its
// connector framework web service at the given address. Each line read from the input raises an
// alert: "SEVERITY;NAME;DESCRIPTION;MONITORING OBJECT" (SEVERITY: Information, Warning or Error).
using System;
using Microsoft.EnterpriseManagement.Configuration;

namespace OperationsManagerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            string strUrl = args.Length > 0 ? args[0] : "http://127.0.0.1:5723/ConnectorFramework";
            var standIn = new ConnectorFrameworkStandIn();
            standIn.Open(strUrl);
            Console.WriteLine("Connector framework of management group '{0}' ({1}) at {2}", standIn.ManagementGroupName, standIn.ManagementGroupId, strUrl);

            string strLine;
            while ((strLine = Console.ReadLine()) != null)
            {
                string[] parts = strLine.Split(';');
                if (parts.Length < 4)
                {
                    Console.WriteLine("Expected: SEVERITY;NAME;DESCRIPTION;MONITORING OBJECT");
                    continue;
                }
                standIn.RaiseAlert((ManagementPackAlertSeverity)Enum.Parse(typeof(ManagementPackAlertSeverity), parts[0], true), parts[1], parts[2], parts[3]);
            }

            // Without input (started in the background) it serves until killed.
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return 0;
        }
    }
}
