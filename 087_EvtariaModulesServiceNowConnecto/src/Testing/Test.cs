using Evtaria.Modules.Testing;
using System;
using System.Windows.Forms;

namespace Evtaria.Modules.ServiceNowConnector.Testing
{
    /// <summary>
    /// Desktop test host that runs the module inside the testing form.
    /// </summary>
    static class Test
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            Tester t = Tester.GetInstance();
            // The module must be assigned before Application.Run, which blocks until the form
            // closes.
            t.MainModule = ServiceNowModuleMain.Instance;
            Application.Run(t);
        }
    }
}
