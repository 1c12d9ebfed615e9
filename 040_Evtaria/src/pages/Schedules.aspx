<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="pages_SchedulesPage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server" />
