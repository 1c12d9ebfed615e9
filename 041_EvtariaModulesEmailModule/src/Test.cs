/*
 * Desktop test harness that shows the email main module in a Tester window, starting it at once
 * when any argument equals "run".
 */
using System;

namespace Evtaria.Modules.EmailModule
{
	internal static class Test 
	{
		/// <summary>
		/// Test functionality
		/// </summary>
		[System.MTAThread]
			static void Main(string[] args) 
		{
			Evtaria.Modules.Testing.Tester tester = Evtaria.Modules.Testing.Tester.GetInstance();
			tester.MainModule = EmailMainModule.Instance;

			if (args != null)
			{
				foreach (string arg in args)
				{
					if (arg == "run") tester.Start();
				}
			}
			System.Windows.Forms.Application.Run(tester);
		}

	}
}
