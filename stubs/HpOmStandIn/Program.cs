// Stands in for an HP Operations Manager server (see IncidentWebService.cs): serves its incident
// web service at the given URL and raises the incidents typed into it.
//   HpOmStandIn.exe [url, default http://127.0.0.1:13098/opr-webservice/Incident.svc] [user] [password]
//   Critical;Disk full;The disk C: is full;srv01   raises an incident (severity, title, description, node)
//   ?ID                                            prints its lifecycle state, owner and annotations
using System;

namespace HpOmStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            string strUrl = args.Length > 0 ? args[0] : "http://127.0.0.1:13098/opr-webservice/Incident.svc";
            var webService = new IncidentWebService(args.Length > 1 ? args[1] : "admin", args.Length > 2 ? args[2] : "admin");
            webService.Open(strUrl);
            Console.WriteLine("HPOM incident web service at {0}: type Severity;Title;Description;Node or ?ID.", webService.Url);

            string strLine;
            while ((strLine = Console.ReadLine()) != null)
            {
                try
                {
                    strLine = strLine.Trim();
                    if (strLine.StartsWith("?"))
                        Console.WriteLine(webService.Describe(strLine.Substring(1).Trim()));
                    else if (strLine.Length > 0)
                    {
                        string[] parts = strLine.Split(';');
                        if (parts.Length < 4)
                            throw new ArgumentException("Type Severity;Title;Description;Node.");
                        Console.WriteLine("Raised incident {0}.", webService.RaiseIncident(parts[0].Trim(), parts[1].Trim(), parts[2].Trim(), parts[3].Trim()));
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            webService.Close();
            return 0;
        }
    }
}
