<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="Users" %>
<%@ Register TagPrefix="ps" Namespace="Evtaria.Web.UI.Controls.PopupSelection" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="val" Namespace="Evtaria.Web.UI.Controls.Validators" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="sp" Namespace="Evtaria.Web.UI.Controls.SearchPanel" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="mm" Namespace="Evtaria.Web.UI.Controls.MessageMasterTable" Assembly="Evtaria.Web.UI.Controls.MessageMasterTable" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:ScriptManagerProxy ID="m_scriptManagerProxy" runat="server" />
    <asp:UpdatePanel ID="updatePanelHeader" runat="server">
        <ContentTemplate>
            <asp:Panel ID="m_panelHeader" runat="server"><ea:HeaderControl ID="m_header" runat="server" /></asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="updatePanelSearch" runat="server">
        <ContentTemplate>
            <table runat="server">
                <tr id="m_trSearch" runat="server">
                    <td><sp:SearchContainer ID="m_webSearchPanelUsers" runat="server" OnSearchClick="m_webSearchPanel_SearchClick" OnAlphabeticalListClick="m_webSearchPanel_AlphabeticalListClick" OnFilterSearchClick="m_webSearchPanel_FilterSearchClick" OnFilterClearClick="m_webSearchPanel_FilterClearClick" /></td>
                </tr>
                <tr><td id="m_trSearchPadder" runat="server"></td></tr>
            </table>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="updatePanelTabs" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:MultiView ID="m_multiViewOverviewOrModify" runat="server" ActiveViewIndex="0">
                <asp:View ID="m_viewOverview" runat="server">
                    <ea:TableTitleControl ID="m_titleUsersOverview" runat="server" Text="<%$ Resources:StringTable, TABLE_TITLE_USER_OVERVIEW %>" OnNumRecordsPerPageChanged="m_titleUsersOverview_NumRecordsPerPageChanged" />
                    <mm:MMTable ID="m_mmTableUsers" runat="server" />
                </asp:View>
                <asp:View ID="m_ViewModify" runat="server">
                    <asp:MultiView ID="m_multiViewTabs" runat="server" ActiveViewIndex="0">
                        <asp:View ID="m_viewDetails" runat="server">
                            <table id="USER_PROP_TABLE" runat="server">
                                <tr><td colspan="2"><mm:MMTable ID="m_mmTablePropsHeader" runat="server" /><asp:Label ID="Label5" runat="server" /><asp:Label ID="Label8" runat="server" /></td></tr>
                                <tr id="m_trActive" runat="server">
                                    <td><asp:Label ID="labelActive" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_ACTIVE %>" /></td>
                                    <td><asp:CheckBox ID="textActive" runat="server" /></td>
                                </tr>
                                <tr id="m_trName" runat="server">
                                    <td><asp:Label ID="labelName" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_NAME %>" /></td>
                                    <td><val:GroupedFieldValidator ID="m_requiredUsername" runat="server" ControlToValidate="textName" ValidationGroup="ValidateDetails" />
                                        <asp:CustomValidator ID="m_customValidateNameChars" runat="server" ControlToValidate="textName" ValidationGroup="ValidateDetails" OnServerValidate="m_customValidateNameChars_ServerValidate" />
                                        <asp:CustomValidator ID="m_customValidateNameUnique" runat="server" ControlToValidate="textName" ValidationGroup="ValidateDetails" OnServerValidate="m_customValidateNameUnique_ServerValidate" ErrorMessage="<%$ Resources:UserMessages, ERROR_NAME_EXISTS %>" />
                                        <asp:TextBox ID="textName" runat="server" MaxLength="185" /></td>
                                </tr>
                                <tr id="m_trPasswordCurrent" runat="server" visible="false">
                                    <td><asp:Label ID="labelPasswordCurrent" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_PASSWORD_CURRENT %>" /></td>
                                    <td><asp:CustomValidator ID="m_customValidatorCurrentPwd" runat="server" ValidationGroup="ValidateDetails" OnServerValidate="m_customValidatorCurrentPwd_ServerValidate" ErrorMessage="<%$ Resources:UserMessages, HEADER_TEXT_USER_WRONG_PASSWORD %>" />
                                        <asp:CustomValidator ID="m_validatorCurrentPwdRequired" runat="server" ValidationGroup="ValidateDetails" OnServerValidate="m_validatorCurrentPwdRequired_ServerValidate" ErrorMessage="<%$ Resources:UserMessages, HEADER_TEXT_USER_WRONG_PASSWORD %>" />
                                        <asp:TextBox ID="textPasswordCurrent" runat="server" TextMode="Password" /></td>
                                </tr>
                                <tr>
                                    <td><asp:Label ID="labelPassword" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_PASSWORD %>" /></td>
                                    <td><val:GroupedFieldValidator ID="m_requiredPassword" runat="server" ControlToValidate="textPassword" ValidationGroup="ValidateDetails" Visible="false" />
                                        <asp:CustomValidator ID="m_validatePWDStrength" runat="server" ValidationGroup="ValidateDetails" OnServerValidate="m_validatePWDStrength_ServerValidate" />
                                        <asp:TextBox ID="textPassword" runat="server" TextMode="Password" /></td>
                                </tr>
                                <tr>
                                    <td><asp:Label ID="labelPasswordConfirm" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_PASSWORD_CONFIRM %>" /></td>
                                    <td><val:GroupedFieldValidator ID="m_requiredPasswordConfirm" runat="server" ControlToValidate="textPasswordConfirm" ValidationGroup="ValidateDetails" Visible="false" />
                                        <asp:CompareValidator ID="m_CompareValidatorPasswords" runat="server" ControlToValidate="textPasswordConfirm" ControlToCompare="textPassword" ValidationGroup="ValidateDetails" ErrorMessage="<%$ Resources:UserMessages, ERROR_PASSWORDS_DIFFERENT %>" />
                                        <asp:TextBox ID="textPasswordConfirm" runat="server" TextMode="Password" /></td>
                                </tr>
                                <tr id="trRemoteActionPIN" runat="server">
                                    <td><asp:Label ID="labelRemoteActionPIN" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_REMOTE_ACTION_PIN %>" /></td>
                                    <td><val:RegularExpressionValidator ID="validatePIN" runat="server" ControlToValidate="textRemoteActionPIN" ValidationGroup="ValidateDetails" ValidationExpression="^[0-9]*$" />
                                        <asp:TextBox ID="textRemoteActionPIN" runat="server" /></td>
                                </tr>
                                <tr id="m_trAclRoles" runat="server">
                                    <td><span id="labelAclRoles" runat="server"><asp:Literal runat="server" Text="<%$ Resources:StringTable, PAGE_TABLEHEADERS_ROLE %>" /></span></td>
                                    <td><val:GroupedFieldValidator ID="m_ValidateAclRoles" runat="server" ControlToValidate="m_pcAclRoles" ValidationGroup="ValidateDetails" />
                                        <asp:CustomValidator runat="server" ValidationGroup="ValidateDetails" OnServerValidate="m_customValidateAclRoles_ServerValidate" />
                                        <ps:PopupControl ID="m_pcAclRoles" runat="server" /></td>
                                </tr>
                                <tr id="m_trTenants" runat="server">
                                    <td><asp:Label ID="labelTenants" runat="server" Text="<%$ Resources:StringTable, PROPERTY_TENANTS %>" /></td>
                                    <td><val:GroupedFieldValidator ID="m_ValidateTenants" runat="server" ControlToValidate="m_pcTenants" ValidationGroup="ValidateDetails" />
                                        <ps:PopupControl ID="m_pcTenants" runat="server" /></td>
                                </tr>
                                <tr>
                                    <td><asp:Label ID="labelFullName" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_FULLNAME %>" /></td>
                                    <td><val:GroupedFieldValidator ID="m_requiredFullname" runat="server" ControlToValidate="textFullName" ValidationGroup="ValidateDetails" />
                                        <asp:CustomValidator ID="m_customValidateFullnameChars" runat="server" ControlToValidate="textFullName" ValidationGroup="ValidateDetails" OnServerValidate="m_customValidateNameChars_ServerValidate" />
                                        <asp:TextBox ID="textFullName" runat="server" MaxLength="185" /></td>
                                </tr>
                                <tr id="m_trDepartment" runat="server">
                                    <td><asp:Label ID="labelDepartment" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_DEPARTMENT %>" /></td>
                                    <td><asp:TextBox ID="textDepartment" runat="server" /></td>
                                </tr>
                                <tr id="m_trCostCenter" runat="server">
                                    <td><asp:Label ID="labelCostCenter" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_COSTCENTER %>" /></td>
                                    <td><asp:TextBox ID="textCostCenter" runat="server" /></td>
                                </tr>
                                <tr id="m_trDescription" runat="server">
                                    <td><asp:Label ID="labelDescription" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_DESCRIPTION %>" /></td>
                                    <td><asp:TextBox ID="textDescription" runat="server" TextMode="MultiLine" /></td>
                                </tr>
                                <tr id="m_trTimezone" runat="server">
                                    <td></td>
                                    <td><asp:DropDownList ID="drpTimezone" runat="server" OnSelectedIndexChanged="OnTimezoneIndexChanged" /></td>
                                </tr>
                                <tr id="m_trFloodProtectionEnabled" runat="server">
                                    <td></td>
                                    <td><asp:CheckBox ID="m_cbFloodProtectionEnabled" runat="server" /></td>
                                </tr>
                                <tr id="m_trAlertsOnOff" runat="server">
                                    <td><asp:Label ID="m_lblAlertsOn" runat="server" /></td>
                                    <td><asp:CheckBox ID="m_chkAlertOnOff" runat="server" Checked="true" /></td>
                                </tr>
                                <tr id="m_trProfileImage" runat="server">
                                    <td><asp:HiddenField ID="m_profileImgChanged" runat="server" /><asp:HiddenField ID="m_profileImageValue" runat="server" /></td>
                                    <td><asp:Image ID="m_profileImage" runat="server" /><asp:TextBox ID="textBoxUrlUpload" runat="server" /></td>
                                </tr>
                                <tr id="m_trPOP3" runat="server">
                                    <td><asp:Label ID="labelPOP3" runat="server" /></td>
                                    <td><asp:CheckBox ID="textPOP3" runat="server" /></td>
                                </tr>
                            </table>
                        </asp:View>
                        <asp:View ID="m_viewContactAddresses" runat="server">
                            <table id="m_tcContentContactAddresses" runat="server">
                                <tr><td></td></tr>
                                <tr><td>
                                    <table id="m_tbMediaTop" runat="server"><tr><td><asp:Label ID="m_lblNotificationProfileName" runat="server" Text="<%$ Resources:StringTable, TAB_HEADER_USER_CONTACTS %>" /></td></tr></table>
                                    <table id="m_tbMediaColumnNames" runat="server"><tr><td><asp:Label ID="Label1" runat="server" Text="<%$ Resources:StringTable, TAB_HEADER_MEDIA_CHAIN_TYPE %>" /></td><td><asp:Label ID="Label3" runat="server" Text="<%$ Resources:StringTable, TAB_HEADER_MEDIA_ADDRESS %>" /></td></tr></table>
                                    <ea:ClickProxy ID="m_btAddAddressProxy" runat="server" OnClick="m_btAddContactAddressProxy_Click" />
                                    <ea:ClickProxy ID="m_btDeleteAddressProxy" runat="server" OnClick="m_btDeleteAddressProxy_Click" />
                                    <asp:Repeater ID="m_repeaterContactAddresses" runat="server">
                                        <HeaderTemplate><table></HeaderTemplate>
                                        <ItemTemplate>
                                            <tr id="m_trMediaChainItem" runat="server" ondatabinding="m_trMediaChainItemDataBinding">
                                                <td><%# Eval("MediaTypeAndSiteDisplay") %></td>
                                                <td><asp:PlaceHolder ID="m_phAddress" runat="server" OnDataBinding="m_phAddress_DataBinding" /></td>
                                                <td id="m_tdAddressCell" runat="server" ondatabinding="m_tdAddressCellDataBindingWithIcon"></td>
                                                <td><asp:Image ID="m_butRemoveAddress" runat="server" OnDataBinding="m_butRemoveAddress_DataBinding" /></td>
                                            </tr>
                                        </ItemTemplate>
                                        <FooterTemplate>
                                            <tr>
                                                <td><asp:DropDownList ID="m_ddAddMediaType" runat="server" DataSource='<%# GetAddressTypesToAdd() %>' DataTextField="MediaDisplay" DataValueField="MediaValue" OnDataBinding="m_ddAddMediaType_DataBinding" OnDataBound="m_ddAddAddress_DataBound" /></td>
                                                <td><asp:TextBox ID="m_txtContactAddressNameNew" runat="server" OnDataBinding="m_txtContactAddressNameNew_DataBinding" /></td>
                                                <td><asp:TextBox ID="m_txtContactAddressNew" runat="server" OnDataBinding="m_txtContactAddressNew_DataBinding" /></td>
                                                <td><asp:CustomValidator ID="m_validateNewContactAddress" runat="server" ValidationGroup="vgNewContactAddress" OnServerValidate="m_validateNewContactAddress_ServerValidate" />
                                                    <asp:Image ID="m_btAddAddress" runat="server" OnDataBinding="m_btAddAddress_DataBinding" /></td>
                                            </tr>
                                            </table>
                                        </FooterTemplate>
                                    </asp:Repeater>
                                </td></tr>
                            </table>
                        </asp:View>
                        <asp:View ID="m_viewMediaChain" runat="server">
                            <table id="m_tcContentMediaChain" runat="server">
                                <tr><td></td></tr>
                                <tr><td>
                                    <asp:Repeater ID="m_repeaterNotificationProfiles" runat="server" OnItemDataBound="m_repeaterNotificationProfiles_OnItemDataBound">
                                        <HeaderTemplate></HeaderTemplate>
                                        <ItemTemplate>
                                            <div>
                                                <asp:HyperLink ID="m_linkProfileName" runat="server" Text='<%# Eval("Name") %>' OnDataBinding="m_linkProfileName_DataBinding" />
                                                <%# Eval("DescriptionPart1") %>
                                                <asp:HyperLink ID="m_linkTimeFrames" runat="server" Text='<%# Eval("TimeFrameLinkText") %>' OnDataBinding="m_linkTimeFrames_DataBinding" />
                                                <%# Eval("DescriptionPart2") %>
                                                <asp:Image ID="m_butRemoveProfile" runat="server" OnDataBinding="m_butRemoveProfile_DataBinding" />
                                            </div>
                                            <table>
                                                <asp:Repeater ID="m_repeaterMedia" runat="server" DataSource='<%# MediaChainMediaInfosAll %>'>
                                                    <ItemTemplate>
                                                        <tr id="m_trMediaChainItem" runat="server" ondatabinding="m_trMediaChainItemDataBinding">
                                                            <td><asp:DropDownList ID="m_ddMediaPos" runat="server" OnDataBinding="m_ddMediaPos_DataBinding" /></td>
                                                            <td><%# Eval("MediaTypeAndSiteDisplay") %><asp:PlaceHolder ID="m_phSynchIcon" runat="server" OnDataBinding="m_phSynchIcon_DataBinding" /></td>
                                                            <td id="m_tdAddressCell" runat="server" ondatabinding="m_tdAddressCellDataBinding"></td>
                                                            <td><asp:PlaceHolder ID="m_placeHolderValidators" runat="server" OnDataBinding="m_placeHolderValidatorsDataBinding" /></td>
                                                            <td><asp:CheckBox ID="m_chkNagChannel" runat="server" Checked='<%# Eval("UseNagChannel") %>' OnDataBinding="m_chkNagChannel_DataBinding" /></td>
                                                            <td><asp:Image ID="m_butRemoveMedia" runat="server" OnDataBinding="m_butRemoveMedia_DataBinding" /></td>
                                                        </tr>
                                                    </ItemTemplate>
                                                </asp:Repeater>
                                                <tr id="m_trMediaChainAddItem" runat="server" ondatabinding="m_trMediaChainAddItemDataBinding">
                                                    <td colspan="6"><asp:DropDownList ID="m_ddAddMedia" runat="server" DataSource='<%# GetMediasToAdd() %>' OnDataBound="m_ddAddMedia_DataBound" OnSelectedIndexChanged="m_ddAddMedia_SelectedIndexChanged" /></td>
                                                </tr>
                                            </table>
                                        </ItemTemplate>
                                    </asp:Repeater>
                                </td></tr>
                            </table>
                        </asp:View>
                        <asp:View ID="m_viewMembership" runat="server">
                            <table runat="server"><tr><td></td></tr></table>
                            <asp:Button ID="HiddenButton" runat="server" OnClick="HiddenButton_OnClick" CausesValidation="false" />
                            <ea:TableTitleControl ID="TitleMembershipGridView" runat="server" />
                            <asp:GridView ID="UserMembershipGridView" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" ShowFooter="true" OnRowDataBound="MembershipGridView_OnRowDataBound" OnRowDeleting="MembershipGridView_OnRowDeleting">
                                <Columns>
                                    <asp:TemplateField>
                                        <FooterTemplate>
                                            <asp:TextBox ID="AddNameTextbox" runat="server" AutoPostBack="true" OnTextChanged="AddTeam_OnTextChanged" />
                                            <ajax:AutoCompleteExtender ID="AddNameTextbox_AutoComplete" runat="server" TargetControlID="AddNameTextbox" />
                                        </FooterTemplate>
                                    </asp:TemplateField>
                                    <asp:BoundField />
                                    <asp:BoundField />
                                    <asp:CommandField ShowDeleteButton="true" ButtonType="Image" DeleteImageUrl="~/images/delete2.png" />
                                </Columns>
                            </asp:GridView>
                        </asp:View>
                        <asp:View ID="m_viewNotificationFeeds" runat="server">
                            <table id="Table1" runat="server"><tr><td></td></tr></table>
                            <ea:TableTitleControl ID="TitleFeedsView" runat="server" OnNumRecordsPerPageChanged="Details_NumRecordsPerPageChanged" />
                            <asp:GridView ID="GridFeeds" runat="server" DataSourceID="DataSourceFeeds" AutoGenerateColumns="false" AllowPaging="true">
                                <Columns>
                                    <asp:TemplateField>
                                        <ItemTemplate><asp:CheckBox runat="server" AutoPostBack="true" Checked='<%# Eval("Subscribed") %>' Enabled='<%# Eval("SubscriptionCanEdit") %>' ToolTip='<%# Feeds_GetToolTip((bool)Eval("SubscriptionCanEdit")) %>' FeedID='<%# Eval("ID") %>' OnCheckedChanged="Feeds_OnSubscribedChanged" /></ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:BoundField DataField="Name" />
                                    <asp:BoundField DataField="Description" />
                                </Columns>
                            </asp:GridView>
                            <ea:SelectingLinqDataSource ID="DataSourceFeeds" runat="server" OnSelecting="Feeds_OnSelecting" />
                        </asp:View>
                        <asp:View ID="m_viewCallouts" runat="server">
                            <table id="Table2" runat="server"><tr><td></td></tr></table>
                            <ea:TableTitleControl ID="TitleCalloutsView" runat="server" OnNumRecordsPerPageChanged="Details_NumRecordsPerPageChanged" />
                            <asp:GridView ID="GridCallouts" runat="server" DataSourceID="DataSourceCallouts" AutoGenerateColumns="false" AllowPaging="true">
                                <Columns>
                                    <asp:BoundField DataField="Code" />
                                    <asp:HyperLinkField DataTextField="Name" DataNavigateUrlFields="EditURL" />
                                    <asp:BoundField DataField="LastCallout" />
                                </Columns>
                            </asp:GridView>
                            <ea:SelectingLinqDataSource ID="DataSourceCallouts" runat="server" OnSelecting="Callouts_OnSelecting" />
                        </asp:View>
                    </asp:MultiView>
                    <asp:PlaceHolder ID="m_phContent" runat="server" />
                </asp:View>
            </asp:MultiView>
            <asp:Button ID="m_btnSubmit" runat="server" CausesValidation="false" />
            <asp:HiddenField ID="m_hiddenDoPostback" runat="server" />
            <ea:NotificationProfileWizard ID="NotificationProfileWizard" runat="server" Visible="false" OnCompleted="NotificationProfileWizard_Completed" OnTimeFrameValidate="NotificationProfileWizard_TimeFrameValidate" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
