<%@ WebHandler Language="C#" Class="HealthMonitor" %>
