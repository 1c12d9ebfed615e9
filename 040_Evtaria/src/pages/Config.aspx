<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_Config" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <div id="configNoItems" style="display: none"><%= HttpUtility.HtmlEncode(NoItemsText) %></div>
    <script type="text/javascript">
        m_configOverview.init(<%= JsConfigData %>, <%= JSConfigActions %>);
    </script>
</asp:Content>
