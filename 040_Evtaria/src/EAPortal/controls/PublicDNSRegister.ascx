<%@ Control Language="C#" Inherits="EAPortal.controls.PublicDNSRegister" %>
