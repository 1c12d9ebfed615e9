<%@ WebService Language="C#" Class="EventProviderAPILicensedWS" %>
