// Stands in for the System Center Orchestrator 2012 server (see OrchestratorWebService.cs): serves
// its web service at the given root. Each line read from the input adds a runbook offered to the
// connector: "NAME;INPUT1;INPUT2;...".
using System;
using System.Linq;

namespace OrchestratorStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            string strRoot = args.Length > 0 ? args[0] : "http://127.0.0.1:81/Orchestrator2012/Orchestrator.svc";
            var webService = new OrchestratorWebService();
            webService.Open(strRoot);
            Console.WriteLine("Orchestrator web service at {0}", strRoot);

            string strLine;
            while ((strLine = Console.ReadLine()) != null)
            {
                string[] parts = strLine.Split(';');
                Guid runbookId = webService.AddRunbook(parts[0], true, parts.Skip(1).Where(p => p.Length > 0).ToArray());
                Console.WriteLine("Runbook added: {0} '{1}'", runbookId, parts[0]);
            }

            // Without input (started in the background) it serves until killed.
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return 0;
        }
    }
}
