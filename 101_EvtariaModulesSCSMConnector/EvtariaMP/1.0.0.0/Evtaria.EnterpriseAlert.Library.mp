<?xml version="1.0" encoding="utf-8"?>
<!-- The connector's management pack: the Enterprise Alert connector class, the incident extension
     the workflows and the connector read and write, the pull relationship and the incident source. -->
<ManagementPack ContentReadable="true" SchemaVersion="2.0">
  <Manifest>
    <Identity>
      <ID>Evtaria.EnterpriseAlert.Library</ID>
      <Version>1.0.0.0</Version>
    </Identity>
    <Name>Evtaria Enterprise Alert Library</Name>
    <KeyToken>2e109d131ff74bfd</KeyToken>
    <References>
      <Reference Alias="System"><ID>System.Library</ID></Reference>
      <Reference Alias="SystemCenter"><ID>Microsoft.SystemCenter.Library</ID></Reference>
      <Reference Alias="WorkItem"><ID>System.WorkItem.Library</ID></Reference>
      <Reference Alias="Incident"><ID>System.WorkItem.Incident.Library</ID></Reference>
    </References>
  </Manifest>
  <TypeDefinitions>
    <EntityTypes>
      <ClassTypes>
        <ClassType ID="Evtaria.EnterpriseAlert.Interop.SCSM.EAConnector" Accessibility="Public" Base="SystemCenter!Microsoft.SystemCenter.Connector" Hosted="false" Abstract="false" />
        <ClassType ID="Evtaria.EnterpriseAlert.Interop.SCSM.IncidentExtension.ClassType" Accessibility="Public" Base="Incident!System.WorkItem.Incident" Extension="true" Hosted="false" Abstract="false">
          <Property ID="AutomationTasks" Type="string" />
          <Property ID="ForwardTimestamp" Type="datetime" />
          <Property ID="ForwardToEnterpriseAlert" Type="bool" />
          <Property ID="ForwardedToEnterpriseAlert" Type="bool" />
          <Property ID="EAWorkflowAnalystAssignment" Type="bool" />
          <Property ID="EAWorkflowNotifyAffectedUser" Type="bool" />
          <Property ID="EAWorkflowNotifyAssignedAnalyst" Type="bool" />
          <Property ID="EAWorkflowSimplyForward" Type="bool" />
        </ClassType>
      </ClassTypes>
      <RelationshipTypes>
        <RelationshipType ID="ObjectsToPull" Accessibility="Public" Base="System!System.Reference">
          <Source ID="Connector" Type="Evtaria.EnterpriseAlert.Interop.SCSM.EAConnector" />
          <Target ID="WorkItem" Type="WorkItem!System.WorkItem" />
        </RelationshipType>
      </RelationshipTypes>
      <EnumerationTypes>
        <EnumerationValue ID="IncidentSourceEnum.EnterpriseAlert" Accessibility="Public" Parent="Incident!IncidentSourceEnum" Ordinal="100" />
      </EnumerationTypes>
    </EntityTypes>
  </TypeDefinitions>
  <LanguagePacks>
    <LanguagePack ID="ENU" IsDefault="true">
      <DisplayStrings>
        <DisplayString ElementID="Evtaria.EnterpriseAlert.Interop.SCSM.EAConnector"><Name>Enterprise Alert Connector</Name></DisplayString>
        <DisplayString ElementID="IncidentSourceEnum.EnterpriseAlert"><Name>Enterprise Alert</Name></DisplayString>
      </DisplayStrings>
    </LanguagePack>
  </LanguagePacks>
</ManagementPack>
