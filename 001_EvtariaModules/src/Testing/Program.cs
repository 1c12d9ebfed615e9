/*
 * Runs the AD synchronizer module inside a Windows Forms test dialog instead of as a Windows
 * service.
 */
using System;
using System.Windows.Forms;

namespace Evtaria.Modules.Testing
{
    internal static class Test
    {
        [MTAThread]
        private static void Main()
        {
            Tester dlgTester = Tester.GetInstance();
            // ReSharper disable once AssignNullToNotNullAttribute
            dlgTester.MainModule = new Evtaria.Modules.ADSynchronizer.ADSynchronizerMain();
            Application.Run(dlgTester);
        }
    }
}
