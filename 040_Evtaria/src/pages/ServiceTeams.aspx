<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="ServiceTeams" %>
<%@ Register TagPrefix="ps" Namespace="Evtaria.Web.UI.Controls.PopupSelection" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="val" Namespace="Evtaria.Web.UI.Controls.Validators" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="sp" Namespace="Evtaria.Web.UI.Controls.SearchPanel" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="uc" TagName="ActionButton" Src="~/ActionButton.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:ScriptManagerProxy ID="m_scriptManagerProxy" runat="server" />
    <asp:UpdatePanel ID="UpdatePanelHeader" runat="server">
        <ContentTemplate>
            <ea:HeaderControl ID="m_header" runat="server" />
            <div id="m_divOverviewContentNone" runat="server" visible="false"></div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelSearch" runat="server">
        <ContentTemplate>
            <div id="DivSearchPanel" runat="server"><sp:SearchContainer ID="SearchPanelContainer" runat="server" OnSearchClick="OnSearchClicked" /></div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <div id="DivMainMultiView" runat="server">
    <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
        <ContentTemplate>
            <asp:MultiView ID="MainMultiView" runat="server" ActiveViewIndex="0">
                <asp:View ID="MainView" runat="server">
                    <ea:TableTitleControl ID="m_titleOverview" runat="server" Text="<%$ Resources:StringTable, TABLE_TITLE_TEAM_OVERVIEW %>" OnNumRecordsPerPageChanged="m_titleOverview_NumRecordsPerPageChanged" />
                    <asp:GridView ID="OverviewGridView" runat="server" DataSourceID="linqDS" DataKeyNames="ID" AutoGenerateColumns="false" AllowPaging="true"
                        OnRowDataBound="OverviewGridView_OnRowDataBound" OnRowEditing="OverviewGridView_OnRowEditing" OnPageIndexChanging="GridView_OnPageIndexChanging">
                        <Columns>
                            <asp:TemplateField><ItemTemplate> <asp:CheckBox ID="CheckboxRowSelector" runat="server" /></ItemTemplate></asp:TemplateField>
                            <asp:ButtonField DataTextField="ServiceTeamName" CommandName="Edit" />
                            <asp:BoundField DataField="ServiceTeamDescription" />
                            <asp:BoundField />
                        </Columns>
                    </asp:GridView>
                    <ea:SelectingLinqDataSource ID="linqDS" runat="server" OnSelecting="OnSelecting" OnSelected="linqDS_Selected" />
                    <div id="DivCheckboxSelectAll" runat="server"><asp:CheckBox ID="CheckboxSelectAll" runat="server" AutoPostBack="true" OnCheckedChanged="CheckboxSelectAll_CheckedChanged" /></div>
                </asp:View>
                <asp:View ID="AdditionalView" runat="server">
                    <asp:Button ID="HiddenButton" runat="server" OnClick="HiddenButton_OnClick" CausesValidation="false" />
                    <asp:LinkButton ID="TabSelectorGeneral" runat="server" CommandArgument="0" OnCommand="TabSelector_OnCommand" CausesValidation="false"><asp:Literal ID="LabelTabSelectorGeneral" runat="server" Text="<%$ Resources:StringTable, TAB_HEADER_GENERAL %>" /></asp:LinkButton>
                    <asp:LinkButton ID="TabSelectorManager" runat="server" CommandArgument="1" OnCommand="TabSelector_OnCommand" CausesValidation="false" />
                    <asp:LinkButton ID="TabSelectorMember" runat="server" CommandArgument="2" OnCommand="TabSelector_OnCommand" CausesValidation="false" />
                    <asp:LinkButton ID="TabSelectorTimes" runat="server" CommandArgument="3" OnCommand="TabSelector_OnCommand" CausesValidation="false"><asp:Literal ID="Label2" runat="server" Text="<%$ Resources:StringTable, TAB_HEADER_ESCALATION_TIMES %>" /></asp:LinkButton>
                    <asp:LinkButton ID="TabSelectorFeeds" runat="server" CommandArgument="4" OnCommand="TabSelector_OnCommand" CausesValidation="false"><asp:Literal ID="Label5" runat="server" Text="<%$ Resources:StringTable, MENU_SETUP_SUBSCRIPTION_TAGS %>" /></asp:LinkButton>
                    <asp:LinkButton ID="TabSelectorOwner" runat="server" CommandArgument="5" OnCommand="TabSelector_OnCommand" CausesValidation="false"><asp:Literal ID="Literal17" runat="server" Text="<%$ Resources:StringTable, TAB_HEADER_SCHEDULE_OWNERSHIP %>" /></asp:LinkButton>
                    <asp:MultiView ID="TabsMultiView" runat="server" ActiveViewIndex="0">
                        <asp:View ID="viewGeneralTab" runat="server">
                            <div id="DivTableTitleTabGeneral" runat="server"><asp:Label ID="TableTitleTabGeneral" runat="server" Text="<%$ Resources:StringTable, TABLE_TITLE_TEAM_PROPERTIES %>" /></div>
                            <table>
                                <tr>
                                    <td><asp:Label ID="labelActive" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_ACTIVE %>" /></td>
                                    <td><asp:CheckBox ID="textActive" runat="server" /></td>
                                </tr>
                                <tr>
                                    <td><asp:Label ID="labelName" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_NAME %>" /></td>
                                    <td><val:GroupedFieldValidator ID="TeamNameRequiredValidator" runat="server" ControlToValidate="textName" ValidationGroup="TeamValidators" ErrorMessage="<%$ Resources:UserMessages, ERROR_NAME_NOT_ENTERED %>" />
                                        <asp:CustomValidator ID="TeamNameValidator" runat="server" ControlToValidate="textName" ValidateEmptyText="true" ValidationGroup="TeamValidators" OnServerValidate="TeamName_ServerValidate" />
                                        <asp:TextBox ID="textName" runat="server" /></td>
                                </tr>
                                <tr id="m_trTenants" runat="server">
                                    <td><asp:Label ID="labelTenants" runat="server" Text="<%$ Resources:StringTable, PROPERTY_TENANTS %>" /></td>
                                    <td><val:GroupedFieldValidator ID="m_ValidateTenants" runat="server" ControlToValidate="m_pcTenants" ValidationGroup="TeamValidators" />
                                        <ps:PopupControl ID="m_pcTenants" runat="server" /></td>
                                </tr>
                                <tr id="m_trPublicTenantEntity" runat="server">
                                    <td><asp:Label ID="labelPublicTenantEntity" runat="server" Text="<%$ Resources:StringTable, PROPERTY_TENANT_PUBLIC_TEAM %>" /></td>
                                    <td><asp:CheckBox ID="m_checkBoxPublicTenantEntity" runat="server" /></td>
                                </tr>
                                <tr id="tableRowADName" runat="server">
                                    <td><asp:Label ID="lblADName" runat="server" /></td>
                                    <td><asp:Label ID="lblADNameValue" runat="server" /></td>
                                </tr>
                                <tr>
                                    <td></td>
                                    <td><ps:PopupControl ID="m_publicAddressSelectionControl" runat="server" CheckboxesEnabled="true" /></td>
                                </tr>
                                <tr>
                                    <td></td>
                                    <td><ps:PopupControl ID="PopupWhosOnCallVisibility" runat="server" CheckboxesEnabled="true">
                                            <Items>
                                                <ps:TreeListItem Value="UserName" CanCheck="true" />
                                                <ps:TreeListItem Value="TeamManagers" CanCheck="true" />
                                            </Items>
                                        </ps:PopupControl></td>
                                </tr>
                                <tr id="Tr1" runat="server">
                                    <td><asp:Label ID="label13" runat="server" /></td>
                                    <td><asp:CheckBox ID="CheckBoxWocShowOnlyIfMtsScheduled" runat="server" /></td>
                                </tr>
                                <tr>
                                    <td></td>
                                    <td><ps:PopupControl ID="PopupOnCallTileVisibility" runat="server" CheckboxesEnabled="true">
                                            <Items>
                                                <ps:TreeListItem Value="TeamName" CanCheck="true" Selected="true" Enabled="false" />
                                                <ps:TreeListItem Value="Description" CanCheck="true" />
                                                <ps:TreeListItem Value="Tags" CanCheck="true" />
                                            </Items>
                                        </ps:PopupControl></td>
                                </tr>
                                <tr id="trTag" runat="server">
                                    <td><asp:Label ID="labelTag" runat="server" /></td>
                                    <td><asp:TextBox ID="textTag" runat="server" />
                                        <ajax:AutoCompleteExtender ID="autoCompleteTag" runat="server" TargetControlID="textTag" /></td>
                                </tr>
                                <tr>
                                    <td><asp:Label ID="labelDescription" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_DESCRIPTION %>" /></td>
                                    <td><asp:TextBox ID="textDescription" runat="server" TextMode="MultiLine" />
                                        <asp:CustomValidator ID="TeamDescriptionValidator" runat="server" ControlToValidate="textDescription" ValidationGroup="TeamValidators" OnServerValidate="TeamDescription_ServerValidate" /></td>
                                </tr>
                                <tr id="tableRowADDescription" runat="server">
                                    <td><asp:Label ID="lblADDescription" runat="server" /></td>
                                    <td><asp:TextBox ID="textADDescription" runat="server" ReadOnly="true" /></td>
                                </tr>
                            </table>
                        </asp:View>
                        <asp:View ID="viewManagerTab" runat="server">
                            <asp:GridView ID="ManagerGridView" runat="server" DataKeyNames="ID" AutoGenerateColumns="false" ShowFooter="true"
                                OnRowDataBound="ManagerGridView_OnRowDataBound" OnRowDeleting="GridView_OnRowDeleting" OnPageIndexChanging="GridView_OnPageIndexChanging">
                                <Columns>
                                    <asp:TemplateField>
                                        <ItemTemplate><asp:DropDownList ID="ddlManagerSorter" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlManagerSorter_SelectedIndexChanged" /></ItemTemplate>
                                        <FooterTemplate>
                                            <asp:TextBox ID="AddNameTextbox" runat="server" AutoPostBack="true" OnTextChanged="AddUser_OnTextChanged" />
                                            <ajax:AutoCompleteExtender ID="AddNameTextbox_AutoComplete" runat="server" TargetControlID="AddNameTextbox" />
                                        </FooterTemplate>
                                    </asp:TemplateField>
                                    <asp:HyperLinkField DataTextField="FullName" />
                                    <asp:BoundField />
                                    <asp:BoundField />
                                    <asp:CommandField ShowDeleteButton="true" ButtonType="Image" DeleteImageUrl="~/images/delete2.png" />
                                </Columns>
                            </asp:GridView>
                        </asp:View>
                        <asp:View ID="viewMemberTab" runat="server">
                            <ea:TableTitleControl ID="m_titleMembers" runat="server" OnNumRecordsPerPageChanged="m_titleMembers_NumRecordsPerPageChanged" />
                            <asp:GridView ID="MemberGridView" runat="server" DataSourceID="m_dataSourceMembers" DataKeyNames="ID" AutoGenerateColumns="false" ShowFooter="true" AllowPaging="true"
                                OnRowDataBound="MemberGridView_OnRowDataBound" OnDataBound="MemberGridView_DataBound" OnRowDeleting="GridView_OnRowDeleting" OnPageIndexChanging="GridView_OnPageIndexChanging">
                                <Columns>
                                    <asp:TemplateField>
                                        <ItemTemplate><asp:DropDownList ID="ddlMemberSorter" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMemberSorter_SelectedIndexChanged" /></ItemTemplate>
                                        <FooterTemplate>
                                            <asp:TextBox ID="AddNameTextbox" runat="server" AutoPostBack="true" OnTextChanged="AddUser_OnTextChanged" />
                                            <ajax:AutoCompleteExtender ID="AddNameTextbox_AutoComplete" runat="server" TargetControlID="AddNameTextbox" />
                                        </FooterTemplate>
                                    </asp:TemplateField>
                                    <asp:HyperLinkField DataTextField="FullName" />
                                    <asp:BoundField />
                                    <asp:BoundField />
                                    <asp:CommandField ShowDeleteButton="true" ButtonType="Image" DeleteImageUrl="~/images/delete2.png" />
                                </Columns>
                            </asp:GridView>
                            <ea:SelectingLinqDataSource ID="m_dataSourceMembers" runat="server" OnSelecting="m_dataSourceMembers_Selecting" OnSelected="m_dataSourceMembers_Selected" />
                            <div id="DivCheckboxRotateMembers" runat="server"><asp:CheckBox ID="CheckboxRotateMembers" runat="server" AutoPostBack="true" OnCheckedChanged="CheckboxRotateMembers_OnClick" /></div>
                        </asp:View>
                        <asp:View ID="viewTimesTab" runat="server">
                            <div id="DivTableTitleTabTimes" runat="server"><asp:Label ID="TableTitleTabTimes" runat="server" /></div>
                            <ea:ExtendedTable ID="m_tbTimezone" runat="server">
                                <tr id="m_trTimezone" runat="server"><td><asp:DropDownList ID="drpTimezone" runat="server" AutoPostBack="true" OnSelectedIndexChanged="drpTimezone_SelectedIndexChanged" /></td></tr>
                            </ea:ExtendedTable>
                            <ea:ExtendedTable ID="m_tbTimes" runat="server">
                                <tr><td><asp:Label ID="Label3" runat="server" /><asp:Label ID="Label4" runat="server" /><asp:Literal ID="Literal11" runat="server" /></td></tr>
                                <tr id="m_trBusinessHours" runat="server"><td><asp:Literal ID="m_lBusinessHoursDetails" runat="server" /></td></tr>
                                <tr id="m_trOnCallTimes" runat="server"><td><asp:Image ID="ImgOnCallTimes" runat="server" /><asp:Label ID="LblOnCallTimes" runat="server" /><asp:Literal ID="m_lOnCallTimesValues" runat="server" /><asp:Image ID="ImgEditOnCallTimes" runat="server" /></td></tr>
                                <tr id="m_trPublicHolidays" runat="server"><td><asp:Image ID="ImgHolidays" runat="server" /><asp:Label ID="LblHolidays" runat="server" /><asp:Literal ID="m_lPublicHolidaysDetails" runat="server" /><asp:Image ID="ImgEditHolidays" runat="server" /></td></tr>
                            </ea:ExtendedTable>
                        </asp:View>
                        <asp:View ID="viewNotificationFeeds" runat="server">
                            <ea:TableTitleControl ID="m_titleFeeds" runat="server" OnNumRecordsPerPageChanged="m_titleFeeds_NumRecordsPerPageChanged" />
                            <asp:GridView ID="m_gridFeeds" runat="server" DataSourceID="Feeds_DataSource" AutoGenerateColumns="false" AllowPaging="true">
                                <Columns>
                                    <asp:TemplateField>
                                        <ItemTemplate><asp:CheckBox runat="server" AutoPostBack="true" Checked='<%# Eval("Subscribed") %>' Enabled='<%# Eval("SubscriptionCanEdit") %>' FeedID='<%# Eval("ID") %>' OnCheckedChanged="Feeds_OnSubscribedChanged" /></ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:BoundField DataField="Name" />
                                    <asp:BoundField DataField="Description" />
                                </Columns>
                            </asp:GridView>
                            <ea:SelectingLinqDataSource ID="Feeds_DataSource" runat="server" OnSelecting="Feeds_OnSelecting" />
                        </asp:View>
                        <asp:View ID="viewOwner" runat="server">
                        </asp:View>
                    </asp:MultiView>
                </asp:View>
            </asp:MultiView>
            <asp:HiddenField ID="CurrentPlanIDValue" runat="server" />
            <asp:HiddenField ID="CurrentTeamIDValue" runat="server" />
            <asp:HiddenField ID="Is24x7OnCall" runat="server" />
            <asp:HiddenField ID="HandoverTime" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    </div>
    <asp:Label ID="m_lblHeadlineOnCallTimesDialog" runat="server" /><asp:Literal ID="TimesDialogTeamName" runat="server" /><asp:Label ID="TimesDialogSubHeadlineTimezone" runat="server" />
    <asp:Label ID="Label6" runat="server" /><asp:Literal ID="Literal1" runat="server" /><asp:Label ID="Label7" runat="server" /><asp:Literal ID="Literal2" runat="server" /><asp:Literal ID="Literal3" runat="server" />
    <asp:Label ID="Label8" runat="server" /><asp:Label ID="Label9" runat="server" /><asp:Literal ID="Literal4" runat="server" /><asp:Label ID="Label10" runat="server" /><asp:Literal ID="Literal5" runat="server" />
    <asp:Literal ID="Literal6" runat="server" /><asp:Literal ID="Literal7" runat="server" /><asp:Literal ID="Literal8" runat="server" /><asp:Literal ID="Literal9" runat="server" /><asp:Literal ID="Literal10" runat="server" />
    <asp:Label ID="Label11" runat="server" /><asp:Literal ID="Literal14" runat="server" /><asp:Literal ID="Literal15" runat="server" /><asp:Literal ID="Literal16" runat="server" />
    <uc:ActionButton ID="ActionButton3" runat="server" /><uc:ActionButton ID="ActionButton4" runat="server" />
    <asp:Label ID="BusinessHoursDialogHeadline" runat="server" /><asp:Literal ID="BusinessHourDialogTeamName" runat="server" /><asp:Label ID="BusinessHoursDialogSubHeadline" runat="server" />
    <uc:ActionButton ID="ActionButton1" runat="server" /><uc:ActionButton ID="ActionButton2" runat="server" />
    <asp:Label ID="m_lblHeadlineHolidaysDialog" runat="server" /><asp:Label ID="Label12" runat="server" />
    <ea:CalendarYearControl ID="m_calendarMarkHolidays" runat="server" />
    <asp:Literal ID="Literal12" runat="server" /><asp:Literal ID="Literal13" runat="server" />
    <uc:ActionButton ID="m_btMarkHolidayCancel" runat="server" /><uc:ActionButton ID="m_btMarkHolidaySave" runat="server" />
</asp:Content>
