<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="Evtaria.Web.UI.TenantDetailsPage" %>
<%@ Register TagPrefix="uc" TagName="TenantEntities" Src="~/controls/TenantEntitiesControl.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
        <ContentTemplate>
            <ea:TabHeader ID="m_tabHeader" runat="server" MultiViewID="m_multiViewTabs" OnNavigateToEvent="m_tabHeader_NavigateToEvent" OnNavigatedEvent="m_tabHeader_NavigatedEvent">
                <ea:TabHeaderItem ID="m_tabGeneral" runat="server" Text="<%$ Resources:StringTable, TAB_HEADER_GENERAL %>" />
                <ea:TabHeaderItem ID="m_tabEntities" runat="server" Text="<%$ Resources:StringTable, TAB_HEADER_TENANT_ENTITIES %>" />
            </ea:TabHeader>
            <asp:MultiView ID="m_multiViewTabs" runat="server" ActiveViewIndex="0">
                <asp:View ID="m_viewGeneral" runat="server">
                    <asp:TextBox ID="TextBoxName" runat="server" />
                    <asp:TextBox ID="TextBoxDescription" runat="server" TextMode="MultiLine" />
                </asp:View>
                <asp:View ID="m_viewEntities" runat="server">
                    <uc:TenantEntities ID="m_Entities" runat="server" BufferChangedEntitiesInSession="true" OnSelecting="m_Entities_Selecting">
                        <AssignNewEntityControl Visible="true" WebMethodUrlAssignEntity="TenantDetails.aspx/AssignEntity" WebMethodUrlGetAvailableEntities="TenantDetails.aspx/GetAvailableEntities" />
                    </uc:TenantEntities>
                </asp:View>
            </asp:MultiView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
