<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <input type="file" id="licenseFile" />
    <input type="button" value="Upload" onclick="var data = new FormData(); data.append('file', document.getElementById('licenseFile').files[0]); sendLicense('License.ashx', data);" />
    <input type="button" value="Confirm" onclick="sendLicense('License.ashx/ConfirmUpload', '{}', 'application/json; charset=utf-8');" />
    <pre id="licenseAnswer"></pre>
    <script type="text/javascript">
        function sendLicense(strUrl, body, strContentType) {
            var request = new XMLHttpRequest();
            request.open('POST', strUrl);
            if (strContentType) request.setRequestHeader('Content-Type', strContentType);
            request.onload = function () { document.getElementById('licenseAnswer').textContent = request.responseText; };
            request.send(body);
        }
    </script>
</asp:Content>
