<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_SubscriptionUsers" %>
<%@ Register TagPrefix="ps" Namespace="Evtaria.Web.UI.Controls.PopupSelection" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="val" Namespace="Evtaria.Web.UI.Controls.Validators" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="sp" Namespace="Evtaria.Web.UI.Controls.SearchPanel" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="mm" Namespace="Evtaria.Web.UI.Controls.MessageMasterTable" Assembly="Evtaria.Web.UI.Controls.MessageMasterTable" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:ScriptManagerProxy ID="m_ScriptManagerProxy" runat="server" />
    <asp:UpdatePanel ID="updatePanel1" runat="server">
        <ContentTemplate>
            <div id="m_divOverviewContentNone" runat="server" visible="false"></div>
            <asp:PlaceHolder ID="m_phPageHeader" runat="server" />
            <table runat="server">
                <tr id="m_trSearch" runat="server">
                    <td><sp:SearchContainer ID="m_webSearchPanelSubscriptionUsers" runat="server" OnSearchClick="m_webSearchPanel_SearchClick" OnAlphabeticalListClick="m_webSearchPanel_AlphabeticalListClick" OnFilterSearchClick="m_webSearchPanel_FilterSearchClick" OnFilterClearClick="m_webSearchPanel_FilterClearClick" /></td>
                </tr>
                <tr><td id="m_trSearchPadder" runat="server"></td></tr>
            </table>
            <asp:MultiView ID="m_MultiView" runat="server" ActiveViewIndex="0">
                <asp:View ID="m_View1" runat="server">
                    <ea:TableTitleControl ID="m_titleUsersOverview" runat="server" OnNumRecordsPerPageChanged="m_titleUsersOverview_NumRecordsPerPageChanged" />
                    <mm:MMTable ID="m_mmTableUsers" runat="server" />
                </asp:View>
                <asp:View ID="m_View2" runat="server">
                    <asp:UpdatePanel ID="updatePanelTabs" runat="server">
                        <ContentTemplate>
                            <asp:MultiView ID="m_multiViewTabs" runat="server" ActiveViewIndex="0">
                                <asp:View ID="m_viewDetails" runat="server">
                                    <table id="Table1" runat="server">
                                        <tr><td colspan="2"><mm:MMTable ID="m_mmTablePropsHeader" runat="server" /></td></tr>
                                    </table>
                                    <ea:ExtendedTable ID="ExtendedTable1" runat="server">
                                        <tr><td><asp:Label ID="Label5" runat="server" /></td><td><asp:Label ID="Label8" runat="server" /></td></tr>
                                        <tr id="m_trUserName" runat="server">
                                            <td><asp:Label ID="labelName" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_NAME %>" /></td>
                                            <td><val:GroupedFieldValidator ID="m_requiredUsername" runat="server" ControlToValidate="textName" ValidationGroup="ValidateDetails" />
                                                <asp:CustomValidator ID="m_customValidateNameChars" runat="server" ControlToValidate="textName" ValidationGroup="ValidateDetails" OnServerValidate="m_customValidateNameChars_ServerValidate" />
                                                <asp:CustomValidator ID="m_customValidateNameUnique" runat="server" ControlToValidate="textName" ValidationGroup="ValidateDetails" OnServerValidate="m_customValidateNameUnique_ServerValidate" ErrorMessage="<%$ Resources:UserMessages, ERROR_NAME_EXISTS %>" />
                                                <asp:TextBox ID="textName" runat="server" /></td>
                                        </tr>
                                        <tr id="m_trPwdCurrent" runat="server" visible="false">
                                            <td><asp:Label ID="labelPasswordCurrent" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_PASSWORD_CURRENT %>" /></td>
                                            <td><asp:CustomValidator ID="m_customValidatorCurrentPwd" runat="server" ValidationGroup="ValidateDetails" OnServerValidate="m_customValidatorCurrentPwd_ServerValidate" ErrorMessage="<%$ Resources:UserMessages, HEADER_TEXT_USER_WRONG_PASSWORD %>" />
                                                <asp:CustomValidator ID="m_validatorCurrentPwdRequired" runat="server" ValidationGroup="ValidateDetails" OnServerValidate="m_validatorCurrentPwdRequired_ServerValidate" ErrorMessage="<%$ Resources:UserMessages, HEADER_TEXT_USER_WRONG_PASSWORD %>" />
                                                <asp:TextBox ID="textPasswordCurrent" runat="server" TextMode="Password" /></td>
                                        </tr>
                                        <tr>
                                            <td><asp:Label ID="labelPassword" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_PASSWORD %>" /></td>
                                            <td><val:GroupedFieldValidator ID="m_requiredPassword" runat="server" ControlToValidate="textPassword" ValidationGroup="ValidateDetails" Visible="false" />
                                                <asp:CustomValidator ID="m_validatePWDStrength" runat="server" ValidationGroup="ValidateDetails" OnServerValidate="m_validatePWDStrength_ServerValidate" />
                                                <input type="hidden" id="m_pwdSet" runat="server" />
                                                <asp:TextBox ID="textPassword" runat="server" TextMode="Password" /></td>
                                        </tr>
                                        <tr>
                                            <td><asp:Label ID="labelPasswordConfirm" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_PASSWORD_CONFIRM %>" /></td>
                                            <td><val:GroupedFieldValidator ID="m_requiredPasswordConfirm" runat="server" ControlToValidate="textPasswordConfirm" ValidationGroup="ValidateDetails" Visible="false" />
                                                <asp:CompareValidator ID="m_CompareValidatorPasswords" runat="server" ControlToValidate="textPasswordConfirm" ControlToCompare="textPassword" ValidationGroup="ValidateDetails" ErrorMessage="<%$ Resources:UserMessages, ERROR_PASSWORDS_DIFFERENT %>" />
                                                <asp:TextBox ID="textPasswordConfirm" runat="server" TextMode="Password" /></td>
                                        </tr>
                                        <tr id="m_trTenants" runat="server">
                                            <td><asp:Label ID="labelTenants" runat="server" Text="<%$ Resources:StringTable, PROPERTY_TENANTS %>" /></td>
                                            <td><val:GroupedFieldValidator ID="m_ValidateTenants" runat="server" ControlToValidate="m_pcTenants" ValidationGroup="ValidateDetails" />
                                                <ps:PopupControl ID="m_pcTenants" runat="server" /></td>
                                        </tr>
                                        <tr>
                                            <td><asp:Label ID="labelFullName" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_FULLNAME %>" /></td>
                                            <td><val:GroupedFieldValidator ID="m_requiredFullName" runat="server" ControlToValidate="textFullName" ValidationGroup="ValidateDetails" />
                                                <asp:TextBox ID="textFullName" runat="server" /></td>
                                        </tr>
                                        <tr id="m_trDescription" runat="server">
                                            <td><asp:Label ID="labelDescription" runat="server" Text="<%$ Resources:StringTable, PROFILE_PROPERTY_DESCRIPTION %>" /></td>
                                            <td><asp:TextBox ID="textDescription" runat="server" TextMode="MultiLine" /></td>
                                        </tr>
                                        <tr>
                                            <td><asp:Label ID="labelAddress" runat="server" /></td>
                                            <td><asp:TextBox ID="textAddress" runat="server" /></td>
                                        </tr>
                                    </ea:ExtendedTable>
                                </asp:View>
                                <asp:View ID="m_viewMediaChain" runat="server">
                                    <table id="m_tcContentMediaChain" runat="server">
                                        <tr><td></td></tr>
                                        <tr><td>
                                            <table id="m_tbMediaTop" runat="server"><tr><td><asp:Label ID="m_lblMediaChainTitle" runat="server" /></td></tr></table>
                                            <table id="m_tbMediaColumnNames" runat="server"><tr><td><asp:Label ID="Label14" runat="server" /></td><td><asp:Label ID="Label15" runat="server" /></td><td><asp:Label ID="Label16" runat="server" /></td></tr></table>
                                            <table>
                                                <asp:Repeater ID="m_repeaterMediaChain" runat="server">
                                                    <ItemTemplate>
                                                        <tr id="m_trMediaChain" runat="server" ondatabinding="m_trMediaChainDataBinding">
                                                            <td><ea:MediaChainPositionControl ID="m_mediaPos" runat="server" OnDataBinding="m_mediaPos_DataBinding" /></td>
                                                            <td><asp:PlaceHolder ID="m_phAddress" runat="server" OnDataBinding="m_phAddress_DataBinding" /></td>
                                                            <td id="m_tdAddressCell" runat="server" ondatabinding="m_tdAddressCellDataBinding"></td>
                                                            <td><asp:PlaceHolder ID="m_placeHolderValidators" runat="server" OnDataBinding="m_placeHolderValidatorsDataBinding" /></td>
                                                        </tr>
                                                    </ItemTemplate>
                                                </asp:Repeater>
                                            </table>
                                        </td></tr>
                                    </table>
                                </asp:View>
                                <asp:View ID="m_viewNotificationFeeds" runat="server">
                                    <asp:Button ID="m_btEnterPost" runat="server" CausesValidation="false" />
                                    <table id="Table2" runat="server"><tr><td></td></tr></table>
                                    <ea:TableTitleControl ID="m_titleFeeds" runat="server" OnNumRecordsPerPageChanged="m_titleFeeds_NumRecordsPerPageChanged" />
                                    <asp:GridView ID="m_gridOverview" runat="server" DataSourceID="DataSource" AutoGenerateColumns="false" AllowPaging="true"
                                        OnDataBound="OnDataBound" OnPageIndexChanging="OnPageIndexChanging" OnPageIndexChanged="OnPageIndexChanged">
                                        <Columns>
                                            <asp:TemplateField>
                                                <ItemTemplate><asp:CheckBox runat="server" AutoPostBack="true" Checked='<%# Eval("Subscribed") %>' Enabled='<%# Eval("SubscriptionCanEdit") %>' FeedID='<%# Eval("ID") %>' OnCheckedChanged="m_chkSubscribedChanged" /></ItemTemplate>
                                            </asp:TemplateField>
                                            <asp:BoundField DataField="Name" />
                                            <asp:BoundField DataField="Description" />
                                        </Columns>
                                    </asp:GridView>
                                    <ea:SelectingLinqDataSource ID="DataSource" runat="server" OnSelecting="OnSelecting" />
                                </asp:View>
                            </asp:MultiView>
                            <asp:PlaceHolder ID="m_phContent" runat="server" />
                            <asp:Button ID="m_btnSubmit" runat="server" CausesValidation="false" />
                            <asp:PlaceHolder ID="m_phDetailedView" runat="server" />
                        </ContentTemplate>
                    </asp:UpdatePanel>
                </asp:View>
                <asp:View ID="m_viewNone" runat="server" />
            </asp:MultiView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
