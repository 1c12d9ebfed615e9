<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="Evtaria.Web.UI.JournalCalloutsPage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
        <ContentTemplate>
            <div id="m_panelHeader" runat="server"><ea:HeaderControl ID="m_header" runat="server" /></div>
            <asp:Button ID="m_btEnterPost" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
