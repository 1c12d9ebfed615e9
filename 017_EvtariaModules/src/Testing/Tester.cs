using System;
using System.Windows.Forms;

namespace Evtaria.Modules.Testing
{
    /// <summary>
    /// The test harness window of a module: runs the module's MainModule in this process, so a
    /// module can be started and stopped without installing the service.
    /// </summary>
    public class Tester : Form
    {
        private static Tester m_Instance;

        private readonly Button m_btnStart;
        private readonly Button m_btnStop;
        private bool m_bStarted;

        public static Tester GetInstance()
        {
            if (m_Instance == null)
                m_Instance = new Tester();
            return m_Instance;
        }

        private Tester()
        {
            Text = "Module Tester";
            Width = 320;
            Height = 110;

            m_btnStart = new Button { Text = "Start", Left = 20, Top = 20, Width = 120 };
            m_btnStart.Click += (sender, e) => Start();
            m_btnStop = new Button { Text = "Stop", Left = 160, Top = 20, Width = 120, Enabled = false };
            m_btnStop.Click += (sender, e) => Stop();

            Controls.Add(m_btnStart);
            Controls.Add(m_btnStop);
        }

        /// <summary>
        /// The module that Start runs.
        /// </summary>
        public MainModule MainModule { get; set; }

        /// <summary>
        /// The module under test when it is a T, else null.
        /// </summary>
        public T GetModule<T>() where T : MainModule
        {
            return MainModule as T;
        }

        public void Start()
        {
            if (m_bStarted || MainModule == null)
                return;

            MainModule.StartModule();
            m_bStarted = true;
            m_btnStart.Enabled = false;
            m_btnStop.Enabled = true;
        }

        public void Stop()
        {
            if (!m_bStarted)
                return;

            MainModule.StopModule();
            m_bStarted = false;
            m_btnStart.Enabled = true;
            m_btnStop.Enabled = false;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            Stop();
            base.OnFormClosing(e);
        }
    }
}
