<%@ Page Language="C#" Inherits="OnCallHandler" %>
