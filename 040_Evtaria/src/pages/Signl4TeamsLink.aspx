<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="Evtaria.Web.UI.Signl4TeamsLinkPage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server" />
