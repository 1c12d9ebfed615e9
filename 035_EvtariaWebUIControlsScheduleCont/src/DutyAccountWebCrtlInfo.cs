using System;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    /// <summary>
    /// Helper class: Every duty inherits a reference to a specfic WebCtrl.
    /// Neccessary because duty block comprises of 1 or N  webctls
    /// and keeps track of the webctl index withint a webctl array (webctl array of the block).
    /// </summary>
    public class DutyAccountWebCrtlInfo
    {
        #region Attributes
        private DutyAccount m_DutyAccount;
        /// <summary>
        /// These are -1 only if the caller passes -1; the constructor always overwrites both, and
        /// neither has a setter.
        /// </summary>
        private int m_nDutyBlockIndex = -1;
        private int m_nDutyBlockCount = -1;
        private DutyWebControl.DutyDayRangeType m_DutyRangeType;
        private WebControl m_WebControl;

        public TableCell Cell { get; set; }
        public string ProvisionalSpacerId { get; set; } = null;

        public Panel SpacerPanel { get; set; }

        public string UniqueElementHash { get; set; }
        public string DivId { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="duty">DutyAccount</param>
        /// <param name="nBlockIndex">index of the duty within a webcontrol block</param>
        /// <param name="nDutyBlockCount">Count of blocks for the duty</param>
        public DutyAccountWebCrtlInfo(DutyAccount duty, int nBlockIndex, int nDutyBlockCount)
        {
            m_DutyAccount = duty;
            m_nDutyBlockIndex = nBlockIndex;
            m_nDutyBlockCount = nDutyBlockCount;
            // Must follow the assignments above, since the range type is derived from index and
            // count and never recomputed.
            ParseDutyRangeType();
        }
        #endregion

        #region Properties
        public DutyAccount DutyAccount
        {
            get { return m_DutyAccount; }
            set { m_DutyAccount = value; }
        }
        public int DutyBlockIndex
        {
            get { return m_nDutyBlockIndex; }
        }
        public int DutyBlockCount
        {
            get { return m_nDutyBlockCount; }
        }
        public DutyWebControl.DutyDayRangeType DutyRangeType
        {
            get { return m_DutyRangeType; }
        }
        public WebControl WebControl
        {
            get { return m_WebControl; }
            set
            {
                // Write-once: after a non-null control is set, later assignments, including null,
                // are ignored without error.
                if (m_WebControl == null)
                {
                    m_WebControl = value;
                }
            }
        }
        #endregion

        #region algrithmen
        /// <summary>
        /// Determines the range type for the duty
        /// </summary>
        private void ParseDutyRangeType()
        {
            // With 3 blocks, index 0 gives Start, 1 gives Middle and 2 gives End; with 2 blocks,
            // Start then End. With a count above 1, an index outside 0..count-1 yields Middle. A
            // count of 1 or less yields Single whatever the index.
            if (m_nDutyBlockCount > 1 )
            {
                if (m_nDutyBlockIndex == 0)
                {
                    m_DutyRangeType = DutyWebControl.DutyDayRangeType.Start;
                    return;
                }

                if (m_nDutyBlockIndex == (m_nDutyBlockCount - 1))
                {
                    m_DutyRangeType = DutyWebControl.DutyDayRangeType.End;
                    return;
                }
                m_DutyRangeType = DutyWebControl.DutyDayRangeType.Middle;
                return;
            }
            m_DutyRangeType = DutyWebControl.DutyDayRangeType.Single;
        }
        #endregion
    }
}
