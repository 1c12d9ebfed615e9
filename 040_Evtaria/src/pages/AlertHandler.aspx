<%@ Page Language="C#" Inherits="Evtaria.Web.UI.AlertHandler" %>
