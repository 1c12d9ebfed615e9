/*
 * Desktop harness that runs the connector module inside the Tester window for debugging. A "run"
 * argument starts the module right away.
 */
using System;
using System.Windows.Forms;
using Evtaria.Modules;

namespace Evtaria.Modules.Testing
{
    static class Test
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main(string[] args)
        {
            // do service stuff
            Tester tester = Tester.GetInstance();
            tester.MainModule = new Evtaria.Modules.MOMConnector.MOMConnectorMainModule();

            foreach (String s in args)
            {
                if (s == "run")
                {
                    // Each "run" argument calls Start once.
                    tester.Start();
                }
            }

            // Blocks until the Tester form closes.
            Application.Run(tester);
        }
	}
}
