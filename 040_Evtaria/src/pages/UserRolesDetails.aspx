<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="Evtaria.Web.UI.UserRolesDetailsPage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server" />
