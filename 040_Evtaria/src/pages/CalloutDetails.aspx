<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_CalloutDetails" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <script type="text/javascript">var m_calloutInstance = <%= CalloutInstanceJS %>;</script>
    <asp:Button ID="m_btDummy" runat="server" />
</asp:Content>
