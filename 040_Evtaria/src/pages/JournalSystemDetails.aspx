<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_JournalSystemDetails" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <ea:HeaderControl ID="m_header" runat="server" />
    <asp:UpdatePanel ID="UpdatePanelContent" runat="server">
        <ContentTemplate>
            <div id="m_divContent" runat="server">
                <ea:FormDataView ID="m_formGeneral" runat="server">
                    <ItemTemplate>
                        <table>
                            <tr><td><%# Eval("Severity") %></td><td><%# Eval("Timestamp") %></td></tr>
                            <tr><td><%# Eval("Source") %></td><td><%# Eval("Server") %></td></tr>
                            <tr><td><%# Eval("Code") %></td><td><%# Eval("Description") %></td></tr>
                            <tr><td><%# Eval("Status") %></td><td><%# Eval("StatusCode") %></td></tr>
                            <tr><td colspan="2"><asp:PlaceHolder ID="m_phTriggeredPolicies" runat="server" OnDataBinding="m_phTriggeredPolicies_DataBinding" /></td></tr>
                        </table>
                    </ItemTemplate>
                </ea:FormDataView>
                <ea:ActionControl ID="m_btBack" runat="server" OnClick="m_btBack_Click" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
