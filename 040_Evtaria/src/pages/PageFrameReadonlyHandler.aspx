<%@ Page Language="C#" Inherits="PageFrameReadonlyHandler" %>
