<%@ Page Language="C#" Inherits="pages_ForgotPassword" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Forgot password</title>
</head>
<body>
    <form id="form1" runat="server">
        <span id="Span1" runat="server"><asp:Label ID="m_lblName" runat="server" /> <asp:Label ID="m_lblEmailOrUserName" runat="server" /></span>
        <span id="Span2" runat="server"></span>
        <span id="Span3" runat="server"><asp:Label ID="Label1" runat="server" /> <asp:Label ID="Label2" runat="server" /></span>
        <span id="Span4" runat="server"></span>
        <span id="Span5" runat="server"></span>
    </form>
</body>
</html>
