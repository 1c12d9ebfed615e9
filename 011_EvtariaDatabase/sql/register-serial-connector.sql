-- Registers this machine as a server instance and the serial connector as a module, as setup does,
-- so that the connector finds both when it starts. Run after create.sh:
--   mariadb -ummea -pmmea -h127.0.0.1 dbo < 011_EvtariaDatabase/sql/register-serial-connector.sql
-- The instance is found by the host name the module runs on (the database runs on the same host).
INSERT INTO [Instances] ([HostName], [Status], [LastAliveTimestamp], [StatusInt])
SELECT @@hostname, 'Running', UTC_TIMESTAMP(3), 0 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM [Instances] WHERE [HostName] = @@hostname);

INSERT INTO [Modules] ([QueueName], [ModuleName], [QueueServerSide], [ConfigurationUpdateInterval], [ConfigurationUpdateMode], [Status])
SELECT 'mmserialconnector', 'Serial Connector', 1, 0, 0, 0 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM [Modules] WHERE [QueueName] = 'mmserialconnector' AND [ModuleName] = 'Serial Connector');
