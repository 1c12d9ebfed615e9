<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="OnCallPlansPage" %>
<%@ Register TagPrefix="uc" TagName="TileControl" Src="~/controls/TileControl.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
        <ContentTemplate>
            <asp:Timer ID="m_timerRefresh" runat="server" Enabled="false" />
            <ea:HeaderControl ID="m_header" runat="server" />
            <asp:LinkButton ID="m_linkMyTeams" runat="server" Text="<%$ Resources:StringTable, DASHBOARD_ON_CALL_PLANS_MY_TEAMS %>" OnClick="OnNavigationLinkClicked" />
            <asp:Label ID="m_lblSpacerPlannedTeams" runat="server" Text="|" />
            <asp:LinkButton ID="m_linkPlannedTeams" runat="server" Text="<%$ Resources:StringTable, DASHBOARD_ON_CALL_PLANS_PLANNED_TEAMS %>" OnClick="OnNavigationLinkClicked" />
            <asp:Label ID="m_lblSpacerAllTeams" runat="server" Text="|" />
            <asp:LinkButton ID="m_linkAllTeams" runat="server" Text="<%$ Resources:StringTable, DASHBOARD_ON_CALL_PLANS_ALL_TEAMS %>" OnClick="OnNavigationLinkClicked" />
            <asp:Repeater ID="m_repeaterTiles" runat="server">
                <ItemTemplate>
                    <uc:TileControl runat="server" TileId='<%# Eval("Id") %>' TextTop='<%# Eval("Text") %>' TextBottom='<%# Eval("SubText") %>' PostBackBehaviour="true" OnClick="OnTileClicked" />
                </ItemTemplate>
            </asp:Repeater>
            <div id="m_divNoItems" runat="server"><asp:Label ID="m_lblNoItems" runat="server" /></div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
