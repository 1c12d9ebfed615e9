<%@ WebService Language="C#" Class="EventProviderAPIWS" %>
