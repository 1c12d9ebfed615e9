<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="CalloutsPage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:ScriptManagerProxy ID="m_scriptManagerProxy" runat="server" />
    <ea:HeaderControl ID="m_header" runat="server" />
    <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
        <ContentTemplate>
            <div id="m_divContent" runat="server">
                <ea:TableTitleControl ID="m_titleOverview" runat="server" OnNumRecordsPerPageChanged="m_titleOverview_NumRecordsPerPageChanged" />
                <asp:GridView ID="m_gridOverview" runat="server" DataSourceID="DataSource" DataKeyNames="Id" AllowPaging="true" AutoGenerateColumns="false"
                    OnDataBound="OnDataBound" OnPageIndexChanged="OnPageIndexChanged">
                    <Columns>
                        <asp:TemplateField>
                            <ItemTemplate><asp:CheckBox ID="chkRowSelector" runat="server" Enabled='<%# Eval("CanEdit") %>' /></ItemTemplate>
                        </asp:TemplateField>
                        <asp:BoundField DataField="Code" />
                        <asp:HyperLinkField DataTextField="Name" DataNavigateUrlFields="EditURL" />
                        <asp:BoundField DataField="LastCallout" />
                    </Columns>
                </asp:GridView>
                <ea:SelectingLinqDataSource ID="DataSource" runat="server" OnSelecting="OnSelecting" />
                <div id="m_divCheckboxSelectAll" runat="server">
                    <asp:CheckBox ID="m_checkBoxAll" runat="server" AutoPostBack="true" OnCheckedChanged="OnSelectAllChanged" />
                </div>
            </div>
            <div id="m_divOverviewContentNone" runat="server" visible="false"></div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
