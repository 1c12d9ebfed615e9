<%@ Control Language="C#" Inherits="Evtaria.Web.UI.DashboardTileControl" %>
<asp:Panel ID="m_panelTile" runat="server">
    <asp:Label ID="m_textCount" runat="server" /> <asp:Label ID="m_textTop" runat="server" />
    <asp:Image ID="m_imageIcon" runat="server" />
    <asp:Label ID="m_textBottom" runat="server" /> <asp:Label ID="Label1" runat="server" />
    <asp:Panel ID="ActionButtonPanel" runat="server"><asp:Literal ID="ActionButtonText" runat="server" /></asp:Panel>
</asp:Panel>
