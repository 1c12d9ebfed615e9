namespace Evtaria.Web.UI.Controls.ItemSelectionControl
{
    using System.Collections.Generic;

    /// <summary>
    /// Type of objects allowed to load in ItemSelectionControl 
    /// </summary>
    public class AccountType
    {
        #region EventHandler

        /// <summary>
        /// Occurs on a defining the behaviour for category all 
        /// </summary>
        public event AccountCategoryOptions.NewAllAccountCategoryHandler NewAllAccountCategory;

        /// <summary>
        /// Occurs on adding a category 
        /// </summary>
        public event AccountCategoryOptions.NewAccountCategoryHandler NewAccountCategory;

        #endregion

        #region Enums

        /// <summary>
        /// Describe the objects allowed to load 
        /// </summary>
        public enum AccountTypes
        {
            /// <summary>
            /// Default value 
            /// </summary>
            Unknown,

            /// <summary>
            /// Value represent a user account 
            /// </summary>
            User,

            /// <summary>
            /// Value represent a group 
            /// </summary>
            Group,

            /// <summary>
            /// Value represent an escalation 
            /// </summary>
            Escalation,

            /// <summary>
            /// Value represent a <see cref="AccountTypeSchedules"/> 
            /// </summary>
            Schedule,

            /// <summary>
            /// Value represent a subscription 
            /// </summary>
            Subscriptions,

            /// <summary>
            /// Value represent a team 
            /// </summary>
            Team,

            /// <summary>
            /// Value represent a category of accounts (a module that supports routing)
            /// </summary>
            Category
        }

        #endregion

        #region Variables

        /// <summary>
        /// Is Category all in DataSource of ItemSelectioncontrol 
        /// </summary>
        private AccountCategory m_CategoryAll;

        /// <summary>
        /// Name / related to <see cref="AccountTypes"/> 
        /// </summary>
        private string m_strName = "";

        /// <summary>
        /// indicates if is object should be available in the search result 
        /// </summary>
        private bool m_bVisible = true;

        /// <summary>
        /// Holds all associated categories on this accounttype 
        /// </summary>
        private List<AccountCategory> m_listAccountCaterories = new List<AccountCategory>();

        #endregion

        #region Properties

        /// <summary>
        /// Name / related to <see cref="AccountTypes"/> 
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
        /// indicates if is object should be available in the search result 
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this.m_bVisible;
            }

            set
            {
                this.m_bVisible = value;
            }
        }

        /// <summary>
        /// Contains all added categories 
        /// </summary>
        protected List<AccountCategory> AccountCateroriesList
        {
            get
            {
                return this.m_listAccountCaterories;
            }
        }

        /// <summary>
        /// Holds all associated categories on this accounttype 
        /// </summary>
        public AccountCategory[] AccountCaterories
        {
            get
            {
                return this.m_listAccountCaterories.ToArray();
            }
        }

        /// <summary>
        /// Is Category all in DataSource of ItemSelectioncontrol 
        /// </summary>
        public AccountCategory CategoryAll
        {
            get
            {
                return this.m_CategoryAll;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Inits a new instance of the control 
        /// </summary>
        /// <param name="categoryAll">Specifies category all</param>
        public AccountType(AccountCategory categoryAll)
        {
            // The options object starts with whatever AddCategory default its constructor sets; a
            // handler may change it before it is read below.
            AccountCategoryOptions options = new AccountCategoryOptions();

            // This runs inside the constructor, before any caller could subscribe, so no handler
            // is ever attached here and the default of AddCategory alone decides whether the all
            // category is kept.
            if (NewAllAccountCategory != null)
            {
                this.NewAllAccountCategory(categoryAll, options);
            }

            // When the all category is rejected, CategoryAll stays null and the list starts empty.
            if (options.AddCategory)
            {
                this.m_listAccountCaterories.Add(categoryAll);
                this.m_CategoryAll = categoryAll;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Add a category to the store of this type 
        /// </summary>
        /// <param name="category">the category to add</param>
        /// <returns>true if added, false otherwise</returns>
        public bool AddAccountCategory(AccountCategory category)
        {
            // Each call gets a fresh options object, so one handler's choice never carries over to
            // the next category.
            AccountCategoryOptions options = new AccountCategoryOptions();

            // With no subscriber, the default of AddCategory decides; with several, the last
            // handler to set it wins.
            if (NewAccountCategory != null)
            {
                this.NewAccountCategory(category, options);
            }

            // No duplicate check: adding the same category twice stores it twice, and GetCategory
            // then returns the first.
            if (options.AddCategory)
            {
                this.m_listAccountCaterories.Add(category);
            }

            // The caller learns whether the category was stored, which the schedule type uses to
            // decide whether to keep its own reference.
            return options.AddCategory;
        }

        /// <summary>
        /// Removes a category from the store of this type 
        /// </summary>
        /// <param name="category">The accountCategory to remove</param>
        public void RemoveAccountCategory(AccountCategory category)
        {
            // Compares by reference and removes only the first match, so a category added twice
            // leaves one copy behind; an unknown category is ignored.
            for (int i = 0; i < this.m_listAccountCaterories.Count; i++)
            {
                if (this.m_listAccountCaterories[i] == category)
                {
                    this.m_listAccountCaterories.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Initializes all starting <see cref="AccountCategory"/>ies 
        /// </summary>
        public virtual void Init()
        {
        }

        /// <summary>
        /// Return a registered category through his name 
        /// </summary>
        /// <param name="strName">The name of category</param>
        /// <returns>Found category or Null</returns>
        public AccountCategory GetCategory(string strName)
        {
            // Returns the first category whose name matches exactly, using ordinal, case-sensitive
            // string equality; a null name only matches a category with a null name.
            foreach (AccountCategory category in this.m_listAccountCaterories)
            {
                if (category.Name == strName)
                {
                    return category;
                }
            }

            return null;
        }
        #endregion
    }
}
