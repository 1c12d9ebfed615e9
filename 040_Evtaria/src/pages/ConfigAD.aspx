<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="ConfigADPage" %>
<%@ Register TagPrefix="uc" TagName="ActionButton" Src="~/ActionButton.ascx" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder_Content" runat="server">
    <uc:ActionButton ID="ButtonSyncFind" runat="server" />
    <uc:ActionButton ID="ButtonSyncCancel" runat="server" />
    <uc:ActionButton ID="ButtonSyncSave" runat="server" />
</asp:Content>
