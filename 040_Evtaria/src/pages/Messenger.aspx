<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_Messenger" %>
<%@ Register TagPrefix="das" Namespace="Evtaria.Web.UI.Controls.DropDownAccountSelector" Assembly="Evtaria.Web.UI" %>
<%@ Register TagPrefix="ps" Namespace="Evtaria.Web.UI.Controls.PopupSelection" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="ecb" Namespace="Evtaria.Web.UI.Controls.ExtendedCheckBox" Assembly="Evtaria.Web.UI.Controls" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:ScriptManagerProxy ID="m_scriptManagerProxy" runat="server" />
    <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
        <ContentTemplate>
            <asp:MultiView ID="m_multiViewHeader" runat="server">
                <asp:View ID="m_viewHeaderTab1" runat="server"><ea:HeaderControl ID="m_header" runat="server" /></asp:View>
                <asp:View ID="m_viewHeaderTab2" runat="server"><ea:HeaderControl ID="HeaderControl1" runat="server" /></asp:View>
            </asp:MultiView>
            <div id="m_divContent" runat="server">
                <ea:TabHeader ID="m_tabHeader" runat="server" MultiViewID="m_multiView, m_multiViewHeader"
                    OnNavigatedEvent="m_tabHeader_NavigatedEvent" OnNavigateToEvent="m_tabHeader_NavigateToEvent">
                    <ea:TabHeaderItem ID="m_tabAlert" runat="server" Text="<%$ Resources:StringTable, MESSENGER_TAB_ALERT %>" />
                    <ea:TabHeaderItem ID="m_tabMessage" runat="server" Text="<%$ Resources:StringTable, MESSENGER_TAB_MESSAGE %>" />
                </ea:TabHeader>
                <asp:MultiView ID="m_multiView" runat="server">
                    <asp:View ID="m_viewAlert" runat="server">
                        <ea:TableTitleControl ID="TableTitleControl1" runat="server" ShowPagingInformation="false" Text="<%$ Resources:StringTable, MESSENGER_TITLE_ALERT %>" />
                        <asp:Literal ID="Literal1" runat="server" Text="<%$ Resources:StringTable, MESSENGER_LBL_DESTINATION %>" />
                        <das:DropDownAccountSelector ID="m_accountSelectorAlert" runat="server" OnSelectionChanged="m_accountSelectorAlert_SelectionChanged">
                            <Items>
                                <das:TreeListItem ID="TreeListItem1" runat="server" Text="user" Type="user" Value="user" Selectable="false">
                                    <Items><das:TreeListItem ID="TreeListItem2" runat="server" Type="user" Value="user" UseSearchControl="true" /></Items>
                                </das:TreeListItem>
                                <das:TreeListItem ID="TreeListItem3" runat="server" Text="team" Type="team" Value="team" Selectable="false">
                                    <Items><das:TreeListItem ID="TreeListItem4" runat="server" Type="team" Value="team" UseSearchControl="true" /></Items>
                                </das:TreeListItem>
                                <das:TreeListItem ID="TreeListItem5" runat="server" Text="schedule" Type="schedule" Value="schedule" Selectable="false">
                                    <Items><das:TreeListItem ID="TreeListItem6" runat="server" Type="schedule" Value="schedule" UseSearchControl="true" /></Items>
                                </das:TreeListItem>
                                <das:TreeListItem ID="TreeListItem7" runat="server" Text="feed" Type="feed" Value="feed" Selectable="false">
                                    <Items><das:TreeListItem ID="TreeListItem8" runat="server" Type="feed" Value="feed" UseSearchControl="true" /></Items>
                                </das:TreeListItem>
                            </Items>
                        </das:DropDownAccountSelector>
                        <asp:CustomValidator ID="m_validateAlertAccount" runat="server" ValidationGroup="ValidateMessage" ErrorMessage="<%$ Resources:StringTable, MESSENGER_ERROR_DESTINATION %>" OnServerValidate="m_validateAlertAccount_ServerValidate" Display="None" />
                        <ps:PopupControl ID="m_popupAlertNotificationChannels" runat="server" />
                        <ps:PopupSelectionControl ID="m_popupAlertWorkflow" runat="server" />
                        <ps:PopupSelectionControl ID="m_popupAlertWorkflowType" runat="server" />
                    </asp:View>
                    <asp:View ID="m_viewManagerTab" runat="server">
                        <ea:TableTitleControl ID="TableTitleControl2" runat="server" ShowPagingInformation="false" Text="<%$ Resources:StringTable, MESSENGER_TITLE_MESSAGE %>" />
                        <asp:Literal ID="Literal2" runat="server" Text="<%$ Resources:StringTable, MESSENGER_LBL_DESTINATION %>" />
                        <das:DropDownAccountSelector ID="m_accountSelectorMessage" runat="server" OnSelectionChanged="m_accountSelectorMessage_SelectionChanged" OnSelectionInvalid="m_accountSelectorMessage_SelectionInvalid">
                            <Items>
                                <das:TreeListItem ID="TreeListItem9" runat="server" Text="user" Type="user" Value="user" Selectable="false">
                                    <Items><das:TreeListItem ID="TreeListItem10" runat="server" Type="user" Value="user" UseSearchControl="true" /></Items>
                                </das:TreeListItem>
                                <das:TreeListItem ID="TreeListItem11" runat="server" Text="param" Type="param" Value="param" Selectable="false">
                                    <Items><das:TreeListItem ID="TreeListItem12" runat="server" Type="param" Value="param" UseSearchControl="true" /></Items>
                                </das:TreeListItem>
                            </Items>
                        </das:DropDownAccountSelector>
                        <asp:CustomValidator ID="m_validateMessageAccount" runat="server" ValidationGroup="ValidateMessage" ErrorMessage="<%$ Resources:StringTable, MESSENGER_ERROR_DESTINATION %>" OnServerValidate="m_validateMessageAccount_ServerValidate" Display="None" />
                        <ps:PopupControl ID="m_popupMessageNotificationChannels" runat="server" OnPostBackRaised="m_popupMessageNotificationChannels_PostBackRaised" />
                        <ecb:ExtendedCheckBoxControl ID="m_chkDeliveryNotification" runat="server" Text="<%$ Resources:StringTable, MESSENGER_OPTION_REQUSET_DEL_NOT %>" />
                        <ecb:ExtendedCheckBoxControl ID="m_chkRead" runat="server" Text="<%$ Resources:StringTable, MESSENGER_OPTION_REQUSET_READ_REPLY %>" />
                        <ecb:ExtendedCheckBoxControl ID="m_chkFlashSMS" runat="server" />
                    </asp:View>
                </asp:MultiView>
                <asp:TextBox ID="m_txtSubject" runat="server" />
                <ajax:TextBoxWatermarkExtender ID="MessageSubjectWatermarkExtender" runat="server" TargetControlID="m_txtSubject" WatermarkText="<%$ Resources:StringTable, MESSENGER_WATERMARK_SUBJECT %>" />
                <asp:CustomValidator ID="m_validatorSubject" runat="server" ValidationGroup="ValidateMessage" OnServerValidate="m_validatorSubject_ServerValidate" Display="None" />
                <asp:CustomValidator ID="m_validatorRequiredMessageBody" runat="server" ValidationGroup="ValidateMessage" ErrorMessage="<%$ Resources:StringTable, MESSENGER_ERROR_MESSAGE_TEXT %>" OnServerValidate="m_validatorRequiredMessageBody_ServerValidate" Display="None" />
                <asp:TextBox ID="m_txtBody" runat="server" TextMode="MultiLine" />
                <ajax:TextBoxWatermarkExtender ID="MessageTextWatermarkExtender" runat="server" TargetControlID="m_txtBody" WatermarkText="<%$ Resources:StringTable, MESSENGER_WATERMARK_MESSAGE %>" />
                <asp:CustomValidator ID="m_validatorBody" runat="server" ValidationGroup="ValidateMessage" OnServerValidate="m_validatorBody_ServerValidate" Display="None" />
                <asp:Label ID="m_lblAttachmentHeader" runat="server" Text="<%$ Resources:StringTable, MESSENGER_LBL_ATTACHMENT %>" />
                <ea:CompositionControl ID="m_compAttachments" runat="server" OnParameterClick="m_compAttachments_ParameterClick" />
                <asp:CustomValidator ID="m_validatorAttachments" runat="server" ValidationGroup="ValidateMessage" OnServerValidate="m_validatorAttachments_ServerValidate" Display="None" />
                <ea:AjaxFileUploader ID="m_ajaxFileUploader" runat="server" OnFilePosted="m_ajaxFileUploader_FilePosted" OnPostTimedOut="m_ajaxFileUploader_PostTimedOut" />
                <asp:CustomValidator ID="m_validatorUploadTimeout" runat="server" ValidationGroup="ValidateMessage" OnServerValidate="m_validatorUploadTimeout_ServerValidate" Display="None" />
            </div>
            <div id="m_divContentNone" runat="server" visible="false"></div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
