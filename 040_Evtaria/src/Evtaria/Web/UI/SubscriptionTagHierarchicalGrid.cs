/*
 * Shows subscription tags in a paged grid one level at a time and lets the user walk the tag tree
 * by double-clicking. DataBindSubscriptionTagData loads every tag under CurrentParentID, or
 * matching SearchText, through GetAvailableItemsFromDb. That method sets up temporary tables, runs
 * a count query and a data query in one ODBC transaction, turns the rows into SelectionObjects and
 * prepends a "[...]" node for moving up. The row double-click handler parses the clicked
 * identifier, then changes CurrentParentID and reloads. CurrentParentID lives in ViewState and the
 * selected tree item IDs live in Session, so both survive postbacks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Odbc;
using System.Web.UI.WebControls;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.Security;


namespace Evtaria.Web.UI
{
    /// <summary>
    /// Paging, selection and double-click events come from the project DataGrid base; this class
    /// supplies the data and the tree navigation.
    /// </summary>
    public class SubscriptionTagHierarchicalGrid : Controls.DataGrid.DataGrid
    {
        /// <summary>
        /// Session key prefix; the control's ID is appended so each grid keeps its own selection
        /// list.
        /// </summary>
        const string SELECTED_TREE_ITEMS = "SELECTED_TREE_ITEMS";
        /// <summary>
        /// ViewState key under which CurrentParentID is kept between postbacks.
        /// </summary>
        const string VS_CURRENT_PARENT_ID = "VS_CURRENT_PARENT_ID";



        /// <summary>
        /// Falls back to a principal with a new, empty identity when the page user is not an
        /// MMPrincipal, so callers never get null.
        /// </summary>
        protected MMPrincipal User
        {
            get
            {
                if (this.Page.User is MMPrincipal)
                    return this.Page.User as MMPrincipal;
                else
                    return new MMPrincipal(new MMIdentity());
            }
        }

        /// <summary>
        /// Unlike User, there is no fallback: the direct cast throws when the request user is not
        /// an MMPrincipal, and GetAvailableItemsFromDb relies on it.
        /// </summary>
        private MMIdentity MMIdentity
        {
            get
            {
                return ((MMPrincipal)System.Web.HttpContext.Current.User).MMIdentity;
            }
        }

        /// <summary>
        /// Reads the session from the current HttpContext rather than through the page.
        /// </summary>
        protected System.Web.SessionState.HttpSessionState Session
        {
            get
            {
                return System.Web.HttpContext.Current.Session;
            }
        }



        private string m_strImageUrlSubscriptionTag = "";
        private string m_strImageUrlSubscriptionTagWithSubItems = "";
        private string m_strImageUrlSubscriptionTagSelected = "";
        private string m_strImageUrlSubscriptionTagWithSubItemsSelected = "";

        private string m_strImageUrlSubscriptionTagNavigateUp = "";
        private string m_strSearchText = string.Empty;


        public bool ShowOnlyPublic { get; set; }

        /// <summary>
        /// Created on first read and stored in Session, so the returned list is the stored instance
        /// and changes to it persist without calling the setter. Its IDs are loaded into the
        /// integer temp table before every count and data query.
        /// </summary>
        protected List<int> CurrentSelectedTreeItems
        {
            get 
            {
                List<int> list = Session[SELECTED_TREE_ITEMS + this.ID] as List<int>;

                if (list == null)
                {
                    list = new List<int>();
                    Session[SELECTED_TREE_ITEMS + this.ID] = list;
                }

                return list;
            }
            set 
            { 
                Session[SELECTED_TREE_ITEMS + this.ID] = value; 
            }
        }

        /// <summary>
        /// Null means the top level of the tag tree; otherwise it is the ID of the tag whose
        /// children are shown.
        /// </summary>
        public int? CurrentParentID
        {
            get
            {
                return this.ViewState[VS_CURRENT_PARENT_ID] as int?;
            }
            set
            {
                this.ViewState[VS_CURRENT_PARENT_ID] = value;
            }
        }



        /// <summary>
        /// The last list loaded by GetAvailableItemsFromDb; the double-click handler looks up the
        /// clicked row in it.
        /// </summary>
        public List<Controls.ItemSelectionControl.SelectionObject> SelectionItems { get; set; }

        /// <summary>
        /// Set by the DataBind override. As a plain property it starts false on each new control
        /// instance, which tells the double-click handler to load data first.
        /// </summary>
        public bool ControlIsDataBound { get; set; }


        public string ImageUrlSubscriptionTag
        {
            get { return m_strImageUrlSubscriptionTag; }
            set { m_strImageUrlSubscriptionTag = value; }
        }
        public string ImageUrlSubscriptionTagWithSubItems
        {
            get { return m_strImageUrlSubscriptionTagWithSubItems; }
            set { m_strImageUrlSubscriptionTagWithSubItems = value; }
        }
        public string ImageUrlSubscriptionTagSelected
        {
            get { return m_strImageUrlSubscriptionTagSelected; }
            set { m_strImageUrlSubscriptionTagSelected = value; }
        }
        public string ImageUrlSubscriptionTagWithSubItemsSelected
        {
            get { return m_strImageUrlSubscriptionTagWithSubItemsSelected; }
            set { m_strImageUrlSubscriptionTagWithSubItemsSelected = value; }
        }
        public string ImageUrlSubscriptionTagNavigateUp
        {
            get { return m_strImageUrlSubscriptionTagNavigateUp; }
            set { m_strImageUrlSubscriptionTagNavigateUp = value; }
        }



        private Controls.ItemSelectionControl.AccountType m_AccountTypeSubscriptions;
        /// <summary>
        /// Built once per instance on first access. Its CategoryAll is the category given to every
        /// SelectionObject this grid creates, tag rows and the move-up node alike.
        /// </summary>
        public Controls.ItemSelectionControl.AccountType AccountTypeSubscriptions
        {
            get
            {
                if (m_AccountTypeSubscriptions == null)
                {
                    Controls.ItemSelectionControl.AccountCategory category = 
                        new Evtaria.Web.UI.Controls.ItemSelectionControl.AccountCategory
                        (null,
                        (Controls.ItemSelectionControl.AccountType.AccountTypes)5,
                        "");

                    m_AccountTypeSubscriptions = new Controls.ItemSelectionControl.AccountType(category);
                    m_AccountTypeSubscriptions.Name = "";
                }


                return m_AccountTypeSubscriptions;
            }
        }

        /// <summary>
        /// Number of rows converted from the last query, excluding the move-up node, which is added
        /// afterwards.
        /// </summary>
        public int LastRecordCount { get; private set; }


        /// <summary>
        /// Hides the base member with new, so loading filters by this value rather than the base
        /// class's.
        /// </summary>
        public new string SearchText
        {
            get
            {
                return m_strSearchText;
            }
            set
            {
                m_strSearchText = value;
            }
        }

        /// <summary>
        /// Configures paging, header and selection behaviour of the base grid and hooks the four
        /// handlers this class uses. Columns are not generated automatically, and double-click
        /// drives navigation.
        /// </summary>
        public SubscriptionTagHierarchicalGrid()
        {
            this.MaxRecordsToShow = 0;
            this.UsePagingBasicArrows = true;
            this.UsePagingImages = false;
            this.Page = Page;
            this.InsideUpdatePanel = false;

            this.Width = new Unit(100, UnitType.Percentage);

            this.UseBasicPagingDisplay = true;
            this.UseBasicSelectAll = true;


            this.ShowFooter = false;
            this.ShowHeader = true;
            this.ShowCustomHeader = false;

            this.ShowPagingTextInHeader = false;
            this.HidePagingTextInFooter = true;

            this.EnablePostbackOnSelectAllOrItems = false;
            this.AutoGenerateColumns = false;
            this.AllowPaging = true;

            this.FireOwnEvents = false;

            this.EnableClientRowSelectAll = true;
            this.EnableSelectAll = false;

            DataMember = null;
            DataKeyNames = null;

            RowIdentifierBinding += new RowIdentifierBindingHandler(SubscriptionTagHierarchicalGrid_RowIdentifierBinding);
            DataGridRowCreated += new DataGridRowCreatedDelegate(SubscriptionTagHierarchicalGrid_DataGridRowCreated);
            DataGridRowDoubleClicked += new RowDoubleClickDelegate(SubscriptionTagHierarchicalGrid_DataGridRowDoubleClicked);

            this.PageIndexChanging += new GridViewPageEventHandler(SubscriptionTagHierarchicalGrid_PageIndexChanging);
        }
        
        /// <summary>
        /// Rows must be bound to SelectionObjects; any other data item makes the as cast yield null
        /// and the dereference throw. The returned identifier is what the double-click handler
        /// later parses.
        /// </summary>
        object SubscriptionTagHierarchicalGrid_RowIdentifierBinding(GridViewRowEventArgs e)
        {
            return (e.Row.DataItem as Controls.ItemSelectionControl.SelectionObject).UniqueIdentifier;
        }

        protected void SubscriptionTagHierarchicalGrid_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            SummaryGridPage(sender as Evtaria.Web.UI.Controls.DataGrid.DataGrid, e);
        }

        /// <summary>
        /// Copies the new page index into both PageIndex and CurrentPageIndex, then rebinds the
        /// current DataSource without reloading from the database.
        /// </summary>
        private void SummaryGridPage(Evtaria.Web.UI.Controls.DataGrid.DataGrid gridView, GridViewPageEventArgs e)
        {
            this.PageIndex = e.NewPageIndex;
            CurrentPageIndex = gridView.PageIndex;
            this.DataBind();
        }
        
        protected void SubscriptionTagHierarchicalGrid_DataGridRowCreated(object sender, RowCreatedEventArgs args)
        {
            // Enabled for every row so that each row can raise DataGridRowDoubleClicked.
            args.HandleDoubleClick = true;
        }

        /// <summary>
        /// Dispatches on the clicked row's ID: 0 does nothing, -1 returns to the top level, a tag
        /// with sub-items becomes the new parent, and anything else goes to DoubleClickItem. For
        /// example, when showing the children of tag 12 whose ParentID is 4, the "[...]" row has ID
        /// 4 and ContainsSubItems set, so double-clicking it shows tag 4's children. If tag 12 has
        /// no parent, that row's ID is -1 and the top level is shown.
        /// </summary>
        protected void SubscriptionTagHierarchicalGrid_DataGridRowDoubleClicked(object sender, RowDoubleClickEventArgs args)
        {

            string strUniqueIdentifier = args.RowIdentifier;

            // SelectionItems is filled only by a load, so when the grid has not been bound on this
            // request the data is loaded before the lookup below.
            if (ControlIsDataBound == false)
                DataBindSubscriptionTagData();

            // When row selection is enabled, only a row already among the selected identifiers is
            // acted on; the test is a substring match on the selected-identifier string.
            if ((RowSelectionMode != RowSelectionModes.NONE) && (SelectedRowIdentifiersString == null ||
                !SelectedRowIdentifiersString.Contains(strUniqueIdentifier)))
                return;



            int nObjectID;
            Controls.ItemSelectionControl.AccountType.AccountTypes objectType;
            Evtaria.Web.UI.Controls.ItemSelectionControl.SelectionObject
                .GetUniqueIdentifierParts(strUniqueIdentifier, out nObjectID, out objectType);

            if (nObjectID == 0)
                return;

            if (nObjectID == -1)
            {
                CurrentParentID = null;
                DataBindSubscriptionTagData();
                return;
            }

            Controls.ItemSelectionControl.SelectionObject selectionObject =
                Evtaria.Web.UI.Controls.ItemSelectionControl.SelectionObject
                .GetObjectByUniqueIdentifier(SelectionItems, strUniqueIdentifier);

            if (selectionObject == null)
                return;


            //if selected should get detail table
            if (selectionObject.ContainsSubItems == true)
            {
                CurrentParentID = nObjectID;
                DataBindSubscriptionTagData();
            }
            else
            {
                DoubleClickItem(selectionObject);
            }
        }

        protected void DoubleClickItem(Evtaria.Web.UI.Controls.ItemSelectionControl.SelectionObject selectionObject) { }
        
        /// <summary>
        /// Flags the control as bound before the base binding runs, including the rebinds done
        /// while paging.
        /// </summary>
        protected override void DataBind(bool raiseOnDataBinding)
        {
            ControlIsDataBound = true;
            base.DataBind(raiseOnDataBinding);
        }

        /// <summary>
        /// Loads all matching items without database paging, sorts them by Name and binds them,
        /// leaving paging to the grid over the in-memory list. VirtualRecordCount is set to the
        /// database count, which does not include the move-up node.
        /// </summary>
        public void DataBindSubscriptionTagData()
        {
            int iTotalRecordsFound = 0;

            List<Controls.ItemSelectionControl.SelectionObject> available =
            new List<Controls.ItemSelectionControl.SelectionObject>();


            long lVirtuelRecordCount;
            available = GetAvailableItemsFromDb(false, SearchText, out lVirtuelRecordCount);
            iTotalRecordsFound = (int)lVirtuelRecordCount;

            //Sort it by name
            available.Sort(delegate(Controls.ItemSelectionControl.SelectionObject x,
                                    Controls.ItemSelectionControl.SelectionObject y)
            {
                return x.Name.CompareTo(y.Name);
            }
            );


         
            VirtualRecordCount = iTotalRecordsFound;
            this.DataSource = available;
            //AssignDataSource datagrid to available datasource
            this.DataBind();
        }

        
        /// <summary>
        /// Builds the "[...]" row used to go up one level. Its ID is the ParentID of tag iID when
        /// that tag exists and has a parent. Otherwise it is -1, including when iID is null or 0,
        /// and the double-click handler treats -1 as the top level.
        /// </summary>
        private Controls.ItemSelectionControl.SelectionObject GetTreeNodeMoveUpSelectionObject(int? iID)
        {
            Controls.ItemSelectionControl.SelectionObject parentNode =
                new Evtaria.Web.UI.Controls.ItemSelectionControl.SelectionObject
                (AccountTypeSubscriptions.CategoryAll);


            if (!iID.HasValue || iID.Value == 0)
            {
                parentNode.ID = -1;
            }
            else
            {
                parentNode.ID = -1;

                using (EAPortal.Data.MMEATableAdapters.SubscriptionTagsTableAdapter tableAdapter =
                    new EAPortal.Data.MMEATableAdapters.SubscriptionTagsTableAdapter())
                {
                    EAPortal.Data.MMEA.SubscriptionTagsDataTable dataTable = tableAdapter.GetDataByID(iID.Value);

                    if (dataTable.Count > 0)
                    {
                        EAPortal.Data.MMEA.SubscriptionTagsRow dataRow = dataTable[0];

                        if (!dataRow.IsParentIDNull())
                        {
                            parentNode.ID = dataRow.ParentID;
                        }
                    }

                }

            }

            parentNode.Name = "[...]";
            parentNode.ImageUrl = ImageUrlSubscriptionTagNavigateUp;
            parentNode.ContainsSubItems = true;
            // Not a data item, with Tag 0, while ContainsSubItems set to true lets the
            // double-click handler navigate through it.
            parentNode.IsDataItem = false;
            parentNode.Tag = 0;


            return parentNode;
        }

        /// <summary>
        /// Returns the items under CurrentParentID or matching strSearchText and sets lRecordCount
        /// to the database count. The count and data queries run on the adapter's connection inside
        /// one transaction, after the temp tables they read are created. It also stores the list in
        /// SelectionItems and its size in LastRecordCount.
        /// </summary>
        List<Controls.ItemSelectionControl.SelectionObject> GetAvailableItemsFromDb(bool bPaged, string strSearchText, 
            out long lRecordCount)
        {


            using (EAPortal.Data.MMEATableAdapters.AccountItemSelectionDataTableAdapter tableAdapterCreationObjects =
                new EAPortal.Data.MMEATableAdapters.AccountItemSelectionDataTableAdapter())
            {
                lRecordCount = 0;
                int iStart, iMax;

                if (bPaged)
                {
                   
                    //we need to set the paging vars here, because Count method might work different dependands on paged or not
                    iStart = CurrentPageIndex * PageSize;
                    iMax = PageSize;
                }
                else
                {
                    
                    iStart = 0;
                    iMax = int.MaxValue;
                }


                // The other item categories get fixed clauses; only the subscription-tag clause
                // below varies with parent, search text and the public filter.
                string strSQLSubscriptionsWhereClause = " ID IS NULL ";
                string strSQLGroup3WhereClause = " ID IS NULL ";
                string strSQLLocationsWhereClause = " ID IS NULL ";
                string strSQLDepartmentClause = " ID IS NULL ";
                string strSQLPengAndClause = " ID IS NULL ";


                //Check if user is subscription user
                if (MMIdentity.UserInfo.IsSubscriptionUser)
                {
                    ShowOnlyPublic = true;
                }
                else
                {
                    ShowOnlyPublic = false;
                }


                string strSQLSubscriptionTagsWhereClause =
                 tableAdapterCreationObjects.GetSQLWhereSubscriptionsParentOrSearch(CurrentParentID, strSearchText, ShowOnlyPublic);
                

                // Opened only when needed, because BeginTransaction requires an open connection.
                OdbcConnection cnn = tableAdapterCreationObjects.GetConnection();
                if (cnn.State != System.Data.ConnectionState.Open)
                    cnn.Open();

                using (OdbcTransaction transaction = cnn.BeginTransaction())
                {

                    List<int> listFindSelected = CurrentSelectedTreeItems;

                    // The string temp table is created empty and the integer one holds the IDs
                    // selected in this session. Both must exist before GetCount and the data
                    // queries run in the same transaction.
                    tableAdapterCreationObjects.CreateListTableString(transaction, new List<string>(),
                        tableAdapterCreationObjects.TempTableNameString);
                    tableAdapterCreationObjects.CreateListTableInt(transaction, listFindSelected,
                        tableAdapterCreationObjects.TempTableNameInt);


                    
                    int? iCount = tableAdapterCreationObjects.GetCount(transaction,
                         strSQLPengAndClause, strSQLDepartmentClause, strSQLLocationsWhereClause,
                         strSQLGroup3WhereClause, strSQLSubscriptionsWhereClause,
                         strSQLSubscriptionTagsWhereClause);

                    // Parsed from the nullable's string form into the long out parameter.
                    lRecordCount = Int64.Parse(iCount.ToString());

                    if (bPaged)
                    {
                       
                        EAPortal.Data.MMEA.AccountItemSelectionDataDataTable 
                        dataTable = tableAdapterCreationObjects
                        .GetDataPaged(transaction, iStart, iMax,
                            strSQLPengAndClause, strSQLDepartmentClause, strSQLLocationsWhereClause,
                            strSQLGroup3WhereClause, strSQLSubscriptionsWhereClause,
                            strSQLSubscriptionTagsWhereClause);

                        //if this is the last page but not the first page and no items are available
                        //show last items
                        if (dataTable.Count == 0 && lRecordCount > 0 && CurrentPageIndex > 0)
                        {
                            CurrentPageIndex--;
                            this.PageIndex = CurrentPageIndex;

                            SelectionItems = GetAvailableItemsFromDb(bPaged, strSearchText, out lRecordCount);
                            LastRecordCount = SelectionItems.Count;
                            // The recursive call already added the move-up node, so it is not
                            // inserted again on this path.
                            return SelectionItems;
                        }
                        else
                        {
                            SelectionItems = GetSelectionObjectList(dataTable, true);
                            LastRecordCount = SelectionItems.Count;


                            //add moveup node
                            if (CurrentParentID != null)
                            {
                                Controls.ItemSelectionControl.SelectionObject moveUpNode =
                                    GetTreeNodeMoveUpSelectionObject(CurrentParentID);
                                SelectionItems.Insert(0, moveUpNode);
                            }

                            return SelectionItems;
                        }
                        
                    }
                    else
                    {
                       

                        // The reader is disposed once the list is built; its columns are read by
                        // position in GetSelectionObjectList.
                        using (OdbcDataReader reader = tableAdapterCreationObjects.ExecuteReaderData(transaction,
                            strSQLPengAndClause, strSQLDepartmentClause, strSQLLocationsWhereClause,
                            strSQLGroup3WhereClause, strSQLSubscriptionsWhereClause,
                            strSQLSubscriptionTagsWhereClause))
                        {
                            SelectionItems = GetSelectionObjectList(reader, true);
                        }
                        LastRecordCount = SelectionItems.Count;



                        //add moveup node
                        if (CurrentParentID != null)
                        {
                            Controls.ItemSelectionControl.SelectionObject moveUpNode =
                                GetTreeNodeMoveUpSelectionObject(CurrentParentID);
                            SelectionItems.Insert(0, moveUpNode);
                        }


                        return SelectionItems;
                    }


                }

                
            }

            
        }

        

        /// <summary>
        /// Reads the columns in a fixed order: name, type, ID, item count, description and public
        /// flag. The reader's query must return them in exactly that order. Rows that
        /// GetSelectionObject does not turn into an object are skipped.
        /// </summary>
        public List<Controls.ItemSelectionControl.SelectionObject> GetSelectionObjectList(
            OdbcDataReader dataReader, bool bAvailable)
        {
            List<Controls.ItemSelectionControl.SelectionObject> lstResult =
                new List<Evtaria.Web.UI.Controls.ItemSelectionControl.SelectionObject>();


            while (dataReader.Read())
            {
                string strName = dataReader.GetString(0);
                int iType = dataReader.GetInt32(1);
                int iID = dataReader.GetInt32(2);
                int iItemCount = dataReader.GetInt32(3);
                string strDescription = dataReader.GetString(4);
                bool bPublic = dataReader.GetBoolean(5);

                Controls.ItemSelectionControl.SelectionObject selectionObject =
                    GetSelectionObject(iType, iID, strName, strDescription, iItemCount, bPublic);

                if (selectionObject != null)
                {
                    lstResult.Add(selectionObject);
                }
            }


            return lstResult;
        }




        /// <summary>
        /// Does the same conversion as the reader overload, taking values from typed row properties
        /// instead of column positions.
        /// </summary>
        public List<Controls.ItemSelectionControl.SelectionObject> GetSelectionObjectList(
             EAPortal.Data.MMEA.AccountItemSelectionDataDataTable dt, bool bAvailable)
        {
            List<Controls.ItemSelectionControl.SelectionObject> lstResult =
                new List<Evtaria.Web.UI.Controls.ItemSelectionControl.SelectionObject>();



            foreach (EAPortal.Data.MMEA.AccountItemSelectionDataRow row in dt.Rows)
            {
                Controls.ItemSelectionControl.SelectionObject selectionObject =
                    GetSelectionObject(row.Type, row.ID, row.Name, row.Description, row.ItemCount, row.IsPublic);

                if (selectionObject != null)
                {
                    lstResult.Add(selectionObject);
                }
            }


            return lstResult;
        }


        /// <summary>
        /// Only rows whose type equals SELECT_TYPE_SUBSCRIPTION_TAGS produce an object; for any
        /// other type null is returned and the callers drop the row. A positive item count marks
        /// the tag as having children and picks the with-sub-items image. For example, 3 gives
        /// ContainsSubItems true, while 0 gives false and the plain tag image.
        /// </summary>
        private Controls.ItemSelectionControl.SelectionObject GetSelectionObject(
            int iType, int iID, string strName, string strDescription, int iItemCount, bool bPublic)
        {
            Controls.ItemSelectionControl.SelectionObject selectionObject = null;

            if (iType == EAPortal.Data.MMEATableAdapters.AccountItemSelectionDataTableAdapter.SELECT_TYPE_SUBSCRIPTION_TAGS)
            {
                selectionObject = new Controls.ItemSelectionControl.SelectionObject(AccountTypeSubscriptions.CategoryAll);
                selectionObject.ContainsSubItems = iItemCount > 0;
                if (iItemCount > 0)
                {
                    selectionObject.ImageUrl = ImageUrlSubscriptionTagWithSubItems;
                }
                else
                {
                    selectionObject.ImageUrl = ImageUrlSubscriptionTag;
                }
            }

            if (selectionObject != null)
            {
                selectionObject.Name = strName;
                // The description serves as both the tooltip and the description.
                selectionObject.ToolTip = strDescription;
                selectionObject.ID = iID;
                selectionObject.Description = strDescription;
                selectionObject.ItemCount = iItemCount;
                selectionObject.IsPublic = bPublic;
            }
            return selectionObject;
        }


        /// <summary>
        /// After the base pre-render, marks the first and last visible header cells with first="1"
        /// and last="1" attributes, skipping hidden cells. For example, header cells A (hidden), B,
        /// C and D (hidden) mark B as first and C as last, and a single visible cell receives both.
        /// View state is off on the marked cells, so the attributes are not kept and are added
        /// again on each pre-render.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (this.ShowHeader && HeaderRow != null)
            {
                TableCell first = null;
                TableCell last = null;

                foreach (TableCell cell in HeaderRow.Cells)
                {
                    if (cell.Visible)
                    {
                        if (first == null)
                            first = cell;

                        last = cell;
                    }
                }

                if (first != null)
                {
                    first.EnableViewState = false;
                    first.Attributes.Add("first", "1");
                }

                if (last != null)
                {
                    last.EnableViewState = false;
                    last.Attributes.Add("last", "1");
                }
            }
        }

    
    }
}
