<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_ConfigDetails" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <h2 id="configTitle"></h2>
    <div id="configStatus"></div>
    <table id="configFields" class="ConfigFields"></table>
    <div id="configActions"></div>
    <script type="text/javascript" src="../scripts/configpages.js"></script>
    <script type="text/javascript">
        var m_configOptions = { newItemText: '<%= HttpUtility.JavaScriptStringEncode(GetNewItemWizardText()) %>', omsEnabled: <%= IsOMSEnabled ? "true" : "false" %>, bppmEnabled: <%= IsBPPMEnabled ? "true" : "false" %> };
        m_configManager.init(<%= JsData %>);
    </script>
</asp:Content>
