<%@ Page Language="C#" Inherits="Evtaria.WebService.EAWebService._default" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="m_labelHeadline" runat="server" /></h3>
<% if (IsEAEventProviderHttpPostVisible()) { %><p><a href="EventProviderAPI.aspx"><asp:Label ID="m_labelEAEventProviderHttp" runat="server" /></a></p><% } %>
<% if (IsEAEventProviderWSVisible()) { %><p><a href="EventProviderAPI.asmx"><asp:Label ID="m_labelEAEventProviderWS" runat="server" /></a></p><% } %>
<% if (IsEAEventConnectorServerVisible()) { %><p><a href="EventConnectorServer.ashx"><asp:Label ID="m_labelEAEventConnectorServer" runat="server" /></a></p><% } %>
</form>
</body>
</html>
