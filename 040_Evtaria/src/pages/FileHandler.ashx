<%@ WebHandler Language="C#" Class="FileHandler" %>
