/*
 * Starts a Windows Forms message loop with an HPSMTester window as its main form, so the process
 * ends when that window closes.
 */
using System;
using System.Windows.Forms;

namespace Evtaria.Modules.HpSmConnector
{
    static class HPSMTesterProgram
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // These defaults must be set before Application.Run creates the first window.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new HPSMTester());
        }
    }
}
