/*
 * Alternative entry point that hosts ChannelHostMain inside the testing UI instead of as a
 * service; passing run as an argument starts the tester before its window opens.
 */
using System;
using System.Windows.Forms;
using Evtaria.Common;
using Evtaria.Modules.Testing;

namespace Evtaria.Modules.ChannelHost
{
    static class Test
    {
        [MTAThread]
        static void Main(string[] args)
        {
            var tester = Tester.GetInstance();
            tester.MainModule = ChannelHostMain.Instance;

            foreach (string arg in args)
            {
                if (arg == "run")
                {
                    tester.Start();
                }
            }

            // Blocks until the tester window closes.
            Application.Run(tester);
        }
    }
}
