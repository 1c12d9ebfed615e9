<%@ Control Language="C#" Inherits="EAPortal.controls.PublicDNSRegister" %>
<div id="publicDNSRegister">
    <label for="publicDNS"><%= Resources.StringTable.CONFIG_GENERAL_PUBLIC_DNS_FIELD %></label>
    <input type="text" id="publicDNS" title="<%= HttpUtility.HtmlAttributeEncode(Resources.StringTable.CONFIG_GENERAL_PUBLIC_DNS_FIELD_TOOLTIP) %>" />
    <label><input type="checkbox" id="publicDNSCertificate" /> self-signed certificate</label>
    <button type="button" onclick="configExtra.saveDNS();"><%= Resources.StringTable.CONFIG_GENERAL_PUBLIC_DNS_REGISTER %></button>
    <span id="publicDNSStatus"></span>
</div>
