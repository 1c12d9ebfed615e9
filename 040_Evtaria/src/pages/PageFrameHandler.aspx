<%@ Page Language="C#" Inherits="PageFrameHandler" %>
