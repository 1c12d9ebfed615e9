<%@ Application Inherits="Evtaria.WebService.EAClientAPI.Mobile.Global" %>
