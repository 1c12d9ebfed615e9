-- Registers this machine as a server instance and the client API's module (037, which the mobile
-- client API 038 starts) as a module of its queue, as setup does. Run after create.sh:
--   mariadb -ummea -pmmea -h127.0.0.1 dbo < 011_EvtariaDatabase/sql/register-client-api.sql
INSERT INTO [Instances] ([HostName], [Status], [LastAliveTimestamp], [StatusInt])
SELECT @@hostname, 'Running', UTC_TIMESTAMP(3), 0 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM [Instances] WHERE [HostName] = @@hostname);

INSERT INTO [Modules] ([QueueName], [ModuleName], [QueueServerSide], [ConfigurationUpdateInterval], [ConfigurationUpdateMode], [Status])
SELECT 'mmeaclientapi', 'EAClientAPI', 1, 0, 0, 0 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM [Modules] WHERE [QueueName] = 'mmeaclientapi' AND [ModuleName] = 'EAClientAPI');
