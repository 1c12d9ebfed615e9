<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="Evtaria.Web.UI.CalloutsRaisePage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
        <ContentTemplate>
            <asp:Panel ID="m_panelHeader" runat="server"><ea:HeaderControl ID="m_header" runat="server" /></asp:Panel>
            <asp:Panel ID="m_panelTiles" runat="server">
                <asp:Repeater ID="m_repeaterTiles" runat="server">
                    <ItemTemplate><div calloutid='<%# Eval("Id") %>'><%# HttpUtility.HtmlEncode(Eval("DisplayName")) %></div></ItemTemplate>
                </asp:Repeater>
            </asp:Panel>
            <div id="m_panelNoItems" runat="server" visible="false"></div>
            <asp:Panel ID="m_panelCreateItems" runat="server" Visible="false" />
            <asp:Button ID="m_btDummy" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
