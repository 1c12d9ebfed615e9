// Stands in for an HP NNM server (see IncidentWebService.cs): serves its incident web service at
// the given root and registers the incidents typed into it.
//   NnmStandIn.exe [root, default http://127.0.0.1:8004/]
//   Critical;Node down;srv01       registers an incident (severity, name, source node)
//   3=Closed                       moves incident 3 to a lifecycle state (Registered, InProgress,
//                                  Completed, Closed)
//   ?3                             prints its lifecycle state, assignee, notes and attributes
using System;

namespace NnmStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            string strRoot = args.Length > 0 ? args[0] : "http://127.0.0.1:8004/";
            var webService = new IncidentWebService();
            webService.Open(strRoot);
            Console.WriteLine("NNM incident web service at {0}IncidentBeanService/IncidentBean: type Severity;Name;Node, Id=State or ?Id.", webService.Root);

            string strLine;
            while ((strLine = Console.ReadLine()) != null)
            {
                try
                {
                    strLine = strLine.Trim();
                    if (strLine.StartsWith("?"))
                        Console.WriteLine(webService.Describe(strLine.Substring(1).Trim()));
                    else if (strLine.Contains("="))
                    {
                        string[] parts = strLine.Split('=');
                        webService.SetLifecycleState(parts[0].Trim(), IncidentWebService.LIFECYCLE + parts[1].Trim());
                        Console.WriteLine(webService.Describe(parts[0].Trim()));
                    }
                    else if (strLine.Length > 0)
                    {
                        string[] parts = strLine.Split(';');
                        string strId = webService.AddIncident(parts[0].Trim(), parts.Length > 1 ? parts[1].Trim() : "", parts.Length > 2 ? parts[2].Trim() : "");
                        Console.WriteLine("Incident {0} registered.", strId);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            // Without input (started in the background) it serves until killed.
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return 0;
        }
    }
}
