<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_ConfigRedundancy" %>
<%@ Register TagPrefix="mm" Namespace="Evtaria.Web.UI.Controls.MessageMasterTable" Assembly="Evtaria.Web.UI.Controls.MessageMasterTable" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:PlaceHolder ID="m_phPageHeader" runat="server" />
    <asp:MultiView ID="m_MultiView" runat="server" ActiveViewIndex="0">
        <asp:View ID="m_View1" runat="server">
            <mm:MMTable ID="m_mmTableInstances" runat="server" />
            <mm:MMTable ID="m_mmTableHeader" runat="server" />
            <table>
                <tr>
                    <td><asp:Label ID="Label5" runat="server" Text="<%$ Resources:StringTable, HA_MODE %>" /></td>
                    <td id="m_tdHAMode" runat="server">
                        <asp:Label ID="Label1" runat="server" AssociatedControlID="m_drpHAMode" Text="<%$ Resources:StringTable, HA_MODE %>" Visible="false" />
                        <asp:DropDownList ID="m_drpHAMode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="m_drpHAMode_SelectedIndexChanged">
                            <asp:ListItem Text="<%$ Resources:StringTable, HA_MODE_AP %>" Value="0" />
                            <asp:ListItem Text="<%$ Resources:StringTable, HA_MODE_APS %>" Value="1" />
                            <asp:ListItem Text="<%$ Resources:StringTable, HA_MODE_AA %>" Value="2" />
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr id="m_trFailback" runat="server">
                    <td><asp:Label ID="Label8" runat="server" Text="<%$ Resources:StringTable, HA_CONN %>" /></td>
                    <td><asp:CheckBox ID="m_chkFailbackEnabled" runat="server" /><asp:Label ID="Label2" runat="server" AssociatedControlID="m_chkFailbackEnabled" Text="<%$ Resources:StringTable, HA_FAILBACK_ENABLED %>" /></td>
                </tr>
                <tr id="m_trPassiveConn" runat="server">
                    <td><asp:Label ID="m_lblOnSuspend" runat="server" AssociatedControlID="m_ddOnSuspend" Text="<%$ Resources:StringTable, REDUNDANCY_ONSUSPEND %>" ToolTip="<%$ Resources:StringTable, REDUNDANCY_ON_SUSPEND_TOOLTIP %>" /></td>
                    <td id="m_tdSuspend" runat="server">
                        <asp:DropDownList ID="m_ddOnSuspend" runat="server">
                            <asp:ListItem Text="<%$ Resources:StringTable, REDUNDANCY_ONSUSPEND_DROP %>" Value="0" />
                            <asp:ListItem Text="<%$ Resources:StringTable, REDUNDANCY_ONSUSPEND_KEEP %>" Value="1" />
                        </asp:DropDownList>
                    </td>
                </tr>
            </table>
            <asp:PlaceHolder ID="m_phMenu" runat="server" />
        </asp:View>
        <asp:View ID="m_View2" runat="server">
            <mm:MMTable ID="m_mmTablePropsHeader" runat="server" />
            <table>
                <tr>
                    <td><asp:Label ID="m_lblHostName" runat="server" AssociatedControlID="m_txtHostName" Text="<%$ Resources:StringTable, SERVER_PROPERTY_HOSTNAME %>" /></td>
                    <td>
                        <asp:TextBox ID="m_txtHostName" runat="server" MaxLength="255" />
                        <asp:CustomValidator ID="m_validateHostname" runat="server" Display="Dynamic" Text="&lt;span title=&quot;&quot;&gt;*&lt;/span&gt;" ErrorMessage="<%$ Resources:StringTable, VALIDITY_EMPTY %>" OnServerValidate="m_validateHostname_ServerValidate" />
                        <asp:CustomValidator ID="m_validateUniqueHostname" runat="server" Display="Dynamic" Text="&lt;span title=&quot;&quot;&gt;*&lt;/span&gt;" ErrorMessage="<%$ Resources:StringTable, ERROR_SERVER_INSTANCE_EXISTS %>" OnServerValidate="m_validateUniqueHostname_ServerValidate" />
                    </td>
                </tr>
            </table>
            <asp:Button ID="m_btnSubmit" runat="server" Text="<%$ Resources:StringTable, PAGE_SAVE %>" />
            <asp:PlaceHolder ID="m_phDetailedView" runat="server" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
