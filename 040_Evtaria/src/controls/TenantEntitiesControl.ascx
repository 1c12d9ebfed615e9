<%@ Control Language="C#" Inherits="TenantEntitiesControl" %>
<%@ Register TagPrefix="ps" Namespace="Evtaria.Web.UI.Controls.PopupSelection" Assembly="Evtaria.Web.UI.Controls" %>
<asp:TextBox ID="SearchBox" runat="server" AutoPostBack="true" OnTextChanged="SearchBox_TextChanged" />
<ea:TableTitleControl ID="m_titleEntities" runat="server" OnNumRecordsPerPageChanged="m_titleEntities_NumRecordsPerPageChanged" />
<asp:GridView ID="m_gridEntities" runat="server" DataSourceID="DataSourceEntities" DataKeyNames="EntityUniqueID" AutoGenerateColumns="false" AllowPaging="true" OnDataBound="m_gridEntities_DataBound">
    <Columns>
        <asp:BoundField DataField="DisplayName" />
        <asp:BoundField DataField="EntityTypeName" />
        <asp:TemplateField>
            <ItemTemplate>
                <ps:PopupControl ID="pcTenants" runat="server" OnInit="pcTenants_Init" OnDataBinding="pcTenants_DataBinding" OnValueChanged="pcTenants_ValueChanged" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<ea:SelectingLinqDataSource ID="DataSourceEntities" runat="server" OnSelecting="DataSourceEntities_Selecting" />
