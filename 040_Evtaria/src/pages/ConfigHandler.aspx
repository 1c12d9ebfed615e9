<%@ Page Language="C#" Inherits="ConfigHandler" %>
