<%@ Application Inherits="Evtaria.WebService.Proxy.Global" %>
