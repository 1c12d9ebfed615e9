using System;
using System.Windows.Forms;

namespace Evtaria.Modules.Testing
{
    static class Test
    {
        [MTAThread]
        static void Main(string[] args)
        {
			Tester tester = Tester.GetInstance();
			tester.MainModule = new Evtaria.Modules.FaxModule.FaxModuleMain();

			// Quick and dirty: add "run" as first argument
			// then the module automatically "starts"!
			// No CommandManager stuff!
			foreach (string sArg in args)
			{
				// Each "run" argument calls Start once, before the window's message loop begins.
				if (sArg == "run")
				{
					tester.Start();
				}
			}

			// And run this application!
			Application.Run(tester);
        }
    }
}
