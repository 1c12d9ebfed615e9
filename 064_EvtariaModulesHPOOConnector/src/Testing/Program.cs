/*
 * Test entry point that hosts the same singleton HPOOModuleMain inside the Tester Windows Forms
 * window instead of running it as a service.
 */
using System;
using System.Windows.Forms;
using Evtaria.Modules.Testing;

namespace Evtaria.Modules.HPOOConnector.Testing
{
    static class Test
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            var tester = Tester.GetInstance();
            tester.MainModule = HPOOModuleMain.Instance;
            Application.Run(tester);
        }
    }
}
