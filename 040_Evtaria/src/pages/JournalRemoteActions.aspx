<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_JournalRemoteActions" %>
<%@ Register TagPrefix="mm" Namespace="Evtaria.Web.UI.Controls.MessageMasterTable" Assembly="Evtaria.Web.UI.Controls.MessageMasterTable" %>
<%@ Register TagPrefix="sp" Namespace="Evtaria.Web.UI.Controls.SearchPanel" Assembly="Evtaria.Web.UI.Controls" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:PlaceHolder ID="phPageHeader" runat="server" />
    <asp:MultiView ID="multiView" runat="server">
        <asp:View ID="viewJournal" runat="server">
            <table>
                <tr id="trSearch" runat="server"><td>
                    <sp:SearchContainer ID="webSearchPanel" runat="server" OnSearchClick="OnSearchClicked" OnFilterSearchClick="OnFilterSearchClicked" OnFilterClearClick="OnFilterClearClicked" />
                </td></tr>
                <tr id="trSearchPadder" runat="server"><td></td></tr>
            </table>
            <ea:TableTitleControl ID="m_titleOverview" runat="server" OnNumRecordsPerPageChanged="m_titleOverview_NumRecordsPerPageChanged" />
            <mm:MMTable ID="mmTableJournal" runat="server" />
        </asp:View>
        <asp:View ID="viewDetails" runat="server">
            <ea:TableTitleControl ID="m_titleDetails" runat="server" ShowPagingInformation="false" />
            <mm:MMTable ID="m_mmTableDetails" runat="server" />
            <asp:Button ID="m_btBack" runat="server" Text="<%$ Resources:StringTable, MESSAGEBOX_MENU_BACK %>" OnClick="m_btBack_OnClick" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
