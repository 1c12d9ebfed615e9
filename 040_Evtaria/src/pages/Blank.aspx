<%@ Page Language="C#" Inherits="Blank" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title></title>
</head>
<body id="m_body" runat="server">
    <form id="form1" runat="server">
        <ajax:ToolkitScriptManager ID="m_ScriptManager" runat="server" />
        <asp:PlaceHolder ID="m_phBlank" runat="server" />
        <asp:MultiView ID="m_MultiView" runat="server">
            <asp:View ID="m_ViewAboutDialog" runat="server">
                <asp:Label ID="m_labelProductClaim" runat="server" />
                <div><asp:Label ID="m_labelProductName" runat="server" Text="<%$ Resources:StringTable, ABOUT_PRODUCT_NAME %>" /> <asp:Label ID="m_labelProductNameValue" runat="server" /></div>
                <div><asp:Label ID="m_labelProductVersion" runat="server" Text="<%$ Resources:StringTable, ABOUT_PRODUCT_VERSION %>" /> <asp:Label ID="m_labelProductVersionValue" runat="server" /></div>
                <div><asp:Label ID="m_labelCopyright" runat="server" Text="<%$ Resources:StringTable, ABOUT_PRODUCT_COPYRIGHT %>" /> <asp:Label ID="m_labelCopyrightValue" runat="server" Text="<%$ Resources:StringTable, ABOUT_PRODUCT_COPYRIGHT_VALUE %>" /></div>
                <div><asp:Label ID="m_labelCompany" runat="server" Text="<%$ Resources:StringTable, ABOUT_PRODUCT_COMPANY %>" /> <asp:Label ID="m_labelCompanyValue" runat="server" /></div>
                <asp:PlaceHolder ID="m_phDescription" runat="server" />
                <asp:PlaceHolder ID="m_phMenu" runat="server" />
            </asp:View>
        </asp:MultiView>
    </form>
</body>
</html>
