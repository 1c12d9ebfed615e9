<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="MessageStatistics" %>
<%@ Register TagPrefix="dd" Namespace="Evtaria.Web.UI.Controls.DropDownMenu" Assembly="Evtaria.Web.UI.Controls.DropDownMenu" %>
<%@ Register TagPrefix="st" Namespace="Evtaria.Web.UI.Controls.StatisticControls" Assembly="Evtaria.Web.UI.Controls.StatisticControls" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <asp:PlaceHolder ID="m_phPageHeader" runat="server" />
    <asp:Label ID="Label8" runat="server" />
    <dd:DDMenuControl ID="m_ddmenuMain" runat="server" />
    <st:StatisticsFilterGroupControl ID="m_FilterGroupControl" runat="server" />
    <telerik:RadChart ID="m_ChartDiagram" runat="server" />
    <asp:PlaceHolder ID="m_phReport" runat="server" />
</asp:Content>
