<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_JournalEvents" %>
<%@ Register TagPrefix="mm" Namespace="Evtaria.Web.UI.Controls.MessageMasterTable" Assembly="Evtaria.Web.UI.Controls.MessageMasterTable" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:ScriptManagerProxy ID="m_scriptManagerProxy" runat="server" />
    <asp:PlaceHolder ID="phPageHeader" runat="server" />
    <asp:MultiView ID="multiView" runat="server">
        <asp:View ID="viewOverview" runat="server">
            <div id="divSearchPanel" runat="server">
                <asp:Panel ID="panelSearch" runat="server">
                    <asp:TextBox ID="textBoxSearchSource" runat="server" ToolTip="<%$ Resources:StringTable, MESSAGES_SEARCH_TOOLTIP_SERVICE %>" />
                    <asp:TextBox ID="textBoxSearchPolicies" runat="server" ToolTip="<%$ Resources:StringTable, MESSAGES_SEARCH_TOOLTIP_TRIGGERED_POLICIES %>" />
                    <asp:TextBox ID="textBoxSearchDateMin" runat="server" ToolTip="<%$ Resources:StringTable, MESSAGES_SEARCH_TOOLTIP_TIMESTAMP_RECEIVED_MIN %>" />
                    <asp:TextBox ID="textBoxSearchDateMax" runat="server" ToolTip="<%$ Resources:StringTable, MESSAGES_SEARCH_TOOLTIP_TIMESTAMP_RECEIVED_MAX %>" />
                    <asp:Button ID="buttonSearch" runat="server" Text="<%$ Resources:StringTable, MESSAGES_SEARCH_SEARCH %>" OnClick="OnSearchClicked" />
                    <asp:Button ID="buttonSearchReset" runat="server" Text="<%$ Resources:StringTable, MESSAGES_SEARCH_CLEAR %>" OnClick="OnSearchResetClicked" />
                </asp:Panel>
                <ajax:CollapsiblePanelExtender ID="panelExtenderSearch" runat="server" TargetControlID="panelSearch" Collapsed="true" />
            </div>
            <ea:TableTitleControl ID="titleOverview" runat="server" OnNumRecordsPerPageChanged="m_titleOverview_NumRecordsPerPageChanged" OnAutoRefreshTriggered="titleOverview_AutoRefreshTriggered" />
            <asp:GridView ID="gridViewOverview" runat="server" DataSourceID="DataSource" DataKeyNames="ID" AllowPaging="true" AutoGenerateColumns="false"
                OnRowDataBound="OnRowDataBound" OnRowCommand="OnRowCommand" OnPageIndexChanged="OnPageIndexChanged" OnDataBound="OnDataBound">
                <Columns>
                    <asp:TemplateField>
                        <ItemTemplate> <asp:CheckBox ID="CheckBoxSelect" runat="server" OnDataBinding="OnCheckBoxDataBinding" /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField />
                    <asp:TemplateField />
                    <asp:TemplateField />
                    <asp:TemplateField />
                    <asp:ButtonField ButtonType="Image" CommandName="Edit" />
                </Columns>
            </asp:GridView>
            <ea:SelectingLinqDataSource ID="DataSource" runat="server" OnSelecting="OnSelecting" />
            <div id="divSelectAll" runat="server">
                <asp:CheckBox ID="CheckboxSelectAll" runat="server" AutoPostBack="true" OnCheckedChanged="OnCheckedChanged" />
            </div>
        </asp:View>
        <asp:View ID="viewDetails" runat="server">
            <ea:TableTitleControl ID="m_titleDetails" runat="server" ShowPagingInformation="false" />
            <mm:MMTable ID="m_mmTableDetails" runat="server" />
            <asp:PlaceHolder ID="m_plXmlMessage" runat="server" Visible="false">
                <asp:Xml ID="m_xmlMessage" runat="server" />
            </asp:PlaceHolder>
            <asp:Button ID="m_btBack" runat="server" Text="<%$ Resources:StringTable, MESSAGEBOX_MENU_BACK %>" OnClick="m_btBack_OnClick" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
