<%@ Page Language="C#" MasterPageFile="DefaultLayout.Master" %>
