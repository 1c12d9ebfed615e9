<%@ Control Language="C#" Inherits="TestDialog" %>
<%@ Register TagPrefix="ps" Namespace="Evtaria.Web.UI.Controls.PageSettings" Assembly="Evtaria.Web.UI.Controls" %>
<asp:Panel ID="m_panelDialog" runat="server">
    <asp:UpdatePanel ID="m_updatePanelBody" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:UpdatePanel ID="m_updatePanelPageSettings" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <ps:WebPageSettings ID="m_pageSettings" runat="server" />
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:Button ID="m_btSave" runat="server" Text="OK" ValidationGroup="ColumnOptions" OnClick="m_btSave_Click" />
            <asp:Button ID="m_btDialogClose" runat="server" Text="Cancel" CausesValidation="false" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Panel>
<ajax:ModalPopupExtender ID="m_dialogModalPopupExtender" runat="server" TargetControlID="m_panelDialog" PopupControlID="m_panelDialog" />
