<%@ Control Language="C#" Inherits="controls_RecoveryTimeDialog" %>
<asp:Panel ID="Panel_RecoveryTime" runat="server">
    <asp:Label ID="m_lblDuplicateSuppressionHeader" runat="server" />
    <ea:TimeControl ID="m_periodRecovery" runat="server" />
    <asp:Button ID="DuplicateSuppression_ButtonOK" runat="server" Text="OK" OnClick="DuplicateSuppression_ButtonOK_Click" />
    <asp:Button ID="DuplicateSuppression_ButtonCancle" runat="server" Text="Cancel" OnClick="DuplicateSuppression_ButtonCancle_Click" CausesValidation="false" />
</asp:Panel>
<ajax:ModalPopupExtender ID="m_overlayRecoveryTime" runat="server" TargetControlID="Panel_RecoveryTime" PopupControlID="Panel_RecoveryTime" />
