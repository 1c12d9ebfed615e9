<%@ Page Language="C#" Inherits="pages_Home" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Home</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
