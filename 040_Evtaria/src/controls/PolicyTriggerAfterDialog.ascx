<%@ Control Language="C#" Inherits="controls_PolicyTriggerAfterDialog" %>
<asp:Button ID="policyTrigger_hiddenButton" runat="server" Style="display: none" />
<asp:Panel ID="Panel_PolicyTrigger" runat="server">
    <asp:Label ID="m_lblPolicyTriggerHeader" runat="server" />
    <asp:Label ID="Label2" runat="server" AssociatedControlID="m_txtNumberOfOccurrences" Text="<%$ Resources:StringTableDialogs, POLICY_TRIG_AFTER_NO_OCCURRENCES %>" />
    <asp:TextBox ID="m_txtNumberOfOccurrences" runat="server" />
    <asp:Label ID="Label1" runat="server" Text="<%$ Resources:StringTableDialogs, POLICY_TRIG_AFTER_LABEL_OCCUR_WITHIN %>" />
    <ea:TimeControl ID="m_periodWithin" runat="server" />
    <asp:Button ID="PolicyTrigger_ButtonOK" runat="server" Text="OK" OnClick="PolicyTrigger_ButtonOK_Click" />
    <asp:Button ID="PolicyTrigger_ButtonCancle" runat="server" Text="Cancel" OnClick="PolicyTrigger_ButtonCancle_Click" CausesValidation="false" />
</asp:Panel>
<ajax:ModalPopupExtender ID="m_overlayPolicyTrigger" runat="server" TargetControlID="policyTrigger_hiddenButton" PopupControlID="Panel_PolicyTrigger" />
