<%@ WebHandler Language="C#" Class="Evtaria.WebService.EAWebService.EventConnectorServer" %>
