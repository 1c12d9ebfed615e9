<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_ConfigDetails" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <script type="text/javascript">
        var m_configOptions = { newItemText: '<%= HttpUtility.JavaScriptStringEncode(GetNewItemWizardText()) %>', omsEnabled: <%= IsOMSEnabled ? "true" : "false" %>, bppmEnabled: <%= IsBPPMEnabled ? "true" : "false" %> };
        m_configManager.init(<%= JsData %>);
    </script>
</asp:Content>
