-- Registers this machine as a server instance and the HP connectors as modules, as setup does,
-- so that each connector finds both when it starts. Run after create.sh:
--   mariadb -ummea -pmmea -h127.0.0.1 dbo < 011_EvtariaDatabase/sql/register-hp-connectors.sql
-- The instance is found by the host name the module runs on (the database runs on the same host).
INSERT INTO [Instances] ([HostName], [Status], [LastAliveTimestamp], [StatusInt])
SELECT @@hostname, 'Running', UTC_TIMESTAMP(3), 0 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM [Instances] WHERE [HostName] = @@hostname);

INSERT INTO [Modules] ([QueueName], [ModuleName], [QueueServerSide], [ConfigurationUpdateInterval], [ConfigurationUpdateMode], [Status])
SELECT 'mmhpooconnector', 'HPOOConnector', 1, 0, 0, 0 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM [Modules] WHERE [QueueName] = 'mmhpooconnector' AND [ModuleName] = 'HPOOConnector');

INSERT INTO [Modules] ([QueueName], [ModuleName], [QueueServerSide], [ConfigurationUpdateInterval], [ConfigurationUpdateMode], [Status])
SELECT 'mmhpsmconnector', 'HPSMConnector', 1, 0, 0, 0 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM [Modules] WHERE [QueueName] = 'mmhpsmconnector' AND [ModuleName] = 'HPSMConnector');

INSERT INTO [Modules] ([QueueName], [ModuleName], [QueueServerSide], [ConfigurationUpdateInterval], [ConfigurationUpdateMode], [Status])
SELECT 'mmhpomconnector', 'HPOMConnector', 1, 0, 0, 0 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM [Modules] WHERE [QueueName] = 'mmhpomconnector' AND [ModuleName] = 'HPOMConnector');
