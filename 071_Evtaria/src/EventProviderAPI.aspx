<%@ Page Language="C#" Inherits="EventProviderAPI" %>
<html>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
