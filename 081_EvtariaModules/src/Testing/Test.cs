/*
 * Hosts the SCO module in a Windows Forms tester window on an MTA thread instead of running it as
 * a service.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Forms;
using Evtaria.Modules.SCOConnector;

namespace Evtaria.Modules.Testing
{
    static class Test
    {
        [MTAThread]
        static void Main()
        {
            Tester tester = Tester.GetInstance();
            tester.MainModule = Evtaria.Modules.SCOConnector.SCOModuleMain.Instance;
            Application.Run(tester);
        }
    }
}
