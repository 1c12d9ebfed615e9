<%@ Page Language="C#" MasterPageFile="~/pages/MasterLayout.Master" Inherits="RemoteActionsPage" %>
