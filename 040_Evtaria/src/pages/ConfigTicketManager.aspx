<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="ConfigTicketManager" %>
<%@ Register TagPrefix="cc" Namespace="Evtaria.Web.UI.Controls.ConfigurationControl.GridViewColumns" Assembly="Evtaria.Web.UI.Controls.ConfigurationControl" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:ScriptManagerProxy ID="m_scriptManagerProxy" runat="server" />
    <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
        <ContentTemplate>
            <asp:MultiView ID="m_multiViewHeader" runat="server">
                <asp:View ID="m_viewHeaderTab1" runat="server"><ea:HeaderControl ID="m_header" runat="server" /></asp:View>
                <asp:View ID="m_viewHeaderTab2" runat="server"><ea:HeaderControl ID="HeaderControl1" runat="server" /></asp:View>
                <asp:View ID="View1" runat="server"><ea:HeaderControl ID="HeaderControl2" runat="server" /></asp:View>
            </asp:MultiView>
            <div id="m_divContent" runat="server">
                <ea:TabHeader ID="m_tabHeader" runat="server" MultiViewID="m_multiView, m_multiViewHeader"
                    OnNavigatedEvent="m_tabHeader_NavigatedEvent" OnNavigateToEvent="m_tabHeader_NavigateToEvent">
                    <ea:TabHeaderItem ID="m_tabGeneral" runat="server" Text="<%$ Resources:StringTable, TAB_HEADER_GENERAL %>" />
                    <ea:TabHeaderItem ID="TabHeaderItem1" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_BROADCAST_GLOBAL %>" />
                    <ea:TabHeaderItem ID="TabHeaderItem2" runat="server" Text="<%$ Resources:StringTable, TICKET_STATUS_NOTIFY_DESC %>" />
                </ea:TabHeader>
                <div id="m_tabView" runat="server">
                    <asp:MultiView ID="m_multiView" runat="server" ActiveViewIndex="0">
                        <asp:View ID="m_viewAlert" runat="server">
                            <ea:TableTitleControl ID="TableTitleControl1" runat="server" ShowPagingInformation="false" Text="<%$ Resources:StringTable, TAB_HEADER_GENERAL %>" />
                            <asp:GridView ID="m_gridViewCommon" runat="server" AutoGenerateColumns="false" ShowHeader="false">
                                <Columns>
                                    <asp:TemplateField><ItemTemplate><asp:Label ID="m_lblName" runat="server" Text='<%# Eval("Display") %>' ToolTip='<%# Eval("Description") %>' /></ItemTemplate></asp:TemplateField>
                                    <cc:ConfigColumnControl OnGetControlValue="column_GetControlValue" OnGetControlLabelDescription="column_GetControlLabelDescription"
                                        OnGetControlLabelText="column_GetControlLabelText" OnConstructControl="column_ConstructControl"
                                        OnConfigurationFieldControlCreating="column_ConfigurationFieldControlCreating" />
                                </Columns>
                            </asp:GridView>
                        </asp:View>
                        <asp:View ID="m_viewManagerTab" runat="server">
                            <ea:TableTitleControl ID="TableTitleControl2" runat="server" ShowPagingInformation="false" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_BROADCAST_GLOBAL %>" />
                            <asp:GridView ID="m_gridViewBroadcast" runat="server" AutoGenerateColumns="false" ShowHeader="false">
                                <Columns>
                                    <asp:TemplateField><ItemTemplate><asp:Label ID="m_lblName" runat="server" Text='<%# Eval("DisplayText") %>' ToolTip='<%# Eval("DisplayDescription") %>' /></ItemTemplate></asp:TemplateField>
                                    <asp:TemplateField><ItemTemplate> <asp:TextBox ID="m_txtNumber" runat="server" Text='<%# Eval("NumberValue") %>' /> <asp:CustomValidator ID="m_validatorBroadcast" runat="server" Display="Dynamic" Text=" *" OnServerValidate="m_validatorBroadcast_ServerValidate" /> <asp:DropDownList ID="m_ddBroadcastRequirement" runat="server" SelectedValue='<%# Eval("Type") %>' OnDataBinding="m_ddBroadcastRequirement_DataBinding"><asp:ListItem Value="Percentage" /><asp:ListItem Value="TotalNumber" /></asp:DropDownList> </ItemTemplate></asp:TemplateField>
                                </Columns>
                            </asp:GridView>
                        </asp:View>
                        <asp:View ID="View2" runat="server">
                            <ea:TableTitleControl ID="TableTitleControl3" runat="server" ShowPagingInformation="false" Text="<%$ Resources:StringTable, TICKET_STATUS_NOTIFY_DESC %>" />
                            <asp:GridView ID="m_gridViewStatusNotifications" runat="server" AutoGenerateColumns="false" ShowHeader="false">
                                <Columns>
                                    <asp:TemplateField><ItemTemplate><asp:Label ID="m_lblName" runat="server" Text='<%# Eval("Display") %>' ToolTip='<%# Eval("Description") %>' /></ItemTemplate></asp:TemplateField>
                                    <cc:ConfigColumnControl OnGetControlValue="column_GetControlValue" OnGetControlLabelDescription="column_GetControlLabelDescription"
                                        OnGetControlLabelText="column_GetControlLabelText" OnConstructControl="column_ConstructControl"
                                        OnConfigurationFieldControlCreating="column_ConfigurationFieldControlCreating" />
                                </Columns>
                            </asp:GridView>
                        </asp:View>
                    </asp:MultiView>
                </div>
                <div id="m_tabViewNone" runat="server" visible="false"></div>
            </div>
            <asp:PlaceHolder ID="m_phScript" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
