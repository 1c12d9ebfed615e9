/*
 * Test entry point that runs the shared Tester form against the BMC connector's main module on an
 * MTA thread.
 */
using Evtaria.Modules.Testing;
#pragma warning disable RS1035

namespace Evtaria.Modules.BMCBPPMConnector.Testing
{
    internal static class Test
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [System.MTAThread]
        static void Main()
        {
            Tester tester = Tester.GetInstance();
            tester.MainModule = BMCBPPMModuleMain.Instance;

            // Blocks on the Windows Forms message loop until the tester form closes.
            System.Windows.Forms.Application.Run(tester);
        }
    }
}
