<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="AppsInfo" %>
<%@ Register TagPrefix="uc" TagName="ActionTileControl" Src="~/controls/ActionTileControl.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
        <ContentTemplate>
            <ea:HeaderControl ID="m_header" runat="server" />
            <h1><asp:Label ID="Headline" runat="server" Text="<%$ Resources:StringTable, APPS_INFO_HEADLINE %>" /></h1>
            <p><asp:Label ID="HeadlineSub" runat="server" Text="<%$ Resources:StringTable, APPS_INFO_SUBHEADLINE %>" /></p>
            <div>
                <uc:ActionTileControl ID="m_ActionIPhone" runat="server" ActionTag="iPhone" PostBackBehaviour="true" OnClick="Action_Click"
                    ActionName="<%$ Resources:StringTable, APPS_INFO_TILE_IPHONE %>" ActionDescription="<%$ Resources:StringTable, APPS_INFO_TILE_DESCRIPTION %>" />
                <uc:ActionTileControl ID="m_ActionAndroid" runat="server" ActionTag="Android" PostBackBehaviour="true" OnClick="Action_Click"
                    ActionName="<%$ Resources:StringTable, APPS_INFO_TILE_ANDROID %>" ActionDescription="<%$ Resources:StringTable, APPS_INFO_TILE_DESCRIPTION %>" />
                <uc:ActionTileControl ID="m_ActionWindowsPhone" runat="server" ActionTag="WindowsPhone" PostBackBehaviour="true" OnClick="Action_Click"
                    ActionName="<%$ Resources:StringTable, APPS_INFO_TILE_WINDOWSPHONE %>" ActionDescription="<%$ Resources:StringTable, APPS_INFO_TILE_DESCRIPTION %>" />
            </div>
            <asp:Panel ID="InfoPanelFirstRow" runat="server" Visible="false">
                <asp:Image ID="InfoPanelFirstRowArrow" runat="server" ImageUrl="~/images/arrow_up.png" />
                <asp:Image ID="QRCodeFirstRow" runat="server" />
                <asp:Label ID="AppInfoTextFirstRow" runat="server" />
                <asp:HyperLink ID="AppInfoLinkFirstRow" runat="server" Target="_blank" />
            </asp:Panel>
            <div>
                <uc:ActionTileControl ID="m_ActionBlackBerry" runat="server" ActionTag="BlackBerry" PostBackBehaviour="true" OnClick="Action_Click"
                    ActionName="<%$ Resources:StringTable, APPS_INFO_TILE_BLACKBERRY %>" ActionDescription="<%$ Resources:StringTable, APPS_INFO_TILE_DESCRIPTION %>" />
            </div>
            <asp:Panel ID="InfoPanelSecondRow" runat="server" Visible="false">
                <asp:Image ID="InfoPanelSecondRowArrow" runat="server" ImageUrl="~/images/arrow_up.png" />
                <asp:Image ID="QRCodeSecondRow" runat="server" />
                <asp:Label ID="AppInfoTextSecondRow" runat="server" />
                <asp:HyperLink ID="AppInfoLinkSecondRow" runat="server" Target="_blank" />
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
