namespace Evtaria.Web.UI.Controls.ItemSelectionControl
{
    using System;

    /// <summary>
    /// An account offered for selection: its name and icon, within the category it was loaded for.
    /// </summary>
    [Serializable]
    public class SelectionObject
    {
        #region Variables

        /// <summary>
        /// Displayed name of the account 
        /// </summary>
        private string m_strName = "";

        /// <summary>
        /// Url of the account's icon 
        /// </summary>
        private string m_strImageUrl = "";

        private string m_strDisplayNameSelected = null;

        private string m_strDisplayNameNotSelected = null;

        #endregion

        #region Properties

        /// <summary>
        /// The category the account was loaded for 
        /// </summary>
        public AccountCategory Category { get; private set; }

        /// <summary>
        /// Displayed name of the account 
        /// </summary>
        public string Name
        {
            get
            {
                return this.m_strName;
            }

            set
            {
                this.m_strName = value;
            }
        }

        /// <summary>
        /// Url of the account's icon 
        /// </summary>
        public string ImageUrl
        {
            get
            {
                return this.m_strImageUrl;
            }

            set
            {
                this.m_strImageUrl = value;
            }
        }

        /// <summary>
        /// Name shown in the list of selected accounts; the name when not set 
        /// </summary>
        public string DisplayNameSelected
        {
            get
            {
                return string.IsNullOrEmpty(this.m_strDisplayNameSelected) ? this.m_strName : this.m_strDisplayNameSelected;
            }

            set
            {
                this.m_strDisplayNameSelected = value;
            }
        }

        /// <summary>
        /// Name shown in the list of selectable accounts; the name when not set 
        /// </summary>
        public string DisplayNameNotSelected
        {
            get
            {
                return string.IsNullOrEmpty(this.m_strDisplayNameNotSelected) ? this.m_strName : this.m_strDisplayNameNotSelected;
            }

            set
            {
                this.m_strDisplayNameNotSelected = value;
            }
        }

        /// <summary>
        /// Any value the caller keeps with the account 
        /// </summary>
        public object Tag { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Inits a new account of the category 
        /// </summary>
        /// <param name="category">The category the account is loaded for</param>
        public SelectionObject(AccountCategory category)
        {
            this.Category = category;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Orders accounts by name 
        /// </summary>
        public static int CompareByName(SelectionObject x, SelectionObject y)
        {
            return String.Compare(x.Name, y.Name);
        }

        #endregion
    }
}
