/*
 * Debug entry point that hands the module singleton to the Tester form and runs it.
 */
using System;
using Evtaria.Modules.Testing;
using System.Windows.Forms;

namespace Evtaria.Modules.BMCRConnector.Testing
{
	static class Test
	{
		[MTAThread]
		static void Main()
		{
			Tester tester = Tester.GetInstance();
			tester.MainModule = BMCRModuleMain.Instance;

			Application.Run(tester);
		}
	}
}
