<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_ConfigExtra" %>
<%@ Register TagPrefix="uc" TagName="PublicDNSRegister" Src="~/EAPortal/controls/PublicDNSRegister.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <h2><asp:Label ID="Label1" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_DB_CONFIG %>" /></h2>
    <asp:Label ID="Label2" runat="server" Text="<%$ Resources:StringTable, PAGE_SAVE %>" />

    <h2><asp:Label ID="Label19" runat="server" Text="Attachments" /></h2>
    <asp:Label ID="Label20" runat="server" Text="<%$ Resources:StringTable, PAGE_SAVE %>" />

    <h2><asp:Label ID="Label5" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_TAB_LOGGING %>" /></h2>
    <p><%= LabelLogsPath %></p>
    <h3><asp:Label ID="Label6" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_FILE_LOGGING_CORE %>" /></h3>
    <h3><asp:Label ID="Label7" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_FILE_LOGGING_ES %>" /></h3>
    <h3><asp:Label ID="Label8" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_FILE_LOGGING_NC %>" /></h3>
    <h3><asp:Label ID="Label9" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_FILE_LOGGING_IT_AUTOMATION %>" /></h3>
    <h3><asp:Label ID="Label14" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_TITLE %>" /></h3>
    <p><asp:Label ID="Label16" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_DESCRIPTION %>" /></p>
    <table>
        <tr><td><asp:Label ID="Label3" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_FILEAGE %>" ToolTip="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_FILEAGE_TOOLTIP %>" /></td></tr>
        <tr><td><asp:Label ID="Label12" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_FOLDERSIZE %>" ToolTip="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_FOLDERSIZE_TOOLTIP %>" /></td></tr>
        <tr><td><asp:Label ID="Label4" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_TASKTIMEINTERVALL %>" ToolTip="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_TASKTIMEINTERVALL_TOOLTIP %>" /></td></tr>
    </table>
    <asp:Label ID="Label10" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGGING_INACTIVE %>" Visible="false" />
    <asp:Label ID="Label13" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGGING_NORMAL %>" Visible="false" />
    <asp:Label ID="Label11" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGGING_VERBOSE %>" Visible="false" />

    <h2><asp:Label ID="Label15" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_TAB_SPLITTING %>" /></h2>
    <asp:Label ID="Label17" runat="server" Text="<%$ Resources:StringTable, PAGE_SAVE %>" />

    <h2><asp:Label ID="Label18" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_PUBLIC_DNS %>" /></h2>
    <uc:PublicDNSRegister ID="m_publicDNSRegDialog" runat="server" />

    <script type="text/javascript">
        var configExtra = {
            db: <%= GetJsSettingsDb() %>,
            attachments: <%= GetJsSettingsAttachments() %>,
            logCore: <%= JsCoreServices %>,
            logEs: <%= JsEsLogItems %>,
            logNc: <%= JsNcLogItems %>,
            logIt: <%= JsITAutomation %>,
            logCleaner: <%= GetJsLogCleanerConfig() %>,
            splitting: <%= JsDataSplitting %>,
            publicDNS: <%= JsDataPublicDNS %>
        };
    </script>
</asp:Content>
