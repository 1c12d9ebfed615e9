using System;
using System.Windows.Forms;

namespace CryptTool
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new AsymetricCryptForm());
        }
    }
}
