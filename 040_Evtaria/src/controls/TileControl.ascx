<%@ Control Language="C#" Inherits="Evtaria.Web.UI.TileControl" %>
<asp:Panel ID="PanelTile" runat="server">
    <asp:Panel ID="PanelTop" runat="server"><asp:Label ID="m_textTop" runat="server" /> <asp:Label ID="m_subTextTop" runat="server" Visible="false" /></asp:Panel>
    <asp:Panel ID="PanelBottomIcon" runat="server" Visible="false"><asp:Image ID="m_imageIcon" runat="server" /></asp:Panel>
    <asp:Panel ID="PanelBottomText" runat="server"><asp:Label ID="m_textBottom" runat="server" /></asp:Panel>
</asp:Panel>
