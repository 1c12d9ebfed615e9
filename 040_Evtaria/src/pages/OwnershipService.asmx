<%@ WebService Language="C#" Class="OwnershipService" %>
