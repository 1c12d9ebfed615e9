<%@ Control Language="C#" Inherits="controls_EditCompositionParameter" %>
<%@ Register TagPrefix="ps" Namespace="Evtaria.Web.UI.Controls.PopupSelection" Assembly="Evtaria.Web.UI.Controls" %>
<asp:Panel ID="PanelDialog" runat="server">
    <asp:UpdatePanel ID="UpdatePanelWizardContent" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Label ID="m_lblHeader" runat="server" />
            <table>
                <tr>
                    <td><asp:Label ID="Label1" runat="server" Text="Operation" /> <ps:PopupSelectionControl ID="m_popupOperation" runat="server" OnPostBackRaised="m_popupOperation_PostBackRaised" OnChildItemControlsCreatedEvent="m_popupOperation_ChildItemControlsCreatedEvent" /></td>
                </tr>
                <tr id="m_trSearch" runat="server">
                    <td>
                        <asp:Label ID="m_lblSearchText" runat="server" />
                        <asp:Label ID="Label3" runat="server" Text=" *" />
                        <asp:CustomValidator ID="m_validatorValueRequired" runat="server" ControlToValidate="m_txtValue" ValidateEmptyText="true" Display="Dynamic" ErrorMessage="Enter a value."
                            ValidationGroup='<%# ValidationGroupValueRequired %>' OnServerValidate="m_validatorRequiredValue_ServerValidate" OnPreRender="m_validatorRequiredValue_PreRender" />
                        <asp:CustomValidator ID="m_validateIntForLength" runat="server" ControlToValidate="m_txtValue" Display="Dynamic" ErrorMessage="Enter a whole number."
                            ValidationGroup='<%# ValidationGroupValueInt %>' OnServerValidate="m_validateIntForLength_ServerValidate" />
                        <asp:TextBox ID="m_txtValue" runat="server" />
                        <ajax:TextBoxWatermarkExtender ID="m_txtValue_Watermark" runat="server" TargetControlID="m_txtValue" />
                    </td>
                </tr>
                <tr id="m_trSearchBuffer" runat="server"><td></td></tr>
                <tr id="m_trSearchBefore" runat="server">
                    <td>
                        <asp:Label ID="Label2" runat="server" Text="After" />
                        <asp:Label ID="Label5" runat="server" Text=" *" />
                        <asp:CustomValidator ID="m_requiredValueBefore" runat="server" ControlToValidate="m_txtValueBefore" ValidateEmptyText="true" Display="Dynamic" ErrorMessage="Enter a value."
                            ValidationGroup='<%# ValidationGroupValueRequired %>' OnServerValidate="m_validatorRequiredValue_ServerValidate" OnPreRender="m_validatorRequiredValue_PreRender" />
                        <asp:TextBox ID="m_txtValueBefore" runat="server" />
                        <ajax:TextBoxWatermarkExtender ID="m_txtValueBefore_Watermark" runat="server" TargetControlID="m_txtValueBefore" />
                    </td>
                </tr>
                <tr id="m_trSearchAfter" runat="server">
                    <td>
                        <asp:Label ID="Label4" runat="server" Text="Before" />
                        <asp:Label ID="Label6" runat="server" Text=" *" />
                        <asp:CustomValidator ID="m_requiredValueAfter" runat="server" ControlToValidate="m_txtValueAfter" ValidateEmptyText="true" Display="Dynamic" ErrorMessage="Enter a value."
                            ValidationGroup='<%# ValidationGroupValueRequired %>' OnServerValidate="m_validatorRequiredValue_ServerValidate" OnPreRender="m_validatorRequiredValue_PreRender" />
                        <asp:TextBox ID="m_txtValueAfter" runat="server" />
                        <ajax:TextBoxWatermarkExtender ID="m_txtValueAfter_Watermark" runat="server" TargetControlID="m_txtValueAfter" />
                    </td>
                </tr>
            </table>
            <asp:Button ID="m_btSave" runat="server" Text="OK" CausesValidation="false" OnClick="m_btSave_Click" />
            <asp:Button ID="m_btCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="m_btCancel_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Panel>
<asp:LinkButton ID="LinkButton1" runat="server" Style="display: none" />
<ajax:ModalPopupExtender ID="ModalPopupExtender" runat="server" TargetControlID="LinkButton1" PopupControlID="PanelDialog" />
