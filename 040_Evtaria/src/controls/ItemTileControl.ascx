<%@ Control Language="C#" Inherits="ItemTileControl" %>
<asp:Literal ID="ScriptPlaceholder" runat="server" />
<asp:Panel ID="ItemTilePanel" runat="server">
    <asp:Panel ID="ItemImageTile" runat="server"><asp:Image ID="ItemImageIcon" runat="server" /></asp:Panel>
    <asp:Panel ID="ItemTextPanel" runat="server"><asp:Label ID="ItemDisplayName" runat="server" /> <asp:Label ID="ItemDescriptionText" runat="server" /></asp:Panel>
</asp:Panel>
