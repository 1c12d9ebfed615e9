<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="Evtaria.Web.UI.Signl4TeamsPage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server" />
