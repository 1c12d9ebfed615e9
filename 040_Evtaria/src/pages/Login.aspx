<%@ Page Language="C#" Inherits="Evtaria.Web.UI.Login" %>
<%@ Register TagPrefix="uc" TagName="ActionButton" Src="~/ActionButton.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Login</title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="m_panelHeader" runat="server">
            <ea:HeaderControl ID="m_header" runat="server" />
        </div>
        <span id="Span3" runat="server"><asp:Label ID="Label1" runat="server" Text="<%$ Resources:StringTable, LOGIN_SELECT_PWD_TITLE %>" /> <asp:Label ID="Label2" runat="server" Text="<%$ Resources:StringTable, LOGIN_SELECT_PWD_PWD %>" /></span>
        <span id="Span2" runat="server"><asp:Label ID="Label3" runat="server" Text="<%$ Resources:StringTable, LOGIN_ENTER_CT_EMAIL %>" /> <asp:Label ID="Label4" runat="server" Text="<%$ Resources:StringTable, LOGIN_ENTER_CT_MOBILE %>" /></span>
        <span id="Span1" runat="server">
            <asp:Label ID="m_lblName" runat="server" AssociatedControlID="m_inputName" Text="<%$ Resources:StringTable, LOGIN_USERNAME %>" />
            <asp:TextBox ID="m_inputName" runat="server" />
            <asp:Label ID="m_lblPassword" runat="server" AssociatedControlID="m_inputPassword" Text="<%$ Resources:StringTable, LOGIN_PASSWORD %>" />
            <asp:TextBox ID="m_inputPassword" runat="server" TextMode="Password" />
            <asp:HyperLink ID="m_lnkForgotPassword" runat="server" NavigateUrl="ForgotPassword.aspx" Text="<%$ Resources:StringTable, MENU_FORGOT_PASSWORD %>" />
            <uc:ActionButton ID="m_btnLogin" runat="server" Text="<%$ Resources:StringTable, LOGIN_BUTTON_LOGIN %>" />
            <uc:ActionButton ID="m_btnLoginWithAad" runat="server" Text="<%$ Resources:StringTable, LOGIN_AAD_BUTTON_LOGIN %>" />
            <asp:HyperLink ID="m_lnkForgotPasswordAad" runat="server" NavigateUrl="ForgotPassword.aspx" Text="<%$ Resources:StringTable, MENU_FORGOT_PASSWORD %>" />
        </span>
    </form>
</body>
</html>
