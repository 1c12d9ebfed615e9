using System;
using System.Windows.Forms;
using Evtaria.Modules;
using Evtaria.Modules.ITMConnector;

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
            Tester tm = Tester.GetInstance();
            tm.MainModule = ITMConnectorMainModule.Instance;

            // check if "run" was provided in the list of parameters
            foreach (string param in args)
            {
                // Each "run" argument calls Start before the form is shown, so "run" given twice
                // starts the module twice.
                if (param == "run") { tm.Start(); }
            }

            // Blocks until the test form is closed.
            Application.Run(tm);
        }
    }
}
