<%@ Control Language="C#" Inherits="controls_AlertDetails" %>
<asp:Label ID="m_alertDetailsRetry" runat="server" />
