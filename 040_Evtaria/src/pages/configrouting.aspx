<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="ConfigRouting" %>
<%@ Register TagPrefix="mm" Namespace="Evtaria.Web.UI.Controls.MessageMasterTable" Assembly="Evtaria.Web.UI.Controls.MessageMasterTable" %>
<%@ Register TagPrefix="ps" Namespace="Evtaria.Web.UI.Controls.PopupSelection" Assembly="Evtaria.Web.UI.Controls" %>
<%@ Register TagPrefix="val" Namespace="Evtaria.Web.UI.Controls.Validators" Assembly="Evtaria.Web.UI.Controls" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:PlaceHolder ID="m_phPageHeader" runat="server" />
    <asp:MultiView ID="m_MultiView" runat="server" ActiveViewIndex="0">
        <asp:View ID="m_ViewSummary" runat="server">
            <mm:MMTable ID="m_MMTable" runat="server" />
        </asp:View>
        <asp:View ID="m_ViewDetailed" runat="server">
            <mm:MMTable ID="m_mmTablePropsHeader" runat="server" />
            <ea:ExtendedTable ID="m_tbRoute" runat="server">
                <tr>
                    <th><asp:Label ID="m_labelProperty" runat="server" Text="<%$ Resources:StringTable, PAGE_TABLEHEADERS_PROPERTY %>" /></th>
                    <th><asp:Label ID="m_labelValue" runat="server" Text="<%$ Resources:StringTable, PAGE_TABLEHEADERS_VALUE %>" /></th>
                </tr>
                <tr>
                    <td>
                        <asp:Label ID="m_lblName" runat="server" AssociatedControlID="m_txtName" Text="<%$ Resources:StringTable, PAGE_TABLEHEADERS_NAME %>" />
                        <asp:CustomValidator ID="m_validatorNameExists" runat="server" Display="Dynamic" Text=" *" ErrorMessage="<%$ Resources:UserMessages, ERROR_NAME_EXISTS %>" OnServerValidate="m_validatorNameExists_ServerValidate" />
                        <asp:CustomValidator ID="m_validatorRouteNameInvalid" runat="server" Display="Dynamic" Text=" *" OnServerValidate="m_validatorRouteNameInvalid_ServerValidate" />
                    </td>
                    <td><asp:TextBox ID="m_txtName" runat="server" MaxLength="255" /></td>
                </tr>
                <tr id="m_trTenants" runat="server">
                    <td><asp:Label ID="labelTenants" runat="server" /> <val:GroupedFieldValidator ID="m_ValidateTenants" runat="server" ControlToValidate="m_pcTenants" /></td>
                    <td><ps:PopupControl ID="m_pcTenants" runat="server" /></td>
                </tr>
                <tr id="m_trChannel" runat="server">
                    <td><asp:Literal ID="labelChannel" runat="server" Text="<%$ Resources:StringTable, ROUTING_SELECT_CHANNEL %>" /> <val:GroupedFieldValidator ID="m_channelSelectionValidator" runat="server" ControlToValidate="m_channelSelectionControl" ErrorMessage="<%$ Resources:UserMessages, ROUTING_NO_CHANNEL_SELECTED %>" /></td>
                    <td><ps:PopupControl ID="m_channelSelectionControl" runat="server" /></td>
                </tr>
                <tr id="m_trPrefixes" runat="server">
                    <td><asp:Label ID="m_labelPrefixes" runat="server" AssociatedControlID="m_tbPrefixes" Text="Prefixes" /></td>
                    <td><asp:TextBox ID="m_tbPrefixes" runat="server" /> <asp:Label ID="m_labelPrefixes2" runat="server" /></td>
                </tr>
                <tr id="m_trDevices" runat="server">
                    <td><asp:Label ID="Label1" runat="server" Text="<%$ Resources:StringTable, ROUTING_SELECT_DEVICE %>" /> <asp:CustomValidator ID="m_validatorPushDevice" runat="server" Display="Dynamic" Text=" *" ErrorMessage="<%$ Resources:UserMessages, ROUTING_NO_DEVICE_SELECTED %>" OnServerValidate="m_validatorPushDevice_ServerValidate" /></td>
                    <td><ps:PopupControl ID="PushDevicesControl" runat="server" /><ps:PopupControl ID="PushIPDevicesControl" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="m_labelMsgDistribution" runat="server" AssociatedControlID="m_ddMsgDistribution" Text="Message distribution" /></td>
                    <td>
                        <asp:DropDownList ID="m_ddMsgDistribution" runat="server">
                            <asp:ListItem Text="Fail-over" Value="1" />
                            <asp:ListItem Text="Best status" Value="2" />
                            <asp:ListItem Text="Round robin" Value="4" />
                        </asp:DropDownList>
                    </td>
                </tr>
            </ea:ExtendedTable>
            <asp:CustomValidator ID="m_validatorNoConnections" runat="server" Display="Dynamic" Text=" *" ErrorMessage="<%$ Resources:UserMessages, ROUTING_NO_CONNECTIONS %>" OnServerValidate="m_validatorNoConnections_ServerValidate" />
            <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
                <ContentTemplate>
                    <asp:GridView ID="ServicesGridView" runat="server" AutoGenerateColumns="false" ShowFooter="true"
                        OnRowDeleting="ServicesGridView_RowDeleting" OnRowDataBound="ServicesGridView_RowDataBound">
                        <Columns>
                            <asp:TemplateField>
                                <ItemTemplate>
                                    <asp:DropDownList ID="ServicesSorter" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ServicesSorter_SelectedIndexChanged" />
                                </ItemTemplate>
                                <FooterTemplate>
                                    <asp:TextBox ID="AddServiceTextbox" runat="server" AutoPostBack="true" OnTextChanged="AddServiceTextbox_TextChanged" />
                                    <ajax:AutoCompleteExtender ID="AddServiceTextbox_AutoComplete" runat="server" TargetControlID="AddServiceTextbox" />
                                </FooterTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField>
                                <ItemTemplate><asp:Image ID="m_imgService" runat="server" ImageUrl='<%# Eval("ImageUrl") %>' ToolTip='<%# Eval("ImageTooltip") %>' /></ItemTemplate>
                            </asp:TemplateField>
                            <asp:BoundField DataField="Module" />
                            <asp:BoundField DataField="Service" HeaderText="<%$ Resources:StringTable, ROUTING_SERVICES_SELECTED %>" />
                            <asp:TemplateField>
                                <ItemTemplate><asp:ImageButton ID="m_btDeleteService" runat="server" CommandName="Delete" ImageUrl="~/images/delete.png" CausesValidation="false" /></ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                </ContentTemplate>
            </asp:UpdatePanel>
            <mm:MMTable ID="m_MMTableMenuButtons" runat="server" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
