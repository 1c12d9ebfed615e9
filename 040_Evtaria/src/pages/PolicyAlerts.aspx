<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_PolicyAlerts" %>
<%@ Register TagPrefix="sp" Namespace="Evtaria.Web.UI.Controls.SearchPanel" Assembly="Evtaria.Web.UI.Controls" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:UpdatePanel ID="UpdatePanelHeader" runat="server">
        <ContentTemplate>
            <asp:PlaceHolder ID="phPageHeader" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelSearch" runat="server">
        <ContentTemplate>
            <div id="DivSearchPanel" runat="server">
                <sp:SearchContainer ID="SearchPanelContainer" runat="server" OnSearchClick="OnSearchClicked" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
        <ContentTemplate>
            <div id="DivContent" runat="server">
                <ea:TableTitleControl ID="m_titleOverview" runat="server" OnNumRecordsPerPageChanged="m_titleOverview_NumRecordsPerPageChanged" />
                <asp:GridView ID="OverviewGridView" runat="server" DataSourceID="PolicyDataSource" DataKeyNames="ID"
                    AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true"
                    OnRowDataBound="OnRowDataBound" OnRowCommand="OnRowCommand" OnSorting="OnSorting" OnDataBound="OnDataBound"
                    OnPageIndexChanging="GridView_OnPageIndexChanging" OnPageIndexChanged="OnPageIndexChanged">
                    <Columns>
                        <asp:TemplateField>
                            <ItemTemplate>
                                <asp:CheckBox ID="CheckboxRowSelector" runat="server" />
                            </ItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="<%$ Resources:StringTable, POLICY_PROPERTY_NAME %>" SortExpression="Name">
                            <ItemTemplate>
                                <asp:LinkButton ID="EditLink" runat="server" CommandName="Edit" CommandArgument='<%# Eval("ID") %>' Text='<%# Eval("Name") %>' />
                            </ItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="<%$ Resources:StringTable, POLICY_PROPERTY_SOURCE %>" SortExpression="SourceDisplay" />
                        <asp:TemplateField HeaderText="<%$ Resources:StringTable, POLICY_PROPERTY_DESTINATION %>" SortExpression="DestinationDisplay" />
                        <asp:TemplateField HeaderText="<%$ Resources:StringTable, POLICY_PROPERTY_EXECUTION_TIMESTAMP %>" SortExpression="ExecutionLastTimestamp" />
                        <asp:BoundField DataField="ExecutionCountTotal" HeaderText="<%$ Resources:StringTable, POLICY_PROPERTY_EXECUTION_TOTAL %>" SortExpression="ExecutionCountTotal" />
                        <asp:BoundField DataField="ExecutionCountLast24h" HeaderText="<%$ Resources:StringTable, POLICY_PROPERTY_EXECUTON_LAST %>" SortExpression="ExecutionCountLast24h" />
                    </Columns>
                    <PagerTemplate>
                        <asp:ImageButton ID="m_btFirst" runat="server" CommandName="Page" CommandArgument="First" AlternateText="|&lt;" OnDataBinding="OnPageButtonDataBind" />
                        <asp:ImageButton ID="m_btPrev" runat="server" CommandName="Page" CommandArgument="Prev" AlternateText="&lt;" OnDataBinding="OnPageButtonDataBind" />
                        <asp:ImageButton ID="m_btNext" runat="server" CommandName="Page" CommandArgument="Next" AlternateText="&gt;" OnDataBinding="OnPageButtonDataBind" />
                        <asp:ImageButton ID="m_btLast" runat="server" CommandName="Page" CommandArgument="Last" AlternateText="&gt;|" OnDataBinding="OnPageButtonDataBind" />
                    </PagerTemplate>
                </asp:GridView>
                <ea:SelectingLinqDataSource ID="PolicyDataSource" runat="server" OnSelecting="OnSelecting" OnSelected="OnSelected" />
                <div id="DivCheckboxSelectAll" runat="server">
                    <asp:CheckBox ID="CheckboxSelectAll" runat="server" AutoPostBack="true" OnCheckedChanged="OnCheckedChanged" />
                </div>
            </div>
            <div id="m_divContentNone" runat="server" visible="false"></div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
