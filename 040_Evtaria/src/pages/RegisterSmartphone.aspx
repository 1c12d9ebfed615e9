<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_RegisterSmartphone" %>
<%@ Register TagPrefix="val" Namespace="Evtaria.Web.UI.Controls.Validators" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="mm" Namespace="Evtaria.Web.UI.Controls.MessageMasterTable" Assembly="Evtaria.Web.UI.Controls.MessageMasterTable" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:PlaceHolder ID="m_phPageHeader" runat="server" />
    <asp:PlaceHolder ID="m_phDetailedView" runat="server" />
    <mm:MMTable ID="m_mmTablePropsHeader" runat="server" />
    <asp:Label ID="Label5" runat="server" />
    <asp:Label ID="Label8" runat="server" />
    <table>
        <tr id="m_trName" runat="server">
            <td><asp:Label ID="m_lblEmail" runat="server" AssociatedControlID="m_txtEmail" /></td>
            <td><val:GroupedFieldValidator ID="m_validatorRequiredEmail" runat="server" ControlToValidate="m_txtEmail" ValidationGroup="ValidateDetails" />
                <asp:TextBox ID="m_txtEmail" runat="server" /></td>
        </tr>
        <tr id="Tr1" runat="server">
            <td><asp:Label ID="m_lblDeviceType" runat="server" AssociatedControlID="m_drpDeviceType" /></td>
            <td><val:GroupedFieldValidator ID="m_validatorRequiredDeviceType" runat="server" ControlToValidate="m_drpDeviceType" ValidationGroup="ValidateDetails" />
                <asp:DropDownList ID="m_drpDeviceType" runat="server" /></td>
        </tr>
        <tr id="m_trPassword" runat="server">
            <td><asp:Label ID="m_lblPassword" runat="server" AssociatedControlID="m_txtPassword" /></td>
            <td><asp:CustomValidator ID="m_validatePWDStrength" runat="server" ValidationGroup="ValidateDetails" OnServerValidate="m_validatePWDStrength_ServerValidate" Text="*" />
                <asp:TextBox ID="m_txtPassword" runat="server" TextMode="Password" /></td>
        </tr>
        <tr id="m_trPasswordConfirm" runat="server">
            <td><asp:Label ID="m_lblPasswordConfirm" runat="server" AssociatedControlID="m_txtPasswordConfirm" /></td>
            <td><asp:CompareValidator ID="m_CompareValidatorPasswords" runat="server" ControlToValidate="m_txtPasswordConfirm" ControlToCompare="m_txtPassword" ValidationGroup="ValidateDetails" ErrorMessage="<%$ Resources:UserMessages, ERROR_PASSWORDS_DIFFERENT %>" Text="*" />
                <asp:TextBox ID="m_txtPasswordConfirm" runat="server" TextMode="Password" /></td>
        </tr>
    </table>
    <asp:PlaceHolder ID="m_phContent" runat="server" />
    <asp:Button ID="m_btnSubmit" runat="server" ValidationGroup="ValidateDetails" />
</asp:Content>
