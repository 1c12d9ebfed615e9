using System;
using System.Collections.Generic;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    /// <summary>
    /// This class makes the user able to assign a duty or schedule with an account 
    /// </summary>
    public class Account
    {
        #region Attributes
        /// <summary>
        /// Stays 0 until an id is assigned.
        /// </summary>
        private int m_nIDAccount = 0;
        private string m_strAccountName;
        private string m_strAccountDescription;
        private bool m_bIsAccountActive= false;
        /// <summary>
        /// Unset, this holds the ScheduleTypes value 0; DutyAccount expects the caller to set
        /// ScheduleTypes.DUTY.
        /// </summary>
        private ScheduleControl.ScheduleTypes m_Type;
        #endregion

        #region Properties
        /// <summary>
        /// Gets and sets the unique identifier for the account (current the db-id).
        /// </summary>
        public int IDAccount
        {
            get { return m_nIDAccount; }
            set { m_nIDAccount = value; }
        }
        /// <summary>
        /// Gets and sets the name of the account.
        /// </summary>
        public string AccountName
        {
            get { return m_strAccountName; }
            set { m_strAccountName = value; }
        }
        /// <summary>
        /// Gets and sets the account description.
        /// </summary>
        public string AccountDescription
        {
            get { return m_strAccountDescription; }
            set { m_strAccountDescription = value; }
        }
        /// <summary>
        /// Gets and sets wether the account is active or not
        /// </summary>
        public bool IsAccountActive
        {
            get { return m_bIsAccountActive; }
            set { m_bIsAccountActive = value; }
        }
        /// <summary>
        /// Gets and sets the schedulling type.
        /// </summary>
        public ScheduleControl.ScheduleTypes Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }
        #endregion

        /// <summary>
        /// Returns the account names as a string array
        /// </summary>
        /// <param name="arrayAccounts"> The long version of the account class</param>
        public static string[] GetAccountNames(Account[] arrayAccounts)
        {
            // One entry per account, in array order. Duplicate and null names are kept as they
            // are. An empty array gives an empty result, while a null array or a null element
            // throws NullReferenceException.
            List<string> lstStrAccountNames = new List<string>();

            foreach (Account acc in arrayAccounts)
            {
                lstStrAccountNames.Add(acc.AccountName);
            }

            return (lstStrAccountNames.ToArray());
        }
    }
}
