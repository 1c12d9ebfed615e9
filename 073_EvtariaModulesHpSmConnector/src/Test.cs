/*
 * Runs the connector main module inside the Tester window instead of hosting it in a Windows
 * service.
 */
using Evtaria.Modules.Testing;

namespace Evtaria.Modules.HpSmConnector
{
    static class Test
    {
        static void Main()
        {
            Evtaria.Modules.Testing.Tester tester = Evtaria.Modules.Testing.Tester.GetInstance();

            tester.MainModule = HpConnectorMainModule.Instance;

            System.Windows.Forms.Application.Run(tester);
        }
    }
}
