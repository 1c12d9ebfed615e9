/*
 * Runs the connector host in a desktop test form instead of as a service. The form gets the host
 * main module, starts it at once if an argument equals "run", and then runs the message loop.
 */
using System;
using System.Windows.Forms;
using Evtaria.Modules.Testing;

namespace Evtaria.Modules.ConnectorHost
{
    internal static class Test
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        private static void Main(string[] args)
        {
            Tester frm = Tester.GetInstance();
            frm.MainModule = ConnectorHostMain.Instance;

            foreach (string argument in args)
            {
                if (argument == "run") frm.Start();
            }

            Application.Run(frm);
        }
    }
}
