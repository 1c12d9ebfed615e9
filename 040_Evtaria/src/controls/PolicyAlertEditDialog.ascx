<%@ Control Language="C#" Inherits="controls_PolicyAlertEditDialog" %>
<%@ Register TagPrefix="uc" TagName="PolicyAlertOptionsEdit" Src="~/controls/PolicyAlertOptionsEdit.ascx" %>
<%@ Register TagPrefix="uc" TagName="EditCompositionParameter" Src="~/controls/EditCompositionParameter.ascx" %>
<%@ Register TagPrefix="uc" TagName="EditAccountSelectorParameter" Src="~/controls/EditAccountSelectorParameter.ascx" %>
<asp:Panel ID="m_panelDialog" runat="server">
    <asp:UpdatePanel ID="UpdatePanelWizardContent" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Label ID="m_lblHeader" runat="server" />
            <ea:ActionControl ID="m_actionShowMore" runat="server" CausesValidation="false" OnClick="m_actionShowMore_Click" />
            <uc:PolicyAlertOptionsEdit ID="m_policyAlertOptionsEdit" runat="server"
                OnParameterClicked="m_policyAlertOptionsEdit_ParameterClicked" OnAccountParameterEdit="m_policyAlertOptionsEdit_AccountParameterEdit" />
            <asp:Button ID="m_btSave" runat="server" Text="OK" CausesValidation="false" OnClick="m_btSave_Click" />
            <asp:Button ID="m_btCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="m_btCancel_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Panel>
<asp:LinkButton ID="LinkButton1" runat="server" Style="display: none" />
<ajax:ModalPopupExtender ID="ModalPopupExtender" runat="server" TargetControlID="LinkButton1" PopupControlID="m_panelDialog" />
<uc:EditCompositionParameter ID="m_editParameterDialog" runat="server" OnCompleted="m_editParameterDialog_Completed" />
<uc:EditAccountSelectorParameter ID="m_editAccountParameterDialog" runat="server" OnCompositionSaved="m_editAccountParameterDialog_Completed" />
