<%@ Control Language="C#" Inherits="ActionButton" %>
<asp:Panel ID="ActionButtonPanel" runat="server" CssClass="actionButton"><asp:Label ID="ActionButtonText" runat="server" /></asp:Panel>
