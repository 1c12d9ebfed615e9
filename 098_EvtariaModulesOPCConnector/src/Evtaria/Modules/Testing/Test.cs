/*
 * Runs the connector's main module inside a Windows Forms Tester window instead of a service; a
 * "run" argument starts the tester at once.
 */
using System;
using System.Windows.Forms;
using Evtaria.Common;

namespace Evtaria.Modules.Testing
{
    static class Test
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [MTAThread]
        static void Main(string[] args)
        {
            Tester tst = Tester.GetInstance();
            tst.MainModule = (MainModule)Evtaria.Modules.OPCConnector.OPCConnectorMainModule.MainModule;

            foreach (string strArg in args)
            {
                if (strArg == "run")
                {
                    tst.Start();
                }
            }

            Application.Run(tst);
        }
    }
}
