<%@ Page Language="C#" Inherits="OnCallRotationDetails" %>
<%@ Register TagPrefix="oc" Namespace="Evtaria.Web.UI.OnCall" Assembly="Evtaria.Web.UI" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <oc:OnCallRotationDataServer ID="IEDataServer" runat="server" />
</body>
</html>
