/*
 * Gets the Tester instance, points it at the web connector's main module, calls Start once for
 * each "run" argument, then runs it as a Windows Forms window.
 */
using System;
using Evtaria.Modules;

namespace Evtaria.Modules.Testing
{
	internal static class Test
	{
		
		[MTAThread]
		static void Main(string[] args)
		{
			Tester tester = Tester.GetInstance();
			tester.MainModule = Evtaria.Modules.WebConnector.WebConnectorMain.Instance;
			foreach( string val in args)
			{
				if(val == "run")
				{
					tester.Start();
				}
			}
			System.Windows.Forms.Application.Run(tester);
		}
	}
}
