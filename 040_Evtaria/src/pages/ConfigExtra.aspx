<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_ConfigExtra" %>
<%@ Register TagPrefix="uc" TagName="PublicDNSRegister" Src="~/EAPortal/controls/PublicDNSRegister.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <script type="text/javascript" src="../scripts/configpages.js"></script>
    <h2><asp:Label ID="Label1" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_DB_CONFIG %>" /></h2>
    <table id="settingsDb"></table>
    <button type="button" onclick="configExtra.save('ConfigExtra.aspx/UpdateDatabaseSettings', 'settingsDb', configExtra.db, 'statusDb');"><asp:Label ID="Label2" runat="server" Text="<%$ Resources:StringTable, PAGE_SAVE %>" /></button>
    <span id="statusDb"></span>

    <h2><asp:Label ID="Label19" runat="server" Text="Attachments" /></h2>
    <table id="settingsAttachments"></table>
    <button type="button" onclick="configExtra.save('ConfigExtra.aspx/UpdateAttachmentSettings', 'settingsAttachments', configExtra.attachments, 'statusAttachments');"><asp:Label ID="Label20" runat="server" Text="<%$ Resources:StringTable, PAGE_SAVE %>" /></button>
    <span id="statusAttachments"></span>

    <h2><asp:Label ID="Label5" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_TAB_LOGGING %>" /></h2>
    <p><%= LabelLogsPath %></p>
    <h3><asp:Label ID="Label6" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_FILE_LOGGING_CORE %>" /></h3>
    <table id="logCore"></table>
    <h3><asp:Label ID="Label7" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_FILE_LOGGING_ES %>" /></h3>
    <table id="logEs"></table>
    <h3><asp:Label ID="Label8" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_FILE_LOGGING_NC %>" /></h3>
    <table id="logNc"></table>
    <h3><asp:Label ID="Label9" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_FILE_LOGGING_IT_AUTOMATION %>" /></h3>
    <table id="logIt"></table>
    <h3><asp:Label ID="Label14" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_TITLE %>" /></h3>
    <p><asp:Label ID="Label16" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_DESCRIPTION %>" /></p>
    <table>
        <tr><td><asp:Label ID="Label3" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_FILEAGE %>" ToolTip="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_FILEAGE_TOOLTIP %>" /></td><td id="logCleanerFileAge"></td></tr>
        <tr><td><asp:Label ID="Label12" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_FOLDERSIZE %>" ToolTip="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_FOLDERSIZE_TOOLTIP %>" /></td><td id="logCleanerFolderSize"></td></tr>
        <tr><td><asp:Label ID="Label4" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_TASKTIMEINTERVALL %>" ToolTip="<%$ Resources:StringTable, CONFIG_GENERAL_LOGCLEANER_TASKTIMEINTERVALL_TOOLTIP %>" /></td><td id="logCleanerInterval"></td></tr>
    </table>
    <pre id="logCleanerConfig"></pre>
    <asp:Label ID="Label10" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGGING_INACTIVE %>" Visible="false" />
    <asp:Label ID="Label13" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGGING_NORMAL %>" Visible="false" />
    <asp:Label ID="Label11" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_LOGGING_VERBOSE %>" Visible="false" />

    <h2><asp:Label ID="Label15" runat="server" Text="<%$ Resources:StringTable, CONFIG_GENERAL_TAB_SPLITTING %>" /></h2>
    <table id="settingsSplitting"></table>
    <button type="button" onclick="configExtra.saveSplitting();"><asp:Label ID="Label17" runat="server" Text="<%$ Resources:StringTable, PAGE_SAVE %>" /></button>
    <span id="statusSplitting"></span>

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
            publicDNS: <%= JsDataPublicDNS %>,
            save: function (method, tableId, fields, statusId) {
                configPages.call(method, { formValues: configPages.values(document.getElementById(tableId), fields) }, function (r) { configPages.show(statusId, r); });
            },
            saveSplitting: function () {
                var f = configExtra.splitting;
                configPages.call('ConfigExtra.aspx/SaveSplitting', { formId: { ParentId: f.ParentId, Id: f.Id, ServiceId: f.ServiceId, FormType: f.FormType },
                    formValues: configPages.values(document.getElementById('settingsSplitting'), f.Fields || []) }, function (r) { configPages.show('statusSplitting', r); });
            },
            saveDNS: function () {
                configPages.call('ConfigExtra.aspx/SaveDNS', { publicDNS: { DNS: document.getElementById('publicDNS').value, RegisterSelfSignedCertificate: document.getElementById('publicDNSCertificate').checked } },
                    function (r) { configPages.show('publicDNSStatus', r); });
            },
            showLog: function (tableId, items) {
                var table = document.getElementById(tableId);
                for (var i = 0; i < (items || []).length; i++) {
                    var tr = document.createElement('tr');
                    tr.appendChild(configPages.text('td', items[i].Display));
                    tr.appendChild(configPages.text('td', items[i].LoggingLevel));
                    table.appendChild(tr);
                }
            }
        };
        configPages.renderFields(document.getElementById('settingsDb'), configExtra.db || []);
        configPages.renderFields(document.getElementById('settingsAttachments'), configExtra.attachments || []);
        configPages.renderFields(document.getElementById('settingsSplitting'), (configExtra.splitting && configExtra.splitting.Fields) || []);
        configExtra.showLog('logCore', configExtra.logCore);
        configExtra.showLog('logEs', configExtra.logEs);
        configExtra.showLog('logNc', configExtra.logNc);
        configExtra.showLog('logIt', configExtra.logIt);
        document.getElementById('logCleanerConfig').textContent = JSON.stringify(configExtra.logCleaner, null, 1);
        document.getElementById('publicDNS').value = configExtra.publicDNS ? configExtra.publicDNS.DNS || '' : '';
    </script>
</asp:Content>
