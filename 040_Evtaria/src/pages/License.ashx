<%@ WebHandler Language="C#" Class="LicenseFileHandler" %>
