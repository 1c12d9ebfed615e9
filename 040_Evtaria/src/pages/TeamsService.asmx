<%@ WebService Language="C#" Class="Evtaria.Web.UI.Handlers.TeamsService" %>
