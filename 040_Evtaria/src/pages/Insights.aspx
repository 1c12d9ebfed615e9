<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="Insights" %>
<%@ Register TagPrefix="uc" TagName="TileControl" Src="~/controls/TileControl.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <ea:HeaderControl ID="m_header" runat="server" />
    <ea:ImageButtonControl ID="m_btnBack" runat="server" />
    <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
        <ContentTemplate>
            <asp:Timer ID="m_timerRefresh" runat="server" />
            <asp:Repeater ID="m_repeaterTiles" runat="server">
                <ItemTemplate>
                    <uc:TileControl ID="m_tile" runat="server" PostBackBehaviour="true" OnClick="OnTileClicked" IconEnabled="true"
                        TextTop='<%# Eval("Text") %>' TextSubTopHtml='<%# Eval("Description") %>' IconUrl='<%# Eval("Icon") %>'
                        TileColor='<%# Eval("TileColor") ?? TileControlColors.Gray %>' NavigateUrl='<%# Eval("Url") %>' />
                </ItemTemplate>
            </asp:Repeater>
            <div id="m_divNoItems" runat="server" visible="false"></div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
