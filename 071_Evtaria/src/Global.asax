<%@ Application Inherits="Evtaria.WebService.EAWebService.Global" %>
