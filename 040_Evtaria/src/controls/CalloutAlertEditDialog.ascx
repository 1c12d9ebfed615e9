<%@ Control Language="C#" Inherits="controls_CalloutAlertEditDialog" %>
<%@ Register TagPrefix="uc" TagName="PolicyAlertEditDialog" Src="~/controls/PolicyAlertEditDialog.ascx" %>
<uc:PolicyAlertEditDialog ID="m_policyAlertEditDialog" runat="server" />
