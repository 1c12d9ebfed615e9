<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="Evtaria.Web.UI.AlertCenterPage" %>
<%@ Register TagPrefix="uc" TagName="AlertDetails" Src="~/controls/AlertDetails.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <div id="m_panelHeader" runat="server"><ea:HeaderControl ID="m_header" runat="server" /></div>
    <uc:AlertDetails ID="m_alertDetails" runat="server" />
</asp:Content>
