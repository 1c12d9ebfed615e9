/*
 * Points the tester at the operations module singleton, starts it if any argument equals "run",
 * then runs it in a Windows Forms message loop.
 */
using Evtaria.Modules.OperationsModule;
using System;

namespace Evtaria.Modules.Testing
{
	internal static class Test
	{
		[MTAThread]
		static void Main(string[] args)
		{
			Tester tester = Tester.GetInstance();
			tester.MainModule = OperationsModuleMain.Instance;

			foreach (string arg in args) {
				if (arg == "run") {
					tester.Start();
				}
			}

			System.Windows.Forms.Application.Run(tester);
		}
	}
}
