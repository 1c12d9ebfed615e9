using System;
using System.Collections.Generic;
using Evtaria.Web.Helper;
using Evtaria.Web.UI.EnterpriseAlert;

namespace Evtaria.Web.UI.Controls.ItemSelectionControl
{
    /// <summary>
    /// Represent a type containing useraccounts with roles 
    /// </summary>
    public class AccountTypeUsers : AccountType
    {
        #region EventHandler

        /// <summary>
        /// Occurs on defining the behaviour for roles 
        /// </summary>
        public event AccountCategoryOptions.NewRoleAccountCategoryHandler NewRoleAccountCategory;

        #endregion

        #region Variables

        /// <summary>
        /// Indicates if search results contain roles 
        /// </summary>
        private bool m_bDisplayRoles = true;

        /// <summary>
        /// Contains all role categories 
        /// </summary>
        private List<AccountCategory> m_listRoleCategories = new List<AccountCategory>();

        #endregion

        #region Properties

        /// <summary>
        /// Indicates if search results contain roles 
        /// </summary>
        public bool DisplayRoles
        {
            get
            {
                return this.m_bDisplayRoles;
            }

            set
            {
                this.m_bDisplayRoles = value;

                this.VerifyRoleCategories();
            }
        }

        /// <summary>
        /// Contains a list of all role categories 
        /// </summary>
        public List<AccountCategory> RoleAccountCategories
        {
            get
            {
                return this.m_listRoleCategories;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Inits a new instance of the control 
        /// </summary>
        /// <param name="categoryAll">Specifies the category all</param>
        public AccountTypeUsers(AccountCategory categoryAll)
            : base(categoryAll)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes all starting categories of user account type 
        /// </summary>
        public override void Init()
        {
            base.Init();

            this.VerifyRoleCategories();
        }

        /// <summary>
        /// Adds or removes role categories in store, depends on the value of DisplayRoles 
        /// </summary>
        private void VerifyRoleCategories()
        {
            if (this.DisplayRoles)
            {
                this.AddRoleCategories();
            }
            else
            {
                this.RemoveRoleCategories();
            }
        }

        /// <summary>
        /// Adds all roles categories to source 
        /// </summary>
        private void AddRoleCategories()
        {
            // Any existing role category means the roles were already loaded, so a second Init or
            // setter call does not query the role provider again. If every role was rejected the
            // list stays empty and the next call queries and offers them all again.
            if (this.m_listRoleCategories.Count > 0)
            {
                return;
            }

            string[] aAllRoles = System.Web.Security.Roles.GetAllRoles();

            // The position starts at 1 and counts every role returned, including rejected ones;
            // for roles A, B, C with B rejected, C is still offered with position 3.
            int nIndex = 1;

            foreach (string strName in aAllRoles)
            {
                AccountCategory roleCategory = new AccountCategory(
                    new AccountCategory.AccountsBehindCategoryProvider(this.LoadRoleAccountsFromDatabase),
                    AccountTypes.User,
                    strName);

                AccountCategoryOptions options = new AccountCategoryOptions(nIndex);

                if (this.NewRoleAccountCategory != null)
                {
                    this.NewRoleAccountCategory(roleCategory, options);
                }

                if (options.AddCategory)
                {
                    // Role categories go into both lists so that RemoveRoleCategories can find
                    // exactly the ones this type added.
                    this.AccountCateroriesList.Add(roleCategory);
                    this.m_listRoleCategories.Add(roleCategory);
                }

                ++nIndex;
            }
        }

        /// <summary>
        /// Removes role categories from store 
        /// </summary>
        private void RemoveRoleCategories()
        {
            // After a removal the index steps back so the item shifted into this slot is not
            // skipped. Roles that are no longer in the main list stay in the role list.
            for (int a = 0; a < this.m_listRoleCategories.Count; ++a)
            {
                AccountCategory roleCategory = this.m_listRoleCategories[a];

                if (this.AccountCateroriesList.Remove(roleCategory))
                {
                    this.m_listRoleCategories.RemoveAt(a);
                    --a;
                }
            }
        }

        /// <summary>
        /// Loads useraccounts of a role 
        /// </summary>
        /// <param name="category">The category (Role) to load accounts for</param>
        /// <returns>Returns a list of available accounts for specified category</returns>
        private List<SelectionObject> LoadRoleAccountsFromDatabase(AccountCategory category)
        {
            List<SelectionObject> listAccounts = new List<SelectionObject>();

            // The cast requires the configured role provider to implement the enterprise alert
            // IRoleProvider; any other provider throws InvalidCastException here, and nothing in
            // this method catches it.
            IImageConvertableUser[] allRoleMembers = ((Security.EnterpriseAlert.IRoleProvider)System.Web.Security.Roles.Provider).GetMMUsersInRole(category.Name);

            // A null member array gives an empty result rather than an error.
            if (allRoleMembers == null)
            {
                return listAccounts;
            }

            foreach (IImageConvertableUser account in allRoleMembers)
            {
                SelectionObject selectionObject = new SelectionObject(category);
                selectionObject.Name = account.Name;
                selectionObject.ImageUrl = account.GetUserImageUrl(IconSize.Size16x16);

                listAccounts.Add(selectionObject);
            }

            listAccounts.Sort(SelectionObject.CompareByName);

            return listAccounts;
        }
        #endregion
    }
}
