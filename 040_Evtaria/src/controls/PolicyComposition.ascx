<%@ Control Language="C#" Inherits="controls_PolicyComposition" %>
<asp:ScriptManagerProxy ID="m_scriptManagerProxy" runat="server" />
<asp:UpdatePanel ID="m_updatePanelComposition" runat="server">
    <ContentTemplate>
        <ea:TableTitleControl ID="TableTitleControl3" runat="server" />
        <asp:HiddenField ID="languageSelection" runat="server" OnValueChanged="languageSelection_ValueChanged" />
        <ea:ExpanderControl ID="m_expParam" runat="server" />
        <asp:PlaceHolder ID="m_phCompParameterInfo" runat="server" />
        <table>
            <tr>
                <td><asp:Label ID="lblSubject" runat="server" Text="Subject" /></td>
                <td>
                    <ea:CompositionControl ID="m_compSubject" runat="server" OnParameterClick="m_compSubject_ParameterClick" />
                    <asp:CustomValidator ID="m_validatorSubject" runat="server" ValidationGroup="Composition" Display="Dynamic" OnServerValidate="m_validatorSubject_ServerValidate" />
                </td>
            </tr>
            <tr>
                <td><asp:Label ID="lblBody" runat="server" Text="Text" /></td>
                <td>
                    <ea:CompositionControl ID="m_compBody" runat="server" OnParameterClick="m_compBody_ParameterClick" />
                    <asp:CustomValidator ID="m_validatorBody" runat="server" ValidationGroup="Composition" Display="Dynamic" OnServerValidate="m_validatorBody_ServerValidate" />
                </td>
            </tr>
            <tr>
                <td><asp:Label ID="m_lblAttachmentHeader" runat="server" Text="Attachments" /></td>
                <td>
                    <ea:CompositionControl ID="m_compAttachments" runat="server" OnParameterClick="m_compAttachments_ParameterClick" />
                    <asp:CustomValidator ID="m_validatorAttachments" runat="server" ValidationGroup="Composition" Display="Dynamic" OnServerValidate="m_validatorAttachments_ServerValidate" />
                    <ea:AjaxFileUploader ID="m_ajaxFileUploader" runat="server" OnFilePosted="m_ajaxFileUploader_FilePosted" OnPostTimedOut="m_ajaxFileUploader_PostTimedOut" />
                    <asp:CustomValidator ID="m_validatorUploadTimeout" runat="server" ValidationGroup="Composition" Display="Dynamic" OnServerValidate="m_validatorUploadTimeout_ServerValidate" />
                </td>
            </tr>
        </table>
    </ContentTemplate>
</asp:UpdatePanel>
