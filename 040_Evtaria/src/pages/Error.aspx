<%@ Page Language="C#" Inherits="pages_Error" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Error</title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="pageContent" runat="server">
            <h1><asp:Label ID="m_lblHeader" runat="server" /></h1>
            <p><asp:Label ID="m_lblMessage" runat="server" /></p>
        </div>
    </form>
</body>
</html>
