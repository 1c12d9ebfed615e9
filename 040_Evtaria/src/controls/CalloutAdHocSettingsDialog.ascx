<%@ Control Language="C#" Inherits="controls_CalloutAdHocSettingsDialog" %>
<%@ Register TagPrefix="ps" Namespace="Evtaria.Web.UI.Controls.PopupSelection" Assembly="Evtaria.Web.UI.Controls" %>
<ajax:ModalPopupExtender ID="m_overlayAdHocSettings" runat="server" TargetControlID="m_panelAdHocSettings" PopupControlID="m_panelAdHocSettings" />
<asp:Panel ID="m_panelAdHocSettings" runat="server">
    <ps:PopupControl ID="m_procedureSelectionControl" runat="server" OnValueChanged="m_procedureSelectionControl_ValueChanged" />
    <ps:PopupControl ID="m_channelSelectionControl" runat="server" OnValueChanged="m_channelSelectionControl_ValueChanged" OnPostBackRaised="m_channelSelectionControl_PostBackRaised" />
    <ps:PopupControl ID="m_workflowSelectionControlTeam" runat="server" OnValueChanged="m_workflowSelectionControlTeam_ValueChanged" OnPostBackRaised="m_workflowSelectionControlTeam_PostBackRaised" />
    <ps:PopupControl ID="m_workflowSelectionControlUser" runat="server" OnValueChanged="m_workflowSelectionControlUser_ValueChanged" OnPostBackRaised="m_workflowSelectionControlUser_PostBackRaised" />
    <table>
        <tr id="m_trUserAckTimeout" runat="server">
            <td><asp:Label runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_ACK_TIMEOUT %>" /></td>
            <td><asp:TextBox ID="m_txtUserAckTimeout" runat="server" /><ajax:TextBoxWatermarkExtender ID="m_txtUserAckTimeout_Watermark" runat="server" TargetControlID="m_txtUserAckTimeout" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="m_lblEscInterval" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_ESC_TIMEOUT %>" /></td>
            <td><asp:TextBox ID="m_txtEscInterval" runat="server" /><ajax:TextBoxWatermarkExtender ID="m_txtEscInterval_Watermark" runat="server" TargetControlID="m_txtEscInterval" /></td>
        </tr>
    </table>
    <asp:Button ID="m_btOK" runat="server" Text="<%$ Resources:StringTableDialogs, BUTTON_OK %>" OnClick="AdHocSettings_ButtonOK_Click" />
    <asp:Button ID="m_btCancel" runat="server" Text="<%$ Resources:StringTableDialogs, BUTTON_CANCEL %>" OnClick="AdHocSettings_ButtonCancle_Click" CausesValidation="false" />
</asp:Panel>
