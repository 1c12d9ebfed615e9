<%@ Control Language="C#" Inherits="EAPortal.controls.EditCompositionParameter2" %>
