/*
 * Hosts the SMS finder module in a Windows Forms tester window instead of as a service; a "run"
 * argument starts the module before the form's message loop begins.
 */
using System;
using System.Windows.Forms;
using Evtaria.Modules;
using Evtaria.Modules.SMSFinder;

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

            tester.MainModule = new SMSFinderModuleMain();

            foreach (string strArg in args)
            {
                if (strArg == "run")
                    tester.Start();
            }

            Application.Run(tester);
        }
    }
}
