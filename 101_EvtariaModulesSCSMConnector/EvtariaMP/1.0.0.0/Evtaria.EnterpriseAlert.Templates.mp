<?xml version="1.0" encoding="utf-8"?>
<!-- The connector's incident template pack. -->
<ManagementPack ContentReadable="true" SchemaVersion="2.0">
  <Manifest>
    <Identity>
      <ID>Evtaria.EnterpriseAlert.Templates</ID>
      <Version>1.0.0.0</Version>
    </Identity>
    <Name>Evtaria Enterprise Alert Templates</Name>
    <KeyToken>2e109d131ff74bfd</KeyToken>
    <References>
      <Reference Alias="Incident"><ID>System.WorkItem.Incident.Library</ID></Reference>
    </References>
  </Manifest>
  <Templates>
    <ObjectTemplate ID="Evtaria.EnterpriseAlert.Templates.Incident" TypeID="Incident!System.WorkItem.Incident">
      <Property Path="$Context/Property[Type='Incident!System.WorkItem.Incident']/Source$">$MPElement[Name='IncidentSourceEnum.EnterpriseAlert']$</Property>
    </ObjectTemplate>
  </Templates>
  <LanguagePacks>
    <LanguagePack ID="ENU" IsDefault="true">
      <DisplayStrings>
        <DisplayString ElementID="Evtaria.EnterpriseAlert.Templates.Incident"><Name>Enterprise Alert Incident</Name></DisplayString>
      </DisplayStrings>
    </LanguagePack>
  </LanguagePacks>
</ManagementPack>
