using System;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    /// <summary>
    /// An extension of the class account. It makes it possible to 
    /// assign an duty to an account  
    /// 
    /// ------------------------------------------------------------
    /// ------------------- ! precondition !  ----------------------
    /// ------------------------------------------------------------
    /// - the 'super' account must have values for: 
    ///  1: IDAccount
    ///  2: AccountName 
    ///  3: AccountDescription
    /// - The duty shedulling type muss be set to ScheduleTypes.DUTY.
    /// </summary>
    public class DutyAccount : Account
    {
        #region Attributes
        private int m_nIDDuty= 0;
        private int m_nIDSchedule=0;

        private bool m_bIsDutyActive=false;
        private DateTime m_dtDutyStart;
        private DateTime m_dtDutyEnd;
        private DateTime m_dtDutyEndVisible;
        #endregion

        #region Properties
        /// <summary>
        /// Gets and Sets the unique id of the duty.
        /// - Per default the value is '0'. Which boils down to say: 'This is a new duty.'
        ///   In this case the id will be ignord and the duty added/saved as new duty.
        ///   If the value is '< 0' the id will be ignored and the duty added/saved as
        ///   'TO BE DELETED' duty.
        ///   An explicite duty deletion can be done by setting the id to a value '>0' and
        ///   the duty will deleted before inserting.
        ///   Every value '>0' will be take as an explicite update command.
        /// </summary>
        public int IDDuty
        {
            get { return m_nIDDuty; }
            set
            {
                m_nIDDuty = value;
            }
        }
        /// <summary>
        /// Gets and sets the schedule id.
        /// </summary>
        public int IDSchedule
        {
            get { return m_nIDSchedule; }
            set
            {
                m_nIDSchedule = value;
            }
        }
        /// <summary>
        /// Gets and sets wether if the duty is active or not.
        /// - This is used to the web front end to now, if the account is
        ///   used for schedulling on this date.
        /// </summary>
        public bool IsDutyActive
        {
            get { return m_bIsDutyActive; }
            set { m_bIsDutyActive = value; }
        }
        /// <summary>
        /// Gets and sets the start of the duty.
        /// Note: The minute component of the start-time must be 0 or 30.
        /// </summary>
        public DateTime DutyStart
        {
            get { return m_dtDutyStart; }
            set
            {
                DateTimeHelper helper = new DateTimeHelper();
                
                // The field is assigned only after the check passes, so a rejected value leaves
                // the previous start in place.
                if (helper.IsHalfHourDateTime(value) == false)
                {
                    throw new HalfHourTimeException("Cannot that a DateTime with a Minute component other than 0 or 30!");
                }

                m_dtDutyStart = value;
            }
        }
        /// <summary>
        /// Gets and sets the end of the duty.
        /// Note: the minute and the second component of the DateTime object
        /// must represent a Time of 'End of Day'. 
        /// </summary>
        public DateTime DutyEnd
        {
            get { return m_dtDutyEnd; }
            set
            {
                DateTimeHelper helper = new DateTimeHelper();

                try
                {
                    // The visible end is derived first, so a value the conversion rejects is never
                    // stored as DutyEnd. On success both ends are set together, and the
                    // DutyEndVisible setter does the reverse conversion.
                    m_dtDutyEndVisible = helper.HalfHourEndToHalfHour(value);
                    m_dtDutyEnd = value;
                }
                catch ( HalfHourTimeException e)
                {
                    // On rejection DutyEnd still changes, to CopyDayComponent(value), while
                    // DutyEndVisible keeps its old value. The two no longer correspond until a
                    // valid end is set.
                    m_dtDutyEnd = helper.CopyDayComponent(value);
                    throw e;
                }
            }
        }

        public DateTime DutyEndVisible
        {
            get { return m_dtDutyEndVisible; }
            set
            {
                DateTimeHelper helper = new DateTimeHelper();
                
                try
                {
                    // Mirrors DutyEnd: the stored end is derived from the visible end, and the
                    // visible end is kept only if that conversion succeeds.
                    m_dtDutyEnd = helper.HalfHourToHalfHourEnd(value);
                    m_dtDutyEndVisible = value;
                }
                catch (HalfHourTimeException e)
                {
                    // On rejection only the visible end changes, to CopyDayComponent(value);
                    // DutyEnd keeps its previous value.
                    m_dtDutyEndVisible = helper.CopyDayComponent(value);
                    throw e;
                }
            }
        }
        #endregion

        #region constructors
	    /// <summary>
	    /// Here DutyStart, DutyEnd and DutyEndVisible stay default(DateTime), without passing the
	    /// setter checks.
	    /// </summary>
	    public DutyAccount()
		{
		}
        /// <summary>
        /// In copy constuctor copies all values from the 
        /// object given as a parameter.
        /// </summary>
        /// <param name="account">Duty Account to copy</param>
        public DutyAccount(DutyAccount account)
        {
            this.IDAccount = account.IDAccount;
            this.IDDuty = account.IDDuty;
            this.IDSchedule = account.IDSchedule;

            this.IsAccountActive = account.IsAccountActive;
            this.IsDutyActive = account.IsDutyActive;

            this.AccountName = account.AccountName;
            this.AccountDescription = account.AccountDescription;

            // Copies go through the setters, so start and end are checked again and DutyEndVisible
            // is recomputed from DutyEnd rather than copied. A source value the setters reject
            // throws here and leaves the copy partly filled.
            this.DutyStart = account.DutyStart;
            this.DutyEnd = account.DutyEnd;

            this.Type = account.Type;
        }

        #endregion

        #region Algorithmen

        /// <summary>
        /// Returns the duty account with the matching HashCode.
        /// </summary>
        /// <param name="arrayDuty">Array with duty</param>
        /// <param name="strHashCode">Hash with HashCode</param>
        public static DutyAccount GetDutyAccountByHashCode(DutyAccount[] arrayDuty, string strHashCode)
        {
            foreach (DutyAccount account in arrayDuty)
            {
                // Neither Account nor DutyAccount overrides GetHashCode, so this compares the
                // default object hash, which identifies the same instances only within the running
                // process. Equal hashes are possible and the first match wins. A null array or
                // element throws.
                if (account.GetHashCode().ToString() == strHashCode)
                {
                    return (account);
                }
            }

            return null;
        }

        /// <summary>
        /// Determines the start and the the end duty of the given duty array.
        /// </summary>
        /// <param name="arrayDuty"> An unsorted array of duty</param>
        /// <param name="accStart"> Pointer to a duty object and returns the first duty</param>
        /// <param name="accEnd"> Pointer to a duty object and returns the last duty</param>
        public static void DetermineStartAndEndAccount(DutyAccount[] arrayDuty, 
                                                       ref DutyAccount accStart, 
                                                       ref DutyAccount accEnd)
        {
            // Null or empty input leaves both ref arguments as the caller passed them.
            if ((arrayDuty == null)||(arrayDuty.Length == 0))
            {
                return;
            }
            
            // The two results are picked independently and can be different accounts. The end is
            // compared by DutyEnd, not DutyEndVisible. Because the comparisons are strict, a tie
            // on the start keeps the earliest array position. A tie on the end keeps the last
            // element if it shares the latest end, otherwise the earliest element with that end.
            accStart = arrayDuty[0];
            accEnd = arrayDuty[arrayDuty.Length-1];

            foreach (DutyAccount account in arrayDuty)
            {
                if (DateTime.Compare(accStart.DutyStart, account.DutyStart) > 0)
                {
                    accStart = account;
                }

                if (DateTime.Compare(accEnd.DutyEnd, account.DutyEnd) < 0)
                {
                    accEnd = account;
                }
            }
        }
        #endregion 
    }
}
