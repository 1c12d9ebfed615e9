<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_ConfigGallery" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:UpdatePanel ID="ConfigGalleryUpdatePanel" runat="server">
        <ContentTemplate>
            <ea:TableTitleControl ID="m_titleOverview" runat="server" ShowPagingInformation="false" Text="<%# GetNewItemWizardText() %>" OnTagSelected="Overview_TagSelected" />
            <asp:TextBox ID="SearchBox" runat="server" AutoPostBack="true" OnTextChanged="SearchBox_TextChanged" />
            <ajax:TextBoxWatermarkExtender ID="SearchBox_Watermark" runat="server" TargetControlID="SearchBox" WatermarkText="<%$ Resources:StringTable, AC_SEARCH_WATERMARK_ENTITIES %>" />
            <table class="ConfigGallery">
            <% foreach (var module in GetModules()) { %>
                <tr class="ConfigGalleryTile" data-position="<%= GetTilePosition() %>">
                    <td><%= HttpUtility.HtmlEncode(module.DisplayName) %></td>
                    <td><%= HttpUtility.HtmlEncode(module.Description) %></td>
                    <td>
                    <% if (!module.IsValid) { %><span class="Badge"><%= GetInvalidBagde() %></span> <%= GetInvalidText() %><% } %>
                    <% if (module.IsLicensedAndLoaded) { %>
                        <a href="ConfigDetails.aspx?ConfigType=<%= (int)ConfigType %>&amp;ModuleId=<%= module.Id %>"><%= GetContinueText() %></a>
                    <% } else { %>
                        <%= GetUpgradeText() %>
                    <% } %>
                    </td>
                </tr>
            <% } %>
            </table>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
