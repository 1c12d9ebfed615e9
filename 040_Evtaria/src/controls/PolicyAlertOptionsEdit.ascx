<%@ Control Language="C#" Inherits="controls_PolicyAlertOptionsEdit" %>
<%@ Register TagPrefix="ps" Namespace="Evtaria.Web.UI.Controls.PopupSelection" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="val" Namespace="Evtaria.Web.UI.Controls.Validators" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="das" Namespace="Evtaria.Web.UI.Controls.DropDownAccountSelector" Assembly="Evtaria.Web.UI" %>
<ea:HeaderControl ID="m_header" runat="server" />
<ea:TableTitleControl ID="m_titelAlertOptions" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_HEADER_ALERTOPTIONS %>" />
<ea:ExtendedDialogTable ID="m_exTableAlertOptions" runat="server">
    <tr id="m_trPropertyValue" runat="server"><td></td><td></td></tr>
    <tr id="m_trAlertType" runat="server">
        <td><asp:Label ID="lblAlertType" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_ALERTTYPE %>" /></td>
        <td>
            <ps:PopupControl ID="m_alertTypeSelectionControl" runat="server" OnValueChanged="AlertTypeSelectionControl_ValueChanged">
                <Items>
                    <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_ALERTTYPE_DEFAULT %>" Value="Default" />
                    <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_ALERTTYPE_CUSTOM %>" Value="Custom" />
                </Items>
            </ps:PopupControl>
            <val:GroupedFieldValidator ID="m_alertScriptValidator" runat="server" ControlToValidate="m_alertScriptSelectionControl" ErrorMessage="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_ALERTSCRIPT %>" />
            <ps:PopupControl ID="m_alertScriptSelectionControl" runat="server" />
        </td>
    </tr>
    <tr id="m_trDestinationType" runat="server">
        <td><asp:Label ID="lblDestinationType" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION_TYPE %>" /></td>
        <td>
            <ps:PopupControl ID="m_popupDestinationType" runat="server" OnValueChanged="m_popupDestinationType_ValueChanged">
                <Items>
                    <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION_TYPE_USER %>" Value="1" />
                    <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION_TYPE_TEAM %>" Value="2" />
                    <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION_TYPE_SCHEDULE %>" Value="5" />
                    <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION_TYPE_CLOUD_TEAM %>" Value="6" />
                    <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION_TYPE_FEED %>" Value="4" />
                    <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION_TYPE_CUSTOMADDRESS %>" Value="3" />
                </Items>
            </ps:PopupControl>
        </td>
    </tr>
    <tr id="m_trDestination" runat="server">
        <td><asp:Label ID="lblDestination" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION %>" /></td>
        <td>
            <asp:CustomValidator ID="m_validatorValidDestination" runat="server" Display="Dynamic" />
            <das:DropDownAccountSelector ID="m_alertDestinationSelectionControl" runat="server" Width="300px"
                OnSelectionChanged="AccountSelector_SelectionChanged" OnEventParameterEdit="AccountSelector_EventParameterEdit" />
        </td>
    </tr>
    <tr id="m_trDestinationBasic" runat="server">
        <td><asp:Label ID="lblDestinationBasic" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION %>" /></td>
        <td>
            <ea:CompositionControl ID="m_compDestinationBasic" runat="server" OnPreRender="m_compDestinationBasic_PreRender"
                OnContentChanged="m_compDestinationBasic_ContentChanged" OnParameterClick="m_compDestinationBasic_ParameterClick" />
            <ea:ExpanderControl ID="m_expParam" runat="server" />
            <asp:PlaceHolder ID="m_phCompParameterInfo" runat="server" />
        </td>
    </tr>
    <tr id="m_trProcedure" runat="server">
        <td><asp:Label ID="lblProcedure" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE %>" /></td>
        <td><ps:PopupControl ID="m_procedureSelectionControl" runat="server" OnValueChanged="m_procedureSelectionControl_ValueChanged" /></td>
    </tr>
    <tr id="m_trWorkflow" runat="server">
        <td><asp:Label ID="lblWorkflow" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_WORKFLOW %>" /></td>
        <td><ps:PopupControl ID="m_workflowSelectionControl" runat="server" OnValueChanged="m_workflowSelectionControl_ValueChanged" OnPostBackRaised="m_workflowSelectionControl_PostBackRaised" /></td>
    </tr>
    <tr id="m_trChannel" runat="server">
        <td><asp:Label ID="lblChannel" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_CHANNEL %>" /></td>
        <td><ps:PopupControl ID="m_channelSelectionControl" runat="server" OnValueChanged="m_channelSelectionControl_ValueChanged" OnPostBackRaised="m_channelSelectionControl_PostBackRaised" /></td>
    </tr>
    <tr id="m_trAlertTime" runat="server">
        <td><asp:Label ID="lblAlertTime" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_PROPERTY_TIME %>" /></td>
        <td>
            <ps:PopupControl ID="m_alertingTimeSelection" runat="server" OnValueChanged="m_alertingTimeSelection_ValueChanged">
                <Items>
                    <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_PROPERTY_TIME_VALUE_ALWAYS %>" Value="0" />
                    <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_PROPERTY_TIME_VALUE_ON_CALL %>" Value="1" />
                    <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_PROPERTY_TIME_VALUE_ON_CALL_ONLY %>" Value="128" />
                    <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_PROPERTY_TIME_VALUE_BUSINESS_HOURS %>" Value="32" />
                </Items>
            </ps:PopupControl>
            <div id="m_divTimes" runat="server"><asp:Label ID="m_lblTimes" runat="server" /></div>
            <div id="m_divTimesProcedure" runat="server"><asp:Label ID="m_lblTimesProcedure" runat="server" /></div>
        </td>
    </tr>
    <tr id="m_trPriority" runat="server">
        <td><asp:Label ID="lblPriority" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_PRIORITY %>" /></td>
        <td><ps:PopupControl ID="m_prioritySelectionControl" runat="server" /></td>
    </tr>
    <tr id="m_trSeverity" runat="server">
        <td><asp:Label ID="lblSeverity" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_SEVERITY %>" /></td>
        <td><ps:PopupControl ID="m_severitySelectionControl" runat="server" /></td>
    </tr>
    <tr id="m_trNotifications" runat="server">
        <td><asp:Label ID="lblNotifications" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_NOTIFICATIONS %>" /></td>
        <td>
            <ps:PopupControl ID="m_notificationsSelectionControl" runat="server" CheckboxesEnabled="true">
                <Items>
                    <ps:TreeListItem Text="<%$ Resources:StringTable, LABEL_FILTER_NOTIFIY_SEL_ORIGINATOR %>" Value="Originator" />
                    <ps:TreeListItem Text="<%$ Resources:StringTable, LABEL_FILTER_NOTIFIY_SEL_MANAGERS %>" Value="Managers" />
                    <ps:TreeListItem Text="<%$ Resources:StringTable, LABEL_FILTER_NOTIFIY_SEL_MEMBERS %>" Value="AlertedMembers" />
                </Items>
            </ps:PopupControl>
        </td>
    </tr>
    <tr id="m_trUserAckTimeout" runat="server">
        <td><asp:Label ID="lblUserAckTimeout" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_ACK_TIMEOUT %>" /></td>
        <td>
            <asp:TextBox ID="m_txtUserAckTimeout" runat="server" />
            <ajax:TextBoxWatermarkExtender ID="m_txtUserAckTimeout_Watermark" runat="server" TargetControlID="m_txtUserAckTimeout" />
        </td>
    </tr>
    <tr id="m_trEscInterval" runat="server">
        <td><asp:Label ID="m_lblEscInterval" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_ESC_TIMEOUT %>" /></td>
        <td>
            <asp:TextBox ID="m_txtEscInterval" runat="server" />
            <ajax:TextBoxWatermarkExtender ID="m_txtEscInterval_Watermark" runat="server" TargetControlID="m_txtEscInterval" />
        </td>
    </tr>
    <tr id="m_trAlertRepeat" runat="server">
        <td></td>
        <td><asp:CheckBox ID="m_checkboxAlertRepeat" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_ALERTREPEAT %>" /></td>
    </tr>
    <tr id="m_trAlertRepeatMaxIterations" runat="server">
        <td></td>
        <td>
            <asp:Label ID="lblRepeatMaxIterations" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_MAXREITERATIONS %>" />
            <asp:Label ID="m_labelValidatorAsteriskRepeatMaxIterations" runat="server" Text=" *" />
            <asp:TextBox ID="m_txtRepeatMaxIterations" runat="server" />
            <asp:CustomValidator ID="m_validatorRepeatMaxIterations" runat="server" ControlToValidate="m_txtRepeatMaxIterations" ValidateEmptyText="true" Display="Dynamic"
                OnServerValidate="m_validatorRepeatMaxIterations_ServerValidate" OnPreRender="m_validatorRepeatMaxIterations_PreRender" />
        </td>
    </tr>
    <tr id="m_trEscalateToManagers" runat="server">
        <td></td>
        <td><asp:CheckBox ID="m_checkboxEscalateToManager" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_ESCALATE_TO_MANAGER %>" /></td>
    </tr>
    <tr id="m_trUseOnCallOutsideBusinessHours" runat="server">
        <td></td>
        <td><asp:CheckBox ID="m_checkboxUseOnCallOutsideBusinessHours" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_USE_ONCALL_OUTSIDE_BUSINESS_HOURS %>" /></td>
    </tr>
    <tr id="m_trRetainAlertsUntilBusinessHours" runat="server">
        <td></td>
        <td><asp:CheckBox ID="m_chkRetainAlertsUntilBusinessHours" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_RETAIN_ALERTS %>" /></td>
    </tr>
    <tr id="m_trRetainAlertsUntilNextTeamInSchedule" runat="server">
        <td></td>
        <td><asp:CheckBox ID="m_chkRetainAlertsUntilNextTeamInSchedule" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_RETAIN_ALERTS_UNTIL_NEXT_TEAM_IN_SCHEDULE %>" /></td>
    </tr>
    <tr id="m_trRepeatNotificationChannel" runat="server">
        <td></td>
        <td><asp:CheckBox ID="m_chkRepeatNotificationChannel" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_ALERTREPEATNC %>" /></td>
    </tr>
    <tr id="m_trUseNagChannel" runat="server">
        <td></td>
        <td><asp:CheckBox ID="m_chkUseNagChannel" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_ALERTREPEAT_NAG %>" /></td>
    </tr>
    <tr id="m_trIgnoreFloodProtection" runat="server">
        <td></td>
        <td><asp:CheckBox ID="m_chkIgnoreFloodProtection" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_IGNORE_FLOOD_PROTECTION %>" /></td>
    </tr>
    <tr id="m_trBroadcastRequirement" runat="server">
        <td><asp:Label ID="m_lblBroadcastRequirement" runat="server" /></td>
        <td>
            <asp:TextBox ID="m_txtBroadcastRequirement" runat="server" OnTextChanged="m_txtBroadcastRequirement_ValueChanged" />
            <asp:DropDownList ID="m_ddBroadcastRequirement" runat="server" OnSelectedIndexChanged="m_ddBroadcastRequirement_SelectedIndexChanged">
                <asp:ListItem Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_TYPE_PERCENT %>" Value="0" />
                <asp:ListItem Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_BROADCAST_REQUIRED_TYPE_TOTAL_NUMBER %>" Value="1" />
            </asp:DropDownList>
        </td>
    </tr>
    <tr id="m_trOriginator" runat="server">
        <td><asp:Label ID="lblOriginator" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_ORIGINATOR %>" /></td>
        <td><das:DropDownAccountSelector ID="m_originatorSelector" runat="server" Width="300px" OnEventParameterEdit="OriginatorSelector_EventParameterEdit" /></td>
    </tr>
    <tr id="m_trSignlCategory" runat="server">
        <td><asp:Label ID="lblSignlCategory" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_JALROLIO_CATEGORY %>" /></td>
        <td><asp:TextBox ID="m_txtSignlCategory" runat="server" /></td>
    </tr>
</ea:ExtendedDialogTable>
