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
