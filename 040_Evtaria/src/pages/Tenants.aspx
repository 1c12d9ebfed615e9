<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="Evtaria.Web.UI.TenantsPage" %>
<%@ Register TagPrefix="uc" TagName="TenantEntities" Src="~/controls/TenantEntitiesControl.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:UpdatePanel ID="UpdatePanelEntities" runat="server">
        <ContentTemplate>
            <uc:TenantEntities ID="m_Entities" runat="server" OnSelecting="m_Entities_Selecting" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
