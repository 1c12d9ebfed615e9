// Stands in for IBM Tivoli Monitoring's SOAP service (see TivoliSoapServer.cs), which can't be had
// here: serves it at the given address. Each line read from the input is a situation event, as the
// monitoring server would record it: "STATUS;SITUATION;MANAGED SYSTEM[;DISPLAY ITEM[;SEVERITY[;RESULTS]]]"
// with ITM's status letters (Y raised, N closed, A acknowledged, P stopped, D deleted ...), e.g.
// "Y;NT_Disk_Full;Primary:SRV01:NT;C:;Critical;Free space 3%". "garble" cuts the next answer short.
using System;

namespace ITMStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            string strUrl = args.Length > 0 ? args[0] : "http://127.0.0.1:1920///cms/soap";
            var server = new TivoliSoapServer(strUrl);
            server.Start();
            Console.WriteLine("ITM SOAP service at {0}", strUrl);

            string strLine;
            while ((strLine = Console.ReadLine()) != null)
            {
                if (strLine.Trim().Length > 0)
                    Console.WriteLine(server.Type(strLine.Trim()));
            }

            // Without input (started in the background) it serves until killed.
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return 0;
        }
    }
}
