using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// A period entered as a number and a unit (seconds, minutes, hours or days), held in seconds.
    /// IsValid checks it against MinSeconds and MaxSeconds; Reset takes back what was typed since
    /// the value was last set.
    /// </summary>
    [ToolboxData("<{0}:TimeControl runat=server></{0}:TimeControl>")]
    public class TimeControl : CompositeControl
    {
        private static readonly int[] UNIT_SECONDS = { 1, 60, 3600, 86400 };
        private static readonly string[] UNIT_NAMES = { "s", "min", "h", "d" };

        private TextBox m_txtValue;
        private DropDownList m_ddUnit;

        public int? MinSeconds
        {
            get { return ViewState["MinSeconds"] as int?; }
            set { ViewState["MinSeconds"] = value; }
        }

        public int? MaxSeconds
        {
            get { return ViewState["MaxSeconds"] as int?; }
            set { ViewState["MaxSeconds"] = value; }
        }

        /// <summary>
        /// The value last set: Reset returns to it.
        /// </summary>
        private int? SetSeconds
        {
            get { return ViewState["SetSeconds"] as int?; }
            set { ViewState["SetSeconds"] = value; }
        }

        public bool MinSecondsLessThan { get; private set; }

        public bool MaxSecondsExceeded { get; private set; }

        /// <summary>
        /// The period in seconds; null while nothing or no number is entered.
        /// </summary>
        public int? TotalSeconds
        {
            get
            {
                EnsureChildControls();
                int nValue;
                if (!int.TryParse(m_txtValue.Text.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out nValue))
                    return null;
                return nValue * UNIT_SECONDS[Math.Max(0, m_ddUnit.SelectedIndex)];
            }
            set
            {
                SetSeconds = value;
                Show(value);
            }
        }

        private void Show(int? nSeconds)
        {
            EnsureChildControls();
            if (!nSeconds.HasValue)
            {
                m_txtValue.Text = string.Empty;
                m_ddUnit.SelectedIndex = 0;
                return;
            }
            // The largest unit that divides the period: 7200 seconds show as 2 h.
            int nUnit = UNIT_SECONDS.Length - 1;
            while (nUnit > 0 && (nSeconds.Value == 0 || nSeconds.Value % UNIT_SECONDS[nUnit] != 0))
                nUnit--;
            m_txtValue.Text = (nSeconds.Value / UNIT_SECONDS[nUnit]).ToString(CultureInfo.CurrentCulture);
            m_ddUnit.SelectedIndex = nUnit;
        }

        public bool IsValid()
        {
            int? nSeconds = TotalSeconds;
            MinSecondsLessThan = nSeconds.HasValue && MinSeconds.HasValue && nSeconds.Value < MinSeconds.Value;
            MaxSecondsExceeded = nSeconds.HasValue && MaxSeconds.HasValue && nSeconds.Value > MaxSeconds.Value;
            return nSeconds.HasValue && !MinSecondsLessThan && !MaxSecondsExceeded;
        }

        public void Reset()
        {
            MinSecondsLessThan = false;
            MaxSecondsExceeded = false;
            Show(SetSeconds);
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            m_txtValue = new TextBox { ID = "txtValue", Columns = 5 };
            m_ddUnit = new DropDownList { ID = "ddUnit" };
            for (int i = 0; i < UNIT_NAMES.Length; i++)
                m_ddUnit.Items.Add(new ListItem(UNIT_NAMES[i], UNIT_SECONDS[i].ToString(CultureInfo.InvariantCulture)));
            Controls.Add(m_txtValue);
            Controls.Add(m_ddUnit);
        }
    }
}
