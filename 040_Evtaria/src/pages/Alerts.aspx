<%@ Page Language="C#" Inherits="pages_Alerts" %>
