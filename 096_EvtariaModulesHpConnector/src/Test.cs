/*
 * Runs the connector main module inside the tester form rather than as a service.
 */
using System.Windows.Forms;
using Evtaria.Modules.Testing;

namespace Evtaria.Modules.HpConnector
{
	static class Test
	{
		static void Main()
		{
			Tester obj = Tester.GetInstance();
			obj.MainModule = HpConnectorMainModule.Instance;

			Application.Run((Form)obj);
		}
	}
}
