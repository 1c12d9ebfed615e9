<%@ Control Language="C#" Inherits="Evtaria.Web.UI.TileInfoPanel" %>
<asp:Image ID="ArrowImage" runat="server" />
<asp:Panel ID="StatusPanel" runat="server" Visible="false"><asp:Label ID="LabelStatusInformation" runat="server" /></asp:Panel>
<asp:Panel ID="ItemsPanel" runat="server" Visible="false">
    <asp:Repeater ID="RepeaterUsersInfo" runat="server">
        <ItemTemplate>
            <div class='<%# GetUserStatusColor((Evtaria.Models.Callouts.CalloutAlertMessageInfo)Container.DataItem) %>'>
                <asp:Image runat="server" ImageUrl='<%# GetUserRoleImage((int?)Eval("DestinationRole"), (int?)Eval("DestinationId")) %>' />
                <%# HttpUtility.HtmlEncode(Eval("DestinationName")) %> <%# GetFormatedTime((DateTime?)Eval("ReplyTime")) %> <%# HttpUtility.HtmlEncode(Eval("ReplyText")) %>
            </div>
        </ItemTemplate>
    </asp:Repeater>
</asp:Panel>
<asp:Panel ID="NoItemPanel" runat="server" Visible="false" />
