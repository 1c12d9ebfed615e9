/*
 * Interactive test host: attaches a fresh SCSMConnectorMainModule to the Tester form and runs the
 * form's message loop; a "run" argument starts the module before the form appears.
 */
using System;
using System.Windows.Forms;

using Evtaria.Modules;
using Evtaria.Modules.Testing;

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
            Tester tester = Tester.GetInstance();
            SCSMConnector.SCSMConnectorMainModule mainModule = new SCSMConnector.SCSMConnectorMainModule();
            tester.MainModule = mainModule;

            foreach( string strArg in args )
            {
                // Matching is exact and case-sensitive, and each repeated "run" argument calls
                // Start again.
                if( strArg == "run" )
                {
                    tester.Start();
                }
            }
            Application.Run( tester );
        }
    }
}
