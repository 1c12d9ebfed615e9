<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_PolicyAlertsEdit" %>
<%@ Register TagPrefix="ps" Namespace="Evtaria.Web.UI.Controls.PopupSelection" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="val" Namespace="Evtaria.Web.UI.Controls.Validators" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="das" Namespace="Evtaria.Web.UI.Controls.DropDownAccountSelector" Assembly="Evtaria.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="RecoveryTimeDialog" Src="~/controls/RecoveryTimeDialog.ascx" %>
<%@ Register TagPrefix="uc" TagName="PolicyTriggerAfterDialog" Src="~/controls/PolicyTriggerAfterDialog.ascx" %>
<%@ Register TagPrefix="uc" TagName="PolicyAlertOptionsEdit" Src="~/controls/PolicyAlertOptionsEdit.ascx" %>
<%@ Register TagPrefix="uc" TagName="PolicyComposition" Src="~/controls/PolicyComposition.ascx" %>
<%@ Register TagPrefix="uc" TagName="EditConditionDialog" Src="~/controls/EditConditionDialog.ascx" %>
<%@ Register TagPrefix="uc" TagName="EditCompositionParameter" Src="~/controls/EditCompositionParameter.ascx" %>
<%@ Register TagPrefix="uc" TagName="EditAccountSelectorParameter" Src="~/controls/EditAccountSelectorParameter.ascx" %>
<%@ Register TagPrefix="uc" TagName="EditPolicyRecommendedRAsDialog" Src="~/EAPortal/controls/EditPolicyRecommendedRAsDialog.ascx" %>
<%@ Register TagPrefix="uc" TagName="PolicyAlertEditDialog" Src="~/controls/PolicyAlertEditDialog.ascx" %>
<%@ Register TagPrefix="uc" TagName="EditCompositionParameter2" Src="~/EAPortal/controls/EditCompositionParameter2.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:ScriptManagerProxy ID="m_scriptManagerProxy" runat="server" />
    <ea:HeaderControl ID="m_header" runat="server" />
    <div id="m_divContent" runat="server">
        <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
            <ContentTemplate>
                <asp:HiddenField ID="m_hiddenParamsDisplayed" runat="server" />
                <asp:HiddenField ID="m_hiddenParamsDisplayedHash" runat="server" />
                <asp:HiddenField ID="m_hiddenParamsDisplayedReset" runat="server" />
                <ea:TabHeader ID="m_tabHeader" runat="server">
                    <ea:TabHeaderItem ID="m_tabGeneral" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_TAB_GENERAL %>" />
                    <ea:TabHeaderItem ID="m_tabConditions" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_TAB_CONDITIONS %>" />
                    <ea:TabHeaderItem ID="m_tabDestinations" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_TAB_DESTINATIONS %>" />
                    <ea:TabHeaderItem ID="m_tabMessage" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_TAB_MESSAGE %>" />
                    <ea:TabHeaderItem ID="m_tabActions" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_ACTIONS %>" />
                    <ea:TabHeaderItem ID="m_tabOwnership" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_TAB_OWNERSHIP %>" />
                </ea:TabHeader>
                <asp:MultiView ID="m_multiView" runat="server" ActiveViewIndex="0">
                    <asp:View ID="m_viewGeneralTab" runat="server">
                        <ea:TableTitleControl ID="m_titleGeneral" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_HEADER_GENERAL %>" />
                        <ea:ExtendedTable ID="m_tbGeneral" runat="server">
                            <tr>
                                <td><asp:Label ID="Label5" runat="server" /></td>
                                <td><asp:Label ID="Label6" runat="server" /></td>
                            </tr>
                            <tr>
                                <td><asp:Label ID="labelActive" runat="server" AssociatedControlID="m_chkActive" Text="<%$ Resources:StringTable, ALERT_POLICY_PROPERTY_ACTIVATED %>" /></td>
                                <td><asp:CheckBox ID="m_chkActive" runat="server" /></td>
                            </tr>
                            <tr>
                                <td><asp:Label ID="labelName" runat="server" AssociatedControlID="m_txtName" Text="<%$ Resources:StringTable, ALERT_POLICY_PROPERTY_NAME %>" /></td>
                                <td>
                                    <val:GroupedFieldValidator ID="m_requiredUsername" runat="server" ControlToValidate="m_txtName" ErrorMessage="<%$ Resources:UserMessages, ERROR_NAME_NOT_ENTERED %>" />
                                    <asp:CustomValidator ID="m_customValidateNameChars" runat="server" ControlToValidate="m_txtName" Display="Dynamic" />
                                    <asp:CustomValidator ID="m_customValidateNameUnique" runat="server" ControlToValidate="m_txtName" Display="Dynamic" />
                                    <asp:CustomValidator ID="m_customValidateNameNumber" runat="server" ControlToValidate="m_txtName" Display="Dynamic" />
                                    <asp:TextBox ID="m_txtName" runat="server" />
                                </td>
                            </tr>
                            <tr id="m_trTenants" runat="server">
                                <td><asp:Label ID="labelTenants" runat="server" /></td>
                                <td>
                                    <val:GroupedFieldValidator ID="m_ValidateTenants" runat="server" ControlToValidate="m_pcTenants" />
                                    <ps:PopupControl ID="m_pcTenants" runat="server" OnValueChanged="m_pcTenants_ValueChanged" />
                                </td>
                            </tr>
                            <tr>
                                <td><asp:Label ID="label3" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_EVENT_SOURCES %>" /></td>
                                <td>
                                    <val:GroupedFieldValidator ID="m_requiredProviderSelect" runat="server" ControlToValidate="m_popupSelectionEventProviders" />
                                    <asp:CustomValidator ID="m_validatorValidProvider" runat="server" Display="Dynamic" />
                                    <ps:PopupControl ID="m_popupSelectionEventProviders" runat="server" OnValueChanged="m_popupSelectionEventProviders_ValueChanged" />
                                </td>
                            </tr>
                            <tr id="m_trEventTypes" runat="server">
                                <td><asp:Label ID="label11" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_EVENT_TYPES %>" /></td>
                                <td>
                                    <val:GroupedFieldValidator ID="GroupedFieldValidator1" runat="server" ControlToValidate="m_popupEventTypes" />
                                    <ps:PopupControl ID="m_popupEventTypes" runat="server" OnValueChanged="m_popupSelectionEventProviders_ValueChanged" />
                                </td>
                            </tr>
                            <tr>
                                <td><asp:Label ID="label4" runat="server" AssociatedControlID="textTag" Text="<%$ Resources:StringTable, ALERT_POLICY_TAGS %>" /></td>
                                <td>
                                    <asp:TextBox ID="textTag" runat="server" />
                                    <ajax:AutoCompleteExtender ID="autoCompleteTag" runat="server" TargetControlID="textTag" />
                                </td>
                            </tr>
                            <tr>
                                <td><asp:Label ID="labelDescription" runat="server" AssociatedControlID="m_txtDescription" Text="<%$ Resources:StringTable, ALERT_POLICY_PROPERTY_DESCRIPTION %>" /></td>
                                <td><asp:TextBox ID="m_txtDescription" runat="server" TextMode="MultiLine" /></td>
                            </tr>
                        </ea:ExtendedTable>
                    </asp:View>
                    <asp:View ID="m_viewManagerTab" runat="server">
                        <ea:ConditionControl ID="m_conditionControl" runat="server" OnParameterSelected="m_conditionControl_ParameterSelected" />
                        <div>
                            <asp:CheckBox ID="m_checkboxDuplicateSuppression" runat="server" />
                            <span id="m_spActiveSuppressionInfo" runat="server">
                                <span id="m_spActiveSuppressionPeriod" runat="server"><asp:Label ID="Label7" runat="server" /> <asp:LinkButton ID="m_linkSuppressionPeriod" runat="server" CausesValidation="false" /></span>
                                <span id="m_spActiveSuppressionPeriodAppendix" runat="server"></span>
                                <span id="m_spActiveSuppressionDefineExceptions" runat="server"><asp:Label ID="Label9" runat="server" /> <asp:LinkButton ID="m_btnDuplicateSuppression" runat="server" CausesValidation="false" /></span>
                                <span id="m_spActiveSuppressionExceptions" runat="server"><asp:Label ID="Label8" runat="server" /> <asp:LinkButton ID="m_linkSuppressionExceptions" runat="server" CausesValidation="false" /></span>
                            </span>
                        </div>
                        <div>
                            <asp:CheckBox ID="m_chkRecoveryTime" runat="server" />
                            <asp:Label ID="m_lblRecoveryPeriodFor" runat="server" />
                            <asp:LinkButton ID="m_linkRecoveryPeriod" runat="server" CausesValidation="false" />
                        </div>
                        <div>
                            <asp:CheckBox ID="m_chkTriggerAfter" runat="server" />
                            <asp:Label ID="Label10" runat="server" />
                            <asp:LinkButton ID="m_linkNoOccurrences" runat="server" CausesValidation="false" />
                            <asp:Label ID="m_lblTextWaitForBetween" runat="server" />
                            <asp:LinkButton ID="m_linkNoOccurrencesWithin" runat="server" CausesValidation="false" />
                        </div>
                        <asp:Button ID="duplicate_hiddenButton" runat="server" Style="display: none" />
                        <asp:Panel ID="Panel_DuplicateSuppression" runat="server">
                            <asp:Label ID="m_lblDuplicateSuppressionHeader" runat="server" />
                            <asp:Label ID="Label1" runat="server" />
                            <ea:TimeControl ID="m_period" runat="server" />
                            <asp:Label ID="Label2" runat="server" />
                            <ps:PopupSelectionControl ID="m_duplicateSuppressionSelectionControl" runat="server" />
                            <asp:Button ID="DuplicateSuppression_ButtonOK" runat="server" Text="OK" CausesValidation="false" OnClick="DuplicateSuppression_ButtonOK_Click" />
                            <asp:Button ID="DuplicateSuppression_ButtonCancle" runat="server" Text="Cancel" CausesValidation="false" OnClick="DuplicateSuppression_ButtonCancle_Click" />
                        </asp:Panel>
                        <ajax:ModalPopupExtender ID="m_overlayDuplicateSuppression" runat="server" TargetControlID="duplicate_hiddenButton" PopupControlID="Panel_DuplicateSuppression" />
                        <uc:RecoveryTimeDialog ID="m_recoveryTimeDialog" runat="server" />
                        <uc:PolicyTriggerAfterDialog ID="m_policyTriggerAfterDialog" runat="server" />
                        <asp:Panel ID="m_spanApplyOnceUntilAutoReset" runat="server">
                            <asp:CheckBox ID="m_chkApplyOnceUntilAutoReset" runat="server" />
                            <asp:Label ID="m_lblApplyOnceUntilAutoReset" runat="server" AssociatedControlID="m_chkApplyOnceUntilAutoReset" Text="<%$ Resources:StringTable, POLICY_APPLY_ONCE_UNTIL_AUTO_RESET %>" />
                        </asp:Panel>
                    </asp:View>
                    <asp:View ID="m_viewDestinations" runat="server">
                        <ea:ExtendedTable ID="m_tbTimeDestination" runat="server">
                            <tr>
                                <td><asp:Label ID="lblDestinationType" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_PROPERTY_DESTINATION_TYPE_LABEL %>" /></td>
                                <td>
                                    <ps:PopupControl ID="m_alertPolicyDestinationType" runat="server">
                                        <Items>
                                            <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_PROPERTY_DESTINATION_TYPE_VALUE_ESCALATION %>" Value="MultiDestinationEscaltionAlert" />
                                            <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_PROPERTY_DESTINATION_TYPE_VALUE_ONEWAY %>" Value="OneWay" />
                                            <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_PROPERTY_DESTINATION_TYPE_VALUE_SCRIPT %>" Value="Script" />
                                        </Items>
                                    </ps:PopupControl>
                                </td>
                            </tr>
                            <tr>
                                <td colspan="2"><asp:Literal ID="m_detailsHeaderText" runat="server" /></td>
                            </tr>
                            <tr id="m_alertDestinationRow" runat="server">
                                <td><asp:Literal ID="Literal1" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION %>" /></td>
                                <td>
                                    <asp:CustomValidator ID="m_validatorValidDestination" runat="server" Display="Dynamic" />
                                    <das:DropDownAccountSelector ID="m_alertDestinationSelectionControl" runat="server" Width="300px" OnSelectionChanged="AccountSelector_SelectionChanged">
                                        <Items>
                                            <das:TreeListItem ID="itemFeeds" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION_TYPE_FEED %>" Value="feed" Type="feed" Selectable="false">
                                                <Items>
                                                    <das:TreeListItem ID="TreeListItem8" runat="server" Type="feed" Value="feed" UseSearchControl="true" />
                                                </Items>
                                            </das:TreeListItem>
                                            <das:TreeListItem ID="itemUsers" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION_TYPE_USER %>" Value="user" Type="user" Selectable="false">
                                                <Items>
                                                    <das:TreeListItem ID="TreeListItem2" runat="server" Type="user" Value="user" UseSearchControl="true" />
                                                </Items>
                                            </das:TreeListItem>
                                        </Items>
                                    </das:DropDownAccountSelector>
                                </td>
                            </tr>
                            <tr id="m_destinationTypeRow" runat="server">
                                <td><asp:Literal ID="Literal3" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION_TYPE %>" /></td>
                                <td>
                                    <ps:PopupControl ID="m_popupDestinationType" runat="server">
                                        <Items>
                                            <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION_TYPE_USER %>" Value="1" />
                                            <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION_TYPE_TEAM %>" Value="2" />
                                            <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION_TYPE_SCHEDULE %>" Value="5" />
                                            <ps:TreeListItem Text="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION_TYPE_CLOUD_TEAM %>" Value="6" />
                                        </Items>
                                    </ps:PopupControl>
                                </td>
                            </tr>
                            <tr id="m_alertScriptRow" runat="server">
                                <td><asp:Label ID="lblScript" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_PROPERTY_TARGET_SCRIPT %>" /></td>
                                <td>
                                    <val:GroupedFieldValidator ID="m_alertScriptValidator" runat="server" ControlToValidate="m_alertDestinationScriptSelectionControl" />
                                    <ps:PopupControl ID="m_alertDestinationScriptSelectionControl" runat="server" />
                                </td>
                            </tr>
                        </ea:ExtendedTable>
                        <div id="oneWayDestinationAlertOptions" runat="server">
                            <uc:PolicyAlertOptionsEdit ID="m_policyOneWayAlertOptionsEdit" runat="server" />
                        </div>
                        <div id="escalationDestinationsGrid" runat="server">
                            <ea:TableTitleControl ID="m_titlePolicies" runat="server" Text="<%$ Resources:StringTable, ALERT_POLICY_HEADER_WORKFLOW_DETAILS %>" />
                            <asp:GridView ID="m_gridViewPolicies" runat="server" AutoGenerateColumns="false" ShowFooter="true" DataKeyNames="Order"
                                OnDataBound="m_gridViewPolicies_DataBound" OnRowDeleting="m_gridViewPolicies_OnRowDeleting" OnPreRender="m_gridViewPolicies_PreRender">
                                <Columns>
                                    <asp:TemplateField HeaderText="<%$ Resources:StringTable, ALERT_POLICY_DESTINATIONS_ORDER_HEADER %>">
                                        <ItemTemplate>
                                            <ps:PopupControl ID="m_popupOrder" runat="server" OnInit="m_popupOrder_Init" OnDataBinding="m_popupOrder_DataBinding" OnValueChanged="m_popupOrder_ValueChanged" />
                                        </ItemTemplate>
                                        <FooterTemplate>
                                            <das:DropDownAccountSelector ID="m_destinationSelector" runat="server" Width="300px" OnInit="m_destinationSelector_Init" OnSelectionChanged="AccountSelector_SelectionChanged" />
                                        </FooterTemplate>
                                    </asp:TemplateField>
                                    <asp:TemplateField HeaderText="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_DESTINATION %>">
                                        <ItemTemplate>
                                            <asp:Label ID="lblProfile" runat="server" Visible="false" Text='<%# Eval("Destination.Text") %>' OnDataBinding="lblProfile_DataBinding" />
                                            <asp:LinkButton ID="lnkProfile" runat="server" Visible="false" CausesValidation="false" Text='<%# Eval("Destination.Text") %>' OnDataBinding="lblProfile_DataBinding" OnClick="EventParamClick" />
                                        </ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:TemplateField HeaderText="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE %>">
                                        <ItemTemplate>
                                            <ps:PopupControl ID="m_popupNotificationMethod" runat="server" OnInit="m_popupNotificationMethod_Init" OnDataBinding="m_popupNotificationMethod_DataBinding" OnValueChanged="m_popupNotificationMethod_ValueChanged" />
                                        </ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:TemplateField HeaderText="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_CHANNEL %>">
                                        <ItemTemplate>
                                            <ps:PopupControl ID="m_popupNotificationChannel" runat="server" OnInit="m_popupNotificationChannel_Init" OnDataBinding="m_popupNotificationChannel_DataBinding" OnValueChanged="m_popupNotificationChannel_ValueChanged" />
                                        </ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:TemplateField HeaderText="<%$ Resources:StringTable, ALERT_POLICY_OPTIONS_ACK_TIMEOUT_SHORT %>">
                                        <ItemTemplate>
                                            <asp:TextBox ID="m_txtAckTimeout" runat="server" OnDataBinding="m_txtAckTimeout_DataBinding" OnTextChanged="m_txtAckTimeout_TextChanged" />
                                            <ajax:TextBoxWatermarkExtender ID="m_txtAckTimeout_Watermark" runat="server" TargetControlID="m_txtAckTimeout" OnDataBinding="m_txtAckTimeout_Watermark_DataBinding" />
                                        </ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:TemplateField HeaderText="<%$ Resources:StringTable, ALERT_POLICY_HEADER_ALERTOPTIONS %>">
                                        <ItemTemplate>
                                            <asp:LinkButton ID="m_lnkPolicies" runat="server" CausesValidation="false" Text="<%$ Resources:StringTable, ALERT_POLICY_HEADER_ALERTOPTIONS %>" OnClick="m_lnkPolicies_Click" />
                                        </ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:TemplateField>
                                        <ItemTemplate>
                                            <ea:ImageButtonControl ID="btDeletePolicies" runat="server" CommandName="Delete" CausesValidation="false" AlternateText="X" OnDataBinding="btDeletePolicies_DataBinding" />
                                        </ItemTemplate>
                                    </asp:TemplateField>
                                </Columns>
                            </asp:GridView>
                            <asp:CheckBox ID="m_reiterateMultiTeamCheck" runat="server" OnInit="m_reiterateMultiTeamCheck_OnInit" OnCheckedChanged="m_reiterateMultiTeamCheck_OnChange" />
                            <asp:TextBox ID="m_reiterateMultiTeamCount" runat="server" OnTextChanged="m_reiterateMultiTeamCount_OnTextChanged" />
                            <ajax:TextBoxWatermarkExtender ID="m_reiterateMultiTeamCount_Watermark" runat="server" TargetControlID="m_reiterateMultiTeamCount" />
                        </div>
                    </asp:View>
                    <asp:View ID="m_viewComposition" runat="server">
                        <uc:PolicyComposition ID="m_policyComposition" runat="server" />
                    </asp:View>
                    <asp:View ID="m_viewActions" runat="server">
                    </asp:View>
                    <asp:View ID="m_viewOwnership" runat="server">
                        <asp:Button ID="HiddenButton" runat="server" Style="display: none" />
                        <asp:GridView ID="OwnershipGridView" runat="server" AutoGenerateColumns="false" DataKeyNames="ACLListID">
                            <Columns>
                                <asp:BoundField DataField="Name" HeaderText="<%$ Resources:StringTable, ALERT_POLICY_HEADER_OWNERSHIP %>" />
                            </Columns>
                        </asp:GridView>
                    </asp:View>
                </asp:MultiView>
            </ContentTemplate>
        </asp:UpdatePanel>
    </div>
    <div id="m_divContentNone" runat="server" visible="false"></div>
    <div id="m_divContentNoneNoActions" runat="server" visible="false"></div>
    <uc:EditConditionDialog ID="m_editConditionDialog" runat="server" OnCompleted="m_editConditionDialog_Completed" />
    <uc:EditCompositionParameter ID="m_editParameterDialog" runat="server" />
    <uc:EditAccountSelectorParameter ID="m_editAccountParameterDialog" runat="server" />
    <uc:EditPolicyRecommendedRAsDialog ID="m_editPolicyRecommendedRAsDialog" runat="server" />
    <uc:PolicyAlertEditDialog ID="m_policyAlertEditDialog" runat="server" OnCompleted="m_policyAlertEditDialg_Completed" OnAccountParameterDialogCompleted="m_policyAlertEditAccountParameterDialog_Completed" />
    <uc:EditCompositionParameter2 ID="m_editParameterDialog2" runat="server" />
</asp:Content>
