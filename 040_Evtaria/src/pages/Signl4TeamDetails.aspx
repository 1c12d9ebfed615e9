<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="Evtaria.Web.UI.Signl4TeamDetailsPage" %>
<%@ Register TagPrefix="ps" Namespace="Evtaria.Web.UI.Controls.PopupSelection" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="val" Namespace="Evtaria.Web.UI.Controls.Validators" Assembly="Evtaria.Web.UI.Controls" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:HiddenField ID="HiddenEnabled" runat="server" />
    <asp:TextBox ID="TextBoxName" runat="server" />
    <asp:Label ID="LabelExtName" runat="server" />
    <div id="divTenants" runat="server">
        <div id="divLabelTenants" runat="server"><asp:Label ID="labelTenants" runat="server" /></div>
        <val:GroupedFieldValidator ID="m_ValidateTenants" runat="server" ControlToValidate="pcTenants" ValidationGroup="ValidateDetails" />
        <ps:PopupControl ID="pcTenants" runat="server" />
    </div>
    <asp:TextBox ID="TextBoxDescription" runat="server" TextMode="MultiLine" />
</asp:Content>
