-- Registers this machine as a server instance, the OPC connector as a module and as the event
-- provider "OPCConnector" with the event parameter ItemName (its values are the DA items that a
-- classic OPC service subscribes), as setup does. Run after create.sh:
--   mariadb -ummea -pmmea -h127.0.0.1 dbo < 011_EvtariaDatabase/sql/register-opc-connector.sql
INSERT INTO [Instances] ([HostName], [Status], [LastAliveTimestamp], [StatusInt])
SELECT @@hostname, 'Running', UTC_TIMESTAMP(3), 0 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM [Instances] WHERE [HostName] = @@hostname);

INSERT INTO [Modules] ([QueueName], [ModuleName], [QueueServerSide], [ConfigurationUpdateInterval], [ConfigurationUpdateMode], [Status])
SELECT 'mmopcconnector', 'OPCConnector', 1, 0, 0, 0 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM [Modules] WHERE [QueueName] = 'mmopcconnector' AND [ModuleName] = 'OPCConnector');

-- Type and ProviderType 1: a connector module (EventProviderTypes.InternalConnectorModule).
INSERT INTO [EventProviders] ([ProviderType], [Name], [ProviderOptions], [DisplayName], [Type], [DateCreated], [RelatedMediaType])
SELECT 1, 'OPCConnector', 0, 'OPC Connector', 1, UTC_TIMESTAMP(3), 0 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM [EventProviders] WHERE [Name] = 'OPCConnector');

INSERT INTO [EventParameters] ([DisplayName], [Name], [ForbiddenEvaluations], [ProviderID], [ParameterOptions], [ParameterForbiddenEvaluations], [UseableForDuplicateSuppression])
SELECT 'Item name', 'ItemName', 0, p.[ID], 0, 0, 0 FROM [EventProviders] p
WHERE p.[Name] = 'OPCConnector' AND NOT EXISTS (SELECT 1 FROM [EventParameters] e WHERE e.[ProviderID] = p.[ID] AND e.[Name] = 'ItemName');
