<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="CalloutsEditPage" %>
<%@ Register TagPrefix="ps" Namespace="Evtaria.Web.UI.Controls.PopupSelection" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="val" Namespace="Evtaria.Web.UI.Controls.Validators" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="das" Namespace="Evtaria.Web.UI.Controls.DropDownAccountSelector" Assembly="Evtaria.Web.UI" %>
<%@ Register TagPrefix="uc" TagName="CalloutAlertEditDialog" Src="~/controls/CalloutAlertEditDialog.ascx" %>
<%@ Register TagPrefix="uc" TagName="CalloutAdHocSettingsDialog" Src="~/controls/CalloutAdHocSettingsDialog.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:ScriptManagerProxy ID="m_scriptPoliciesProxy" runat="server" />
    <ea:HeaderControl ID="m_header" runat="server" />
    <div id="m_divContent" runat="server">
        <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
            <ContentTemplate>
                <asp:HiddenField ID="m_selectedTabIndex" runat="server" />
                <asp:HiddenField ID="m_calloutField" runat="server" />
                <ea:TabHeader ID="m_tabHeader" runat="server" MultiViewID="m_multiView"
                    OnNavigatedEvent="m_tabHeader_NavigatedEvent" OnNavigateToEvent="m_tabHeader_NavigateToEvent">
                    <ea:TabHeaderItem ID="m_tabGeneral" runat="server" Text="<%$ Resources:StringTable, CALLOUT_DETAILS_TITLE_GENERAL %>" />
                    <ea:TabHeaderItem ID="m_tabHeaderAlertPolicies" runat="server" Text="<%$ Resources:StringTable, CALLOUT_POLICY_TAB_HEADER %>" />
                    <ea:TabHeaderItem ID="TabHeaderItem1" runat="server" Text="<%$ Resources:StringTable, CALLOUT_DETAILS_TITLE_DEFAULT_MESSAGE %>" />
                    <ea:TabHeaderItem ID="m_tabOwnership" runat="server" Text="<%$ Resources:StringTable, CALLOUT_TITLE_OWNERS %>" />
                </ea:TabHeader>
                <asp:Button ID="m_btEnterPost" runat="server" Style="display: none" OnClick="m_btSave_OnClick" />
                <asp:MultiView ID="m_multiView" runat="server" ActiveViewIndex="0">
                    <asp:View ID="m_viewGeneralTab" runat="server">
                        <ea:TableTitleControl ID="m_titleGeneral" runat="server" ShowPagingInformation="false" Text="<%$ Resources:StringTable, CALLOUT_DETAILS_TITLE_GENERAL_PROPERTIES %>" />
                        <ea:ExtendedTable ID="m_tbGeneral" runat="server">
                            <tr>
                                <th><asp:Label ID="Label5" runat="server" Text="<%$ Resources:StringTable, PAGE_TABLEHEADERS_PROPERTY %>" /></th>
                                <th><asp:Label ID="Label6" runat="server" Text="<%$ Resources:StringTable, PAGE_TABLEHEADERS_VALUE %>" /></th>
                            </tr>
                            <tr>
                                <td>
                                    <asp:Label ID="labelCode" runat="server" AssociatedControlID="m_txtCode" Text="<%$ Resources:StringTable, CALLOUT_DETAILS_CODE %>" />
                                    <val:GroupedFieldValidator ID="m_requiredUsername" runat="server" ControlToValidate="m_txtCode" />
                                    <asp:CustomValidator ID="m_validateCodeUnique" runat="server" Display="Dynamic" Text=" *" ErrorMessage="<%$ Resources:UserMessages, CALLOUT_ERROR_CODE_EXISTS %>" OnServerValidate="m_validateCodeUnique_ServerValidate" />
                                </td>
                                <td>
                                    <asp:TextBox ID="m_txtCode" runat="server" MaxLength="50" />
                                    <ajax:FilteredTextBoxExtender ID="m_codeFilter" runat="server" TargetControlID="m_txtCode" FilterType="Numbers" />
                                    <ajax:TextBoxWatermarkExtender ID="m_watermarkCode" runat="server" TargetControlID="m_txtCode" WatermarkText="<%$ Resources:StringTable, CALLOUT_DETAILS_CODE_WATERMARK %>" />
                                </td>
                            </tr>
                            <tr>
                                <td><asp:Label ID="label1" runat="server" AssociatedControlID="m_txtName" Text="<%$ Resources:StringTable, CALLOUT_DETAILS_NAME %>" /> <val:GroupedFieldValidator ID="GroupedFieldValidator1" runat="server" ControlToValidate="m_txtName" /></td>
                                <td><asp:TextBox ID="m_txtName" runat="server" MaxLength="100" /></td>
                            </tr>
                            <tr id="m_trTenants" runat="server">
                                <td><asp:Label ID="labelTenants" runat="server" /> <val:GroupedFieldValidator ID="m_ValidateTenants" runat="server" ControlToValidate="m_pcTenants" /></td>
                                <td><ps:PopupControl ID="m_pcTenants" runat="server" /></td>
                            </tr>
                            <tr>
                                <td><asp:Label ID="label3" runat="server" AssociatedControlID="m_chkVoiceSource" Text="<%$ Resources:StringTable, CALLOUT_VOICE %>" /></td>
                                <td><asp:CheckBox ID="m_chkVoiceSource" runat="server" /></td>
                            </tr>
                            <tr>
                                <td><asp:Label ID="label2" runat="server" AssociatedControlID="m_chkSMSSource" Text="<%$ Resources:StringTable, CALLOUT_SMS %>" /></td>
                                <td><asp:CheckBox ID="m_chkSMSSource" runat="server" /></td>
                            </tr>
                        </ea:ExtendedTable>
                    </asp:View>
                    <asp:View ID="m_viewPoliciesTab" runat="server">
                        <ea:TableTitleControl ID="m_titlePolicies" runat="server" ShowPagingInformation="false" />
                        <asp:GridView ID="m_gridViewPolicies" runat="server" AutoGenerateColumns="false" ShowFooter="true" DataKeyNames="ID" DataSourceID="m_dsPolicies"
                            OnDataBound="m_gridViewPolicies_DataBound" OnRowDeleting="m_gridViewPolicies_OnRowDeleting" OnPreRender="m_gridViewPolicies_PreRender">
                            <Columns>
                                <asp:TemplateField HeaderText="<%$ Resources:StringTable, CALLOUT_POLICY_DESTINATION %>">
                                    <ItemTemplate>
                                        <asp:Label ID="lblProfile" runat="server" Text='<%# Eval("Destination.Text") %>' OnDataBinding="lblProfile_DataBinding" />
                                    </ItemTemplate>
                                    <FooterTemplate>
                                        <das:DropDownAccountSelector ID="m_accountSelector" runat="server" Width="300px" OnInit="AccountSelector_Init" OnSelectionChanged="AccountSelector_SelectionChanged" />
                                        <asp:TextBox ID="m_txtAddPolicies" runat="server" AutoPostBack="true" OnTextChanged="m_txtAddPolicies_OnTextChanged" Style="display: none" />
                                    </FooterTemplate>
                                </asp:TemplateField>
                                <asp:TemplateField HeaderText="<%$ Resources:StringTable, CALLOUT_POLICY_NOTIFICATION_METHOD %>">
                                    <ItemTemplate>
                                        <ps:PopupControl ID="m_popupNotificationMethod" runat="server" OnInit="m_popupNotificationMethod_Init" OnValueChanged="m_popupNotificationMethod_ValueChanged" />
                                    </ItemTemplate>
                                </asp:TemplateField>
                                <asp:TemplateField HeaderText="<%$ Resources:StringTable, CALLOUT_POLICY_NOTIFICATION_CHANNEL %>">
                                    <ItemTemplate>
                                        <ps:PopupControl ID="m_popupNotificationChannel" runat="server" OnInit="m_popupNotificationChannel_Init" OnDataBinding="m_popupNotificationChannel_DataBinding" OnValueChanged="m_popupNotificationChannel_ValueChanged" />
                                    </ItemTemplate>
                                </asp:TemplateField>
                                <asp:TemplateField HeaderText="<%$ Resources:StringTable, CALLOUT_POLICY_RESPONSE %>">
                                    <ItemTemplate>
                                        <asp:TextBox ID="m_txtAckTimeout" runat="server" AutoPostBack="true" OnDataBinding="m_txtAckTimeout_DataBinding" OnTextChanged="m_txtAckTimeout_TextChanged" />
                                        <ajax:TextBoxWatermarkExtender ID="m_txtAckTimeout_Watermark" runat="server" TargetControlID="m_txtAckTimeout" OnDataBinding="m_txtAckTimeout_Watermark_DataBinding" />
                                    </ItemTemplate>
                                </asp:TemplateField>
                                <asp:TemplateField HeaderText="<%$ Resources:StringTable, CALLOUT_POLICY_MORE %>">
                                    <ItemTemplate>
                                        <asp:LinkButton ID="m_lnkPolicies" runat="server" CausesValidation="false" Text="<%$ Resources:StringTable, CALLOUT_POLICY_MORE_OPTIONS_HEADER %>" OnClick="m_lnkPolicies_Click" />
                                    </ItemTemplate>
                                </asp:TemplateField>
                                <asp:TemplateField>
                                    <ItemTemplate>
                                        <ea:ImageButtonControl ID="btDeletePolicies" runat="server" CommandName="Delete" CausesValidation="false" AlternateText="X" OnDataBinding="btDeletePolicies_DataBinding" />
                                    </ItemTemplate>
                                </asp:TemplateField>
                            </Columns>
                        </asp:GridView>
                        <ea:SelectingLinqDataSource ID="m_dsPolicies" runat="server" OnSelecting="m_gridViewPolicies_OnSelecting" />
                    </asp:View>
                    <asp:View ID="m_viewDefaultMessage" runat="server">
                    </asp:View>
                    <asp:View ID="m_viewOwnershipTab" runat="server">
                        <ea:TableTitleControl ID="m_titleOwnerships" runat="server" Text="<%$ Resources:StringTable, CALLOUT_TITLE_OWNERS %>" />
                        <asp:GridView ID="m_gridViewOwnership" runat="server" AutoGenerateColumns="false" ShowFooter="true" AllowPaging="true" DataKeyNames="ACLListID" DataSourceID="m_dsOwnerships"
                            OnRowCommand="m_gridViewOwnership_RowCommand" OnDataBound="m_gridViewOwnership_DataBound" OnPreRender="m_gridViewOwnership_PreRender">
                            <Columns>
                                <asp:TemplateField HeaderText="<%$ Resources:StringTable, CALLOUT_TITLE_OWNERS %>">
                                    <ItemTemplate><asp:Label ID="m_lblOwner" runat="server" Text='<%# Eval("Name") %>' ToolTip='<%# Eval("NameToolTip") %>' /></ItemTemplate>
                                    <FooterTemplate><asp:TextBox ID="m_txtAddOwnership" runat="server" AutoPostBack="true" OnTextChanged="m_txtAddOwnership_OnTextChanged" /></FooterTemplate>
                                </asp:TemplateField>
                                <asp:BoundField DataField="Email" />
                                <asp:TemplateField>
                                    <ItemTemplate>
                                        <ea:ImageButtonControl ID="btDeleteOwnership" runat="server" CommandName="Delete" CommandArgument='<%# Container.DataItemIndex %>' CausesValidation="false"
                                            ImageUrl='<%# Eval("DeleteImageUrl") %>' AlternateText='<%# Eval("DeleteAlternativeText") %>' ToolTip='<%# Eval("DeleteToolTip") %>' Enabled='<%# Eval("DeleteEnabled") %>' OnDataBinding="btDeleteOwnership_DataBinding" />
                                    </ItemTemplate>
                                </asp:TemplateField>
                            </Columns>
                        </asp:GridView>
                        <ea:SelectingLinqDataSource ID="m_dsOwnerships" runat="server" OnSelecting="m_gridViewOwnership_OnSelecting" />
                    </asp:View>
                </asp:MultiView>
            </ContentTemplate>
        </asp:UpdatePanel>
    </div>
    <div id="m_divContentNone" runat="server" visible="false">
        <ea:ActionControl ID="m_btBackNone" runat="server" OnClick="m_btBack_OnClick" />
    </div>
    <div id="m_divContentNoneNoActions" runat="server" visible="false"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Dialogs" runat="server">
    <uc:CalloutAlertEditDialog ID="m_policyAlertEditDialg" runat="server" OnCompleted="m_policyAlertEditDialg_Completed" />
    <uc:CalloutAdHocSettingsDialog ID="m_calloutAdHocSettingsDialog" runat="server" OnSaved="m_calloutAdHocSettingsDialog_Completed" />
</asp:Content>
