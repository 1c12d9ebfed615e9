namespace Evtaria.Web.UI.Controls.ItemSelectionControl
{
    using System;
    using System.Collections.Generic;

    using Evtaria.Web.UI.Controls.ItemSelectionControl.DataSetAccountsTableAdapters;

    /// <summary>
    /// Represent the type for schedules 
    /// </summary>
    public class AccountTypeSchedules : AccountType
    {
        #region Variables

        /// <summary>
        /// indicates if search results should contain scheduleGroups or not 
        /// </summary>
        private bool m_bDisplayGroupSchedules = true;

        /// <summary>
        /// indicates if search results should contain scheduleEscalations or not 
        ///  </summary>
        private bool m_bDisplayEscSchedules = true;

        /// <summary>
        /// Is category Schedulegroups in DataSource of ItemSelectioncontrol 
        /// </summary>
        private AccountCategory m_CategoryScheduleGroups;

        /// <summary>
        /// Is category Scheduleescalations in DataSource of ItemSelectioncontrol 
        /// </summary>
        private AccountCategory m_CategoryScheduleEscalations;

        #endregion Variables

        #region Properties

        /// <summary>
        /// Gets or sets indicates if search results should contain scheduleGroups or not
        /// </summary>
        public bool DisplayGroupSchedules
        {
            // The setters below add or drop the matching category at once, so changing a flag
            // after Init takes effect without calling Init again.
            get
            {
                return this.m_bDisplayGroupSchedules;
            }

            set
            {
                this.m_bDisplayGroupSchedules = value;
                // Setting the same value twice is harmless, because the add and remove steps check
                // the stored reference first.
                this.VerifyGroupSchedulesCategories();
            }
        }

        /// <summary>
        /// Gets or sets indicates if search results should contain scheduleEscalations or not
        /// </summary>
        public bool DisplayEscSchedules
        {
            get
            {
                return this.m_bDisplayEscSchedules;
            }

            set
            {
                this.m_bDisplayEscSchedules = value;
                this.VerifyEscalationsScheduleCategories();
            }
        }

        /// <summary>
        /// Is category Schedulegroups in DataSource of ItemSelectioncontrol 
        /// </summary>
        public AccountCategory CategoryScheduleGroups
        {
            get
            {
                return this.m_CategoryScheduleGroups;
            }
        }

        /// <summary>
        /// Is category Scheduleescalations in DataSource of ItemSelectioncontrol 
        /// </summary>
        public AccountCategory CategoryScheduleEscalations
        {
            get
            {
                return this.m_CategoryScheduleEscalations;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Inits a new instance of the object 
        /// </summary>
        /// <param name="categoryAll">Specifies all category </param>
        public AccountTypeSchedules(AccountCategory categoryAll)
            : base(categoryAll)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes all starting categories of schedule account type. 
        /// </summary>
        public override void Init()
        {
            base.Init();
            // Both flags start true, so by default Init asks to add both schedule categories,
            // subject to the NewAccountCategory handlers.
            this.VerifyGroupSchedulesCategories();
            this.VerifyEscalationsScheduleCategories();
        }

        /// <summary>
        /// Adds Categories to the source if not exits, else removes existing. 
        /// </summary>
        private void VerifyGroupSchedulesCategories()
        {
            if (this.DisplayGroupSchedules)
            {
                this.AddGroupSchedulesCategory();
            }
            else
            {
                this.RemoveGroupSchedulesCategory();
            }
        }

        /// <summary>
        /// Adds Categories to the source if not exits, else removes existing. 
        /// </summary>
        private void VerifyEscalationsScheduleCategories()
        {
            if (this.DisplayEscSchedules)
            {
                this.AddEscalationSchedulesCategory();
            }
            else
            {
                this.RemoveEscalationSchedulesCategory();
            }
        }

        /// <summary>
        /// Initializes the schedule groups category if not exists 
        /// </summary>
        private void AddGroupSchedulesCategory()
        {
            // The stored reference doubles as the marker that the category is already in the list,
            // which keeps repeated calls from adding duplicates.
            if (this.m_CategoryScheduleGroups != null)
            {
                return;
            }

            AccountCategory categoryScheduleGroups = new AccountCategory(
                new AccountCategory.AccountsBehindCategoryProvider(this.LoadScheduleAccountsFromDB),
                AccountTypes.Schedule,
                StringTable.ACCOUNT_CATEGORY_SCHEDULE_GROUPS);

            categoryScheduleGroups.CategoryType = AccountCategory.CategoryTypes.ScheduleGroup;

            // If a handler rejects the category, the field stays null, so the next verify call
            // builds and offers a new category again.
            if (this.AddAccountCategory(categoryScheduleGroups))
            {
                this.m_CategoryScheduleGroups = categoryScheduleGroups;
            }
        }

        /// <summary>
        /// Removes schedule groups category, if exists. 
        /// </summary>
        private void RemoveGroupSchedulesCategory()
        {
            if (this.m_CategoryScheduleGroups == null)
            {
                return;
            }

            // Removes through the protected list directly, bypassing the handlers, and clears the
            // field so a later add builds a new instance.
            this.AccountCateroriesList.Remove(this.m_CategoryScheduleGroups);
            this.m_CategoryScheduleGroups = null;
        }

        /// <summary>
        /// Initializes the escalation schedule groups category if not exists. 
        /// </summary>
        private void AddEscalationSchedulesCategory()
        {
            if (this.m_CategoryScheduleEscalations != null)
            {
                return;
            }

            // Both schedule categories share one loader, which tells them apart only by the
            // category name, so the name constant here must match the branch in
            // LoadScheduleAccountsFromDB.
            AccountCategory categoryScheduleEscalations = new AccountCategory(
                new AccountCategory.AccountsBehindCategoryProvider(this.LoadScheduleAccountsFromDB),
                AccountTypes.Schedule,
                StringTable.ACCOUNT_CATEGORY_SCHEDULE_ESCALATIONS);

            categoryScheduleEscalations.CategoryType = AccountCategory.CategoryTypes.ScheduleEscalation;

            if (this.AddAccountCategory(categoryScheduleEscalations))
            {
                this.m_CategoryScheduleEscalations = categoryScheduleEscalations;
            }
        }

        /// <summary>
        /// Removes schedule escalations category if exists. 
        /// </summary>
        private void RemoveEscalationSchedulesCategory()
        {
            if (this.m_CategoryScheduleEscalations == null)
            {
                return;
            }

            this.AccountCateroriesList.Remove(this.m_CategoryScheduleEscalations);
            this.m_CategoryScheduleEscalations = null;
        }

        /// <summary>
        /// Provides all schedule accounts for a category through database. 
        /// </summary>
        /// <param name="category">
        /// The category to load an list for
        /// </param>
        /// <returns>Returns all schedules a found schedulegroups or escalations</returns>
        public List<SelectionObject> LoadScheduleAccountsFromDB(AccountCategory category)
        {
            List<SelectionObject> listAccounts = new List<SelectionObject>();

            try
            {
                // A category whose name matches neither constant yields an empty list.
                if (category.Name == StringTable.ACCOUNT_CATEGORY_SCHEDULE_GROUPS)
                {
                    DataSetAccounts.MMSGROUPSDataTable scheduleGroups =
                        new MMSGROUPSTableAdapter().GetScheduleGroups();

                    foreach (DataSetAccounts.MMSGROUPSRow row in scheduleGroups)
                    {
                        SelectionObject selectionObject = new SelectionObject(category);
                        selectionObject.Name = row.SGROUP;
                        // Every group row gets the same icon; only the name comes from the row.
                        selectionObject.ImageUrl = Web.Helper.WebResourceHelper
                            .GetInstance()
                            .GetWebResourceUrl("images.ScheduleGroup.gif");
                        listAccounts.Add(selectionObject);
                    }
                }
                else if (category.Name == StringTable.ACCOUNT_CATEGORY_SCHEDULE_ESCALATIONS)
                {
                    DataSetAccounts.MMESCSGROUPSDataTable escalationSchedules =
                        new MMESCSGROUPSTableAdapter().GetScheduleEscalations();

                    foreach (DataSetAccounts.MMESCSGROUPSRow row in escalationSchedules)
                    {
                        SelectionObject selectionObject = new SelectionObject(category);
                        selectionObject.Name = row.ESCSGROUP;
                        selectionObject.ImageUrl = Web.Helper.WebResourceHelper
                            .GetInstance()
                            .GetWebResourceUrl("images.scheduleTeam.png");
                        listAccounts.Add(selectionObject);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception object is built but not thrown, so a failed query returns whatever
                // rows were added before the failure, possibly none.
                new WebUIException(WebUIException.MMErrors.DatabaseReadFailed, ex);
            }

            // Sorted even on failure, so callers always get results ordered by name.
            listAccounts.Sort(SelectionObject.CompareByName);

            return listAccounts;
        }

        #endregion
    }
}
