<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="SubscriptionFeedDetailsPage" %>
<%@ Register TagPrefix="val" Namespace="Evtaria.Web.UI.Controls.Validators" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="ps" Namespace="Evtaria.Web.UI.Controls.PopupSelection" Assembly="Evtaria.Web.UI.Controls" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:ScriptManagerProxy ID="m_scriptManagerProxy" runat="server" />
    <ea:HeaderControl ID="m_header" runat="server" />
    <div id="m_divContent" runat="server">
        <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
            <ContentTemplate>
                <ea:TabHeader ID="m_tabHeader" runat="server" MultiViewID="m_multiView"
                    OnNavigatedEvent="m_tabHeader_NavigatedEvent" OnNavigateToEvent="m_tabHeader_NavigateToEvent">
                    <ea:TabHeaderItem ID="m_tabGeneral" runat="server" Text="<%$ Resources:StringTable, FEED_DETAILS_TITLE_GENERAL %>" />
                    <ea:TabHeaderItem ID="TabHeaderItem1" runat="server" Text="<%$ Resources:StringTable, FEED_DETAILS_TITLE_SUBSCRIBERS %>" />
                    <ea:TabHeaderItem ID="TabHeaderItem2" runat="server" Text="<%$ Resources:StringTable, FEED_DETAILS_TITLE_MANAGERS %>" />
                </ea:TabHeader>
                <asp:Button ID="m_btEnterPost" runat="server" OnClick="m_btEnterPost_OnClick" />
                <asp:MultiView ID="m_multiView" runat="server">
                    <asp:View ID="m_viewGeneralTab" runat="server">
                        <ea:TableTitleControl ID="m_titleGeneral" runat="server" ShowPagingInformation="false" Text="<%$ Resources:StringTable, FEED_DETAILS_TITLE_GENERAL_PROPERTIES %>" />
                        <ea:ExtendedTable ID="m_tbGeneral" runat="server">
                            <tr><td><asp:Label ID="Label5" runat="server" /></td><td><asp:Label ID="Label6" runat="server" /></td></tr>
                            <tr>
                                <td><asp:Label ID="labelName" runat="server" CssClass="required" Text="<%$ Resources:StringTable, FEED_DETAILS_NAME %>" /></td>
                                <td>
                                    <asp:TextBox ID="m_txtName" runat="server" />
                                    <val:GroupedFieldValidator ID="m_requiredUsername" runat="server" ControlToValidate="m_txtName" ValidationGroup="ValidateDetails"
                                        ErrorFormatText="<%$ Resources:StringTable, ERROR_VALIDATION_FIELD %>" FieldName="<%$ Resources:StringTable, FEED_DETAILS_NAME %>" />
                                    <asp:CustomValidator ID="m_validateNameUnique" runat="server" ControlToValidate="m_txtName" ValidationGroup="ValidateDetails" Display="None"
                                        ErrorMessage="<%$ Resources:UserMessages, ERROR_NAME_EXISTS %>" OnServerValidate="m_validateNameUnique_ServerValidate" />
                                    <asp:CustomValidator ID="m_validateNameChars" runat="server" ControlToValidate="m_txtName" ValidationGroup="ValidateDetails" Display="None"
                                        ErrorMessage="<%$ Resources:StringTable, ERROR_NAME_INVALID_CHARS %>" OnServerValidate="m_validateNameChars_ServerValidate" />
                                </td>
                            </tr>
                            <tr id="m_trADName" runat="server">
                                <td><asp:Label ID="m_labelADName" runat="server" Text="<%$ Resources:StringTable, FEED_DETAILS_ADNAME %>" /></td>
                                <td><asp:Label ID="m_labelADNameValue" runat="server" /></td>
                            </tr>
                            <tr id="m_trTenants" runat="server">
                                <td><asp:Label ID="labelTenants" runat="server" /></td>
                                <td><ps:PopupControl ID="m_pcTenants" runat="server" /><val:GroupedFieldValidator ID="m_ValidateTenants" runat="server" ControlToValidate="m_pcTenants" ValidationGroup="ValidateDetails" /></td>
                            </tr>
                            <tr>
                                <td><asp:Label ID="label1" runat="server" Text="<%$ Resources:StringTable, FEED_OVERVIEW_VISIBILITY_PUBLIC %>" /></td>
                                <td><asp:CheckBox ID="m_chkPublic" runat="server" /></td>
                            </tr>
                            <tr>
                                <td><asp:Label ID="label4" runat="server" Text="<%$ Resources:StringTable, FEED_DETAILS_TAGS %>" /></td>
                                <td><asp:TextBox ID="m_txtTag" runat="server" /><ajax:AutoCompleteExtender ID="autoCompleteTag" runat="server" TargetControlID="m_txtTag" /></td>
                            </tr>
                            <tr>
                                <td><asp:Label ID="labelDescription" runat="server" Text="<%$ Resources:StringTable, FEED_DETAILS_DESCRIPTION %>" /></td>
                                <td><asp:TextBox ID="m_txtDescription" runat="server" TextMode="MultiLine" /></td>
                            </tr>
                            <tr id="m_trADDescription" runat="server">
                                <td><asp:Label ID="m_labelADDescription" runat="server" Text="<%$ Resources:StringTable, FEED_DETAILS_ADDESCRIPTION %>" /></td>
                                <td><asp:TextBox ID="m_txtADDescription" runat="server" TextMode="MultiLine" ReadOnly="true" /></td>
                            </tr>
                        </ea:ExtendedTable>
                    </asp:View>
                    <asp:View ID="m_viewSubscriptionsTab" runat="server">
                        <ea:TableTitleControl ID="m_titleSubscriptions" runat="server" Text="<%$ Resources:StringTable, FEED_DETAILS_TITLE_SUBSCRIBERS %>" OnNumRecordsPerPageChanged="m_titleSubscriptions_NumRecordsPerPageChanged" />
                        <asp:GridView ID="m_gridViewSubscriber" runat="server" DataSourceID="m_dsSubscribers" DataKeyNames="SubscriberID" AllowPaging="true" AutoGenerateColumns="false" ShowFooter="true"
                            OnRowDeleting="m_gridViewSubscriber_OnRowDeleting" OnDataBound="m_gridViewSubscriber_DataBound" OnPreRender="m_gridViewSubscriber_PreRender">
                            <Columns>
                                <asp:TemplateField>
                                    <ItemTemplate><asp:Image runat="server" ImageUrl='<%# Eval("RolePresenceImageURL") %>' /></ItemTemplate>
                                    <FooterTemplate>
                                        <asp:TextBox ID="m_txtAddSubscriber" runat="server" AutoPostBack="true" OnTextChanged="m_txtAddSubscriber_OnTextChanged" />
                                        <ajax:AutoCompleteExtender ID="AddNameTextbox_AutoComplete" runat="server" TargetControlID="m_txtAddSubscriber" />
                                    </FooterTemplate>
                                </asp:TemplateField>
                                <asp:HyperLinkField DataTextField="Name" DataNavigateUrlFields="ProfileLink" />
                                <asp:BoundField DataField="Mobile" />
                                <asp:BoundField DataField="Email" />
                                <asp:TemplateField>
                                    <ItemTemplate><ea:ImageButtonControl ID="btDeleteSubscriber" runat="server" CommandName="Delete" OnDataBinding="btDeleteSubscriber_DataBinding" /></ItemTemplate>
                                </asp:TemplateField>
                            </Columns>
                        </asp:GridView>
                        <ea:SelectingLinqDataSource ID="m_dsSubscribers" runat="server" OnSelecting="m_gridViewSubscriber_OnSelecting" />
                    </asp:View>
                    <asp:View ID="m_viewManagerTab" runat="server" />
                </asp:MultiView>
            </ContentTemplate>
        </asp:UpdatePanel>
    </div>
    <div id="m_divContentNone" runat="server" visible="false"></div>
    <div id="m_divContentNoneNoActions" runat="server" visible="false"></div>
</asp:Content>
