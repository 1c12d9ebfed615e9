<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="ConfigScript" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:PlaceHolder ID="m_phPageHeader" runat="server" />
    <asp:PlaceHolder ID="m_phConfiguration" runat="server" />
</asp:Content>
