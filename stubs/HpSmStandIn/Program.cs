// Stands in for an HP Service Manager server (see IncidentWebService.cs): serves its incident web
// service under the given root and registers the incidents typed into it.
//   HpSmStandIn.exe [root, default http://127.0.0.1:13080/] [user] [password]
//   IM10158;Printer jammed;Closed    registers an incident (id, title, status)
//   ?IM10158                         prints its status, assignee, journal and solution
using System;

namespace HpSmStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            string strRoot = args.Length > 0 ? args[0] : "http://127.0.0.1:13080/";
            var webService = new IncidentWebService(args.Length > 1 ? args[1] : "falcon", args.Length > 2 ? args[2] : "falcon");
            webService.Open(strRoot);
            Console.WriteLine("HP SM incident web service at {0}SM/7/IncidentManagement and {0}sc62server/PWS/IncidentManagement: type Id;Title;Status or ?Id.", webService.Root);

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
                        if (parts.Length < 3)
                            throw new ArgumentException("Type Id;Title;Status.");
                        webService.Register(parts[0].Trim(), parts[1].Trim(), parts[2].Trim());
                        Console.WriteLine(webService.Describe(parts[0].Trim()));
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
