/*
 * Defines the serializable data behind an account selection control. An AccountCategory carries a
 * name, an optional display name, a visibility flag, an account type, a category type and a
 * provider delegate that builds the selection objects listed under it on request.
 * AccountCategoryOptions travel with a category into the handler delegates declared here, so a
 * handler can turn AddCategory off or read the category's index. The provider is not serialized,
 * so a deserialized category has no provider to call.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evtaria.Web;
using Evtaria.Web.UI.BasePages;
using Evtaria.Database;



namespace Evtaria.Web.UI.Controls.ItemSelectionControl
{
    //Account Category class contains an Account Category. Inside the category
    //is a delegate that provides the list of accounts, with each
    //account's ID, Text and display index.
    [Serializable]
    public class AccountCategory
    {
        /// <summary>
        /// Set by both constructors and exposed read-only through Type.
        /// </summary>
        public AccountType.AccountTypes m_AccountType;

        //Run time type of category, used by standard events
        //to identify what the selected category type is.
        public enum CategoryTypes
        {
            Unknown = 0,
            ScheduleGroup = 1,
            ScheduleEscalation = 2,
            Administrators = 3,
            StandardUsers = 4,
            AlertUsers = 5,
            PowerUsers = 6
        }

        /// <summary>
        /// Starts as Unknown (0), the enum default, until a caller assigns it.
        /// </summary>
        public CategoryTypes CategoryType { get; set; }

        public delegate List<SelectionObject> AccountsBehindCategoryProvider(AccountCategory category);

        /// <summary>
        /// Skipped by serialization, since a delegate can point at objects that cannot be
        /// serialized.
        /// </summary>
        [NonSerialized]
        AccountsBehindCategoryProvider m_AccountProviderDelegate;

        public AccountsBehindCategoryProvider AccountProviderDelegate
        {
            get
            {
                return m_AccountProviderDelegate;
            }
        }

        string m_strName = "";

        public string Name
        {
            get
            {
                return m_strName;
            }

            set
            {
                m_strName = value;
            }
        }

        string m_strDisplayName = "";

        public string DisplayName
        {
            get
            {
                // Null or empty falls back to Name: with Name "Admins" and no display name set,
                // this returns "Admins".
                if (!string.IsNullOrEmpty(m_strDisplayName))
                {
                    return m_strDisplayName;
                }
                return Name;
            }

            set
            {
                m_strDisplayName = value;
            }
        }

        bool m_bVisible = true;

        public bool IsVisible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;
            }
        }

 
        public AccountType.AccountTypes Type
        {
            get
            {
                return m_AccountType;
            }
        }


        /// <summary>
        /// Name stays "" with this overload.
        /// </summary>
        public AccountCategory(AccountsBehindCategoryProvider accountProviderDelegate, AccountType.AccountTypes accountType)
        {
            m_AccountProviderDelegate = accountProviderDelegate;
            m_AccountType = accountType;
        }

        public AccountCategory(AccountsBehindCategoryProvider accountProviderDelegate, AccountType.AccountTypes accountType, string strName)
        {
            m_AccountProviderDelegate = accountProviderDelegate;
            m_strName = strName;
            m_AccountType = accountType;
        }

        //calls the Accounts Delegate attached to the category.
        //The Delegate provides the list of SelectionObjects
        //behind this category.
        
        public List<SelectionObject> GetAccountsBehindCategory()
        {
            // Passing this lets one provider method serve several categories by reading their Type
            // or Name. Each call runs the provider again and caches nothing.
            return m_AccountProviderDelegate(this);
        }
    }

    //Options for adding categories in different events.
    [Serializable]
    public class AccountCategoryOptions
    {
        /// <summary>
        /// Defaults to true, so the category is added unless something sets it false.
        /// </summary>
        public bool AddCategory
        {
            get
            {
                return m_bAddCategory;
            }
            set
            {
                m_bAddCategory = value;
            }
        }

        /// <summary>
        /// Read-only, and -1 when the parameterless constructor was used.
        /// </summary>
        public int CategoryIndex
        {
            get
            {
                return m_nCategoryIndex;
            }
        }

        public bool IsControlInitiallyLoaded
        {
            get
            {
                // Asks AccountSelector on every read rather than storing the answer, so it is
                // never part of the serialized state.
                return AccountSelector.IsControlInitiallyLoaded();
            }
        }

        bool m_bAddCategory = true;

        int m_nCategoryIndex = -1;

        /// <summary>
        /// These three delegate types share one signature but are distinct types, so an instance of
        /// one cannot be assigned to another, though the same method converts to any of them.
        /// </summary>
        public delegate void NewRoleAccountCategoryHandler(AccountCategory categoryBeingAdded, AccountCategoryOptions categoryOptions);

        public delegate void NewAccountCategoryHandler(AccountCategory categoryBeingAdded, AccountCategoryOptions categoryOptions);

        public delegate void NewAllAccountCategoryHandler(AccountCategory categoryBeingAdded, AccountCategoryOptions categoryOptions);


        public AccountCategoryOptions()
        {
        }

        public AccountCategoryOptions(int nCategoryIndex)
        {
            m_nCategoryIndex = nCategoryIndex;
        }
    }
}
