<%@ Page Language="C#" MasterPageFile="DefaultLayout.Master" Inherits="DefaultPage" %>
