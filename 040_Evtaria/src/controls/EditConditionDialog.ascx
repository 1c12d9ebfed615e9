<%@ Control Language="C#" Inherits="controls_EditConditionDialog" %>
<%@ Register TagPrefix="ps" Namespace="Evtaria.Web.UI.Controls.PopupSelection" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="val" Namespace="Evtaria.Web.UI.Controls.Validators" Assembly="Evtaria.Web.UI.Controls" %>
<asp:Panel ID="m_panelDialog" runat="server">
    <asp:UpdatePanel ID="UpdatePanelWizardContent" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Label ID="m_lblHeader" runat="server" />
            <ea:ExtendedDialogTable ID="ExtendedDialogTable1" runat="server">
                <tr>
                    <td><asp:Label ID="Label1" runat="server" Text="Parameter" /></td>
                    <td>
                        <val:GroupedFieldValidator ID="m_requiredParameter" runat="server" ControlToValidate="m_popupParameter" ValidationGroup="ValidateParameter" ErrorMessage="Choose a parameter." />
                        <ps:PopupSelectionControl ID="m_popupParameter" runat="server" OnPostBackRaised="m_popupParameter_PostBackRaised" OnEnterPressed="m_popupParameter_EnterPressed" />
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label2" runat="server" Text="Comparison" /></td>
                    <td>
                        <val:GroupedFieldValidator ID="m_requiredType" runat="server" ControlToValidate="m_popupType" ValidationGroup="ValidateConditionType" ErrorMessage="Choose a comparison." />
                        <ps:PopupSelectionControl ID="m_popupType" runat="server" />
                    </td>
                </tr>
                <tr id="m_trValue" runat="server">
                    <td><asp:Label ID="Label4" runat="server" Text="Value" /></td>
                    <td><asp:TextBox ID="m_txtValue" runat="server" /></td>
                </tr>
                <tr id="m_trModulesAndServices" runat="server">
                    <td><asp:Label ID="Label3" runat="server" Text="Module or service" /></td>
                    <td><ps:PopupControl ID="m_popupModulesAndServices" runat="server" /></td>
                </tr>
            </ea:ExtendedDialogTable>
            <asp:Button ID="m_btSave" runat="server" Text="OK" CausesValidation="false" OnClick="m_btSave_Click" />
            <asp:Button ID="m_btCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="m_btCancel_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Panel>
<asp:LinkButton ID="LinkButton1" runat="server" Style="display: none" />
<ajax:ModalPopupExtender ID="ModalPopupExtender" runat="server" TargetControlID="LinkButton1" PopupControlID="m_panelDialog" />
