<%@ Page Language="C#" Inherits="FirstSteps" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>First steps</title>
</head>
<body>
    <form id="form1" runat="server">
        <ea:SelectingLinqDataSource ID="m_linqDS" runat="server" OnSelecting="m_linqDS_Selecting" />
        <asp:Repeater ID="m_stepRepeater" runat="server" OnItemDataBound="m_stepRepeater_ItemDataBound">
            <ItemTemplate>
                <div><b><%# Eval("Title") %></b> <%# Eval("Description") %></div>
            </ItemTemplate>
            <FooterTemplate>
                <asp:Label ID="lblErrorMsg" runat="server" />
            </FooterTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
