<%@ Control Language="C#" Inherits="EAPortal.controls.EditPolicyRecommendedRAsDialog" %>
