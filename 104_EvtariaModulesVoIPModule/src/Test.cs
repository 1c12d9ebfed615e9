/*
 * Runs the VoIP module inside a Tester window instead of as a service.
 */
using System;
using System.ServiceProcess;
using System.Windows.Forms;
using Evtaria.Modules;
using Evtaria.Modules.Testing;

namespace Evtaria.Modules.VoIPModule
{
    static class Test
    {
        [MTAThread]
        static void Main(string[] args)
        {
            Tester tester = Tester.GetInstance();
            tester.MainModule = VoIPMainModule.Instance;
            // Start runs once per "run" argument.
            foreach(string arg in args)
            {
                if ("run"==arg)
                {
                    tester.Start();
                }
            }
            // Application.Run blocks until the tester form closes.
            Application.Run(tester);
        }
    }
}
