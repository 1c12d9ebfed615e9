<%@ Control Language="C#" Inherits="ActionTileControl" %>
<asp:Panel ID="ActionTilePanel" runat="server">
    <asp:Image ID="m_imageIcon" runat="server" /> <asp:Label ID="m_actionName" runat="server" /> <asp:Label ID="m_actionDescription" runat="server" />
</asp:Panel>
