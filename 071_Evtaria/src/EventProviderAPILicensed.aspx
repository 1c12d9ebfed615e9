<%@ Page Language="C#" Inherits="Evtaria.WebService.EAWebService.EventProviderAPILicensed" %>
<html>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
