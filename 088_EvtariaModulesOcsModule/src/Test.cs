/*
 * Hosts the OCS main module in the testing harness, and starts it at once when any command-line
 * argument is exactly "run".
 */
using System;
using System.Windows.Forms;
using Evtaria.Modules;
using Evtaria.Modules.Testing;

namespace Evtaria.Modules.OcsModule
{
    /// <summary>
    /// Tool to test the OCS IM Module
    /// </summary>
    static class Test
    {
        [MTAThread]
        static void Main(string[] args)
        {
			Tester oTester;
			
			oTester = Testing.Tester.GetInstance();
			oTester.MainModule = OcsMainModule.Instance;
			
			foreach (String s in args)
			{
				if (s == "run")
				{
					oTester.Start();
				}
			}
			
            // Blocks in a Windows Forms message loop for the tester until that loop ends.
            Application.Run(oTester);
        }
    }
}
